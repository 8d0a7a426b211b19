/*
 * Holds static state shared across the application: the connection settings and the current user
 * and language, which other classes read when they are called. GetWordByCode looks up translated
 * text for the current Language and falls back to the caller's message. Encrypt and Decrypt apply
 * DES and convert between Base64 and plain text. The two directory properties resolve the
 * executing assembly's folder and that folder's parent.
 */
using FrmTemp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace BucketFrequency.Common
{
    public class Mtd
    {
        /// <summary>
        /// This is a format string: DB fills {0} with DBIP and {1} with the timeout 15, so both
        /// fields must be set before any database call.
        /// </summary>
        public static string ConnString = String.Empty;

        public static string DBIP = String.Empty;

        public static string UserNo = String.Empty;

        public static string UserName = String.Empty;

        /// <summary>
        /// GetWordByCode reads this key on every call, so assigning it switches the language for
        /// every later lookup.
        /// </summary>
        public static string Language = String.Empty;

        public static List<WordLangMappingModel> listWordLangMapping = new List<WordLangMappingModel>();

        public static Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();
        #region 公用方法
        public static string GetWordByCode(string wordCode, string msg)
        {
            try
            {
                // Each level falls back to msg: no tables at all, no table for Language, an empty
                // table, or a missing or null word. A null Language makes ContainsKey throw, and
                // the catch rethrows it.
                if (languageDic == null || languageDic.Count <= 0)
                {
                    return msg;
                }
                else
                {
                    if (!languageDic.ContainsKey(Language))
                    {
                        return msg;
                    }
                    else
                    {
                        Hashtable langHash = languageDic[Language];
                        if (langHash == null || langHash.Count <= 0)
                        {
                            return msg;
                        }
                        else
                        {
                            return langHash.ContainsKey(wordCode) && langHash[wordCode] != null ? langHash[wordCode].ToString() : msg;
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        private static byte[] IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };//密钥

        /// <summary>
        /// 加密
        /// </summary>
        public static string Encrypt(string Key, string str)
        {
            // A Key shorter than 8 characters throws here, outside the try, so the exception
            // reaches the caller. If those characters do not encode to exactly 8 UTF-8 bytes, DES
            // fails inside the try and the method returns an empty string.
            byte[] keys = Encoding.UTF8.GetBytes(Key.Substring(0, 8));
            byte[] iv = IV;
            byte[] inputByteArray = Encoding.UTF8.GetBytes(str);
            try
            {
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                CryptoStream cst = new CryptoStream(ms, provider.CreateEncryptor(keys, iv), CryptoStreamMode.Write);
                cst.Write(inputByteArray, 0, inputByteArray.Length);
                cst.FlushFinalBlock();
                return Convert.ToBase64String(ms.ToArray());
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static string Decrypt(string DecryptStr)
        {
            try
            {
                // Decrypt uses its own fixed key. It therefore reverses Encrypt only for text that
                // was encrypted with a key whose first 8 characters are the same.
                string Key = "CHANGEME";
                byte[] keys = Encoding.UTF8.GetBytes(Key.Substring(0, 8));
                byte[] iv = IV;
                byte[] inputByteArray = Convert.FromBase64String(DecryptStr);
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                CryptoStream cst = new CryptoStream(ms, provider.CreateDecryptor(keys, iv), CryptoStreamMode.Write);
                cst.Write(inputByteArray, 0, inputByteArray.Length);
                cst.FlushFinalBlock();
                return Encoding.UTF8.GetString(ms.ToArray());
            }
            catch (Exception)
            {
                // Invalid Base64, a different key or bad padding all end up here.
                return String.Empty;
            }
        }

        /// <summary>
        /// 获取程序exe文件所在目录-exe方式
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI. Its path part is unescaped, so that for example %20
                // becomes a space again, before the directory is taken.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        public static string AssemblyDirectoryPre
        {
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                // Returns the folder one level above the exe folder; for example, C:\App\bin\X.exe
                // gives C:\App.
                string path = System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
                // 截到最后一个目录分隔符（Windows 为 \，Linux/Mono 为 /）
                return path.Substring(0, path.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
            }
        }
    }
}
