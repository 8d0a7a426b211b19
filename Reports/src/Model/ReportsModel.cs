/*
 * Holds the weighing report's filters as plain properties; an unset DateTime stays
 * DateTime.MinValue and an unset string stays null.
 */
using System;

namespace Reports.Model
{
    /// <summary>
    /// 批次称量报表的查询条件：工单、配方（均为包含匹配，空则不限）与称量时间范围
    /// </summary>
    public class ReportsModel
    {
        public string WorkOrderNo { get; set; }
        public string FormulaCode { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
    }
}
