/*
 * Forwards a work order and batch number to a new D_WeighingRecord and returns the table whose
 * first row Printer reads for 2D code fields.
 */
using Reports.DAL.Forms;
using System.Data;

namespace Reports.BLL.Forms
{
    public class B_WeighingRecord
    {
        public DataTable GetPrint2DBarcode(string WorkOrderNo, int Batch)
        {
            try
            {
                return new D_WeighingRecord().GetPrint2DBarcode(WorkOrderNo, Batch);
            }
            catch
            {
                throw;
            }
        }
    }
}
