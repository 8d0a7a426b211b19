/*
 * Business-layer pass-through for weighing-bucket and material lookup and for manual tank stock
 * entry. Each call goes unchanged to the D_MaterialBarcode created with the instance.
 */
using System.Data;
using Materials.DAL.Forms;

namespace Materials.BLL.Forms
{
    /// <summary>
    /// 物料条码及料桶入料
    /// </summary>
    public class B_MaterialBarcode
    {
        D_MaterialBarcode dal = new D_MaterialBarcode();

        /// <summary>
        /// 获取称量斗及物料
        /// </summary>
        public DataTable GetTankAndMaterials()
        {
            return dal.GetTankAndMaterials();
        }

        /// <summary>
        /// 手动配料-新增罐库存-无条码（重量 kg）
        /// </summary>
        public void AddTankStorageWithoutBarcode(string MaterialNo, string TankNo, decimal dWt)
        {
            // The weight is not checked for range or sign before it is forwarded.
            dal.AddTankStorageWithoutBarcode(MaterialNo, TankNo, dWt);
        }
    }
}
