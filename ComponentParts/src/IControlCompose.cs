/*
 * WPF UserControl base that offers empty virtual hooks for menu login and language change, for
 * subclasses to override.
 */
using System.Windows.Controls;
using System.Windows;
namespace ComponentParts
{
    public class IControlCompose : UserControl
    {
        
        public virtual void IMenuLogin(IMenuCompose IMenuAuth)
        {
            
        }

        public virtual void IChangeLanguage()
        {

        }
        
    }
}
