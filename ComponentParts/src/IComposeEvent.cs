using System;

namespace ComponentParts
{
    public class IComposeEvent
    {
        /// <summary>
        /// Action Void with no parameters
        /// </summary>
        public delegate void ActionEventArgs();

        /// <summary>
        /// Action Void With parameters
        /// </summary>
        public delegate void ActionParamsEventArgs(params object[] args);

        /// <summary>
        /// Action object with no parameters
        /// </summary>
        public delegate object ActionReturnEventArgs();

        /// <summary>
        /// Action object with paramster
        /// </summary>
        public delegate object ActionReturnParamsEventArgs(params object[] args);
    }
}
