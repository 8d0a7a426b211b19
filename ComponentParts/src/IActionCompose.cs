/*
 * Base class whose virtual members do nothing by default: Action takes no arguments, and
 * GetMultilingual returns null unless a subclass overrides it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;

namespace ComponentParts
{
    /// <summary>
    /// 組件Action Interface
    /// </summary>
    public class IActionCompose
    {
        /// <summary>
        /// 不會有Paramster的Action
        /// </summary>
        public virtual void Action()
        {
        }

        /// <summary>
        /// 多語言Compose
        /// </summary>
        public virtual Dictionary<string, System.Collections.Hashtable> GetMultilingual()
        {
            return null;
        }

    }
}
