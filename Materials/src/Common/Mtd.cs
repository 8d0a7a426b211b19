/*
 * Presents the material module's settings and login data, read live from FrmTemp's static
 * dictionaries, as typed properties: text, integers that default to 0, and Y flags. MachineNum
 * combines three integer settings into a slot count. GetWordByCode looks up translated text for
 * the configured language; it logs any error, swallows it and returns the fallback. The two Redis
 * handles are plain static fields with no initializer, and nothing in this class assigns them. The
 * instance methods check whether strings parse as decimals or dates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FilesOperation;
using RedisService.Redis;

namespace Materials.Common
{
    /// <summary>
    /// 公共方法类：设置取自 FrmTemp 保存的进程内系统配置和登录用户（fromInitialize 或主程序赋值）
    /// </summary>
    public class Mtd
    {
        #region 公共属性

        /// <summary>
        /// 系统配置项，没有时为 null
        /// </summary>
        private static string Setting(string key)
        {
            Dictionary<string, string> config = global::FrmTemp.FrmTemp.AppSystemConfig;
            string value;
            // A missing config dictionary is treated the same as a missing key.
            return config != null && config.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// 整数配置项，没有或为空时为 0
        /// </summary>
        private static int IntSetting(string key)
        {
            string value = Setting(key);
            // A null, empty or whitespace value gives 0. Any other text goes through
            // Convert.ToInt32, which throws FormatException on text such as "4a".
            return string.IsNullOrWhiteSpace(value) ? 0 : Convert.ToInt32(value);
        }

        /// <summary>
        /// 是否配置项，Y 为是
        /// </summary>
        private static bool FlagSetting(string key)
        {
            string value = Setting(key);
            // The value is trimmed and upper-cased, so " y " and "Y" both count as set. Null,
            // empty or any other text counts as not set.
            return value != null && value.Trim().ToUpper() == "Y";
        }

        /// <summary>
        /// 数据库连接串（{0} 数据库IP，{1} 连接超时）
        /// </summary>
        public static string ConnString { get { return Setting("connstring"); } }

        /// <summary>
        /// 数据库IP
        /// </summary>
        public static string DBIP { get { return Setting("DBIP"); } }

        /// <summary>
        /// 机台ID
        /// </summary>
        public static string MachineID { get { return Setting("MachineID") ?? string.Empty; } }

        /// <summary>
        /// BU代码
        /// </summary>
        public static string BU_Code { get { return Setting("BU_Code") ?? string.Empty; } }

        /// <summary>
        /// 是否integrated模式启机（使用 LineInventory 库）
        /// </summary>
        public static bool IntegratedDbMode { get { return FlagSetting("IntegratedDbMode"); } }

        public static int ScaleNum { get { return IntSetting("ScaleNum"); } }

        public static int EmptyScaleNum { get { return IntSetting("EmptyScaleNum"); } }

        public static int EachScaleBucketNum { get { return IntSetting("EachScaleBucketNum"); } }

        /// <summary>
        /// 手工秤料桶数
        /// </summary>
        public static int MSBucketNum { get { return IntSetting("MSBucketNum"); } }

        /// <summary>
        /// 是否有手工秤料桶
        /// </summary>
        public static bool MSBucket { get { return FlagSetting("MSBucket"); } }

        /// <summary>
        /// 在线手工秤类型（>=2 时手工秤带料桶）
        /// </summary>
        public static int OnLineManualScaleType { get { return IntSetting("OnLineManualScaleType"); } }

        /// <summary>
        /// Redis连接
        /// </summary>
        public static string RedisConns { get { return Setting("RedisConns"); } }

        /// <summary>
        /// Redis库IP
        /// </summary>
        public static string RedisIP { get { return Setting("RedisIP"); } }

        /// <summary>
        /// These fields start null and stay null until code assigns them.
        /// </summary>
        public static RedisServer rdServer;
        public static RedisDatabaseEx rhdb14;

        /// <summary>
        /// 当前登录操作员
        /// </summary>
        public static string UserName
        {
            get
            {
                Dictionary<string, string> user = global::FrmTemp.FrmTemp.AppLoginUser;
                string value;
                return user != null && user.TryGetValue("UserName", out value) ? value : string.Empty;
            }
        }

        /// <summary>
        /// 扩充机台槽数
        /// </summary>
        public static int MachineNum()
        {
            // All three inputs are read again from the config on each call. Example: ScaleNum 5,
            // EmptyScaleNum 0 and EachScaleBucketNum 4 give 20. A missing setting reads as 0, so a
            // missing ScaleNum or bucket count makes the result 0 or less.
            return (ScaleNum - EmptyScaleNum) * EachScaleBucketNum;
        }

        #endregion

        #region 多语言转换

        /// <summary>
        /// 当前语言
        /// </summary>
        public static string Language { get { return Setting("Language") ?? string.Empty; } }

        /// <summary>
        /// 语言包：语种 -> {单词编码, 文字}
        /// </summary>
        public static Dictionary<string, Hashtable> languageDic { get { return global::FrmTemp.FrmTemp.AppLanguageDic; } }

        /// <summary>
        /// 获取单词通过单词编码，没有时返回 msg
        /// </summary>
        public static string GetWordByCode(string wordCode, string msg)
        {
            try
            {
                // The Language property turns a missing setting into an empty string, so
                // ContainsKey gets a non-null key.
                if (languageDic == null || !languageDic.ContainsKey(Language))
                {
                    return msg;
                }
                Hashtable hashtable = languageDic[Language];
                return (hashtable != null && hashtable.ContainsKey(wordCode) && hashtable[wordCode] != null) ? hashtable[wordCode].ToString() : msg;
            }
            catch (Exception ex)
            {
                // Any failure during the lookup is logged at Trace level, and the fallback text is
                // returned in place of the exception.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Trace);
                return msg;
            }
        }

        #endregion

        /// <summary>
        /// 是否数字（能被 decimal.Parse 读取）
        /// </summary>
        public bool isFloat(string str)
        {
            decimal d;
            // TryParse uses the current culture, so whether "1,5" is accepted depends on the
            // regional settings; null or empty text returns false.
            return decimal.TryParse(str, out d);
        }

        /// <summary>
        /// 是否日期（能被 DateTime.Parse 读取）
        /// </summary>
        public bool IsDate(string str)
        {
            DateTime d;
            // Also culture-dependent, so the same text can pass on one machine and fail on
            // another; null or empty text returns false.
            return DateTime.TryParse(str, out d);
        }
    }
}
