/*
 * Holds one operation-log row: who acted on which form and object, what kind of operation it was
 * and when, plus, for detail rows, the changed field with its old and new values.
 */
using System;

namespace FrmTemp
{
    /// <summary>
    /// 操作记录（t_SYS_OperationLog 一行；表头用 Operator…OperatingTime，明细用 Field/OldValve/NewValue）
    /// </summary>
    public class OperationLogModel
    {
        public string Operator { get; set; }
        public string OperatingForm { get; set; }
        public string OperatingType { get; set; }
        public string OperatingObject { get; set; }
        public string Field { get; set; }
        /// <summary>
        /// 旧值（拼写同数据库列名 OldValve）
        /// </summary>
        public string OldValve { get; set; }
        public string NewValue { get; set; }
        public DateTime OperatingTime { get; set; }
    }
}
