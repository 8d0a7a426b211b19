/*
 * Frequency settings for driving one tank: minimum, maximum, step interval and length, plus the
 * manual clear weight. The ranges are not validated here.
 */
namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 料斗频率设置
    /// </summary>
    public class TankFrequency
    {
        public int MinFrequency { get; set; }
        public int MaxFrequency { get; set; }
        public int FrequencyInterval { get; set; }
        public int FrequencyLength { get; set; }
        /// <summary>
        /// 手动运行的目标重量，0 为按频率逐级运行
        /// </summary>
        public double ClearWeight { get; set; }
    }
}
