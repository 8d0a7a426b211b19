/*
 * Runs Config.dll the way a host does. The needed assemblies and a freshly written config.xml go
 * into a temporary folder, a new AppDomain is based there, and a ConfigHost created inside it
 * composes the settings part through MEF and returns its settings. The domain is unloaded after
 * every run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using ComponentParts;
using Xunit;

namespace Tests.AppSettings
{
    /// <summary>
    /// Config.dll laid out with a config.xml in a folder of its own and found through MEF the way a host
    /// finds it, in an application domain based there.
    /// </summary>
    public class ConfigHost : MarshalByRefObject
    {
        [ImportMany(typeof(IAppSettingCompose))]
        public IEnumerable<Lazy<IAppSettingCompose, IDictionary<string, object>>> AppSettings;

        public Dictionary<string, string> GetAppSettings()
        {
            // The catalog scans only Config.dll in this domain's base folder, so the part comes
            // from the copied assembly.
            new CompositionContainer(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "Config.dll")).ComposeParts(this);
            // Single throws unless exactly one export carries the name AppSettingConfig.
            return AppSettings.Single(s => (string)s.Metadata["name"] == "AppSettingConfig").Value.GetAppSettings();
        }

        public static Dictionary<string, string> Run(string dir, string configXml)
        {
            // Tests.dll is copied as well, because the new domain must load ConfigHost from its
            // own base folder.
            foreach (string dll in new[] { "Config.dll", "ComponentParts.dll", "FilesOperation.dll", "Common.dll", "Tests.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), Path.Combine(dir, dll), true);
            }
            File.WriteAllText(Path.Combine(dir, "config.xml"), configXml);
            AppDomain domain = AppDomain.CreateDomain("host", null, new AppDomainSetup { ApplicationBase = dir + Path.DirectorySeparatorChar });
            try
            {
                // ConfigHost derives from MarshalByRefObject, so this is a proxy and
                // GetAppSettings runs inside the new domain. Only the returned dictionary crosses
                // back.
                var host = (ConfigHost)domain.CreateInstanceAndUnwrap("Tests", typeof(ConfigHost).FullName);
                return host.GetAppSettings();
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }

    public class ConfigSettingTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own empty folder.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cfg" + Guid.NewGuid().ToString("N"))).FullName;

        [Fact]
        public void GetAppSettingsDecryptsTheEncryptedKeysAndKeepsTheOthers()
        {
            string encrypted = "3hdxvScrZBJ6FiBcspLNHF77CIruvpGwijDXSAHCJxBj6k9nSdXcp8DCp+YQ8mmaMv5HFY0rxTE=";
            var settings = ConfigHost.Run(dir, "<configuration><appSettings>" +
                "<add key=\"RedisConns\" value=\"" + encrypted + "\"/>" +
                "<add key=\"connstring\" value=\"" + encrypted + "\"/>" +
                "<add key=\"DBIP\" value=\"127.0.0.1\"/>" +
                "</appSettings></configuration>");

            Assert.Equal("127.0.0.1:6379,allowAdmin=true,abortConnect=false", settings["RedisConns"]);
            // Both keys hold the same ciphertext and must decrypt to the same value, while DBIP is
            // stored plain and comes back as written.
            Assert.Equal(settings["RedisConns"], settings["connstring"]);
            Assert.Equal("127.0.0.1", settings["DBIP"]);
        }

        [Fact]
        public void ClearLogsDeletesOldFilesAndKeepsNewOnes()
        {
            Directory.CreateDirectory(Path.Combine(dir, "Log", "Error"));
            string old = Path.Combine(dir, "Log", "Error", "old.txt");
            string recent = Path.Combine(dir, "Log", "Error", "new.txt");
            File.WriteAllText(old, "old");
            File.WriteAllText(recent, "new");
            // Forty days is older than the 30 days configured below, while the other file keeps
            // its current times.
            File.SetCreationTime(old, DateTime.Now.AddDays(-40));
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-40));

            ConfigHost.Run(dir, "<configuration><appSettings/><log><days>30</days><dirs><dir>Log</dir></dirs></log></configuration>");

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
        }
    }
}
