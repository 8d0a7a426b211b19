/*
 * Plain data for one tank line of a formula: channel, material, target, drop and tolerance, plus
 * the progress fields (tare, actual value, completion, error state, batches) filled in while
 * weighing. It has only public settable properties and an implicit parameterless constructor,
 * which XML serialization requires.
 */
namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 配方行：一个料斗一行（XML 序列化做深拷贝）
    /// </summary>
    public class FormulaModel
    {
        public int TankNo { get; set; }
        public string ChannelNo { get; set; }
        public bool IsComplete { get; set; }
        /// <summary>
        /// 0 正常，1 料斗报错，2 跳过
        /// </summary>
        public int IsError { get; set; }
        public double SetValue { get; set; }
        public double Drop { get; set; }
        public double Tolerance { get; set; }
        public double TareWeight { get; set; }
        public double ActualValue { get; set; }
        public string MaterialNo { get; set; }
        public string MaterialName { get; set; }
        public string WorkOrdrNo { get; set; }
        public int FinishBatch { get; set; }
        public int Batch { get; set; }
    }
}
