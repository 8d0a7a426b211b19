/*
 * Checks that B_BatchReport.Export writes a DataTable as CSV: a header row of column names, then
 * one line per row, with a field that holds a comma or a quote wrapped in quotes.
 */
using System;
using System.Data;
using System.IO;
using Reports.BLL.Forms;
using Xunit;

namespace Tests.Reports
{
    /// <summary>
    /// 批次称量报表的导出
    /// </summary>
    [Collection("ProcessSettings")]
    public class BatchReportExportTests
    {
        [Fact]
        public void BatchReportExportWritesTheTableAsCsv()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Material");
            dt.Columns.Add("Note");
            dt.Rows.Add("T8-A", "a,\"b\"");
            string file = Path.Combine(Path.GetTempPath(), "t8_export_" + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                Assert.True(new B_BatchReport().Export(file, dt));
                // Example: the note a,"b" is wrapped in quotes and each of its two quotes is
                // doubled, giving "a,""b""".
                Assert.Equal(new[] { "Material,Note", "T8-A,\"a,\"\"b\"\"\"" }, File.ReadAllLines(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
