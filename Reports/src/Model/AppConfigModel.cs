/*
 * Holds one row of t_SYS_AppConfig as plain settable properties, one per column, with every value
 * except id kept as a string.
 */
namespace Reports.Model
{
    /// <summary>
    /// t_SYS_AppConfig 的一行
    /// </summary>
    public class AppConfigModel
    {
        public int id { get; set; }
        public string GroupCode { get; set; }
        public string ConfigItem { get; set; }
        public string ConfigTitle { get; set; }
        public string ConfigValue { get; set; }
        public string SerialNumber { get; set; }
        public string LanguageWordCode { get; set; }
    }
}
