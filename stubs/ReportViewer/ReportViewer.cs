// Stand-in for Microsoft.Reporting.WinForms (the ReportViewer control can't be had here): only the
// members the project calls. RefreshReport shows the report file name, its parameters and each data
// source's table in a grid; the report definition itself is not rendered.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>Texts of the viewer's toolbar and menus (Reports.Common.ReportViewMessageClass); the stand-in has
    /// no toolbar, so it reads none of them.</summary>
    public interface IReportViewerMessages
    {
    }

    /// <summary>One named table handed to the report.</summary>
    public class ReportDataSource
    {
        public ReportDataSource(string name, DataTable dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }
        public DataTable Value { get; set; }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class LocalReport
    {
        internal readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();

        public LocalReport()
        {
            DataSources = new Collection<ReportDataSource>();
        }

        /// <summary>Path of the .rdlc file.</summary>
        public string ReportPath { get; set; }

        public Collection<ReportDataSource> DataSources { get; private set; }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter p in parameters)
            {
                Parameters[p.Name] = p.Value;
            }
        }
    }

    public class ReportViewer : UserControl
    {
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };

        public ReportViewer()
        {
            LocalReport = new LocalReport();
            Controls.Add(panel);
        }

        public LocalReport LocalReport { get; private set; }

        public IReportViewerMessages Messages { get; set; }

        /// <summary>
        /// Shows the report: its file name and parameters in a label, then one read-only grid per data
        /// source. A report file that does not exist is shown as an error, as the viewer does.
        /// </summary>
        public void RefreshReport()
        {
            panel.Controls.Clear();
            string path = LocalReport.ReportPath;
            if (!string.IsNullOrEmpty(path) && !File.Exists(path))
            {
                panel.Controls.Add(new Label { AutoSize = true, Text = "The report definition '" + path + "' was not found." });
                return;
            }
            string head = Path.GetFileNameWithoutExtension(path ?? string.Empty) + " "
                + string.Join("  ", LocalReport.Parameters.Select(p => p.Key + ": " + p.Value));
            panel.Controls.Add(new Label { AutoSize = true, Text = head.Trim() });
            foreach (ReportDataSource source in LocalReport.DataSources)
            {
                DataGridView grid = new DataGridView { Name = source.Name, ReadOnly = true, AllowUserToAddRows = false, Width = System.Math.Max(panel.ClientSize.Width - 25, 200), Height = 200 };
                panel.Controls.Add(new Label { AutoSize = true, Text = source.Name });
                panel.Controls.Add(grid);
                grid.DataSource = source.Value;
            }
        }
    }
}
