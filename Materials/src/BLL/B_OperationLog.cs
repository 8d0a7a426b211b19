/*
 * Hands operation log entries to a D_OperationLog owned by this instance. It neither checks nor
 * changes them.
 */
using System.Collections.Generic;
using Materials.DAL;
using FrmTemp;

namespace Materials.BLL
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public class B_OperationLog
    {
        D_OperationLog dal = new D_OperationLog();

        /// <summary>
        /// 添加操作日志（每个明细一行，一个事务）
        /// </summary>
        public void AddOperationLogs(List<OperationLogModel> listOper, OperationLogModel operationlog)
        {
            // A null or empty list reaches the data layer exactly as given.
            dal.AddOperationLogs(listOper, operationlog);
        }
    }
}
