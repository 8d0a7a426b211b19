// Stand-in for Microsoft.Office.Interop.Excel (Excel can't be had here): only the members the project
// calls. A workbook is a CSV file in <temp>/ExcelStandIn/; every cell written rewrites the file, and
// Workbooks.Add says on the console where it is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public class Application : _Application
    {
    }

    /// <summary>The application's members: as in the interop assembly, they sit on _Application, since Application.Application could not be declared on Application itself.</summary>
    public class _Application
    {
        public _Application()
        {
            Workbooks = new Workbooks(this);
            Cells = new Range(this);
        }

        public Application Application { get { return (Application)this; } }

        public Workbooks Workbooks { get; private set; }

        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        /// <summary>Ends the application: its workbook is closed, and what was written stays in the CSV file.</summary>
        public void Quit()
        {
            ActiveWorkbook = null;
        }

        /// <summary>Cells of the active workbook, 1-based.</summary>
        public Range Cells { get; private set; }

        internal Workbook ActiveWorkbook;
    }

    public class Workbooks
    {
        private readonly _Application app;
        private int count;

        internal Workbooks(_Application app)
        {
            this.app = app;
        }

        public Workbook Add(object Template)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ExcelStandIn");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Book" + (++count) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".csv");
            app.ActiveWorkbook = new Workbook(file);
            Console.WriteLine("Excel stand-in: workbook written to " + file);
            return app.ActiveWorkbook;
        }
    }

    public class Workbook
    {
        internal readonly string FileName;
        internal readonly SortedDictionary<int, SortedDictionary<int, string>> Cells = new SortedDictionary<int, SortedDictionary<int, string>>();

        internal Workbook(string fileName)
        {
            FileName = fileName;
            Save();
        }

        internal void Save()
        {
            int columns = Cells.Count == 0 ? 0 : Cells.Values.Max(r => r.Keys.Max());
            StringBuilder sb = new StringBuilder();
            for (int r = 1; Cells.Count > 0 && r <= Cells.Keys.Max(); r++)
            {
                SortedDictionary<int, string> row;
                Cells.TryGetValue(r, out row);
                sb.AppendLine(string.Join(",", Enumerable.Range(1, columns).Select(c => Csv(row != null && row.ContainsKey(c) ? row[c] : ""))));
            }
            File.WriteAllText(FileName, sb.ToString(), Encoding.UTF8);
        }

        private static string Csv(string value)
        {
            return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }

    public class Range
    {
        private readonly _Application app;

        internal Range(_Application app)
        {
            this.app = app;
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            set
            {
                if (app.ActiveWorkbook == null)
                {
                    throw new InvalidOperationException("Excel stand-in: no workbook is open");
                }
                int r = Convert.ToInt32(RowIndex);
                if (!app.ActiveWorkbook.Cells.ContainsKey(r))
                {
                    app.ActiveWorkbook.Cells[r] = new SortedDictionary<int, string>();
                }
                // As in Excel, a leading apostrophe only marks the cell as text and is not kept.
                string text = Convert.ToString(value);
                app.ActiveWorkbook.Cells[r][Convert.ToInt32(ColumnIndex)] = text.StartsWith("'") ? text.Substring(1) : text;
                app.ActiveWorkbook.Save();
            }
        }
    }
}
