namespace Materials.Model
{
    /// <summary>
    /// 称量斗库存调整记录
    /// </summary>
    public class BucketStockAdjustmentModel
    {
        public string MaterialNo { get; set; }
        public string BucketNo { get; set; }
        /// <summary>
        /// 调整量(kg，正数)
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 1 增加 / -1 减少
        /// </summary>
        public int AdjustFlag { get; set; }
    }
}
