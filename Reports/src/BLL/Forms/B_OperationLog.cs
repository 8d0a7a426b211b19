/*
 * Business-layer front for operation-log records: each method creates a fresh D_OperationLog,
 * forwards its arguments unchanged and returns that object's result. No state is kept between
 * calls, so the methods can be called in any order. Every catch block rethrows the original
 * exception, so data-access failures reach the caller unchanged.
 */
using System;
using Reports.DAL.Forms;
using System.Data;
using Reports.Model;
using System.Collections.Generic;

namespace Reports.BLL.Forms
{
    public class B_OperationLog
    {
        /// <summary>
        /// 获取操作记录表
        /// </summary>
        /// <returns></returns>
        public DataTable getOperationForm()
        {
            try
            {
                // A new data-access object is made on each call, and nothing is cached between
                // calls.
                return new D_OperationLog().getOperationForm();
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// 通过操作人或操作时间段查询操作记录(模糊查找)
        /// </summary>
        /// <param name="Operator">操作人ID</param>
        /// <param name="From">起始时间</param>
        /// <param name="To">终止时间</param>
        /// <param name="OperatingForm">操作窗体</param>
        /// <param name="OperatingType">操作类型</param>
        /// <returns></returns>
        public DataTable GetOperationLog(string Operator, DateTime From, DateTime To, string OperatingForm, string OperatingType)
        {
            try
            {

                // The five filters pass through as given, with no checks here on empty values or
                // on From being later than To.
                return new D_OperationLog().GetOperationLog(Operator, From, To, OperatingForm,OperatingType);
            }
            catch (Exception)
            {

                throw;
            }
        
        }
         #region 添加操作日志

        /// <summary>
        /// 添加操作日志
        /// </summary>
        /// <returns></returns>
        public void AddOperationLogs(List<OperationLog> listopear, OperationLog operationLog)
        {
            try
            {

                // The list and the single entry are forwarded together, without being merged or
                // checked here.
                new D_OperationLog().AddOperationLogs(listopear, operationLog);
            }
            catch
            {

                throw;
            }
        }

        #endregion

        #region 添加操作日志

        /// <summary>
        /// 添加操作日志
        /// </summary>
        /// <param name="olg"></param>
        /// <returns></returns> 
        public void AddOperationLog(OperationLog olg)
        {
            try
            {
                // Same path as AddOperationLogs, but for one entry; a null olg is passed on as it
                // is.
                new D_OperationLog().AddOperationLog(olg);
            }
            catch
            {

                throw;
            }
        }

        #endregion
    }
}
