using BucketFrequency.DAL;
using FilesOperation;
using FrmTemp;
using System;
using System.Collections.Generic;

namespace BucketFrequency.BLL
{
    public class B_OperationLog
    {
        public void AddOperationLogs(List<OperationLogModel> listopear, OperationLogModel operationLog)
        {
            try
            {
                D_OperationLog dopear = new D_OperationLog();
                dopear.AddOperationLogs(listopear, operationLog);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.E_DEFAULT);
            }
        }

        public void AddOperationLog(OperationLogModel olg)
        {
            try
            {
                D_OperationLog doperl = new D_OperationLog();
                doperl.AddOperationLog(olg);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.E_DEFAULT);
            }
        }
    }
}
