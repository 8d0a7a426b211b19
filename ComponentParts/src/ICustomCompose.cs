/*
 * Gives the same empty login and language-change hooks as IControlCompose, but on a plain WPF
 * Control.
 */
using System.Windows.Controls;

namespace ComponentParts
{
    public class ICustomCompose : System.Windows.Controls.Control
    {

        public virtual void IMenuLogin(IMenuCompose IMenuAuth)
        {

        }

        public virtual void IChangeLanguage()
        {

        }
        
    }
}
