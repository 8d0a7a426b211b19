/*
 * Base class whose virtual GetAppSettings yields a string key-value map, or null unless a subclass
 * overrides it.
 */
using System.Collections.Generic;

namespace ComponentParts
{
    public class IAppSettingCompose
    {
        /// <summary>
        /// application config K,V
        /// </summary>
        public virtual Dictionary<string, string> GetAppSettings()
        {
            return null;
        }
    }
}
