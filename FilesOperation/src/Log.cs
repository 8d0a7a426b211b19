namespace FilesOperation
{
    /// <summary>
    /// 同 Common.Log（两个名字各在一个程序集里）
    /// </summary>
    public class Log : Common.Log
    {
    }
}
