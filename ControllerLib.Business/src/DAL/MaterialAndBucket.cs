/*
 * Provides bucket material and stock access through the DB helper. AddBarcodeStock turns an unused
 * material barcode into a stock row for the bucket holding that material and marks the barcode
 * used, both in one ExecuteSqlTran batch.
 */
using dbHelper;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ControllerDAL
{
    /// <summary>
    /// 料桶材料与库存
    /// </summary>
    public class MaterialAndBucket
    {
        private readonly DB db;
        public MaterialAndBucket()
        {
            db = new DB();
        }
        public MaterialAndBucket(string connectionString)
        {
            db = new DB(connectionString);
        }

        /// <summary>
        /// 料桶的材料：BucketNo, PartNo, PartName
        /// </summary>
        public DataSet GetMaterialBuckets()
        {
            // The left join keeps buckets whose PartNo matches no part, giving them a null
            // PartName.
            return db.Query("select b.BucketNo,b.PartNo,p.PartName from t_BAS_Buckets b left join t_BAS_Parts p on p.PartNo=b.PartNo order by b.BucketNo");
        }

        /// <summary>
        /// 料桶库存：BucketNo, Qty（有效库存 SignedQty 之和，kg）
        /// </summary>
        public DataSet GetBucketsQty()
        {
            // Buckets without any valid stock rows do not appear.
            return db.Query("select BucketNo,SUM(SignedQty) Qty from t_BAS_BucketStock where Validflag=1 group by BucketNo");
        }

        /// <summary>
        /// 扫描的未使用材料条码入装该材料的料桶，条码置为已使用；找不到时返回 false
        /// </summary>
        public bool AddBarcodeStock(string Barcode)
        {
            // The inner join returns nothing when no bucket holds the material. With several such
            // buckets, the first row returned is used.
            DataTable dt = db.Query("select t1.MaterialNo,t1.UnitBarcodeWeight,t1.LotNo,t2.BucketNo from t_BAS_MaterialBarcode t1 inner join t_BAS_Buckets t2 on t2.PartNo=t1.MaterialNo where t1.Barcode=@Barcode and t1.BeUsed=0",
                new SqlParameter("@Barcode", Barcode)).Tables[0];
            // Returns before any write, so an unknown or already used barcode changes nothing.
            if (dt.Rows.Count == 0) return false;
            DataRow row = dt.Rows[0];
            // Qty and SignedQty both start at UnitBarcodeWeight. SignedQty is the balance that
            // AddRealTimeWeighingRecord later debits.
            db.ExecuteSqlTran(new List<KeyValuePair<string, SqlParameter[]>>
            {
                new KeyValuePair<string, SqlParameter[]>("insert into t_BAS_BucketStock(MaterialNo,BucketNo,Qty,SignedQty,Barcode,LotNo) values(@MaterialNo,@BucketNo,@Qty,@Qty,@Barcode,@LotNo)",
                    new[] { new SqlParameter("@MaterialNo", row["MaterialNo"]), new SqlParameter("@BucketNo", row["BucketNo"]), new SqlParameter("@Qty", row["UnitBarcodeWeight"]),
                        new SqlParameter("@Barcode", Barcode), new SqlParameter("@LotNo", SqlDbType.NVarChar, 50) { Value = row["LotNo"] } }),
                new KeyValuePair<string, SqlParameter[]>("update t_BAS_MaterialBarcode set BeUsed=1 where Barcode=@Barcode", new[] { new SqlParameter("@Barcode", Barcode) })
            });
            return true;
        }
    }
}
