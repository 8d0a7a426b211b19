/*
 * Holds one operation-log row: which form, type and operator acted on which object and field, its
 * old and new values, and when.
 */
using System;

namespace Reports.Model
{
    /// <summary>
    /// t_SYS_OperationLog 的一行（操作日志）
    /// </summary>
    public class OperationLog
    {
        public string OperatingForm { get; set; }
        public string OperatingType { get; set; }
        public string Operator { get; set; }
        public string OperatingObject { get; set; }
        public string Field { get; set; }
        public string OldValve { get; set; }
        public string NewValue { get; set; }
        public DateTime OperatingTime { get; set; }
    }
}
