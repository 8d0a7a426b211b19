/*
 * Holds one configuration entry as a pair of name and value strings.
 */
namespace Config.Model
{
    /// <summary>
    /// config.ConfigList 的摘要描述
    /// </summary>
    public class ConfigList
    {
        public string ConfigValue { get; set; }
        
        public string ConfigName { get; set; }
        

    }
}
