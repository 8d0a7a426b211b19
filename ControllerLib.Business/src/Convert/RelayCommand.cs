/*
 * Always reports itself as executable. The empty CanExecuteChanged accessors drop every
 * subscription, so the event never fires, and Execute hands its parameter straight to the stored
 * delegate.
 */
using System;
using System.Windows.Input;

namespace ControllerLib.Business.Convert
{
    /// <summary>
    /// 界面命令：执行传入的方法
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        public RelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }
        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
