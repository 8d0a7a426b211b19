using System.IO;

namespace Common
{
    /// <summary>
    /// 文件与目录操作
    /// </summary>
    public class FilesOperation
    {
        /// <summary>
        /// 目录不存在时创建
        /// </summary>
        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }
    }
}
