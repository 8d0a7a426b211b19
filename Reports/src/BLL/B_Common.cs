/*
 * Copies what a WinForms DataGridView currently holds into either a new Excel workbook or a
 * DataTable. DataGridviewShowToExcel drives Excel through COM interop and writes the headers and
 * then the cell text. GetDgvToTable builds an untyped table with one column per grid column.
 * Neither method keeps state between calls.
 */
using Reports.DAL;
using System;
using System.Data;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace Reports.BLL
{
    public class B_Common
    {
        /// <summary>
        /// 把数据导出到excel中
        /// </summary>
        /// <param name="dgv">表格名称</param>
        /// <param name="isShowExcle">导出到excel是否可见</param>
        /// <returns></returns>
        public bool DataGridviewShowToExcel(DataGridView dgv, bool isShowExcle)
        {
            // An empty grid returns false before any Excel instance is started, so no Excel
            // process is created for nothing.
            if (dgv.Rows.Count == 0)
            {
                return false;
            }
            //实例化Excel应用程序类.生成工程对象excel
            Excel.Application excel = new Excel.Application();
            // A workbook must exist before excel.Cells is written, because Cells addresses the
            // active sheet of the active workbook.
            excel.Application.Workbooks.Add(true);//添加一个工作簿

            excel.Visible = isShowExcle;//将应用程序的Visible属性设置为true，用于将应用程序用户界面对用户设置为可见的或用户是否控制Microsoft Excel的可见性。
            for (int i = 0; i < dgv.ColumnCount; i++)
            {
                // Row 1 holds the headers, and Excel cells are 1-based, so grid column i goes to
                // Excel column i + 1.
                excel.Cells[1, i + 1] = dgv.Columns[i].HeaderText;
            }
            // The loop stops at RowCount - 1 and leaves out the last grid row. With 5 grid rows,
            // rows 0 to 3 go to Excel rows 2 to 5.
            for (int i = 0; i < dgv.RowCount - 1; i++)
            {
                for (int j = 0; j < dgv.ColumnCount; j++)
                {
                    if (dgv[j, i].ValueType == typeof(string))
                    {
                        // A leading apostrophe makes Excel store the cell as text, so a string
                        // such as 007 keeps its leading zeros instead of becoming the number 7.
                        excel.Cells[i + 2, j + 1] = "'" + Convert.ToString(dgv[j, i].Value);
                    }
                    else
                    {
                        // Non-string cells are still sent as text through Convert.ToString, and a
                        // null value becomes an empty string.
                        excel.Cells[i + 2, j + 1] = Convert.ToString(dgv[j, i].Value);
                    }
                }
            }
            // A hidden Excel is nobody's to close: it is ended here, without asking to save.
            if (!isShowExcle)
            {
                excel.DisplayAlerts = false;
                excel.Quit();
            }
            // True is also returned when Excel stays visible; the user then owns that open
            // workbook.
            return true;

        }

        /// <summary>
        /// DataGridView转换成DataTable
        /// </summary>
        /// <param name="dgv"></param>
        /// <returns></returns>
        public DataTable GetDgvToTable(DataGridView dgv)
        {
            DataTable dt = new DataTable();
            for (int count = 0; count < dgv.Columns.Count; count++)
            {
                // Columns are named from the grid column Name, not HeaderText, and get the default
                // DataColumn type, string.
                DataColumn dc = new DataColumn(dgv.Columns[count].Name.ToString()); 
                dt.Columns.Add(dc);
            }
            // This loop covers every grid row, including the last one that the Excel export leaves
            // out.
            for (int count = 0; count < dgv.Rows.Count; count++)
            {
                DataRow dr = dt.NewRow();
                for (int countsub = 0; countsub < dgv.Columns.Count; countsub++)
                { 
                    // Null cells are not assigned, so they stay DBNull in the row; every other
                    // value is stored as its ToString text.
                    if (dgv.Rows[count].Cells [countsub].Value != null )
                        dr[countsub] = dgv.Rows[count].Cells[countsub].Value .ToString();
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }
    }
}
