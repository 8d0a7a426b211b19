/*
 * Loads the print station list from XML/Device.xml beside the assembly. It deserializes a
 * PrintBarcodes root into PrintBarcode items, or gives an empty list when the file is absent.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Reports.BarcodePrint.SystemClass
{
    /// <summary>
    /// 打印站点设定：XML/Device.xml（根 PrintBarcodes，每个 PrintBarcode 一个站点），首次使用时读入；没有文件则为空
    /// </summary>
    public static class LoadDeviceXml
    {
        /// <summary>
        /// Runs once at type initialization, so a malformed file surfaces as a
        /// TypeInitializationException.
        /// </summary>
        public static List<PrintBarcode> printBarcodes = Load(Common.Mtd.AssemblyDirectory + "/XML/Device.xml");

        private static List<PrintBarcode> Load(string file)
        {
            if (!File.Exists(file))
            {
                return new List<PrintBarcode>();
            }
            using (FileStream fs = File.OpenRead(file))
            {
                return (List<PrintBarcode>)new XmlSerializer(typeof(List<PrintBarcode>), new XmlRootAttribute("PrintBarcodes")).Deserialize(fs);
            }
        }
    }
}
