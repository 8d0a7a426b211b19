/*
 * Reads printing settings from appSettings once, in the static constructor on first use of the
 * class. It exposes them as static properties that the label code reads and can overwrite.
 */
using System;
using System.Configuration;

namespace Reports.BarcodePrint.SystemClass
{
    public class SysteSetting
    {
        public static string Language { get; set; }
        public static string MachineType { get; set; }//机器类型
        public static int MachineID { get; set; }//机器ID
        public static bool PrintBarcode { get; set; }
        public static string FactoryCode { get; set; }
        public static bool CreateBarcode { get; set; }
        public static int CompletedBarcodeExDateAddDays { get; set; }
        static SysteSetting()
        {
            // Language names the BarcodeLanguage column that Printer reads translations from.
            Language= ConfigurationManager.AppSettings["Language"] == null ? "zh-CN" : ConfigurationManager.AppSettings["Language"].ToString();
            FactoryCode = ConfigurationManager.AppSettings["FactoryCode"] == null ? "" : ConfigurationManager.AppSettings["FactoryCode"].ToString();
            // Only a value that upper-cases to "Y" turns these on, so "y" counts but "yes" or "1"
            // do not; a missing key means off.
            PrintBarcode = ConfigurationManager.AppSettings["PrintBarcode"] == null ? false : ConfigurationManager.AppSettings["PrintBarcode"].ToString().ToUpper() == "Y" ? true : false;
            CreateBarcode = ConfigurationManager.AppSettings["CreateBarcode"] == null ? false : ConfigurationManager.AppSettings["CreateBarcode"].ToString().ToUpper() == "Y" ? true : false;
            MachineType = ConfigurationManager.AppSettings["MachineType"] == null ? "" : ConfigurationManager.AppSettings["MachineType"].ToString();
            // Missing keys fall back to 1, and to 3 days below. A non-numeric value makes
            // int.Parse throw inside the static constructor, after which every access to the class
            // raises TypeInitializationException.
            MachineID = ConfigurationManager.AppSettings["MachineID"] == null ? 1 : int.Parse(ConfigurationManager.AppSettings["MachineID"].ToString());
            CompletedBarcodeExDateAddDays = ConfigurationManager.AppSettings["CompletedBarcodeExDateAddDays"] == null ? 3 : int.Parse(ConfigurationManager.AppSettings["CompletedBarcodeExDateAddDays"].ToString());
        }
    }
}
