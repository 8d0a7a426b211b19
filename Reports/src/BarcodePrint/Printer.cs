/*
 * Builds and prints a label for one weighed batch from a station's print configuration. The
 * constructor loads an optional caption-translation XML and finds the configuration entry whose
 * StationName matches. PrintBarcode takes one of two paths. On the 2D path it fills code fields
 * from a database row and its arguments and joins them into QR content. Otherwise it fills
 * translated text lines and the 1D barcode content, collecting matching template variables as it
 * goes. It then prints either through CSLabelPrintHelper or through the TSC printer, and every
 * error is logged instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Reports.BarcodePrint
{
    public class Printer
    {
        /// <summary>
        /// Configuration for this station's labels, found in LoadDeviceXml.printBarcodes. It stays
        /// null when no entry matches or when the parameterless constructor is used, and
        /// PrintBarcode then prints nothing.
        /// </summary>
        private SystemClass.PrintBarcode printService;
        private SystemClass.PrintBarcode printErrorService;
        private SystemClass.PrintBarcode printMultiService;
        private string StationName = "";
        /// <summary>
        /// Translation data read from XML/Barcode.xml; it stays empty when the file is absent, and
        /// captions then print untranslated.
        /// </summary>
        private System.Data.DataSet ds = new System.Data.DataSet();
        private bool CreateBarcode;
        private BLL.Forms.B_WeighingRecord b_WeighingRecord = new BLL.Forms.B_WeighingRecord();

        public Printer()
        {
        }

        /// <summary>
        /// 保用于AWS站点
        /// </summary>
        /// <param name="StationName"></param>
        public Printer(string StationName)
        {
            try
            {
                // A missing file is not an error here; ds simply stays empty.
                if (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "/XML/Barcode.xml"))
                {
                    ds.ReadXml(System.Windows.Forms.Application.StartupPath + "/XML/Barcode.xml");
                }
                this.StationName = StationName;
                // Exact, case-sensitive match on StationName; FirstOrDefault gives null when
                // nothing matches, and the Error and Multi entries are found the same way by name
                // suffix.
                printService = SystemClass.LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName).FirstOrDefault();
                printErrorService = SystemClass.LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName + "Error").FirstOrDefault();
                printMultiService = SystemClass.LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName + "Multi").FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Failures are logged and not thrown, so construction always completes and the
                // configurations may be left null.
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Barcode);
            }
        }

        /// <summary>
        /// 保用于WB见证站点打印
        /// </summary>
        /// <param name="Barcode"></param>
        public void PrintBarcode(string Barcode, string WorkOrderNo, string Batch, string FormulaName, string FormulaNo, string ProductNo, string BatchWeight,string WeighingTime)
        {
            try
            {
                // Global switch set by the PrintBarcode appSetting; when it is off, nothing is
                // built or printed.
                if (!SystemClass.SysteSetting.PrintBarcode)
                {
                    return;
                }
                if (printService != null)
                {
                    List<CSLabelVariables> lt = new List<CSLabelVariables>();
                    // Unit for the weight line on the text label: grams by default, kilograms when
                    // ScaleNum is 0. The weight itself is not converted on this path.
                    string unit = " g";
                    if (Common.Mtd.ScaleNum == 0)
                    {
                        unit = " kg";
                    }

                    // The 2D path is taken only when CreateBarcode is on and the upper-cased
                    // FactoryCode equals Common.Mtd.FactoryCode2DBarcode; otherwise text lines and
                    // a 1D barcode are filled.
                    if (SystemClass.SysteSetting.CreateBarcode
                        && SystemClass.SysteSetting.FactoryCode.ToUpper()== Common.Mtd.FactoryCode2DBarcode)
                    {

                        if (printService.print2DCodeTypes != null && printService.print2DCodes != null)
                        {

                            // If no code types or no 2D codes are configured, nothing is filled
                            // and printing goes ahead with the configuration as it already is.
                            if (printService.print2DCodeTypes.Count > 0 && printService.print2DCodes.Count > 0)
                            {
                                // Only the first row is read. An empty result, or a Batch that
                                // Convert.ToInt32 cannot parse, throws; the outer catch logs it
                                // and no label is printed.
                                System.Data.DataRow dr = b_WeighingRecord.GetPrint2DBarcode(WorkOrderNo, Convert.ToInt32(Batch)).Rows[0];
                                // Only valid types are used, in ascending Order. Each sets Text on
                                // the shared configuration object, so values persist until the
                                // next print overwrites them, and types not listed below keep
                                // their previous Text.
                                foreach (var p1 in printService.print2DCodeTypes.Where(ww => ww.ValidFlag).OrderBy(order => order.Order))
                                {
                                    switch (p1.Type)
                                    {
                                        case "CompletionBarcode":
                                            p1.Text = Barcode;
                                            break;
                                        case "ProductNo":
                                            p1.Text = dr["ProductNo"].ToString();
                                            break;
                                        case "CusWorkOrderNo":
                                            p1.Text = dr["CusWorkOrderNo"].ToString();
                                            break;
                                        case "WorkOrderNo":
                                            p1.Text = WorkOrderNo;
                                            break;
                                        case "Batch":
                                            p1.Text = Batch;
                                            break;
                                        case "FormulaCode":
                                            p1.Text = FormulaNo;
                                            break;
                                        case "FormulaName":
                                            p1.Text = FormulaName;
                                            break;
                                        case "PartClass":
                                            p1.Text ="2";
                                            break;
                                        case "WeighingWeight":
                                            // Kilogram readings become grams for the code. For
                                            // example, "1.25" times 1000 gives the decimal
                                            // 1250.00, printed as "1250.00" under a dot-decimal
                                            // culture. A blank weight becomes "0" here but stays
                                            // blank when ScaleNum is not 0.
                                            if (Common.Mtd.ScaleNum == 0)
                                                BatchWeight = !string.IsNullOrWhiteSpace(BatchWeight) ? (Convert.ToDecimal(BatchWeight) * 1000).ToString() : "0";
                                            p1.Text = BatchWeight;
                                            break;
                                        case "Unit":
                                            p1.Text= "g";
                                            break;
                                        case "WeighingTime":
                                            // Uses the current time, not the WeighingTime
                                            // argument, formatted with this type's Format string.
                                            p1.Text = DateTime.Now.ToString(p1.Format);
                                            break;
                                        case "ExDate":
                                            // The expiry is now plus CompletedBarcodeExDateAddDays
                                            // (default 3), formatted the same way.
                                            p1.Text = DateTime.Now.AddDays(SystemClass.SysteSetting.CompletedBarcodeExDateAddDays).ToString(p1.Format);
                                            break;
                                        case "MachineNo":
                                            p1.Text = SystemClass.SysteSetting.MachineID.ToString();
                                            break;
                                        case "Retain1":
                                            p1.Text =string.Empty;
                                            break;
                                        case "Retain2":
                                            p1.Text = string.Empty;
                                            break;
                                        case "Retain3":
                                            p1.Text = string.Empty;
                                            break;
                                    }
                                }
                                printService.print2DCodes.ForEach(b =>
                                {
                                    // Every 2D code gets the same content: the Text of the valid
                                    // types joined with commas in Order. For example, Batch 3 at
                                    // Order 1 and WorkOrderNo WO1 at Order 2 give "3,WO1".
                                    b.Code = string.Join(",", printService.print2DCodeTypes.Where(ww => ww.ValidFlag).OrderBy(order => order.Order).Select(barcode1 => barcode1.Text));
                                });
                            }
                        }

                    }
                    else
                    {
                        if (printService.printWords != null)
                        {

                            foreach (var p1 in printService.printWords)
                            {
                                string txtInfor = p1.Text;

                                string strmessage = txtInfor;
                                // Caption lookup: Text is matched against WordCode in
                                // BarcodeLanguage, with quotes doubled for the Select filter
                                // syntax. The column named by SysteSetting.Language gives the
                                // translation, and with no table, no rows or no match the raw Text
                                // is kept.
                                if (ds.Tables.Count > 0)
                                {
                                    if (ds.Tables.Contains("BarcodeLanguage"))
                                    {
                                        if (ds.Tables["BarcodeLanguage"].Rows.Count > 0)
                                        {
                                            System.Data.DataRow[] drs = ds.Tables["BarcodeLanguage"].Select("WordCode='" + (txtInfor ?? string.Empty).Replace("'", "''") + "'");
                                            strmessage = drs.Length > 0 ? drs[0][SystemClass.SysteSetting.Language].ToString() : txtInfor;
                                        }
                                    }
                                }

                                // Each known key sets the printed line on the configuration and
                                // also adds a template variable holding the same text, so both
                                // print routes print the same content. Unknown keys are left
                                // untouched and add no variable.
                                switch (p1.Key)
                                {
                                    case "WorkCommand":
                                        p1.Content = strmessage + WorkOrderNo;
                                        lt.Add(new CSLabelVariables("WorkCommand", "工单编号", p1.Content));
                                        break;
                                    case "Batch":
                                        p1.Content = strmessage + Batch;
                                        lt.Add(new CSLabelVariables("Batch", "批次", p1.Content));
                                        break;
                                    case "FormulaName":
                                        p1.Content = strmessage + FormulaName;
                                        lt.Add(new CSLabelVariables("FormulaName", "配方", p1.Content));
                                        break;
                                    case "MaterialPackageWeight":
                                        p1.Content = strmessage + BatchWeight + unit;
                                        lt.Add(new CSLabelVariables("MaterialPackageWeight", "料包重量", p1.Content));
                                        break;
                                    case "MachineName":
                                        p1.Content = strmessage + SystemClass.SysteSetting.MachineID.ToString();
                                        lt.Add(new CSLabelVariables("MachineName", "机器名称", p1.Content));
                                        break;
                                    case "WeighingTime":
                                        // The WeighingTime argument must parse as a date;
                                        // otherwise the exception is logged and nothing prints.
                                        p1.Content = strmessage + Convert.ToDateTime(WeighingTime).ToString(Common.DateFormatConst.ShowLongDateTimeFormat);
                                        lt.Add(new CSLabelVariables("WeighingTime", "称量时间", p1.Content));
                                        break;
                                }
                            }
                        }

                        if (printService.printCodes != null)
                        {
                            // Every configured barcode gets the same batch barcode, and the
                            // Barcode template variable is added only when printCodes exists.
                            printService.printCodes.ForEach(b =>
                            {
                                b.Code = Barcode;
                            });

                            lt.Add(new CSLabelVariables("Barcode", "料包条码", Barcode));
                        }
                    }

                    // Print route: when CreateBarcode is on and the upper-cased factory code is
                    // CSP, the label-template printer is used with the OK template and one copy.
                    // Every other case sends the configuration to the TSC printer.
                    if (SystemClass.SysteSetting.CreateBarcode
                        && SystemClass.SysteSetting.FactoryCode.ToUpper() == "CSP")
                    {
                        var app = new CSLabelPrintHelper(lt);
                        app.Print();
                    }
                    else
                    {
                        printService.TSCBarcodePrint();
                    }

                }

            }
            catch (Exception ex)
            {

                // All failures, including missing templates or label variables, are logged under
                // the Barcode type and not rethrown, so the caller gets no signal that printing
                // failed.
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Barcode);
            }
        }
    }
}
