/*
 * Builds SQL text for bucket stock views, adjustments and work-order snapshots, and runs it
 * through a new DB instance each time. Mtd.IntegratedDbMode picks the tables: local ones, or the
 * LineInventory.dbo ones. In integrated mode, rows are also limited to AreaNo 1, Mtd.BU_Code and
 * Mtd.MachineID. Stock is kept as signed rows (SignedQty) that are summed per bucket or material.
 * The read methods multiply by 1000, but the work-order snapshot stores the raw sums. Caller
 * strings go through EscapeSql before they are placed inside quoted literals. Numeric and
 * configuration values are formatted straight into the text.
 */
using Materials.Common;
using Materials.dbHelper;
using Materials.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Materials.DAL.Forms
{
    /// <summary>
    /// 称量斗库存调整
    /// </summary>
    public class D_BucketStockAdjust
    {
        /// <summary>
        /// SQL字符串转义
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside one '...' literal. For example,
            // a'b becomes a''b.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取称量斗库存
        /// </summary>
        public DataTable GetBucketStock()
        {
            try
            {
                StringBuilder sqlstr = new StringBuilder();

                // The inline note says ScaleNum 0 is the discharge scale. In that case only
                // MT-group buckets are listed.
                if (Mtd.ScaleNum == 0)//出料秤
                {
                    // The left join keeps buckets with no valid stock rows, and ISNULL shows them
                    // as 0. Qty and Qty2 start equal. For example, SignedQty rows 0.2 and 0.05 sum
                    // to 0.25, which gives 250 in both columns.
                    sqlstr.Append("select t1.BucketNo,t1.PartNo,ISNULL(t2.Qty*1000,0) Qty,ISNULL(t2.Qty*1000,0) Qty2 from t_BAS_Buckets t1 ");
                    sqlstr.Append(" left join (select BucketNo,SUM(SignedQty) Qty from t_BAS_BucketStock where Validflag=1 group by BucketNo) t2 on t1.BucketNo=t2.BucketNo ");
                    // RIGHT(BucketNo,2) uses the last two characters as the bucket index. With
                    // MSBucketNum 6, a bucket ending in 07 is left out. Those two characters must
                    // be digits for the CAST to succeed.
                    sqlstr.AppendFormat(" where CAST(RIGHT(t1.BucketNo,2) AS INT)<={0} and BucketGroup='MT'", Mtd.MSBucketNum);
                }
                else
                {
                    sqlstr.Clear();
                    sqlstr.Append("select t1.BucketNo,t1.PartNo,ISNULL(t2.Qty*1000,0) Qty,ISNULL(t2.Qty*1000,0) Qty2 from t_BAS_Buckets t1 ");
                    sqlstr.Append(" left join (select BucketNo,SUM(SignedQty) Qty from t_BAS_BucketStock where Validflag=1 group by BucketNo) t2 on t1.BucketNo=t2.BucketNo ");
                    // Non-MT buckets are capped by Mtd.MachineNum() instead of MSBucketNum.
                    sqlstr.AppendFormat(" where CAST(RIGHT(t1.BucketNo,2) AS INT)<={0} and BucketGroup!='MT'", Mtd.MachineNum());

                    // When the manual scale type is 2 or more and MSBucket is set, the MT buckets
                    // are added to the same result. UNION ALL keeps every row. AppendLine supplies
                    // the line break between the first where clause and the next select.
                    if (Mtd.OnLineManualScaleType >= 2 && Mtd.MSBucket)
                    {
                        sqlstr.AppendLine(" union all");

                        sqlstr.Append("select t1.BucketNo,t1.PartNo,ISNULL(t2.Qty*1000,0) Qty,ISNULL(t2.Qty*1000,0) Qty2 from t_BAS_Buckets t1 ");
                        sqlstr.Append(" left join (select BucketNo,SUM(SignedQty) Qty from t_BAS_BucketStock where Validflag=1 group by BucketNo) t2 on t1.BucketNo=t2.BucketNo ");
                        sqlstr.AppendFormat(" where CAST(RIGHT(t1.BucketNo,2) AS INT)<={0} and BucketGroup='MT'", Mtd.MSBucketNum);
                    }
                }
                // Every branch returns the same four columns, which the union needs.
                return (new DB()).ExecuteDataTable(sqlstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取人工配料平台库存
        /// </summary>
        public DataTable GetBuckStockMS()
        {
            try
            {
                StringBuilder sqlstr = new StringBuilder();

                // Lists stock held under materials that no bucket in t_BAS_Buckets is assigned to,
                // shown by t3.BucketNo being null after the left join. Rows are summed per bucket,
                // material and part name.
                if (!Mtd.IntegratedDbMode)
                {
                    sqlstr.AppendLine(" select t1.BucketNo,t1.MaterialNo,t2.PartName,sum(ISNULL(t1.SignedQty * 1000,0)) Qty ,sum(ISNULL(t1.SignedQty *1000,0)) Qty2 ");
                    sqlstr.AppendLine(" from t_BAS_BucketStock t1");
                    sqlstr.AppendLine(" left join t_BAS_Parts t2");
                    sqlstr.AppendLine(" on t2.PartNo = t1.MaterialNo");
                    sqlstr.AppendLine(" left join t_BAS_Buckets t3");
                    sqlstr.AppendLine(" on t3.PartNo = t1.MaterialNo");
                    sqlstr.AppendLine(" where t1.Validflag=1 and t3.BucketNo is null");
                    sqlstr.AppendLine(" group by t1.BucketNo,t1.MaterialNo ,t2.PartName ");
                }
                else
                {
                    sqlstr.AppendLine(" select t1.BucketNo,t1.MaterialNo,t2.PartName,sum(ISNULL(t1.SignedQty * 1000,0)) Qty ,sum(ISNULL(t1.SignedQty *1000,0)) Qty2 ");
                    sqlstr.AppendLine(" from LineInventory.dbo.t_BAS_BucketStock t1");
                    sqlstr.AppendLine(" left join LineInventory.dbo.t_BAS_Parts t2");
                    sqlstr.AppendLine(" on t2.PartNo = t1.MaterialNo");
                    sqlstr.AppendLine(" left join t_BAS_Buckets t3");
                    sqlstr.AppendLine(" on t3.PartNo = t1.MaterialNo");
                    // In integrated mode, a bucket assignment counts only for the same Corp and
                    // MachineID. A material assigned to a bucket on another machine still shows
                    // here.
                    sqlstr.AppendLine(" and t3.Corp=t1.Corp and t3.MachineID=t1.MachineID");
                    sqlstr.AppendLine(" where t1.Validflag=1 and t3.BucketNo is null");
                    // Only AreaNo 1 rows of the current corp and machine are summed.
                    sqlstr.AppendLine(string.Format(" and t1.AreaNo=1 and t1.Corp='{0}' and t1.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                    sqlstr.AppendLine(" group by t1.BucketNo,t1.MaterialNo ,t2.PartName ");
                }

                return (new DB()).ExecuteDataTable(sqlstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存调整记录
        /// </summary>
        public void SaveBucketStockAdjustment(List<BucketStockAdjustmentModel> lt)
        {
            try
            {
                // Collects one INSERT per list item and sends the whole list to ExecuteSqlTran at
                // the end. Clearing the builder after each item keeps the statements separate. An
                // empty list gives an empty batch.
                List<string> sqlArray = new List<string>();
                StringBuilder sqlstr = new StringBuilder();

                if (!Mtd.IntegratedDbMode)
                {
                    foreach (BucketStockAdjustmentModel bsam in lt)
                    {
                        // AdjustFlag is multiplied into Qty when records are read back, so it
                        // carries the direction. For example, Qty 0.5 with a flag of -1 reads back
                        // as -500.
                        sqlstr.AppendFormat("Insert into t_BAS_BucketStockAdjustment(MaterialNo,BucketNo,Qty,AdjustFlag) VALUES('{0}','{1}',{2},{3})",
                            EscapeSql(bsam.MaterialNo), EscapeSql(bsam.BucketNo), bsam.Qty, bsam.AdjustFlag);
                        sqlArray.Add(sqlstr.ToString());
                        sqlstr.Clear();
                    }
                }
                else
                {
                    foreach (BucketStockAdjustmentModel bsam in lt)
                    {
                        sqlstr.AppendLine(" Insert into LineInventory.dbo.t_BAS_BucketStockAdjustment(MaterialNo,BucketNo,Qty,AdjustFlag,AreaNo,MachineID,Corp)");
                        // Integrated rows get AreaNo 1 and the current machine and corp. These are
                        // the same values GetAdjustmentRecord filters on, so saved rows can be
                        // read back.
                        sqlstr.AppendFormat(" VALUES('{0}','{1}',{2},{3},1,{4},'{5}')",
                            EscapeSql(bsam.MaterialNo), EscapeSql(bsam.BucketNo), bsam.Qty, bsam.AdjustFlag, Mtd.MachineID, Mtd.BU_Code);
                        sqlArray.Add(sqlstr.ToString());
                        sqlstr.Clear();
                    }
                }

                DB db = new DB();
                // No statement runs until both branches have built the full list.
                db.ExecuteSqlTran(sqlArray);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取调整记录
        /// </summary>
        public DataTable GetAdjustmentRecord(DateTime dtFrom,DateTime dtTo)
        {
            try
            {
                StringBuilder sqlstr = new StringBuilder();

                if (!Mtd.IntegratedDbMode)
                {
                    // Both bounds are inclusive and are sent as text to whole seconds. Any
                    // sub-second part of dtTo is dropped, so rows stamped later within that final
                    // second fall outside the range.
                    sqlstr.AppendFormat("select MaterialNo,BucketNo,Qty*AdjustFlag*1000 Qty,AdjustTime from t_BAS_BucketStockAdjustment where AdjustTime>='{0}' and AdjustTime<='{1}'", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else
                {
                    // Qty*AdjustFlag*1000 turns each stored adjustment into a signed value on the
                    // same ×1000 scale as the stock views.
                    sqlstr.AppendLine(" select MaterialNo,BucketNo,Qty*AdjustFlag*1000 Qty,AdjustTime from LineInventory.dbo.t_BAS_BucketStockAdjustment");
                    sqlstr.AppendLine(string.Format(" where AdjustTime>='{0}' and AdjustTime<='{1}'", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"),
                        dtTo.ToString("yyyy-MM-dd HH:mm:ss")));
                    // The current corp and machine scope the records, matching the values written
                    // by SaveBucketStockAdjustment.
                    sqlstr.AppendFormat("  and AreaNo=1 and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID);
                }

                return new DB().ExecuteDataTable(sqlstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Snapshots stock for one work order with a single INSERT…SELECT. Rows tagged Flag hold
        /// each material's summed valid SignedQty. Rows tagged Flag + 2 hold the summed
        /// UnitBarcodeWeight of unused barcodes (BeUsed=0). For example, Flag 1 writes stock rows
        /// as 1 and barcode rows as 3, so the two kinds stay apart under the same work order.
        /// Quantities are stored unscaled. Returns true when at least one row was inserted.
        /// </summary>
        public bool BucketStockWorkOrder(string WorkOrderNo, int Flag)
        {
            try
            {
                StringBuilder sqlstr = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    sqlstr.Clear();
                    sqlstr.AppendLine("   insert into [dbo].[t_BAS_BucketStockWorkOrder] ");
                    sqlstr.AppendLine("   ( ");
                    sqlstr.AppendLine(" 	[WorkOrderNo] ");
                    sqlstr.AppendLine(" 	,[Flag] ");
                    sqlstr.AppendLine(" 	,[MaterialNo] ");
                    sqlstr.AppendLine(" 	,[Qty] ");
                    sqlstr.AppendLine("   ) ");
                    sqlstr.AppendLine("   select  ");
                    sqlstr.AppendLine($"   '{EscapeSql(WorkOrderNo)}' ");
                    sqlstr.AppendLine($"   ,{Flag} ");
                    sqlstr.AppendLine("   ,[MaterialNo] ");
                    sqlstr.AppendLine("   ,SUM(ISNULL( [SignedQty],0)) ");
                    sqlstr.AppendLine("    from [dbo].[t_BAS_BucketStock] ");
                    sqlstr.AppendLine("    where [Validflag]=1 ");
                    sqlstr.AppendLine("   group by [MaterialNo] ");
                    sqlstr.AppendLine(" union ");
                    sqlstr.AppendLine(" all ");
                    sqlstr.AppendLine(" SELECT  ");
                    sqlstr.AppendLine($"   '{EscapeSql(WorkOrderNo)}' ");
                    sqlstr.AppendLine($"   ,{Flag + 2} ");
                    sqlstr.AppendLine(" ,l.[MaterialNo] ");
                    sqlstr.AppendLine(" ,SUM(ISNULL(l.[UnitBarcodeWeight],0))  as  BarcodeWeight   ");
                    sqlstr.AppendLine(" FROM [dbo].[t_BAS_MaterialBarcode] l ");
                    // The subquery only checks that the material has some bucket stock row, valid
                    // or not. MAX(BucketNo) serves only the not-null test.
                    sqlstr.AppendLine(" left join (select MaterialNo,MAX(BucketNo) BucketNo from [dbo].[t_BAS_BucketStock] group by MaterialNo) r ");
                    sqlstr.AppendLine(" on l.MaterialNo=r.MaterialNo ");
                    sqlstr.AppendLine(" where r.BucketNo is not null ");
                    sqlstr.AppendLine(" and l.BeUsed=0 ");
                    sqlstr.AppendLine(" group by l.[MaterialNo] ");
                }
                else
                {
                    sqlstr.Clear();
                    sqlstr.AppendLine("   insert into [dbo].[t_BAS_BucketStockWorkOrder] ");
                    sqlstr.AppendLine("   ( ");
                    sqlstr.AppendLine(" 	[WorkOrderNo] ");
                    sqlstr.AppendLine(" 	,[Flag] ");
                    sqlstr.AppendLine(" 	,[MaterialNo] ");
                    sqlstr.AppendLine(" 	,[Qty] ");
                    sqlstr.AppendLine("     ,MachineID");
                    sqlstr.AppendLine("     ,Corp");
                    sqlstr.AppendLine("   ) ");
                    sqlstr.AppendLine("   select  ");
                    sqlstr.AppendLine($"   '{EscapeSql(WorkOrderNo)}' ");
                    sqlstr.AppendLine($"   ,{Flag} ");
                    sqlstr.AppendLine("   ,[MaterialNo] ");
                    sqlstr.AppendLine("   ,SUM(ISNULL( [SignedQty],0)) ");
                    sqlstr.AppendLine("   ,MachineID");
                    sqlstr.AppendLine("   ,Corp");
                    sqlstr.AppendLine("    from LineInventory.[dbo].[t_BAS_BucketStock]  ");
                    sqlstr.AppendLine("    where [Validflag]=1 ");
                    // Only this corp's and machine's valid stock is summed, and grouping keeps one
                    // row per material.
                    sqlstr.AppendLine($" and Corp='{Mtd.BU_Code}' and MachineID={Mtd.MachineID}");
                    sqlstr.AppendLine("   group by Corp,MachineID,[MaterialNo] ");
                    sqlstr.AppendLine(" union all ");
                    sqlstr.AppendLine(" SELECT  ");
                    sqlstr.AppendLine($"   '{EscapeSql(WorkOrderNo)}' ");
                    sqlstr.AppendLine($"   ,{Flag + 2} ");
                    sqlstr.AppendLine(" ,l.[MaterialNo] ");
                    sqlstr.AppendLine(" ,SUM(ISNULL(l.[UnitBarcodeWeight],0))  as  BarcodeWeight   ");
                    sqlstr.AppendLine(" ,r.MachineID");
                    sqlstr.AppendLine(" ,r.Corp");
                    sqlstr.AppendLine(" FROM LineInventory.[dbo].[t_BAS_MaterialBarcode] l ");
                    sqlstr.AppendLine(" left join (select MaterialNo,MAX(BucketNo) BucketNo,MachineID,Corp from LineInventory.[dbo].[t_BAS_BucketStock] group by MaterialNo,MachineID,Corp) r ");
                    sqlstr.AppendLine(" on l.MaterialNo=r.MaterialNo ");
                    // The corp and machine conditions sit in the join. Combined with r.BucketNo is
                    // not null, they drop barcodes of materials that have no stock rows on this
                    // machine.
                    sqlstr.AppendLine($"and r.Corp='{Mtd.BU_Code}' and r.MachineID={Mtd.MachineID}");
                    sqlstr.AppendLine(" where r.BucketNo is not null ");
                    sqlstr.AppendLine(" and l.BeUsed=0 ");
                    sqlstr.AppendLine(" group by r.Corp,r.MachineID,l.[MaterialNo]  ");
                }


                DB db = new DB();
                // The affected count covers both union parts. False means neither stock rows nor
                // unused barcode weight were found.
                if(db.ExecuteNonQuery(sqlstr.ToString())>0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
