namespace Reports.Logger
{
    /// <summary>
    /// D_AppConfig、D_OperationLog 引用此命名空间；日志由 FilesOperation.Log 写
    /// </summary>
    internal static class LoggerNamespace { }
}
