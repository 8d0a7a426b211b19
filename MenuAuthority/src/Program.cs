using System;

namespace MenuAuthority
{
    static class Program
    {
        /// <summary>
        /// MenuAuthority.exe 由 LoginFrom 从 ..\MenuAuth 以 MEF 组件（LoginComboBox）载入；单独运行时不做任何事
        /// </summary>
        [STAThread]
        static void Main()
        {
        }
    }
}
