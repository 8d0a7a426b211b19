namespace ControllerModel
{
    /// <summary>
    /// 计量记录（单个料斗）
    /// </summary>
    public class WeighingRecordModel
    {
        public string WorkOrderNo { get; set; }
        public int Batch { get; set; }
        /// <summary>
        /// 料桶号，如 NO.01
        /// </summary>
        public string ChannelNo { get; set; }
        public int ChannelNo_Sort { get; set; }
        public string MaterialNo { get; set; }
        public string MaterialName { get; set; }
        /// <summary>
        /// 设定值（kg）
        /// </summary>
        public decimal SetValue { get; set; }
        /// <summary>
        /// 实际值（kg）
        /// </summary>
        public decimal WeighingValue { get; set; }
        /// <summary>
        /// 0 正常，1 超差，2 跳过
        /// </summary>
        public int IsError { get; set; }
    }
}
