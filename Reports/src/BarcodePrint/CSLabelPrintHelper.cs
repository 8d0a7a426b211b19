/*
 * Prints a label through the LabelManager2 automation library by opening one of two template
 * files, filling its form variables from a list and sending it to the printer. The constructor
 * checks that both templates exist under the application's label folder. Print then picks the OK
 * or NG template and refuses to print if any listed variable is missing from it. It quits the
 * label application afterwards in every case.
 */
using LabelManager2;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Reports.BarcodePrint
{
    public class CSLabelPrintHelper
    {
        List<CSLabelVariables> ltLabelVariables = new List<CSLabelVariables>();
        string OkLabelPath = AppDomain.CurrentDomain.BaseDirectory + @"label\aws_ok.lab";
        string NgLabelPath = AppDomain.CurrentDomain.BaseDirectory + @"label\aws_ng.lab";
        public CSLabelPrintHelper(List<CSLabelVariables> _ltLabelVariables)
        {
            try
            {
                // Both files are checked even though a print uses only one, so a missing NG
                // template also stops OK printing.
                if (!System.IO.File.Exists(OkLabelPath))
                {
                    throw new Exception("Label file named aws_ok does not exist");
                }
                if (!System.IO.File.Exists(NgLabelPath))
                {
                    throw new Exception("Label file named aws_ng does not exist");
                }
                ltLabelVariables = _ltLabelVariables;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="PrintQty"></param>
        public void Print(bool IsOkBatch=true, int PrintQty = 1)
        {
            var app = new ApplicationClass();
            try
            {
                app.Documents.Open(IsOkBatch ? OkLabelPath : NgLabelPath, false);
                Document doc = app.ActiveDocument;
                List<string> lt = new List<string>();
                foreach (var m in ltLabelVariables)
                {
                    // A variable the template lacks is recorded as Title[Code]; for example, code
                    // Batch with title 批次 gives 批次[Batch]. Checking continues, so all missing
                    // names are reported in one message.
                    if (doc.Variables.FormVariables.Item(m.VarCode) == null)
                    {
                        lt.Add(string.Format("{0}[{1}]", m.VarTitle, m.VarCode));
                        continue;
                    }
                    doc.Variables.FormVariables.Item(m.VarCode).Value = m.VarValue;
                }
                if (lt.Count > 0)
                {
                    throw new Exception("Print failure. Lack of these variables:" + string.Join(",", lt));
                }
                doc.PrintDocument(PrintQty);
                doc.FormFeed();
            }
            catch
            {
                throw;
            }
            finally
            {
                // This runs after success and after failure, so the label application is closed
                // either way.
                app.Quit();
            }
        }
    }
}
