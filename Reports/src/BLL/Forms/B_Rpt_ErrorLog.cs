/*
 * Forwards the alarm-group query to a new D_Rpt_ErrorLog and returns its table, passing any
 * failure to the caller.
 */
using System.Data;
using Reports.DAL.Forms;

namespace Reports.BLL.Forms
{
    public class B_Rpt_ErrorLog
    {
        public DataTable GetAlarmGroup()
        {
            try
            {
                return new D_Rpt_ErrorLog().GetAlarmGroup();
            }
            catch
            {
                throw;
            }
        }
    }
}
