/*
 * Finds and shows the login dialog through MEF composition. LoadLogin first calls AddInFormParts.
 * That method builds a catalog from plug-in folders under the parent of the exe folder, exports
 * the configuration and language tables into the container, and composes this object so that
 * ext_FormPartLists is filled. LoadLogin then creates one instance of the export tagged as the
 * login form, keeps it in LoginFrm and shows it modally.
 */
using ComponentParts;
using FilesOperation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Windows.Forms;

namespace BucketFrequency.Common
{
    public class LoginFrom
    {
        public IFormManageCompose LoginFrm;

        /// <summary>
        /// ComposeParts in AddInFormParts fills this collection; it stays null if composition fails
        /// there.
        /// </summary>
        [ImportMany(typeof(IFormManageCompose))]
        public IEnumerable<ExportFactory<IFormManageCompose, IDictionary<string, object>>> ext_FormPartLists { get; set; }

        private void AddInFormParts(string[] Catalogs,Dictionary<string,string> systemConfig, Dictionary<string, System.Collections.Hashtable> languages)
        {
            try
            {
                var aggregateCatalog = new AggregateCatalog();
                foreach (string cat in Catalogs)
                {
                    // Missing folders are skipped rather than reported. For example, an exe in
                    // C:\App\bin gives C:\App\MenuAuth for the \MenuAuth entry.
                    if (Directory.Exists(Mtd.AssemblyDirectoryPre + cat))
                    {
                        // The search pattern limits each folder's catalog to that single file
                        // name.
                        aggregateCatalog.Catalogs.Add(new DirectoryCatalog(Mtd.AssemblyDirectoryPre + cat, "MenuAuthority.exe"));
                    }

                }

                var contrainer = new CompositionContainer(aggregateCatalog);

                AttributedModelServices.ComposeExportedValue<Dictionary<string, string>>(contrainer, "SystemConfig", systemConfig);

                AttributedModelServices.ComposeExportedValue<Dictionary<string, System.Collections.Hashtable>>(contrainer, "Languages", languages);

                AttributedModelServices.ComposeParts(contrainer, this);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.E_DEFAULT);
            }
        }

        public void LoadLogin(Dictionary<string, string> SystemConfig, Dictionary<string, System.Collections.Hashtable> languages)
        {

            try
            {
                AddInFormParts(new string[] { @"\MenuAuth" }, SystemConfig, languages);
                if (ext_FormPartLists != null)
                {
                    foreach (ExportFactory<IFormManageCompose, IDictionary<string, object>> lazy in ext_FormPartLists)
                    {
                        // The first export whose name metadata matches is used. An export without
                        // a name entry makes the indexer throw, which ends the loop and is logged
                        // by the catch below.
                        if (lazy.Metadata["name"] as string == "LoginComboBox")
                        {
                            ExportFactory<IFormManageCompose> factory = lazy;
                            if (factory != null)
                            {
                                ExportLifetimeContext<IFormManageCompose> export = factory.CreateExport();
                                // CreateExport builds a new part on each call. A part that is not
                                // a Form makes the cast throw; otherwise ShowDialog blocks until
                                // the form closes.
                                LoginFrm = export.Value;
                                ((Form)LoginFrm).ShowDialog();
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new System.Collections.ArrayList{ex.Message },Log.LogType.E_DEFAULT,"LoginComponent");
            }
        }
    }
}
