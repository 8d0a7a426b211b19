using dbHelper;

namespace ControllerDAL
{
    /// <summary>
    /// 参数配置表（控制器只建立，不读取）
    /// </summary>
    public class D_AppConfig
    {
        private readonly DB db;
        public D_AppConfig()
        {
            db = new DB();
        }
        public D_AppConfig(string connectionString)
        {
            db = new DB(connectionString);
        }
    }
}
