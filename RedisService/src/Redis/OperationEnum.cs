namespace RedisService.Redis
{
    /// <summary>
    /// 点位读写结果
    /// </summary>
    public enum OperationEnum
    {
        /// <summary>成功</summary>
        Success = 0,
        /// <summary>读写出错（连接异常或点位不存在）</summary>
        Fail = 1,
        /// <summary>写入后驱动在超时内未完成</summary>
        TimeOut = 2
    }
}
