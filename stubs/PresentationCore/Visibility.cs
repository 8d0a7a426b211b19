// Stand-in for WPF's PresentationCore (not available under Mono): only the type the line controller uses.
// ControllerLib.Business's SystemState.FactoryDog is a System.Windows.Visibility; a SystemState could not load without it.
namespace System.Windows
{
    /// <summary>
    /// 元素的显示状态
    /// </summary>
    public enum Visibility
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2
    }
}
