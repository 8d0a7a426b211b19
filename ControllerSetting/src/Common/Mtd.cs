/*
 * Holds process-wide settings and a language table as mutable static fields that other code copies
 * in, and offers word lookup and path helpers built on them. GetWordByCode reads Language and
 * languageDic, so both must be filled before translated text can appear; until then each lookup
 * returns the fallback text. MachineNum multiplies the three scale counters, which stay 0 until
 * they are assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace ControllerSetting.Common
{
    /// <summary>
    /// 公共方法类（FrmTemp.setForm() 把系统配置复制到这里）
    /// </summary>
    public class Mtd
    {
        #region 公共属性

        /// <summary>
        /// Redis连接
        /// </summary>
        public static string RedisConns = string.Empty;

        /// <summary>
        /// Redis库IP
        /// </summary>
        public static string RedisIP = string.Empty;

        public static int ScaleNum = 0;

        public static int EmptyScaleNum = 0;

        public static int EachScaleBucketNum = 0;

        #endregion

        #region 多语言转换

        /// <summary>
        /// 当前语言
        /// </summary>
        public static string Language = string.Empty;

        /// <summary>
        /// 语言类型为key，值为一个Hashtable{[单词编码,单词]...}
        /// </summary>
        public static Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();

        /// <summary>
        /// 获取单词通过单词编码，取不到时返回 msg
        /// </summary>
        /// <param name="wordCode">单词编码</param>
        /// <param name="msg">非选择语言时显示的文字（一般是中文）</param>
        public static string GetWordByCode(string wordCode, string msg)
        {
            // Falls back to msg when no pack is loaded or there is none for the current language.
            if (languageDic == null || languageDic.Count <= 0 || !languageDic.ContainsKey(Language))
            {
                return msg;
            }
            Hashtable hashtable = languageDic[Language];
            if (hashtable == null)
            {
                return msg;
            }
            // A code that is missing, or that maps to null, also gives msg, so callers receive the
            // fallback instead of an empty entry.
            return (hashtable.ContainsKey(wordCode) && hashtable[wordCode] != null) ? hashtable[wordCode].ToString() : msg;
        }

        #endregion

        /// <summary>
        /// 当前程序集所在目录
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a URI, so its path part is taken and percent escapes such as %20 are
                // decoded before the directory is cut off.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        /// <summary>
        /// 上层目录（设备配置文件 DeviceService.xml 等所在目录）；在最后一个目录分隔符处截断
        /// </summary>
        public static string AssemblyDirectoryPre
        {
            // Example: for C:\App\bin this gives C:\App. The path needs at least one separator,
            // because LastIndexOfAny returns -1 otherwise and Substring then throws.
            get { return AssemblyDirectory.Substring(0, AssemblyDirectory.LastIndexOfAny(new[] { '\\', '/' })); }
        }

        /// <summary>
        /// 扩充机台槽数：(称数 - 空称数) × 每称料桶数
        /// </summary>
        public static int MachineNum()
        {
            // Example: ScaleNum 4, EmptyScaleNum 1 and EachScaleBucketNum 6 give (4 - 1) × 6 = 18.
            return (ScaleNum - EmptyScaleNum) * EachScaleBucketNum;
        }
    }
}
