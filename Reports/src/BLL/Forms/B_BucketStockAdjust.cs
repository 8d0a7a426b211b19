/*
 * Returns the adjustment records for a date range from a new D_BucketStockAdjust created for each
 * call, and rethrows any error unchanged.
 */
using Reports.DAL.Forms;
using Reports.Model;
using System;
using System.Data;

namespace Reports.BLL.Forms
{
    public class B_BucketStockAdjust
    {
        public DataTable GetAdjustmentRecord(DateTime dtFrom, DateTime dtTo)
        {
            try
            {
                return new D_BucketStockAdjust().GetAdjustmentRecord(dtFrom, dtTo);
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
