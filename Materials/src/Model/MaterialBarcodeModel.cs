/*
 * Holds one barcode's data plus the filter fields a barcode query uses. Which properties matter
 * depends on whether an instance is a search condition or a record.
 */
using System;

namespace Materials.Model
{
    /// <summary>
    /// 物料条码（查询条件及条码数据）
    /// </summary>
    public class MaterialBarcodeModel
    {
        public string Barcode { get; set; }
        public string MaterialNo { get; set; }
        /// <summary>
        /// 只显示未使用的条码
        /// </summary>
        public bool OnlyShowNoUsed { get; set; }
        /// <summary>
        /// 按创建时间查询
        /// </summary>
        public bool QueryByDate { get; set; }
        /// <summary>
        /// DateFrom2 and DateTo2 are the creation-time bounds that go with QueryByDate.
        /// </summary>
        public DateTime DateFrom2 { get; set; }
        public DateTime DateTo2 { get; set; }
        /// <summary>
        /// 单个条码重量(kg)
        /// </summary>
        public decimal UnitBarcodeWeight { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string WorkOrderNo { get; set; }
        public string MaterialIssueNo { get; set; }
    }
}
