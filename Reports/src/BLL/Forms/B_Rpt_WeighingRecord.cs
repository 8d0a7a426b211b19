/*
 * Business-layer entry for weighing, barcode, stock-in, scale-check and production reports: every
 * method builds a new D_Rpt_WeighingRecord and returns its DataTable or DataSet. Arguments are not
 * validated or converted here, so empty strings, null work-order numbers and reversed time ranges
 * reach the data layer as given. The methods are independent and share no state, and failures
 * propagate to the caller.
 */
using System;
using System.Data;
using Reports.Common;
using Reports.DAL.Forms;

namespace Reports.BLL.Forms
{
    public class B_Rpt_WeighingRecord
    {
        /// <summary>
        /// dt is passed by ref straight through, so whatever table the data layer assigns to it is
        /// what the caller's variable holds afterwards, in addition to the returned table.
        /// </summary>
        public DataTable GetWeighingRecord(string WorkOrderNo, string FromTime, string ToTime,ref DataTable dt)
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetWeighingRecord(WorkOrderNo, FromTime, ToTime, ref dt);
            }
            catch
            {

                throw;
            }
        }

        /// <summary>
        /// This variant takes DateTime bounds, unlike the strings of GetWeighingRecord, and returns
        /// a DataSet, so callers read the result by table rather than as one DataTable.
        /// </summary>
        public DataSet GetWeighingRecord2(string WorkOrderNo, DateTime FromTime, DateTime ToTime, string FormulaCode)
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetWeighingRecord2(WorkOrderNo, FromTime, ToTime, FormulaCode);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetManualWeighingRecord(DateTime FromTime, DateTime ToTime)
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetManualWeighingRecord(FromTime, ToTime);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 查询条码信息
        /// </summary>
        /// <param name="batchBarcode">批次条码</param>
        /// <returns>查询到的条码数据</returns>
       public DataSet GetWeighingBarcode(string batchBarcode)
        {
            try
            {
          
                return new D_Rpt_WeighingRecord().GetWeighingBarcode(batchBarcode);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// WorkOrderNo is the only filter, and it is not checked for null or empty here.
        /// </summary>
        public DataTable GetWordOrderCost(string WorkOrderNo)
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetWordOrderCost(WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetStockInRecord(string MaterialNo, DateTime FromTime, DateTime ToTime)
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetStockInRecord(MaterialNo, FromTime, ToTime);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// iType and MaterialNo are forwarded as given; how they narrow the query is decided by the
        /// data layer.
        /// </summary>
        public DataTable GetMicroMaterialRecord(DateTime FromTime, DateTime ToTime,int iType,string MaterialNo)
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetMicroMaterialRecord(FromTime, ToTime, iType, MaterialNo);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetScaleCheckRecord(DateTime FromTime, DateTime ToTime)
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetScaleCheckRecord(FromTime, ToTime);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetAutoCheckScaleRecord(DateTime FromTime, DateTime ToTime)
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetAutoCheckScaleRecord(FromTime, ToTime);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Both time bounds are nullable and forwarded as such, so a null bound reaches the data
        /// layer instead of being replaced by a default here.
        /// </summary>
        public DataTable GetPrintBarcode(string WorkOrderNo,DateTime? FromTime,DateTime? ToTime,string FormulaCode)
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetPrintBarcode(WorkOrderNo, FromTime, ToTime,FormulaCode);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetProductionStatistics(DateTime FromTime, DateTime ToTime)
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetProductionStatistics(FromTime, ToTime);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Takes no filter; any selection it applies is made in the data layer.
        /// </summary>
        public DataTable GetShiftEntryByDate()
        {
            try
            {
                return new D_Rpt_WeighingRecord().GetShiftEntryByDate();
            }
            catch
            {
                throw;
            }
        }
    }
}
