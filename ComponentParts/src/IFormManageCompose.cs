/*
 * WinForms Form base that stores a language string and a string list behind plain read-write
 * properties.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace ComponentParts
{
    /// <summary>
    /// Form基本繼承元件
    /// </summary>
    public class IFormManageCompose : Form
    {
        public string _FrmLanguage;
        /// <summary>
        /// The list starts null, so readers must handle null until something assigns it.
        /// </summary>
        private List<string> _FrmAutoList = null;
        public List<string> FrmAutoList
        {
            get { return _FrmAutoList; }
            set { _FrmAutoList = value; }
        }

        public string FrmLanguage
        {
            get { return _FrmLanguage; }
            set { _FrmLanguage = value; }
        }
    }
}
