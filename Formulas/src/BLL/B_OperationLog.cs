/*
 * Forwards an operation log write to the DAL and swallows any exception after logging it, so
 * callers never see a failure. A new D_OperationLog is created per call and nothing is returned.
 */
using Formulas.DAL;
using FilesOperation;
using FrmTemp;
using System;
using System.Collections.Generic;

namespace Formulas.BLL
{
    public class B_OperationLog
    {
        public void AddOperationLogs(List<OperationLogModel> listOper, OperationLogModel operationLog)
        {
            try
            {
                new D_OperationLog().AddOperationLogs(listOper, operationLog);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WORD);
            }
        }
    }
}
