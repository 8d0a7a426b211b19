/*
 * Prepares the host. The constructor builds a MEF container over the listed part assemblies,
 * exports the shared config, user and language dictionaries to them, and loads the word bank into
 * CN and EN packs. Program calls LoadSettings and then Login, and frm_Main then uses FormNames,
 * OpenForm and CreateStations. Later steps read what earlier ones fill into the same dictionary
 * instances, which parts and the controller hold by reference.
 */
using BucketFrequency.Common;
using ComponentParts;
using ControllerLib.Business.Component;
using ControllerLib.Business.Convert;
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Data;
using System.IO;
using System.Linq;

namespace Host
{
    /// <summary>
    /// 主程序的启动：MEF 取系统配置、登录授权、MEF 窗体组件、产线控制器
    /// </summary>
    public class HostStart
    {
        /// <summary>
        /// 扫描的组件（ComponentParts.dll 含 WPF 类型，不扫描）
        /// </summary>
        public static readonly string[] PartFiles = { "Config.dll", "ControllerSetting.dll", "Materials.dll" };

        /// <summary>
        /// 导出给窗体组件的 "SystemConfig"、"LoginUser"、"Languages"（同一实例，登录后填入人员）
        /// </summary>
        public Dictionary<string, string> SystemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> LoginUser = new Dictionary<string, string>();
        public Dictionary<string, Hashtable> Languages = new Dictionary<string, Hashtable>();

        /// <summary>
        /// 登录人员被授权的菜单编号
        /// </summary>
        public List<string> GrantedMenus = new List<string>();

        /// <summary>
        /// Lazy, so only the part picked in LoadSettings is ever instantiated.
        /// </summary>
        [ImportMany(typeof(IAppSettingCompose))]
        public IEnumerable<Lazy<IAppSettingCompose, IDictionary<string, object>>> AppSettingParts { get; set; }

        /// <summary>
        /// ExportFactory, so every CreateExport yields a new form instance with its own lifetime.
        /// </summary>
        [ImportMany(typeof(IFormManageCompose))]
        public IEnumerable<ExportFactory<IFormManageCompose, IDictionary<string, object>>> FormParts { get; set; }

        public HostStart(string directory)
        {
            AggregateCatalog catalog = new AggregateCatalog();
            foreach (string file in PartFiles)
            {
                // A missing assembly is skipped instead of failing, and its parts simply never
                // appear in the imports.
                if (File.Exists(Path.Combine(directory, file)))
                {
                    catalog.Catalogs.Add(new AssemblyCatalog(Path.Combine(directory, file)));
                }
            }
            CompositionContainer container = new CompositionContainer(catalog);
            // Exported before ComposeParts under these contract names, so importing parts receive
            // these very instances; later code therefore only mutates them and never reassigns
            // them.
            AttributedModelServices.ComposeExportedValue(container, "SystemConfig", SystemConfig);
            AttributedModelServices.ComposeExportedValue(container, "LoginUser", LoginUser);
            AttributedModelServices.ComposeExportedValue(container, "Languages", Languages);
            AttributedModelServices.ComposeParts(container, this);
            // 语言包：程序目录的单词银行 WordBank.xml，WordCode 的中文、英文单词
            DataSet words = new DataSet();
            words.ReadXml(Path.Combine(directory, "WordBank.xml"));
            // Each WordBank row adds its WordCode to both packs. For example, a row W1, 确定, OK
            // gives CN[W1]=确定 and EN[W1]=OK. A repeated WordCode keeps the last row's words.
            Languages["CN"] = new Hashtable();
            Languages["EN"] = new Hashtable();
            foreach (DataRow row in words.Tables["WordBank"].Rows)
            {
                Languages["CN"][row["WordCode"]] = row["ChineseWord"];
                Languages["EN"][row["WordCode"]] = row["EnglishWord"];
            }
        }

        private static string NameOf(IDictionary<string, object> metadata)
        {
            object name;
            // Null when the metadata has no name entry or it is not a string, so such parts never
            // match a name.
            return metadata.TryGetValue("name", out name) ? name as string : null;
        }

        /// <summary>
        /// 系统配置：组件 "AppSettingConfig" 的 GetAppSettings()
        /// </summary>
        public bool LoadSettings()
        {
            // If no part is named AppSettingConfig or it returns nothing, SystemConfig is left
            // untouched and the false result stops startup.
            Lazy<IAppSettingCompose, IDictionary<string, object>> part = AppSettingParts.FirstOrDefault(p => NameOf(p.Metadata) == "AppSettingConfig");
            Dictionary<string, string> settings = part == null ? null : part.Value.GetAppSettings();
            if (settings == null || settings.Count <= 0)
            {
                return false;
            }
            // Copied key by key into the existing dictionary rather than replacing it, because
            // parts already hold the exported instance.
            foreach (KeyValuePair<string, string> item in settings)
            {
                SystemConfig[item.Key] = item.Value;
            }
            return true;
        }

        /// <summary>
        /// 登录：LoginComboBox 组件（MenuAuth 目录），关闭后取授权菜单和登录人员
        /// </summary>
        public bool Login()
        {
            LoginFrom login = new LoginFrom();
            login.LoadLogin(SystemConfig, Languages);
            // A null LoginFrm gives null menus, which Grant treats as a failed login.
            return Grant(login.LoginFrm == null ? null : login.LoginFrm.FrmAutoList, IFrmTemp.UserNo, IFrmTemp.UserName);
        }

        /// <summary>
        /// 记下登录结果；没有授权菜单即未登录
        /// </summary>
        public bool Grant(List<string> menus, string userNo, string userName)
        {
            // Both are cleared first, so a failed attempt leaves no user or menus from an earlier
            // one.
            GrantedMenus.Clear();
            LoginUser.Clear();
            if (menus == null || menus.Count <= 0)
            {
                return false;
            }
            GrantedMenus.AddRange(menus);
            LoginUser["UserNo"] = userNo;
            LoginUser["UserName"] = userName;
            return true;
        }

        /// <summary>
        /// 已授权的窗体组件名（元数据 name）
        /// </summary>
        public List<string> FormNames()
        {
            // Unnamed parts are dropped, duplicates collapsed and names sorted: parts B, A, A and
            // C with A and B granted give A, B.
            return FormParts.Select(f => NameOf(f.Metadata)).Where(n => n != null && GrantedMenus.Contains(n)).Distinct().OrderBy(n => n).ToList();
        }

        /// <summary>
        /// 由 MEF 创建已授权的窗体（未授权或没有该组件返回 null）
        /// </summary>
        public ExportLifetimeContext<IFormManageCompose> CreateForm(string name)
        {
            if (!GrantedMenus.Contains(name))
            {
                return null;
            }
            ExportFactory<IFormManageCompose, IDictionary<string, object>> factory = FormParts.FirstOrDefault(f => NameOf(f.Metadata) == name);
            // Each call creates a new export; the caller owns the returned context and must
            // dispose it to release the form.
            return factory == null ? null : factory.CreateExport();
        }

        /// <summary>
        /// 以对话框打开窗体，关闭后释放
        /// </summary>
        public void OpenForm(string name)
        {
            // using disposes the export once the modal dialog closes; a null context from
            // CreateForm passes through using and is skipped.
            using (ExportLifetimeContext<IFormManageCompose> form = CreateForm(name))
            {
                if (form != null)
                {
                    form.Value.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 报警文字：报警点位的 LanguageCode → 当前语言的文字（控制器按它显示报警）
        /// </summary>
        public Dictionary<string, string> AlarmLanguage = new Dictionary<string, string>();

        /// <summary>
        /// PLC 服务（DeviceService.xml 中 Name 为 "1"）
        /// </summary>
        public DeviceService PlcService { get; private set; }

        /// <summary>
        /// 产线控制器：PLC 服务的点位库、变频器表头库 1、库 14 与 15
        /// </summary>
        public Stations CreateStations()
        {
            // A missing RedisConns, RedisIP, ScaleNum or EachScaleBucketNum key makes the
            // dictionary indexer throw, and frm_Main's Load handler catches that.
            RedisServer server = new RedisServer(SystemConfig["RedisConns"], SystemConfig["RedisIP"], 6379);
            List<DeviceService> services = XMLConvert.XMLFileConvertClass<List<DeviceService>>(Path.Combine(Mtd.AssemblyDirectoryPre, "DeviceService.xml"));
            // First throws when no service is named 1; PlcService must be set before
            // SetAlarmLanguage, which walks its Groups.
            PlcService = services.First(s => s.Name == "1");
            SetAlarmLanguage(SystemConfig.ContainsKey("Language") ? SystemConfig["Language"] : "");
            // AlarmLanguage goes in as the same instance, so a later SetAlarmLanguage rewrites the
            // texts the controller already holds.
            return new Stations(Convert.ToInt32(SystemConfig["ScaleNum"]), Convert.ToInt32(SystemConfig["EachScaleBucketNum"]),
                server.GetDataBase(PlcService.DBIndex), server.GetDataBase(1), PlcService, SystemConfig, LoginUser,
                server.GetDataBase(14), server.GetDataBase(15), AlarmLanguage);
        }

        /// <summary>
        /// 报警文字换成 language 语言包中的单词，没有的用点位说明
        /// </summary>
        public void SetAlarmLanguage(string language)
        {
            // An unknown language uses an empty pack, so every alarm falls back to its point
            // description.
            Hashtable words = Languages.ContainsKey(language) ? Languages[language] : new Hashtable();
            foreach (Group group in PlcService.Groups.Where(g => g.Name == "Alarm" && g.Num == 1))
            {
                foreach (Device device in group.Devices.Where(d => !string.IsNullOrEmpty(d.LanguageCode)))
                {
                    AlarmLanguage[device.LanguageCode] = words[device.LanguageCode] != null ? words[device.LanguageCode].ToString() : device.Description;
                }
            }
            // Stored last, so frm_Main's language button can find the current language in its
            // list.
            SystemConfig["Language"] = language;
        }
    }
}
