/*
 * Carries one formula header between the forms and D_Formula, which reads the code, name, group
 * and machine code and writes back GUID.
 */
namespace Formulas.Model
{
    /// <summary>
    /// 配方表头（t_MFG_Formula）
    /// </summary>
    public class FormulaModel
    {
        /// <summary>
        /// 配方GUID：复制时为源配方（打开复制窗体的一方填入），复制后为新配方
        /// </summary>
        public string GUID { get; set; }
        public string FormulaGroupNo { get; set; }
        public string FormulaCode { get; set; }
        public string FormulaName { get; set; }
        public string MachineCode { get; set; }
    }
}
