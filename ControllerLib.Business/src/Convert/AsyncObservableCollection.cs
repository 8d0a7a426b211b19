/*
 * Captures the synchronization context of the constructing thread and routes both kinds of change
 * notification through it.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace ControllerLib.Business.Convert
{
    /// <summary>
    /// 可在工作线程修改的集合：变更通知投递到创建集合的线程的同步上下文（不等待；没有上下文时在当前线程）
    /// </summary>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        private readonly SynchronizationContext context = SynchronizationContext.Current;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Raising directly when already on that context keeps notifications synchronous there.
            // A Post returns at once, so handlers may run after further changes have already been
            // made.
            if (context == null || SynchronizationContext.Current == context) base.OnCollectionChanged(e);
            else context.Post(_ => base.OnCollectionChanged(e), null);
        }
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (context == null || SynchronizationContext.Current == context) base.OnPropertyChanged(e);
            else context.Post(_ => base.OnPropertyChanged(e), null);
        }
    }
}
