/*
 * Exposes the settings, logged-in user and language pack kept in FrmTemp's static dictionaries as
 * read-only properties. Each access reads them afresh, so later changes there show up at once. A
 * missing dictionary or key gives null, or an empty string for MachineID and UserName, instead of
 * an exception. GetWordByCode uses the Language setting to choose a table, and isRegularWords
 * checks code strings against a fixed pattern.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Formulas.Common
{
    /// <summary>
    /// 公共方法类：设置取自 FrmTemp 保存的进程内系统配置、登录用户和语言包（fromInitialize 或主程序赋值）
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
            // TryGetValue avoids the KeyNotFoundException that the indexer would throw for an
            // absent key.
            return config != null && config.TryGetValue(key, out value) ? value : null;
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
        /// 语种
        /// </summary>
        public static string Language { get { return Setting("Language"); } }

        /// <summary>
        /// 当前用户名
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

        #endregion

        #region 公用方法

        /// <summary>
        /// 按当前语种取词条，没有时返回 msg
        /// </summary>
        public static string GetWordByCode(string wordCode, string msg)
        {
            Dictionary<string, Hashtable> languageDic = global::FrmTemp.FrmTemp.AppLanguageDic;
            string language = Language;
            // A null language is turned away here, because ContainsKey throws when the key is
            // null.
            if (languageDic == null || language == null || !languageDic.ContainsKey(language))
            {
                return msg;
            }
            Hashtable langHash = languageDic[language];
            return langHash != null && langHash.ContainsKey(wordCode) && langHash[wordCode] != null ? langHash[wordCode].ToString() : msg;
        }

        /// <summary>
        /// 编号规则：只能包含字母、数字、中线和下划线，且以字母或数字开头
        /// </summary>
        public bool isRegularWords(string str)
        {
            // \z anchors at the very end, unlike $, which also matches before a trailing newline.
            // Example: "A-1_b" matches, "_A1" fails on its first character, and "" fails because
            // at least one character is required.
            return Regex.IsMatch(str, @"^[A-Za-z0-9][A-Za-z0-9_-]*\z");
        }

        #endregion
    }
}
