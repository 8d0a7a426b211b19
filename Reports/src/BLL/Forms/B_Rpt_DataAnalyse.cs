/*
 * Thin pass-through from report forms to D_Rpt_DataAnalyse for its three queries; time bounds stay
 * strings and are forwarded without being parsed.
 */
using Reports.DAL.Forms;
using System.Data;

namespace Reports.BLL.Forms
{
    public class B_Rpt_DataAnalyse
    {
        /// <summary>
        /// One data-access object is shared by all calls on this instance, whereas the other BLL
        /// classes here create one per call.
        /// </summary>
        D_Rpt_DataAnalyse drd = new D_Rpt_DataAnalyse();

        /// <summary>
        /// IsAddVoidValueData defaults to false and SortByPercent (below) defaults to true; both
        /// are forwarded unchanged.
        /// </summary>
        public DataTable GetDayCrop(string StartTime, string FinishTime, bool IsAddVoidValueData=false)
        {
            try
            {
                return drd.GetDayCrop(StartTime, FinishTime, IsAddVoidValueData);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetHourCrop(string StartTime, string FinishTime, bool IsAddVoidValueData=false)
        {
            try
            {
                return drd.GetHourCrop(StartTime, FinishTime, IsAddVoidValueData);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetMaterialUseAnalyse(string StartTime, string FinishTime, bool SortByPercent = true)
        {
            try
            {
                return drd.GetMaterialUseAnalyse(StartTime, FinishTime, SortByPercent);
            }
            catch
            {
                throw;
            }
        }
    }
}
