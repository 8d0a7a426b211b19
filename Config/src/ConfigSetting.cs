/*
 * Reads application settings from config.xml beside the executing assembly and returns every
 * key/value pair found under appSettings elements. The values of the connstring and redisconns
 * keys are DES-decrypted first. After loading, GetAppSettings runs ClearLogs, which rereads the
 * same file's log section for an age in days and a list of folders. ClearLogs deletes files older
 * than that age, then calls DeleteEmptyDir to prune emptied subfolders while keeping the listed
 * roots. Failures are logged and swallowed.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Xml;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.IO;
using ComponentParts;
using Config.Model;
using System.Linq;
namespace Config
{
    [Export(typeof(IAppSettingCompose))]
    [ExportMetadata("name", "AppSettingConfig")]
    public class ConfigSetting: IAppSettingCompose
    {
        /// <summary>
        /// Fixed 8-byte IV shared by Encrypt and Decrypt; DES works on 8-byte blocks, so both sides
        /// must use this same array.
        /// </summary>
        private static byte[] IV = new byte[8] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
          
        #region IAppSettingCompose インターフェイスの実装
        /// <summary>
        /// config.xmlからアプリ設定を取得
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, string> GetAppSettings()
        {
            Dictionary<string, string> appSetting = new Dictionary<string, string>();
            try
            {
                XmlDocument config = new XmlDocument();
                XmlReaderSettings st = new XmlReaderSettings();
                // Comment nodes inside appSettings would have null Attributes and throw at the key
                // lookup, so they are dropped while reading.
                st.IgnoreComments = true;
                using (XmlReader r = XmlReader.Create(AssemblyDirectory + "\\config.xml", st))
                {
                    config.Load(r);
                }
                foreach (XmlElement el in config.DocumentElement.GetElementsByTagName("appSettings"))
                {
                    foreach (XmlNode n in el.ChildNodes)
                    {
                        // The key match ignores case, but the key is stored with its original
                        // casing; a missing key attribute or a duplicate key throws and jumps to
                        // the catch.
                        if (n.Attributes["key"].Value.ToLower() == "connstring" || n.Attributes["key"].Value.ToLower() == "redisconns")
                        {
                            // Decrypt returns an empty string rather than throwing when the stored
                            // value is not valid Base64 or does not decrypt.
                            appSetting.Add(n.Attributes["key"].Value, Decrypt("DES_KEY_PLACEHOLDER", n.Attributes["value"].Value));
                        }
                        else
                        {
                            appSetting.Add(n.Attributes["key"].Value, n.Attributes["value"].Value);
                        }
                    }
                }
                ////应用程序启动删除多余的日志
                ClearLogs();

                return appSetting;
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex);
                // Returns whatever pairs were added before the failure, so callers may get a
                // partial dictionary, and ClearLogs is skipped.
                return appSetting;
            }
           
        }
        #region 控件基本操作
       

        //自动删除多余的日志
        public void ClearLogs()
        {
            try
            {
                // Stays zero if no days element exists, which makes every file created before now
                // count as old.
                TimeSpan Days = new TimeSpan();

                List<string> ltDir = new List<string>();
                List<string> ltFile = new List<string>();

                XmlDocument config = new XmlDocument();
                XmlReaderSettings st = new XmlReaderSettings();
                st.IgnoreComments = true;
                using (XmlReader r = XmlReader.Create(AssemblyDirectory + "\\config.xml", st))
                {
                    config.Load(r);
                }
                ///获取配置文件中的清理日志设置
                foreach (XmlElement el in config.DocumentElement.GetElementsByTagName("log"))
                {
                    foreach (XmlNode n in el.ChildNodes)
                    {
                        if (n.Name.Equals("days"))
                        {
                            // A days value of 7 means files created more than seven days ago are
                            // removed.
                            Days = new TimeSpan(Convert.ToInt32(n.InnerText), 0, 0, 0);
                        }
                        else if (n.Name.Equals("dirs"))
                        {
                            foreach (XmlNode node in n.ChildNodes)
                            {
                                // Each entry is joined to the base directory by plain
                                // concatenation, with no separator inserted.
                                ltDir.Add(AppDomain.CurrentDomain.BaseDirectory + node.InnerText);
                            }
                        }
                    }
                }

                foreach (string dir in ltDir)
                {
                    if (Directory.Exists(dir))
                    {
                        // Searches all nested folders and judges age by creation time, not last
                        // write time.
                        ltFile.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(o => DateTime.Now - new FileInfo(o).CreationTime > Days));
                    }
                }

                // With nothing old to delete, the empty-folder pass is skipped too.
                if (ltFile.Count <= 0)
                {
                    return;
                }
                
                //先删除当前日志
                foreach (string file in ltFile)
                {
                    File.Delete(file);
                }

                //如果。。。文件目录为空，则删除目录（递归）
                foreach (var dir in ltDir)
                {
                    if (Directory.Exists(dir))
                    {
                        // Passing ltDir lets the recursion recognise the configured roots and
                        // never remove them.
                        DeleteEmptyDir(dir, ltDir);
                    }
                }
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex);
            }
        }



        //// 递归。。。当文件为空的时候，则删除文件目录
        public static void DeleteEmptyDir(string path, List<string> ltDirs)
        {
            try
            {
                // The subfolder list is taken before recursing, so a folder whose children are all
                // removed is still treated as having children here. It is then deleted unless it
                // is a root.
                List<string> subdirs = Directory.GetDirectories(path).ToList();
                if (subdirs.Count == 0)
                {
                    // Exact string comparison; paths match because child paths are built from the
                    // same root strings.
                    foreach (string dir in ltDirs )
                    {
                        if (path == dir)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < subdirs.Count; i++)
                    {
                        DeleteEmptyDir(subdirs[i], ltDirs);
                    }
                    if (ltDirs.Contains(path))
                    {
                        return;
                    }
                }
                // Non-recursive delete throws if the folder still holds files; the catch logs it
                // and that folder is kept. For example, root\2020\01 emptied: 01 is deleted, then
                // 2020.
                Directory.Delete(path);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex);
            }
        }

        #endregion
        /// <summary>
        /// 获取当前路径
        /// </summary>
        public string AssemblyDirectory
        {
            get
            {
                UriBuilder uri = new System.UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                // Unescaping turns %20 and similar sequences in the code-base URI back into
                // ordinary characters.
                return System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        public string AssemblyDirectoryPre
        {
            get
            {
                // Parent folder, found by cutting at the last backslash.
                return AssemblyDirectory.Substring(0, AssemblyDirectory.LastIndexOf("\\"));
            }
        }

        /// <summary>
/// 加密
/// </summary>
/// <param name="Key">密钥</param>
/// <param name="str">加密的字符串</param>
/// <returns></returns>
private string Encrypt(string Key, string str)
{
    // Only the first 8 characters of the key are used; a shorter key throws here, outside the try.
    byte[] rgbKey = System.Text.Encoding.UTF8.GetBytes(Key.Substring(0, 8));
    byte[] rgbIV = IV;
    byte[] inputByteArray = System.Text.Encoding.UTF8.GetBytes(str);
    try
    {
    DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
    MemoryStream mStream = new MemoryStream();
    CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
    cStream.Write(inputByteArray, 0, inputByteArray.Length);
    cStream.FlushFinalBlock();

    // The result is Base64 text, the form Decrypt expects as input.
    return Convert.ToBase64String(mStream.ToArray());
    } catch
    {
    return string.Empty;
    }
}

/// <summary>
/// 解密
/// </summary>
/// <param name="Key">密钥</param>
/// <param name="DecryptStr">解密的字符串</param>
/// <returns></returns>
private string Decrypt(string Key, string DecryptStr)
{
    try
    {
        // Here a short key is caught and yields an empty string.
        byte[] rgbKey = System.Text.Encoding.UTF8.GetBytes(Key.Substring(0, 8));
        byte[] rgbIV = IV;
        byte[] inputByteArray = Convert.FromBase64String(DecryptStr);

        DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
        MemoryStream mStream = new MemoryStream();
        CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
        cStream.Write(inputByteArray, 0, inputByteArray.Length);
        cStream.FlushFinalBlock();
        // Bytes are read as UTF-8, mirroring Encrypt.
        return System.Text.Encoding.UTF8.GetString(mStream.ToArray());
    }
        catch
    {
        return string.Empty;
    }
}
        #endregion


    }
}
