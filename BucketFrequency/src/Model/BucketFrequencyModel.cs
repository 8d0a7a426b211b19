/*
 * Plain data holder with no logic. D_BucketFrequency binds each property to the column of the same
 * name, and an empty id selects an insert.
 */
namespace BucketFrequency.Model
{
    /// <summary>
    /// 料桶频率（BucketFrequency 表一行）：最低/最高频率、间隔、段数
    /// </summary>
    public class BucketFrequencyModel
    {
        /// <summary>
        /// 行ID，新增时为空
        /// </summary>
        public string id { get; set; }
        public int TankNo { get; set; }
        public int LowFrequency { get; set; }
        public int HighFrequency { get; set; }
        public int Interval { get; set; }
        public int Length { get; set; }
    }
}
