/*
 * Exposes display and database date/time format strings by searching Mtd.AppConfigList for an
 * entry with a matching ConfigItem each time a property is read. The values therefore follow the
 * list as B_AppConfig.GetAppConfigList last filled it.
 */
using Reports.Model;
using System;
using System.Linq;

namespace Reports.Common
{
    /// <summary>
    /// 日期时间格式配置
    /// </summary>
    public class DateFormatConst
    {
        /// <summary>
        /// 显示用长日期时间格式
        /// </summary>
        public static string ShowLongDateTimeFormat
        {
            // An entry with this exact, case-sensitive ConfigItem must be present. With none,
            // FirstOrDefault gives null and reading ConfigValue throws NullReferenceException;
            // with duplicates, the first match wins.
            get { return Mtd.AppConfigList.Where(s => s.ConfigItem.Equals("ShowLongDateTimeFormat")).FirstOrDefault().ConfigValue; }
        }

        /// <summary>
        /// 显示用日期格式
        /// </summary>
        public static string ShowDateFormat
        {
            get { return Mtd.AppConfigList.Where(s => s.ConfigItem.Equals("ShowDateFormat")).FirstOrDefault().ConfigValue; }
        }

        /// <summary>
        /// 显示用时间格式
        /// </summary>
        public static string ShowTimeFormat
        {
            get { return Mtd.AppConfigList.Where(s => s.ConfigItem.Equals("ShowTimeFormat")).FirstOrDefault().ConfigValue; }
        }

        /// <summary>
        /// 数据库日期时间格式
        /// </summary>
        public static string DBDateTimeFormat
        {
            // The DB formats are looked up in the same way as the display formats, so they also
            // need AppConfigList loaded before first use.
            get { return Mtd.AppConfigList.Where(s => s.ConfigItem.Equals("DBDateTimeFormat")).FirstOrDefault().ConfigValue; }
        }

        /// <summary>
        /// 数据库日期格式
        /// </summary>
        public static string DBDateFormat
        {
            get { return Mtd.AppConfigList.Where(s => s.ConfigItem.Equals("DBDateFormat")).FirstOrDefault().ConfigValue; }
        }
    }
}
