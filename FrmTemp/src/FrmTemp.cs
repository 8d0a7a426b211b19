/*
 * Extends PublicFrmTemp with per-form dictionaries for system config, logged-in user and language
 * packs, plus static copies shared across the process. fromInitialize reconciles each pair, reads
 * the user and language from the result, and translates the form with a mapping that is loaded
 * once and then cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FrmTemp
{
    /// <summary>
    /// 业务窗体基类（配方、物料等）：系统配置、登录用户、语言包
    /// </summary>
    public class FrmTemp : PublicFrmTemp
    {
        public Dictionary<string, string> systemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> loginUser = new Dictionary<string, string>();
        public Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();

        /// <summary>
        /// 进程内共用的系统配置、登录用户、语言包：fromInitialize 保存窗体拿到的非空字典，
        /// 打开窗体的程序也可直接赋值；各部分的 Mtd 从这里读取设置
        /// </summary>
        public static Dictionary<string, string> AppSystemConfig = new Dictionary<string, string>();
        public static Dictionary<string, string> AppLoginUser = new Dictionary<string, string>();
        public static Dictionary<string, Hashtable> AppLanguageDic = new Dictionary<string, Hashtable>();

        /// <summary>
        /// 界面多语言映射，第一次用到时从程序目录读取
        /// </summary>
        private static List<WordLangMappingModel> wordLangMapping;

        /// <summary>
        /// 窗体初始化：给了字典的窗体把它们保存为进程内共用的设置，没给的（无参构造）用已保存的；
        /// 设置当前用户和语种，并翻译窗体文字
        /// </summary>
        public void fromInitialize()
        {
            // A non-empty instance dictionary wins and becomes the shared one, and an empty or
            // null one is replaced by the shared one. For example, a form given a config with 5
            // keys publishes it, and a later form with an empty config reads those same 5 keys.
            // The same rule repeats for user and language.
            if (systemConfig != null && systemConfig.Count > 0)
            {
                AppSystemConfig = systemConfig;
            }
            else
            {
                systemConfig = AppSystemConfig;
            }
            if (loginUser != null && loginUser.Count > 0)
            {
                AppLoginUser = loginUser;
            }
            else
            {
                loginUser = AppLoginUser;
            }
            if (languageDic != null && languageDic.Count > 0)
            {
                AppLanguageDic = languageDic;
            }
            else
            {
                languageDic = AppLanguageDic;
            }

            string value;
            // Missing keys leave UserNo, UserName and language as they were.
            if (loginUser.TryGetValue("UserNo", out value))
            {
                UserNo = value;
            }
            if (loginUser.TryGetValue("UserName", out value))
            {
                UserName = value;
            }
            if (systemConfig.TryGetValue("Language", out value))
            {
                language = value;
            }

            // Loaded once per process and shared by all forms; when the XML file is absent an
            // empty list is cached, so it is not read again and no control gets translated.
            if (wordLangMapping == null)
            {
                wordLangMapping = LoadFormWordMapping(AppDomain.CurrentDomain.BaseDirectory);
            }
            SetFormLanguage(this, language, wordLangMapping, languageDic);
        }
    }
}
