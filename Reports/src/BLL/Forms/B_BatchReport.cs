/*
 * Forwards report queries, a file export and the RDLC header-parameter lookup to a single
 * D_BatchReport owned by each B_BatchReport object. Every method returns the data-layer result
 * unchanged and rethrows any exception with a bare throw. The ReportsModel argument carries the
 * query criteria straight through, so all filtering happens in the data layer.
 */
using System;
using System.Data;
using Reports.DAL.Forms;
using Reports.Model;

namespace Reports.BLL.Forms
{
    public class B_BatchReport
    {
        /// <summary>
        /// A single D_BatchReport is created with each B_BatchReport and shared by all of its
        /// methods; other BLL classes here create a new data object for each call instead.
        /// </summary>
        D_BatchReport db = new D_BatchReport();
        //获取配方   
        public DataTable GetFormula()
        {
            try
            {
                return db.GetFormula();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 获取性能报表中查询要求的工单
        /// </summary>
        /// <param name="rm"></param>
        /// <returns></returns>
        public DataTable GetWorkOrder(ReportsModel rm)
        {
            try
            {
                // The ReportsModel is passed by reference, so any change the data layer makes to
                // it is visible to the caller.
                return db.GetWorkOrder(rm);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 获取批次报工 
        /// </summary>
        /// <param name="rm"></param>
        /// <returns></returns>
        public DataTable GetCompletedBatch(ReportsModel rm)
        {
            try
            {
                return db.GetCompletedBatch(rm);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 称量记录
        /// </summary>
        /// <param name="rm"></param>
        /// <returns></returns>
        public DataTable GetWeighingRecord(ReportsModel rm)
        {
            try
            {
                return db.GetWeighingRecord(rm);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 获取报警信息
        /// </summary>
        /// <param name="rm"></param>
        /// <returns></returns>
        public DataTable GetAlarmMsg(ReportsModel rm)
        {
            try
            {
                return db.GetAlarmMsg(rm);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取追溯信息
        /// </summary>
        /// <param name="rm"></param>
        /// <returns></returns>
        public DataTable GetTraceData(ReportsModel rm)
        {
            try
            {
                return db.GetTraceData(rm);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取工单配方
        /// </summary>
        /// <param name="rm"></param>
        /// <returns></returns>
        public DataTable GetWorkOrderFormula(ReportsModel rm)
        {
            try
            {
                return db.GetWorkOrderFormula(rm);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool Export(string pSaveToFilePath, DataTable pSourceDt)
        {
            try
            {
                // The bool result is the data layer's own success flag; this layer neither checks
                // the path nor the table for null or emptiness.
                return db.Export(pSaveToFilePath, pSourceDt);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Because the three time strings are ref parameters, callers must assign them before the
        /// call; the data layer writes its values straight into the caller's variables.
        /// </summary>
        public void GetRdlcParameters(string WorkOrderNo, string FormulaCode, ref string WOBeginTime, ref string WOFinishTime, ref string FormulaCreateTime)
        {
            try
            {
                // Any of the three values assigned before an exception stays assigned in the
                // caller's variables, because ref writes are not rolled back.
                db.GetRdlcParameters(WorkOrderNo, FormulaCode, ref WOBeginTime, ref WOFinishTime, ref FormulaCreateTime);
            }
            catch (Exception)
            {
                throw;
            }
        }
        
    }
}
