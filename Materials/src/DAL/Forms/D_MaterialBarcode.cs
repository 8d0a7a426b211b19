/*
 * Provides the data-access operations for material barcodes, part lookups and bucket stock used by
 * the manual batching screens, all as SQL text built with StringBuilder or string.Format and run
 * through a new DB instance per call. Every method reads the static Mtd.IntegratedDbMode flag.
 * When it is set, tables are qualified with LineInventory.dbo., and bucket-stock rows are tied to
 * Mtd.BU_Code and Mtd.MachineID. ImportBarcode chains isPartNoExisting, IsBarcodeExsiting and
 * AddBarcode for each row. AddMSTankStorage records stock and marks the barcode as used together.
 * Text values pass through EscapeSql before they are placed inside quotes.
 */
using System;
using System.Linq;
using System.Text;
using Materials.dbHelper;
using Materials.Model;
using System.Collections;
using System.Data;
using Materials.Common;

namespace Materials.DAL.Forms
{
    /// <summary>
    /// Has no fields, so instances share nothing; all state comes from arguments and the static Mtd
    /// settings read at each call.
    /// </summary>
    public class D_MaterialBarcode
    {
        /// <summary>
        /// SQL字符串转义
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal, e.g.
            // O'Neil becomes O''Neil. Null stays null, and string.Format then writes it as an
            // empty string, so a null filter below becomes like '%%' and matches every non-null
            // value.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取物料条码
        /// </summary>
        public DataTable GetMaterialBarcodes(MaterialBarcodeModel mbm)
        {
            // The catch blocks in this class only rethrow with throw;, which keeps the original
            // stack trace, so every failure reaches the caller unchanged.
            try
            {
                StringBuilder sqlstr = new StringBuilder();

                if (!Mtd.IntegratedDbMode)
                {
                    sqlstr.AppendLine("select t1.id,t1.Barcode,t1.MaterialNo,t2.PartName,t1.UnitBarcodeWeight,t1.ExpirationDate, ");
                    // BarcodeState is 0 for an unused barcode. It is 2 when the barcode is used
                    // and its bucket-stock row has Validflag 0. It is 1 when the barcode is used
                    // and the flag is anything else, including no stock row at all, since NULL=0
                    // is not true. Example: BeUsed=1 with Validflag NULL gives 1.
                    sqlstr.AppendLine("CASE WHEN t1.BeUsed=1 THEN CASE WHEN t3.Validflag=0 THEN 2 ELSE 1 END ELSE 0 END BarcodeState,t1.CreateTime from t_BAS_MaterialBarcode t1 ");
                    sqlstr.AppendLine(" left join t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo ");
                    sqlstr.AppendLine(" left join t_BAS_BucketStock t3 on t1.Barcode=t3.Barcode ");
                    // MaterialNo is matched against both the part number and the part name, so one
                    // search box covers either.
                    sqlstr.AppendFormat(" where t1.Barcode like '%{0}%' and (t1.MaterialNo like '%{1}%' or t2.PartName like '%{2}%')", EscapeSql(mbm.Barcode), EscapeSql(mbm.MaterialNo), EscapeSql(mbm.MaterialNo));
                    // This filter is on the left-joined parts table, so barcodes whose material
                    // has no class-5 part row are dropped as if the join were inner.
                    sqlstr.AppendLine(" and t2.PartClass='5' ");
                    if (mbm.OnlyShowNoUsed)
                    {
                        sqlstr.AppendLine(" and BeUsed=0 ");
                    }
                    if (mbm.QueryByDate)
                    {
                        // Both bounds are inclusive and are compared as the text Convert.ToString
                        // produces for DateFrom2 and DateTo2.
                        sqlstr.AppendFormat(" and t1.CreateTime>='{0}' and t1.CreateTime<='{1}' ", EscapeSql(Convert.ToString(mbm.DateFrom2)), EscapeSql(Convert.ToString(mbm.DateTo2)));
                    }
                    // Descending state puts used, invalid barcodes (2) first, then used ones (1),
                    // then unused ones (0).
                    sqlstr.Append(" Order by BarcodeState desc,Barcode,CreateTime");
                }
                else
                {
                    sqlstr.AppendLine("select t1.id,t1.Barcode,t1.MaterialNo,t2.PartName,t1.UnitBarcodeWeight,t1.ExpirationDate, ");
                    sqlstr.AppendLine("CASE WHEN t1.BeUsed=1 THEN CASE WHEN t3.Validflag=0 THEN 2 ELSE 1 END ELSE 0 END BarcodeState,t1.CreateTime ");
                    sqlstr.AppendLine(" from LineInventory.dbo.t_BAS_MaterialBarcode t1 ");
                    sqlstr.AppendLine(" left join LineInventory.dbo.t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo ");
                    sqlstr.AppendLine(" left join LineInventory.dbo.t_BAS_BucketStock t3 on t1.Barcode=t3.Barcode ");
                    // This text lands before the where clause, so it extends the LEFT JOIN's ON
                    // condition. Stock rows from other Corp or MachineID values are ignored, and
                    // the barcode still appears with a NULL stock match instead of being filtered
                    // out.
                    sqlstr.AppendLine(string.Format(" and t3.Corp='{0}' and t3.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                    sqlstr.AppendFormat(" where t1.Barcode like '%{0}%' and (t1.MaterialNo like '%{1}%' or t2.PartName like '%{2}%')", EscapeSql(mbm.Barcode), EscapeSql(mbm.MaterialNo), EscapeSql(mbm.MaterialNo));
                    sqlstr.AppendLine(" and t2.PartClass='5' ");
                    if (mbm.OnlyShowNoUsed)
                    {
                        sqlstr.AppendLine(" and BeUsed=0  ");
                    }
                    if (mbm.QueryByDate)
                    {
                        sqlstr.AppendFormat(" and t1.CreateTime>='{0}' and t1.CreateTime<='{1}' ", EscapeSql(Convert.ToString(mbm.DateFrom2)), EscapeSql(Convert.ToString(mbm.DateTo2)));
                    }
                    sqlstr.AppendLine(" Order by BarcodeState desc,Barcode,CreateTime");
                }

                return (new DB()).ExecuteDataTable(sqlstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 是否条码已存在
        /// </summary>
        public bool IsBarcodeExsiting(MaterialBarcodeModel mbm)
        {
            try
            {
                DB db = new DB();

                // Placeholder {1} is the optional LineInventory.dbo. prefix and {0} is the escaped
                // barcode. Any count of 1 or more means the barcode exists.
                int ret = int.Parse(db.ExecuteScalar(string.Format("select COUNT(id) from {1}t_BAS_MaterialBarcode where Barcode='{0}'", EscapeSql(mbm.Barcode), Mtd.IntegratedDbMode?"LineInventory.dbo.":string.Empty)).ToString());
                if (ret > 0)
                    return true;
                else return false;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加条码
        /// </summary>
        public void AddBarcode(MaterialBarcodeModel mbm)
        {
            try
            {
                StringBuilder sqlstr = new StringBuilder();
                // Placeholder {6} carries the table prefix. UnitBarcodeWeight is written unquoted
                // as a number. ExpirationDate is quoted using its default string form in the
                // current culture.
                sqlstr.AppendFormat("INSERT INTO {6}t_BAS_MaterialBarcode(Barcode,MaterialNo,UnitBarcodeWeight,ExpirationDate,WorkOrderNo,MaterialIssueNo)" +
                            " VALUES('{0}','{1}',{2},'{3}','{4}','{5}')",
                                            EscapeSql(mbm.Barcode), EscapeSql(mbm.MaterialNo), mbm.UnitBarcodeWeight, mbm.ExpirationDate,EscapeSql(mbm.WorkOrderNo),EscapeSql(mbm.MaterialIssueNo)
                    ,Mtd.IntegratedDbMode?"LineInventory.dbo.":string.Empty);
                DB db = new DB();
                db.ExecuteNonQuery(sqlstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 导入条码
        /// </summary>
        public int ImportBarcode(DataTable dt,bool NeedCheckExpirationDate)
        {
            try
            {
                Mtd mtd = new Mtd();
                int sucCount = 0;

                // Columns are read by position: 0 barcode, 1 material number, 2 unit weight, 3
                // expiration date, 4 work order, 5 material issue number. Any row lacking column 5
                // throws and ends the import.
                foreach (DataRow dr in dt.Rows)
                {
                    MaterialBarcodeModel mbm = new MaterialBarcodeModel();
                    
                    // Rows whose weight text fails mtd.isFloat are skipped without counting.
                    if (mtd.isFloat(dr[2].ToString()))
                    {
                        if (NeedCheckExpirationDate)
                        {
                            // With the date check on, a blank or non-date expiration skips the
                            // row. Without it, every row gets 9999/1/1 as its expiration.
                            if (!mtd.IsDate(dr[3].ToString()) || string.IsNullOrWhiteSpace(dr[3].ToString()))
                            {
                                continue;
                            }

                            mbm.ExpirationDate = DateTime.Parse(dr[3].ToString());
                        }
                        else mbm.ExpirationDate = DateTime.Parse("9999/1/1");

                        mbm.Barcode = dr[0].ToString();
                        mbm.MaterialNo = dr[1].ToString();
                        mbm.UnitBarcodeWeight = decimal.Parse(dr[2].ToString());
                        mbm.WorkOrderNo = dr[4].ToString();
                        mbm.MaterialIssueNo = dr[5].ToString();

                        PartsModel pm = new PartsModel();
                        pm.PartNo = dr[1].ToString();

                        // A row is inserted only when its material number exists as a part and its
                        // barcode is not yet stored. A barcode repeated later in the same table is
                        // therefore rejected by the check that follows the first insert.
                        if (isPartNoExisting(pm) && !IsBarcodeExsiting(mbm))
                        {
                            AddBarcode(mbm);
                            sucCount++;
                        }
                    }
                }

                // Counts only rows actually inserted. For example, 10 rows with 2 bad weights and
                // 1 existing barcode return 7.
                return sucCount;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 条码是否可以删除
        /// </summary>
        public bool BarcodeCanBeDelete(MaterialBarcodeModel mbm)
        {
            try
            {
                DB db = new DB();

                // Looks only for rows flagged BeUsed=1, so a barcode that does not exist at all
                // also returns true.
                int ret = int.Parse(db.ExecuteScalar(string.Format("select COUNT(id) from {1}t_BAS_MaterialBarcode where Barcode='{0}' and BeUsed=1", EscapeSql(mbm.Barcode),Mtd.IntegratedDbMode ? "LineInventory.dbo." : string.Empty)).ToString());
                if (ret <= 0)
                    return true;
                else return false;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除条码
        /// </summary>
        public void DeleteBarcode(MaterialBarcodeModel mbm)
        {
            try
            {
                StringBuilder sqlstr = new StringBuilder();
                // Deletes every row with this barcode whatever its BeUsed value; the used-state
                // test is BarcodeCanBeDelete.
                sqlstr.AppendFormat("DELETE FROM {1}t_BAS_MaterialBarcode WHERE Barcode='{0}'", EscapeSql(mbm.Barcode), Mtd.IntegratedDbMode ? "LineInventory.dbo." : string.Empty);
                DB db = new DB();
                db.ExecuteNonQuery(sqlstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取物料
        /// </summary>
        public DataTable GetParts()
        {
            try
            {
                DB db = new DB();
                // Lists only valid parts of class 5, sorted by part number.
                return db.ExecuteDataTable(string.Format("select PartNo,PartName,UnitBarcodeWeight from {0}t_BAS_Parts where ValidFlag=1 and PartClass='5' order by PartNo", Mtd.IntegratedDbMode?"LineInventory.dbo.":string.Empty));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取称量斗及物料
        /// </summary>
        public DataTable GetTankAndMaterials()
        {
            try
            {
                StringBuilder sqlstr = new StringBuilder();
                // ScaleNum 0 selects only the MT bucket group. These queries use t_BAS_Buckets
                // without the LineInventory.dbo. prefix in both database modes.
                if (Mtd.ScaleNum == 0)//出料秤
                {
                    sqlstr.AppendLine(" select BucketNo,PartNo from t_BAS_Buckets");
                    // The last two characters of BucketNo are cast to int, so bucket numbers must
                    // end in two digits. For example, a bucket ending in 03 is kept when
                    // MSBucketNum is 5.
                    sqlstr.AppendLine(string.Format(" where CAST(RIGHT(BucketNo,2) AS INT)<={0} and BucketGroup='MT'",Mtd.MSBucketNum));
                }
                else
                {
                    sqlstr.AppendLine(" select BucketNo,PartNo from t_BAS_Buckets");
                    sqlstr.AppendLine(string.Format(" where CAST(RIGHT(BucketNo,2) AS INT)<={0} and BucketGroup!='MT'",Mtd.MachineNum()));

                    // The MT buckets are added to the non-MT list only when OnLineManualScaleType
                    // is 2 or more and MSBucket is set.
                    if (Mtd.OnLineManualScaleType >= 2 && Mtd.MSBucket)
                    {
                        sqlstr.AppendLine(" union all");
                        sqlstr.AppendLine(" select BucketNo,PartNo from t_BAS_Buckets");
                        sqlstr.AppendLine(string.Format(" where CAST(RIGHT(BucketNo,2) AS INT)<={0} and BucketGroup='MT'", Mtd.MSBucketNum));
                    }
                }
                DB db = new DB();   
                return db.ExecuteDataTable(sqlstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 手动配料-新增罐库存-无条码
        /// </summary>
        public void AddTankStorageWithoutBarcode(string MaterialNo, string TankNo, decimal dWt)
        {
            try
            {
                DB db = new DB();
                StringBuilder sqlstr = new StringBuilder();

                if (!Mtd.IntegratedDbMode)
                {
                    // Qty and SignedQty both start at the weighed amount dWt.
                    sqlstr.AppendFormat("insert into t_BAS_BucketStock(MaterialNo,BucketNo,Qty,SignedQty) values('{0}','{1}',{2},{3})", EscapeSql(MaterialNo), EscapeSql(TankNo), dWt, dWt);
                }
                else
                {
                    // In integrated mode the row also gets AreaNo 1 and the current Corp and
                    // MachineID, which GetMaterialBarcodes matches on when it joins stock.
                    sqlstr.AppendFormat("insert into LineInventory.dbo.t_BAS_BucketStock(MaterialNo,BucketNo,Qty,SignedQty,AreaNo,Corp,MachineID) values('{0}','{1}',{2},{3},1,'{4}',{5})",
                        EscapeSql(MaterialNo), EscapeSql(TankNo), dWt, dWt,Mtd.BU_Code,Mtd.MachineID);
                }

                db.ExecuteNonQuery(sqlstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取人工配料系统中物料号
        /// </summary>
        public DataTable GetMSMaterials()
        {
            try
            {
                StringBuilder sqlstr = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // Keeps class-5 valid parts that have no bucket row, using a left join plus
                    // BucketNo is null, so parts already assigned to a bucket are left out.
                    sqlstr.AppendLine(" select t1.PartNo MaterialNo,PartName MaterialName ");
                    sqlstr.AppendLine(" from t_BAS_Parts t1");
                    sqlstr.AppendLine(" left join t_BAS_Buckets t2");
                    sqlstr.AppendLine(" on t2.PartNo = t1.PartNo");
                    sqlstr.AppendLine(" where t1.PartClass=5 and t1.ValidFlag=1");
                    sqlstr.AppendLine(" and t2.BucketNo is null  ");
                    sqlstr.AppendLine(" order by t1.PartNo");
                }
                else
                {
                    sqlstr.AppendLine(" select t1.PartNo MaterialNo,PartName MaterialName ");
                    sqlstr.AppendLine(" from LineInventory.dbo.t_BAS_Parts t1");
                    sqlstr.AppendLine(" left join t_BAS_Buckets t2");
                    sqlstr.AppendLine(" on t2.PartNo = t1.PartNo");
                    // Because this condition is in the ON clause, only buckets of this Corp and
                    // MachineID count. A part held in a bucket on another machine is still listed.
                    sqlstr.AppendLine(string.Format(" and t2.Corp='{0}' and t2.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                    sqlstr.AppendLine(" where t1.PartClass=5 and t1.ValidFlag=1");
                    sqlstr.AppendLine(" and t2.BucketNo is null ");
                    sqlstr.AppendLine(" order by t1.PartNo");
                }

                return (new DB()).ExecuteDataTable(sqlstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 人工配料系统获取物料条码
        /// </summary>
        public DataTable GetMaterialBarcode()
        {
            try
            {
                StringBuilder sqlstr = new StringBuilder();

                if (!Mtd.IntegratedDbMode)
                {
                    // MaterialBarcode joins the two fields with a dash, e.g. MaterialNo M01 and
                    // Barcode B7 give M01-B7.
                    sqlstr.AppendLine(" select Barcode,MaterialNo,MaterialNo +'-'+ Barcode MaterialBarcode");
                    // Missing weights read as 0 and missing expirations as 2000-1-1, so callers
                    // always receive values in these columns.
                    sqlstr.AppendLine(" ,ISNULL(UnitBarcodeWeight,0) UnitBarcodeWeight,ISNULL(ExpirationDate,'2000-1-1') ExpirationDate,LotNo ");
                    sqlstr.AppendLine(" from t_BAS_MaterialBarcode");
                    // Only barcodes not yet consumed are offered; AddMSTankStorage sets BeUsed=1
                    // once one is stocked.
                    sqlstr.AppendLine(" where BeUsed=0");
                    sqlstr.AppendLine(" order by MaterialNo,Barcode");
                }
                else
                {
                    sqlstr.AppendLine(" select Barcode,MaterialNo,MaterialNo +'-'+ Barcode MaterialBarcode");
                    sqlstr.AppendLine(" ,ISNULL(UnitBarcodeWeight,0) UnitBarcodeWeight,ISNULL(ExpirationDate,'2000-1-1') ExpirationDate,LotNo ");
                    sqlstr.AppendLine(" from LineInventory.dbo.t_BAS_MaterialBarcode");
                    sqlstr.AppendLine(" where BeUsed=0");
                    sqlstr.AppendLine(" order by MaterialNo,Barcode");
                }

                return (new DB()).ExecuteDataTable(sqlstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 手动配料-新增罐库存-有条码
        /// </summary>
        public void AddMSTankStorage(string MaterialNo, decimal dWt,string Barcode,string LotNo,int MachineID)
        {
            try
            {
                ArrayList sqlarray = new ArrayList();
                StringBuilder sqlstr = new StringBuilder();

                if (!Mtd.IntegratedDbMode)
                {
                    sqlstr.AppendLine(" insert into t_BAS_BucketStock(MaterialNo,BucketNo,Qty,SignedQty,Barcode,LotNo) ");
                    // BucketNo is always 0 here, and Qty and SignedQty both take dWt, which fills
                    // the {1} placeholder twice.
                    sqlstr.AppendFormat(" values('{0}',0,{1},{1}", EscapeSql(MaterialNo), dWt);
                    // A blank or whitespace-only barcode or lot number is stored as SQL NULL
                    // rather than as an empty string.
                    if (!string.IsNullOrWhiteSpace(Barcode))
                    {
                        sqlstr.AppendLine(string.Format(" ,'{0}'", EscapeSql(Barcode)));
                    }
                    else sqlstr.AppendLine(string.Format(" ,NULL"));

                    if (!string.IsNullOrWhiteSpace(LotNo))
                    {
                        sqlstr.AppendLine(string.Format(" ,'{0}'", EscapeSql(LotNo)));
                    }
                    else sqlstr.AppendLine(string.Format(" ,NULL"));
                    sqlstr.AppendLine(" )");

                    // The insert text is copied into the list here, before Clear reuses the
                    // builder for the update statement.
                    sqlarray.Add(sqlstr.ToString());

                    //修改条码已使用状态
                    if (!string.IsNullOrWhiteSpace(Barcode))
                    {
                        sqlstr.Clear();
                        sqlstr.AppendLine(" update t_BAS_MaterialBarcode");
                        sqlstr.AppendLine(" set BeUsed=1");
                        sqlstr.AppendLine(string.Format(" where Barcode='{0}'", EscapeSql(Barcode)));

                        sqlarray.Add(sqlstr.ToString());
                    }
                }
                else
                {
                    sqlstr.AppendLine(" insert into LineInventory.dbo.t_BAS_BucketStock(MaterialNo,BucketNo,Qty,SignedQty,Barcode,LotNo,AreaNo,Corp,MachineID) ");
                    sqlstr.AppendFormat(" values('{0}',0,{1},{1}", EscapeSql(MaterialNo), dWt);
                    if (!string.IsNullOrWhiteSpace(Barcode))
                    {
                        sqlstr.AppendLine(string.Format(" ,'{0}'", EscapeSql(Barcode)));
                    }
                    else sqlstr.AppendLine(string.Format(" ,NULL"));

                    if (!string.IsNullOrWhiteSpace(LotNo))
                    {
                        sqlstr.AppendLine(string.Format(" ,'{0}'", EscapeSql(LotNo)));
                    }
                    else sqlstr.AppendLine(string.Format(" ,NULL"));
                    // Supplies AreaNo 1 and the current Corp and MachineID after the Barcode and
                    // LotNo values, matching the column order in the insert list.
                    sqlstr.AppendLine(string.Format(" ,1,'{0}',{1}",Mtd.BU_Code,Mtd.MachineID));
                    sqlstr.AppendLine(" )");

                    sqlarray.Add(sqlstr.ToString());

                    //修改条码已使用状态
                    if (!string.IsNullOrWhiteSpace(Barcode))
                    {
                        sqlstr.Clear();
                        sqlstr.AppendLine(" update LineInventory.dbo.t_BAS_MaterialBarcode");
                        sqlstr.AppendLine(" set BeUsed=1");
                        sqlstr.AppendLine(string.Format(" where Barcode='{0}'", EscapeSql(Barcode)));

                        sqlarray.Add(sqlstr.ToString());
                    }
                }


                DB db = new DB();
                // The list holds the stock insert and, when a barcode was given, the BeUsed
                // update, in that order; both go to ExecuteSqlTran_1 in a single call.
                db.ExecuteSqlTran_1(sqlarray);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 物料号是否存在
        /// </summary>
        public bool isPartNoExisting(PartsModel pm)
        {
            try
            {
                DB db = new DB();

                // Here {0} is the table prefix and {1} the escaped part number. Any count above
                // zero means the part exists; its ValidFlag and PartClass are not checked.
                int ret = int.Parse(db.ExecuteScalar(string.Format("select COUNT(PartNo) from {0}t_BAS_Parts where PartNo='{1}'", Mtd.IntegratedDbMode ? "LineInventory.dbo." : string.Empty, EscapeSql(pm.PartNo))).ToString());
                if (ret > 0)
                    return true;
                else return false;
            }
            catch
            {
                throw;
            }
        }
    }
}
