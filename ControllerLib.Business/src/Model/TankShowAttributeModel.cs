namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 料桶显示属性
    /// </summary>
    public class TankShowAttributeModel
    {
        public int TankNo { get; set; }
        /// <summary>
        /// 材料号（ShowPartName=Y 时为材料名称）
        /// </summary>
        public string MaterialNo { get; set; }
        /// <summary>
        /// 料桶禁用
        /// </summary>
        public bool BucketNoLock { get; set; }
        /// <summary>
        /// 低料位
        /// </summary>
        public bool LowLevel { get; set; }
        /// <summary>
        /// 库存（kg）
        /// </summary>
        public decimal Stock { get; set; }
    }
}
