/*
 * Writes production records through the DB helper: batch completion rows, per-hopper consumption
 * with stock debiting, work order state, and calibration and scale check records. Every multi-row
 * write is gathered into a list of statements and sent in one ExecuteSqlTran call, after all
 * parameters have been built.
 */
using ControllerModel;
using dbHelper;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace ControllerDAL
{
    /// <summary>
    /// 计量记录、工单状态、校准/校秤记录
    /// </summary>
    public class WeighingRecord
    {
        private readonly DB db;
        public WeighingRecord()
        {
            db = new DB();
        }
        public WeighingRecord(string connectionString)
        {
            db = new DB(connectionString);
        }

        /// <summary>
        /// 批次收尾：有条码时记批次条码（批重为各行实际值之和），各料斗行记入计量记录
        /// </summary>
        public bool AddWeighingRecord(WorkOrderCompletionBarcodeModel model)
        {
            List<KeyValuePair<string, SqlParameter[]>> list = new List<KeyValuePair<string, SqlParameter[]>>();
            // Without a barcode, only the per-hopper rows are written.
            if (!string.IsNullOrEmpty(model.Barcode))
            {
                // BatchWeight is the sum over all rows, so values 1.5 and 2.25 give 3.75. This row
                // takes CurrentBatch, while each weighing row takes its own Batch.
                list.Add(new KeyValuePair<string, SqlParameter[]>("insert into t_MFG_WorkOrderCompletionBarcode(WorkOrderNo,Batch,BatchWeight,Barcode,FormulaNo) values(@WorkOrderNo,@Batch,@BatchWeight,@Barcode,@FormulaNo)",
                    new[] { new SqlParameter("@WorkOrderNo", model.WorkOrderNo), new SqlParameter("@Batch", model.CurrentBatch),
                        new SqlParameter("@BatchWeight", model.ListWeighingRecordModels.Sum(r => r.WeighingValue)), new SqlParameter("@Barcode", model.Barcode),
                        new SqlParameter("@FormulaNo", model.FormulaNo ?? "") }));
            }
            // A null ListWeighingRecordModels throws before any statement runs.
            foreach (WeighingRecordModel item in model.ListWeighingRecordModels)
            {
                list.Add(new KeyValuePair<string, SqlParameter[]>("insert into t_MFG_WeighingRecord(WorkOrderNo,Batch,ChannelNo,ChannelNo_Sort,MaterialNo,MaterialName,SetValue,WeighingValue,IsError) values(@WorkOrderNo,@Batch,@ChannelNo,@ChannelNo_Sort,@MaterialNo,@MaterialName,@SetValue,@WeighingValue,@IsError)",
                    new[] { new SqlParameter("@WorkOrderNo", model.WorkOrderNo), new SqlParameter("@Batch", item.Batch), new SqlParameter("@ChannelNo", item.ChannelNo ?? ""),
                        new SqlParameter("@ChannelNo_Sort", item.ChannelNo_Sort), new SqlParameter("@MaterialNo", item.MaterialNo ?? ""), new SqlParameter("@MaterialName", item.MaterialName ?? ""),
                        new SqlParameter("@SetValue", item.SetValue), new SqlParameter("@WeighingValue", item.WeighingValue), new SqlParameter("@IsError", item.IsError) }));
            }
            db.ExecuteSqlTran(list);
            // Always returns true when no exception was thrown.
            return true;
        }

        /// <summary>
        /// 料斗实时计量：从料桶最早的有效库存（条码）扣量，用完置无效，并记下所用材料条码
        /// </summary>
        public void AddRealTimeWeighingRecord(WeighingRecordModel model)
        {
            // ChannelNo is used as the BucketNo, and ordering by id picks the oldest valid stock
            // row.
            DataTable dt = db.Query("select id,Barcode from t_BAS_BucketStock where BucketNo=@BucketNo and Validflag=1 order by id",
                new SqlParameter("@BucketNo", model.ChannelNo ?? "")).Tables[0];
            // With no valid stock, the usage row is still written with a NULL barcode, and no
            // stock is debited.
            object barcode = dt.Rows.Count > 0 ? dt.Rows[0]["Barcode"] : System.DBNull.Value;
            List<KeyValuePair<string, SqlParameter[]>> list = new List<KeyValuePair<string, SqlParameter[]>>();
            list.Add(new KeyValuePair<string, SqlParameter[]>("insert into t_MFG_WeighingRecordBarcode(WorkOrderNo,Batch,ChannelNo,MaterialNo,Barcode,WeighingValue) values(@WorkOrderNo,@Batch,@ChannelNo,@MaterialNo,@Barcode,@WeighingValue)",
                new[] { new SqlParameter("@WorkOrderNo", model.WorkOrderNo ?? ""), new SqlParameter("@Batch", model.Batch), new SqlParameter("@ChannelNo", model.ChannelNo ?? ""),
                    new SqlParameter("@MaterialNo", model.MaterialNo ?? ""), new SqlParameter("@Barcode", SqlDbType.NVarChar, 100) { Value = barcode }, new SqlParameter("@WeighingValue", model.WeighingValue) }));
            if (dt.Rows.Count > 0)
            {
                // The id comes from the same first row whose barcode was recorded, so the usage
                // record and the debit refer to one stock row.
                int id = System.Convert.ToInt32(dt.Rows[0]["id"]);
                // Only this one row is debited, even past zero: SignedQty 10 with WeighingValue 12
                // becomes -2.
                list.Add(new KeyValuePair<string, SqlParameter[]>("update t_BAS_BucketStock set SignedQty=SignedQty-@Qty where id=@id",
                    new[] { new SqlParameter("@Qty", model.WeighingValue), new SqlParameter("@id", id) }));
                // Runs after the debit in the same batch, so it sees the new balance. A balance of
                // -2 sets Validflag to 0, while 10 minus 4 leaves 6 and the row stays valid.
                list.Add(new KeyValuePair<string, SqlParameter[]>("update t_BAS_BucketStock set Validflag=0 where id=@id and SignedQty<=0",
                    new[] { new SqlParameter("@id", id) }));
            }
            // The usage insert comes first, then the debit, then the validity check, in that order
            // within one batch.
            db.ExecuteSqlTran(list);
        }

        /// <summary>
        /// 更新工单状态；工单号为空时（重启）把生产中的工单置为该状态
        /// </summary>
        public void UpdateWorkOrderState(string WorkOrderNo, int OrderState)
        {
            // Null and empty both take the bulk branch.
            if (string.IsNullOrEmpty(WorkOrderNo))
            {
                // Touches every order currently in state 2, however many there are.
                db.ExecuteNonQuery("update t_MFG_WorkOrder set OrderState=@OrderState where OrderState=2", new SqlParameter("@OrderState", OrderState));
            }
            else
            {
                db.ExecuteNonQuery("update t_MFG_WorkOrder set OrderState=@OrderState where WorkOrderNo=@WorkOrderNo",
                    new SqlParameter("@OrderState", OrderState), new SqlParameter("@WorkOrderNo", WorkOrderNo));
            }
        }

        /// <summary>
        /// 保存自动校准记录
        /// </summary>
        public void AddAutoCheckScaleRecord(List<AutoCalibrateScaleModel> list)
        {
            // One insert per model; an empty list gives an empty batch. A double or float that
            // cannot be cast to decimal, such as NaN, throws OverflowException before anything is
            // sent.
            db.ExecuteSqlTran(list.Select(m => new KeyValuePair<string, SqlParameter[]>(
                "insert into t_MFG_AutoCheckScaleRecord(ScaleNo,StandardValue,RealValue,Tolerance,StartTime,EndTime,CalibrateType,IsCalibrate,Corp,MachineID) values(@ScaleNo,@StandardValue,@RealValue,@Tolerance,@StartTime,@EndTime,@CalibrateType,@IsCalibrate,@Corp,@MachineID)",
                new[] { new SqlParameter("@ScaleNo", m.ScaleNo), new SqlParameter("@StandardValue", (decimal)m.SetValue), new SqlParameter("@RealValue", (decimal)m.CalibrateRealValue),
                    new SqlParameter("@Tolerance", (decimal)m.Tolerance), new SqlParameter("@StartTime", m.CalibrateStartTime), new SqlParameter("@EndTime", m.CalibrateEndTime),
                    new SqlParameter("@CalibrateType", m.CalibrateType), new SqlParameter("@IsCalibrate", m.IsCalibrate ? 1 : 0), new SqlParameter("@Corp", m.BU_Code ?? ""), new SqlParameter("@MachineID", m.MachineID) })).ToList());
        }

        /// <summary>
        /// 保存校秤记录：EmptyBucket 为 true 时记入空桶校秤表，否则记入自动校秤表
        /// </summary>
        public void AddScaleCheckDataToDB(List<ScaleCheckModel> list, bool EmptyBucket)
        {
            // Only one of two fixed table names is interpolated into the statement.
            string table = EmptyBucket ? "t_MFG_EmptyBucketCheckScale" : "t_MFG_AutoCheckScaleRecord";
            // All strings are parsed before the batch is sent, so a bad value throws and nothing
            // from the list is written. Unlike AddAutoCheckScaleRecord, no CalibrateType or
            // IsCalibrate is stored.
            db.ExecuteSqlTran(list.Select(m => new KeyValuePair<string, SqlParameter[]>(
                $"insert into {table}(ScaleNo,StandardValue,RealValue,Tolerance,StartTime,EndTime,Corp,MachineID) values(@ScaleNo,@StandardValue,@RealValue,@Tolerance,@StartTime,@EndTime,@Corp,@MachineID)",
                new[] { new SqlParameter("@ScaleNo", int.Parse(m.ScaleNo)), new SqlParameter("@StandardValue", decimal.Parse(m.StandardValue)), new SqlParameter("@RealValue", decimal.Parse(m.RealValue)),
                    new SqlParameter("@Tolerance", decimal.Parse(m.Tolerance)), new SqlParameter("@StartTime", m.StartTime), new SqlParameter("@EndTime", m.EndTime),
                    new SqlParameter("@Corp", m.BU_Code ?? ""), new SqlParameter("@MachineID", m.MachineID) })).ToList());
        }
    }
}
