/*
 * Both constructors have empty bodies, and the connection string is not kept.
 */
namespace ControllerDAL
{
    /// <summary>
    /// 参数配置表（控制器只建立，不读取）
    /// </summary>
    public class D_AppConfig
    {
        public D_AppConfig()
        { }
        public D_AppConfig(string connectionString)
        { }
    }
}
