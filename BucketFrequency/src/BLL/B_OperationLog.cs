/*
 * Thin wrapper that creates a D_OperationLog per call and forwards one or many operation log
 * entries to it. Any exception is caught and written to the error log instead of reaching the
 * caller, so a failed log write never stops the operation being recorded.
 */
using BucketFrequency.DAL;
using FilesOperation;
using FrmTemp;
using System;
using System.Collections.Generic;

namespace BucketFrequency.BLL
{
    public class B_OperationLog
    {
        public void AddOperationLogs(List<OperationLogModel> listOper, OperationLogModel operationLog)
        {
            try
            {
                D_OperationLog dal = new D_OperationLog();
                dal.AddOperationLogs(listOper, operationLog);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.E_DEFAULT);
            }
        }

        public void AddOperationLog(OperationLogModel operationLog)
        {
            try
            {
                D_OperationLog dal = new D_OperationLog();
                dal.AddOperationLog(operationLog);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.E_DEFAULT);
            }
        }
    }
}
