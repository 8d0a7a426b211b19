namespace ControllerModel
{
    /// <summary>
    /// 报警记录
    /// </summary>
    public class SysAlarmModel
    {
        /// <summary>
        /// 报警文字代码（点位的 LanguageCode）
        /// </summary>
        public string AlarmMsg { get; set; }
        public string WorkOrderNo { get; set; }
        public int Batch { get; set; }
        /// <summary>
        /// E1 / E2
        /// </summary>
        public string AlarmGroup { get; set; }
        /// <summary>
        /// AlarmEnum 的数值
        /// </summary>
        public string AlarmCode { get; set; }
    }
}
