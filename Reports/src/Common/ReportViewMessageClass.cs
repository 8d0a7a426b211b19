/*
 * Supplies fixed texts for the ReportViewer toolbar buttons, menu items, search and progress
 * prompts by implementing IReportViewerMessages. Every getter returns a constant, so the texts do
 * not change with Mtd.Language. They take effect only when an instance is assigned to a
 * ReportViewer's Messages property.
 */
using Microsoft.Reporting.WinForms;
namespace Reports.Common
{
    public class ReportViewMessageClass : IReportViewerMessages
    {
        /// <summary>
        /// Button tooltips and their matching menu items (back, document map, export, page setup,
        /// print layout, print, refresh, stop) return the same text, so a toolbar button and its
        /// menu entry read alike.
        /// </summary>
        public string BackButtonToolTip { get { return "返回"; } }

        public string BackMenuItemText { get { return "返回"; } }

        public string ChangeCredentialsText { get { return "Add your custom text here."; } }

        public string CurrentPageTextBoxToolTip { get { return "当前页"; } }

        public string DocumentMapButtonToolTip { get { return "文档结构"; } }

        public string DocumentMapMenuItemText { get { return "文档结构"; } }

        public string ExportButtonToolTip { get { return "导出"; } }

        public string ExportMenuItemText { get { return "导出"; } }

        public string FalseValueText { get { return "FalseValueText"; } }

        public string FindButtonText { get { return "查找"; } }

        public string FindButtonToolTip { get { return "查找"; } }

        public string FindNextButtonText { get { return "下一个"; } }

        public string FindNextButtonToolTip { get { return "下一个"; } }

        /// <summary>
        /// The four navigation tooltips name the first, last, next and previous page moves of the
        /// page navigation buttons.
        /// </summary>
        public string FirstPageButtonToolTip { get { return "首页"; } }

        public string LastPageButtonToolTip { get { return "最后一页"; } }

        public string NextPageButtonToolTip { get { return "下一页"; } }

        public string NoMoreMatches { get { return "NoMoreMatches"; } }

        public string NullCheckBoxText { get { return "NullCheckBoxText"; } }

        public string NullCheckBoxToolTip { get { return "NullCheckBoxToolTip"; } }

        public string NullValueText { get { return "NullValueText"; } }

        /// <summary>
        /// Shown between the current page number and the total page count, so the viewer reads like
        /// 3 / 10 instead of a worded separator.
        /// </summary>
        public string PageOf { get { return "/"; } }

        public string PageSetupButtonToolTip { get { return "页面设置"; } }

        public string PageSetupMenuItemText { get { return "页面设置"; } }

        public string ParameterAreaButtonToolTip { get { return "ParameterAreaButtonToolTip"; } }

        public string PasswordPrompt { get { return "PasswordPrompt"; } }

        public string PreviousPageButtonToolTip { get { return "上一页"; } }

        public string PrintButtonToolTip { get { return "打印"; } }

        public string PrintLayoutButtonToolTip { get { return "打印布局"; } }

        public string PrintLayoutMenuItemText { get { return "打印布局"; } }

        public string PrintMenuItemText { get { return "打印"; } }

        /// <summary>
        /// Shown while the viewer is still processing or rendering the report.
        /// </summary>
        public string ProgressText { get { return "正在生成报表"; } }

        public string RefreshButtonToolTip { get { return "刷新"; } }

        public string RefreshMenuItemText { get { return "刷新"; } }

        public string SearchTextBoxToolTip { get { return "搜索"; } }

        public string SelectAValue { get { return "SelectAValue"; } }

        public string SelectAll { get { return "SelectAll"; } }

        public string StopButtonToolTip { get { return "停止"; } }

        public string StopMenuItemText { get { return "停止"; } }

        public string TextNotFound { get { return "Add your custom text here."; } }

        public string TotalPagesToolTip { get { return "全部页"; } }

        public string TrueValueText { get { return "Add your custom text here."; } }

        public string UserNamePrompt { get { return "Add your custom text here."; } }

        public string ViewReportButtonText { get { return "Add your custom text here."; } }

        public string ViewReportButtonToolTip { get { return "Add your custom text here."; } }

        public string ZoomControlToolTip { get { return "Add your custom text here."; } }

        public string ZoomMenuItemText { get { return "Add your custom text here."; } }

        /// <summary>
        /// The two zoom choices, page width and whole page, get short labels; the zoom tooltip and
        /// menu text above keep their placeholder text.
        /// </summary>
        public string ZoomToPageWidth { get { return "页宽"; } }

        public string ZoomToWholePage { get { return "整页"; } }

        public string FoundResultText { get; }
    }
}
