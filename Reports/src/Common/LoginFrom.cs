/*
 * Finds and shows a login form supplied as a MEF part. LoadLogin builds a container over the
 * MenuAuth folder beside the application folder, and exports the system configuration and language
 * tables under the contract names SystemConfig and Languages. It then imports every
 * IFormManageCompose factory into ext_FormPartLists, creates the first one whose metadata name is
 * LoginComboBox, stores it in LoginFrm and shows it modally. Errors are logged rather than thrown,
 * so when no part is found LoginFrm keeps its previous value.
 */
using ComponentParts;
using FilesOperation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Forms;

namespace Reports.Common
{
    public class LoginFrom
    {
        /// <summary>
        /// Holds the created login part after LoadLogin returns, so the caller can read it once the
        /// dialog has closed.
        /// </summary>
        public IFormManageCompose LoginFrm = null;

        /// <summary>
        /// Filled by ComposeParts in AddInFormParts; before composition, or after a failed one, it
        /// stays null.
        /// </summary>
        [ImportMany(typeof(IFormManageCompose))]
        public IEnumerable<ExportFactory<IFormManageCompose, IDictionary<string, object>>> ext_FormPartLists { get; set; }

        private void AddInFormParts(string[] Catalogs, Dictionary<string, string> systemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {
                var aggregateCatalog = new AggregateCatalog();
                // Folders that do not exist are skipped silently; if none exist, the catalog is
                // empty and the import yields no factories.
                foreach (var item in Catalogs)
                {
                    if (System.IO.Directory.Exists(Mtd.AssemblyDirectoryPre + item))
                    {
                        // The search pattern limits each DirectoryCatalog to the file
                        // MenuAuthority.exe in that folder; other assemblies there are not
                        // scanned.
                        aggregateCatalog.Catalogs.Add(new DirectoryCatalog(Mtd.AssemblyDirectoryPre + item, "MenuAuthority.exe"));
                    }
                }

                var container = new CompositionContainer(aggregateCatalog);
                //不设置创建属性方法类的初始化值会导致方法类容器在初始化时报错
                //设置类公共属性的数据
                AttributedModelServices.ComposeExportedValue<Dictionary<string, string>>(container, "SystemConfig", systemConfig);
                //语言包
                AttributedModelServices.ComposeExportedValue<Dictionary<string, Hashtable>>(container, "Languages", languages);

                AttributedModelServices.ComposeParts(container, this);
            }
            catch (Exception ex)
            {
                // Composition errors are logged and swallowed, so LoadLogin continues and finds
                // ext_FormPartLists null or without a match.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Normal);
            }
        }

        /// <summary>
        /// 登入组件
        /// </summary>
        /// <param name="SystemConfig">系统配置信息</param>
        /// <param name="languages">语言包</param>
        public void LoadLogin(Dictionary<string, string> SystemConfig, Dictionary<string, Hashtable> languages)
        {
            try
            {
                /*从指定路径查找组件，把组件添加到内存对像中 需要两个参数，路径和组件名称*/
                AddInFormParts(new string[] { "\\MenuAuth" }, SystemConfig, languages);

                if (ext_FormPartLists != null)
                {
                    foreach (ExportFactory<IFormManageCompose, IDictionary<string, object>> f in ext_FormPartLists)
                    {
                        // The as cast gives null for a non-string metadata value, which then
                        // simply fails the comparison.
                        if (f.Metadata["name"] as string == "LoginComboBox")
                        {
                            //创建窗体
                            ExportFactory<IFormManageCompose> factory = f;
                            if (factory != null)
                            {
                                // CreateExport builds a new part instance on every call, so each
                                // LoadLogin call shows a fresh login form.
                                ExportLifetimeContext<IFormManageCompose> export = factory.CreateExport();

                                // ShowDialog blocks until the form closes. The return right after
                                // it means only the first LoginComboBox part is ever used.
                                LoginFrm = export.Value;
                                ((Form)LoginFrm).ShowDialog();

                                //不能调用Disposed方法，会导致键盘鼠标钩子消失
                                return;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                // Errors while creating or showing the form go to the readme log under the
                // LoginComponent category and are not rethrown.
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.Normal, "LoginComponent");
            }
        }
    }
}
