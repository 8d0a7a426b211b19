/*
 * Writes one alarm row per call. Null text fields are stored as empty strings rather than NULL,
 * and Batch is passed as is.
 */
using ControllerModel;
using dbHelper;
using System.Data.SqlClient;

namespace ControllerDAL
{
    /// <summary>
    /// 报警记录
    /// </summary>
    public class SysAlarmLog
    {
        private readonly DB db;
        public SysAlarmLog()
        {
            db = new DB();
        }
        public SysAlarmLog(string connectionString)
        {
            db = new DB(connectionString);
        }

        public void AddAlarmLog(SysAlarmModel model)
        {
            // Database errors are not caught here and reach the caller.
            db.ExecuteNonQuery("insert into t_SYS_AlarmLog(AlarmGroup,AlarmCode,AlarmMsg,WorkOrderNo,Batch) values(@AlarmGroup,@AlarmCode,@AlarmMsg,@WorkOrderNo,@Batch)",
                new SqlParameter("@AlarmGroup", model.AlarmGroup ?? ""), new SqlParameter("@AlarmCode", model.AlarmCode ?? ""), new SqlParameter("@AlarmMsg", model.AlarmMsg ?? ""),
                new SqlParameter("@WorkOrderNo", model.WorkOrderNo ?? ""), new SqlParameter("@Batch", model.Batch));
        }
    }
}
