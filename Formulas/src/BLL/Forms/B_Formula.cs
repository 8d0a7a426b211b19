/*
 * Passes formula-group, duplicate-code, add and copy requests straight to a new D_Formula on each
 * call, so callers get its table, boolean or GUID update unchanged.
 */
using System.Data;
using Formulas.DAL.Forms;
using Formulas.Model;

namespace Formulas.BLL.Forms
{
    public class B_Formula
    {
        public DataTable GetFormulaGroup(bool withBlank)
        {
            return new D_Formula().GetFormulaGroup(withBlank);
        }

        public bool isFormulaExisting(FormulaModel fm)
        {
            return new D_Formula().isFormulaExisting(fm);
        }

        public void AddFormula(FormulaModel fm)
        {
            new D_Formula().AddFormula(fm);
        }

        public void CopyFormula(FormulaModel fm)
        {
            new D_Formula().CopyFormula(fm);
        }
    }
}
