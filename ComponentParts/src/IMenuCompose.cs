/*
 * Menu component base with virtual hooks for login, menu building and permission lookup, which by
 * default do nothing or return null, plus three events that callers raise through the public ISet
 * methods. Each ISet method passes its argument to the handlers as the event's object payload, so
 * handlers must cast it back to a string.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace ComponentParts
{
    /// <summary>
    /// 系統Menu元件
    /// </summary>
    public class IMenuCompose
    {
        #region IEvent
        /// <summary>
        /// One delegate type serves all three events and carries an untyped payload.
        /// </summary>
        public delegate void DelegEvent(object obj);
        public event DelegEvent AuthCheckDelegentEvent;
        public event DelegEvent MenuClickDelegentEvent;
        public event DelegEvent LanguageDelegentEvent;
        #endregion IEvent


        #region Properity

        public string IUserName { get; set; }

        public string IUserNo { get; set; }

        #endregion

        #region virtual
     
        /// <summary>
        /// 取得功能
        /// </summary>
        public virtual List<string> IGetAuthByMenuNo(string MenuNo)
        {
            return null; 
        }

        /// <summary>
        /// 產生Root Menu
        /// </summary>
        public virtual void IGenerateMenu(ref Menu mRoot)
        {
            
        }

        public virtual void ILogin()
        {

        }

        /// <summary>
        /// Overload that reports login success through the ref flag; the base version leaves the
        /// caller's value unchanged.
        /// </summary>
        public virtual void ILogin(string UserName, ref bool isLogin)
        {

        }

        #endregion 

        #region Event Method
        /// <summary>
        /// Raises the auth-check event with a null payload; if no handler is attached, nothing
        /// happens.
        /// </summary>
        public void ISetAuthCheckDelegentEvent()
        {
            if (AuthCheckDelegentEvent != null)
                AuthCheckDelegentEvent(null);
        }

        /// <summary>
        /// Passes the menu number string to click handlers as the object argument.
        /// </summary>
        public void ISetMenuClickDelegentEvent(string MenuNo)
        {
            if (MenuClickDelegentEvent != null)
                MenuClickDelegentEvent(MenuNo);
        }
        public void ISetLanguageDelegentEvent(string Lan)
        {
            if (LanguageDelegentEvent != null)
                LanguageDelegentEvent(Lan);
        }
        
        /// <summary>
        /// 根據MenuNo取回該Menu Control
        /// </summary>
       public virtual MenuItem IGetMenu(string pMenuNo)
        {
            try
            {
                return null;
            }
            catch
            {
                throw;
            }
        }

        
        #endregion


    }
}
