namespace Materials.Model
{
    /// <summary>
    /// 物料
    /// </summary>
    public class PartsModel
    {
        public string PartNo { get; set; }
    }
}
