/*
 * Holds process-wide static state for the report application: session and machine identity,
 * database and Redis settings, the AppConfigList loaded by B_AppConfig, and the language
 * dictionary read by GetWordByCode. It also provides DES string encryption with a fixed IV, lookup
 * of Name/Value pairs in app.config.xml in the base directory, and the assembly folder paths
 * LoginFrom uses to find plugins. All members are static with no locking, so a value set by one
 * caller is seen by every other.
 */
using FilesOperation;
using RedisService.Redis;
using Reports.BLL;
using Reports.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FrmTemp;

namespace Reports.Common
{
    /// <summary>
    /// 公共方法类
    /// </summary>
    public class Mtd
    {
        #region 公共属性

        /// <summary>
        /// 日志名
        /// </summary>
        public static string LogNmae = "ReportsLog";

        /// <summary>
        /// 机台ID
        /// </summary>
        public static string MachineID = string.Empty;

        /// <summary>
        /// BU代码
        /// </summary>
        public static string BU_Code = string.Empty;

        public static RedisServer rdServer;
        public static RedisDatabaseEx rhdb14;
               
        public static bool DatabaseConnectionOK = true;

        /// <summary>
        /// ScaleNum, EmptyScaleNum and EachScaleBucketNum feed MachineNum; all three start at zero,
        /// so MachineNum returns 0 until they are set.
        /// </summary>
        public static int ScaleNum = 0;

        public static int EmptyScaleNum = 0;

        public static int EachScaleBucketNum = 0;

        /// <summary>
        /// 当前登录操作员
        /// </summary>
        public static string UserName = string.Empty;

        /// <summary>
        /// 当前登录操作员编号
        /// </summary>
        public static string UserNo = string.Empty;

        /// <summary>
        /// 数据库连接串
        /// </summary>
        public static string ConnString = string.Empty;

        /// <summary>
        /// 数据库IP
        /// </summary>
        public static string DBIP = string.Empty;

        /// <summary>
        /// Redis连接
        /// </summary>
        public static string RedisConns = string.Empty;

        /// <summary>
        /// Redis库IP
        /// </summary>
        public static string RedisIP = string.Empty;

        /// <summary>
        /// 是否integrated模式启机
        /// </summary>
        public static bool IntegratedDbMode = false;

        /// <summary>
        /// 读取导入档案的文件位置
        /// </summary>
        public static string ImportPath = @"D:\File";

        /// <summary>
        /// 客户端代码
        /// </summary>
        public static string FactoryCode = string.Empty;

        /// <summary>
        /// 2D条码客户
        /// </summary>
        public static string FactoryCode2DBarcode = "2DBARCODE";
                
        /// <summary>
        /// App.Config配置集合
        /// </summary>
        private static List<AppConfigModel> _AppConfigList = new List<AppConfigModel>();

        /// <summary>
        /// App.Config
        /// </summary>
        public static List<AppConfigModel> AppConfigList
        {
            // Reads return the live list, so a caller holding it sees later Clear and Add calls
            // from B_AppConfig.
            get { return _AppConfigList; }
            // Assigning replaces the reference seen through this property;
            // B_AppConfig.GetAppConfigList instead clears and refills the current list in place.
            set { _AppConfigList = value; }
        }

         /// <summary>
        /// 判断当前窗口是不是处于设计模式
        /// </summary>
        /// <returns></returns>
        public static bool IsDesignMode()
        {
            bool returnFlag = false;

            // UsageMode reports Designtime only in some designer situations, so the process-name
            // check below also catches code running inside the Visual Studio process.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                returnFlag = true;
            }
            else if (Process.GetCurrentProcess().ProcessName == "devenv")
            {
                returnFlag = true;
            }

            return returnFlag;
        }

        public static string Encrypt(string Key, string str)
        {
            // Key needs at least 8 characters. A shorter key throws ArgumentOutOfRangeException
            // here, outside the try, so the exception reaches the caller. Only the first 8
            // characters are used, and non-ASCII ones give more than the 8 key bytes DES needs,
            // which makes the encryptor fail inside the try.
            byte[] key = Encoding.UTF8.GetBytes(Key.Substring(0, 8));
            // IV is a static field, so it is set before any static method runs even though it is
            // declared below; Encrypt and Decrypt share it, so only the key must match for a round
            // trip.
            byte[] iv = IV; //偏移向量
            byte[] data = Encoding.UTF8.GetBytes(str);

            //加密   
            try
            {
                // DESCryptoServiceProvider defaults to CBC mode with PKCS7 padding, so output is
                // padded to whole 8-byte blocks.
                DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, desProvider.CreateEncryptor(key, iv), CryptoStreamMode.Write);

                cStream.Write(data, 0, data.Length);
                // FlushFinalBlock writes the padded last block; without it the output would lack
                // that block. A 5-byte input gives one 8-byte block, 12 Base64 characters; a
                // 10-byte input gives 16 bytes, 24 characters.
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            }
            catch
            {
                // Even an empty input encrypts to one padding block, so an empty return only comes
                // from a failure.
                return string.Empty;
            }

        }
        //偏移向量
        private static byte[] IV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

        public static string Decrypt(string Key, string DecryptStr)
        {
            try
            {
                // Here the key slicing is inside the try, so unlike Encrypt a key shorter than 8
                // characters gives an empty string instead of an exception.
                byte[] key = Encoding.UTF8.GetBytes(Key.Substring(0, 8));
                byte[] iv = IV; // 偏移向量
                // Text that is not valid Base64 throws FormatException, which the catch turns into
                // an empty string.
                byte[] data = Convert.FromBase64String(DecryptStr);


                DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, desProvider.CreateDecryptor(key, iv), CryptoStreamMode.Write);

                cStream.Write(data, 0, data.Length);
                // A wrong key or altered data usually fails the padding check at FlushFinalBlock
                // with CryptographicException, so it returns an empty string.
                cStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion

        #region 多语言转换

        /// <summary>
        /// 当前语言
        /// </summary>
        public static string Language = string.Empty;

        /// <summary>
        /// 多语言单词银行
        /// </summary>
        public static DataTable dtMultiLanguageWordBank = null;
        /// <summary>
        /// 多语言单词编码对应
        /// </summary>
        public static DataTable dtMultiLanguageMapping = null;

        /// <summary>
        /// 多语言XML文件路径
        /// </summary>
        public static string filePathMapping = AppDomain.CurrentDomain.BaseDirectory + "\\MultiLanguageXML\\MultiLanguageFormWordMapping.xml";

        /// <summary>
        /// listWordLangMapping
        /// </summary>
        public static List<WordLangMappingModel> listWordLangMapping = new List<WordLangMappingModel>();

        /// <summary>
        /// 一个字典里，可以放好多个语言的。比a. languageDic->{china,Hashtable} {english,Hashtable} {.....,Hashtable}
        /// 语言类型为key，值为一个Hashtable{[plc1Pos,一号设备],[plc2Pos,二号设备].....}
        /// </summary>
        public static Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();

        /// <summary>
        /// 获取单词通过unicode和单词编码
        /// </summary>
        /// <param name="wordCode">单词编码</param>
        /// <param name="msg">非选择语言时显示的文字（一般是中文）</param>
        /// <returns></returns>
        public static string GetWordByCode(string wordCode, string msg)
        {
            // Each lookup step falls back to msg: no dictionaries at all, no table for the current
            // Language, an empty table, or a missing or null word. For example, with Language
            // "english" and a table mapping plc1Pos, GetWordByCode("plc1Pos", "一号设备") returns the
            // English entry, while an unknown code returns "一号设备".
            try
            {
                if (languageDic == null || languageDic.Count <= 0)
                {
                    return msg;
                }

                if (!languageDic.ContainsKey(Language))
                {
                    return msg;
                }

                Hashtable hashtable = languageDic[Language];
                if (hashtable == null || hashtable.Count <= 0)
                {
                    return msg;
                }

                return (hashtable.ContainsKey(wordCode) && hashtable[wordCode] != null) ? hashtable[wordCode].ToString() : msg;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Normal);
                // Unlike the fallbacks above, a failure returns an empty string, not msg; for
                // instance a null Language makes ContainsKey throw ArgumentNullException.
                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// 取得App.Config配置文件指定名称项
        /// </summary>
        /// <param name="ConfigName">配置的键名称</param>
        /// <returns></returns>
        public static string GetConfigValue(string ConfigName)
        {
            XmlDataDocument app = new XmlDataDocument();
            string returnStr = string.Empty;

            // A missing config file throws instead of returning an empty value, so callers must
            // expect an exception.
            if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + "app.config.xml"))
            {
                try
                {
                    app.Load(AppDomain.CurrentDomain.BaseDirectory + "app.config.xml");
                    //仅读取appSettings配置节下的配置
                    foreach (XmlNode element in app.SelectSingleNode("configuration").ChildNodes)
                    {
                        // Every child of the configuration node must be an element; a comment or
                        // text node fails this cast with InvalidCastException, which is rethrown.
                        XmlElement ele = (XmlElement)element;
                        // The loop does not stop at a match, so the last element with that Name
                        // wins. A child with Name="X" Value="Y" returns "Y", and no match returns
                        // an empty string.
                        if (ele.GetAttribute("Name").ToString() == ConfigName)
                        {
                            returnStr = ele.GetAttribute("Value").ToString();
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                throw new Exception("Config file does not exist");
            }

            return returnStr;

        }

        /// <summary>
        /// 调用方法所在的目录
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                // CodeBase is a file URI, so spaces come back as %20 in uri.Path;
                // UnescapeDataString restores them before GetDirectoryName removes the file name.
                string path = Uri.UnescapeDataString(uri.Path);
                return System.IO.Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// 父目录
        /// </summary>
        public static string AssemblyDirectoryPre
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                string dir = System.IO.Path.GetDirectoryName(path);
                // Cuts at the last directory separator (\ on Windows, / on Mono/Linux). For example,
                // C:\App\Bin gives C:\App, and LoginFrom then appends \MenuAuth to get C:\App\MenuAuth.
                return dir.Substring(0, dir.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
            }
        }

        /// <summary>
        /// 扩充机台槽数
        /// </summary>
        public static int MachineNum()
        {
            // Gives the slot count of the scales in use. With ScaleNum 10, EmptyScaleNum 2 and
            // EachScaleBucketNum 4, the result is (10 - 2) * 4 = 32.
            return (Mtd.ScaleNum - Mtd.EmptyScaleNum) * Mtd.EachScaleBucketNum;
        }

        public static string WorkOrderCompletionPath = string.Empty;

        #region aupload更新所需要
        public static bool CreateBarcode = false;
        #endregion
    }
}
