/*
 * Builds and runs one SQL query that returns the product number, customer work order number,
 * formula code and formula name for a work order. The formula is joined to the work order by GUID.
 * In integrated database mode the query is further limited to the current Mtd.BU_Code and
 * Mtd.MachineID. Any exception is rethrown to the caller unchanged.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Reports.dbHelper;
using Reports.Model;

namespace Reports.DAL.Forms
{
    public class D_WeighingRecord
    {
        /// <summary>
        /// 取得2D条码報表需要的打印资料
        /// </summary>
        /// <param name="WorkOrderNo">工单号</param>
        /// <param name="Batch">批次</param>
        /// <returns></returns>
        public DataTable GetPrint2DBarcode(string WorkOrderNo, int Batch)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine(" select t1.ProductNo,CusWorkOrderNo,t2.FormulaCode,t2.FormulaName  ");
                sb.AppendLine(" from t_MFG_WorkOrder t1");
                // A left join keeps the work order row even when no formula matches its
                // FormulaGUID; the formula columns are then null.
                sb.AppendLine(" left join t_MFG_Formula t2");
                sb.AppendLine(" on t2.[GUID] = t1.FormulaGUID");
                // A null work order number is treated as empty, and each single quote is doubled,
                // so O'Neil is written into the literal as 'O''Neil'.
                sb.AppendLine(string.Format(" where WorkOrderNo='{0}'", (WorkOrderNo ?? string.Empty).Replace("'", "''")));

                if (Common.Mtd.IntegratedDbMode)
                {
                    // This adds two more AND conditions to the WHERE clause, using the
                    // session-wide BU and machine values from Mtd, so only that machine's work
                    // orders match.
                    sb.AppendLine(string.Format(" and t1.BU_Code='{0}' and t1.MachineID='{1}'", Common.Mtd.BU_Code,Common.Mtd.MachineID));
                }


                // The finished text is sent as one statement to DB.ExecuteDataTable, and its table
                // is returned as it comes.
                return new DB().ExecuteDataTable(sb.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
