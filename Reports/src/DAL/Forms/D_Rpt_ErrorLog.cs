/*
 * Reads the distinct alarm group names recorded in t_SYS_AlarmLog, sorted by name, one row per
 * group.
 */
using System.Data;
using Reports.dbHelper;

namespace Reports.DAL.Forms
{
    public class D_Rpt_ErrorLog
    {
        /// <summary>
        /// 报警记录中出现过的报警组
        /// </summary>
        public DataTable GetAlarmGroup()
        {
            return new DB().ExecuteDataTable("select distinct AlarmGroup from t_SYS_AlarmLog order by AlarmGroup");
        }
    }
}
