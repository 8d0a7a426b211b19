/*
 * Holds one inching record as three strings and a weight, with no logic beyond the properties.
 */
namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 点动记录
    /// </summary>
    public class InchValues
    {
        public string HGroup { get; set; }
        public string RNum { get; set; }
        public string InchOn { get; set; }
        public double Weight { get; set; }
    }
}
