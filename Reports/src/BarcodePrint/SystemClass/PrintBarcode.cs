using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Reports.BarcodePrint.SystemClass
{
    /// <summary>
    /// Describes one configured TSC label layout: setup, text lines, linear barcodes and QR codes.
    /// </summary>
    public class PrintBarcode
    {
        public class PrintSetup
        {
            public string Width { get; set; }
            public string Height { get; set; }
            public string Speed { get; set; }
            public string Density { get; set; }
            public string Sensor { get; set; }
            public string Vertical { get; set; }
            public string Pchar { get; set; }
        }

        public class PrintWord
        {
            public int X { get; set; }
            public int Y { get; set; }
            public int FontHeight { get; set; }
            public int Rotation { get; set; }
            public int FontStype { get; set; }
            public int FontUnderLine { get; set; }
            public string FaceName { get; set; }
            public string Content { get; set; }
            public string Text { get; set; }
            public string Key { get; set; }
        }

        public class PrintCode
        {
            public string X { get; set; }
            public string Y { get; set; }
            public string CodeType { get; set; }
            public string Height { get; set; }
            public string Readable { get; set; }
            public string Rotation { get; set; }
            public string Narrow { get; set; }
            public string Wide { get; set; }
            public string Text { get; set; }
            public string Code { get; set; }
        }

        public class Print2DCode
        {
            public string X { get; set; }
            public string Y { get; set; }
            public string Height { get; set; }
            public string Code { get; set; }
        }

        /// <summary>
        /// One field of the QR text; Order sets its position and ValidFlag includes or excludes it.
        /// </summary>
        public class Print2DCodeType
        {
            public int Order { get; set; }
            public bool ValidFlag { get; set; }
            public int Length { get; set; }
            public string Format { get; set; }
            public string Type { get; set; }
            public string Text { get; set; }
        }

        public string StationName { get; set; }
        public string PrintName { get; set; }
        public int PrintQty { get; set; }
        public PrintSetup printSetup { get; set; }
        public List<PrintWord> printWords { get; set; }
        public List<PrintCode> printCodes { get; set; }
        public List<Print2DCode> print2DCodes { get; set; }
        public List<Print2DCodeType> print2DCodeTypes { get; set; }

        /// <summary>
        /// 标签打印 多行文字/条码
        /// </summary>
        public void TSCBarcodePrint()
        {
            try
            {
                // The port must be opened and set up before the buffer is cleared and drawing
                // commands are sent.
                BaseTSCPrint.openport(PrintName);
                if (printSetup != null)
                    BaseTSCPrint.setup(printSetup.Width, printSetup.Height, printSetup.Speed, printSetup.Density, printSetup.Sensor, printSetup.Vertical, printSetup.Pchar);
                else
                    BaseTSCPrint.setup("76", "38", "4", "8", "0", "3", "0");
                BaseTSCPrint.clearbuffer();

                if (printWords != null)
                {
                    foreach (var p in printWords)
                    {
                        //设置文字的打印
                        BaseTSCPrint.windowsfont(p.X, p.Y, p.FontHeight, p.Rotation, p.FontStype, p.FontUnderLine, p.FaceName, p.Content);
                    }
                }

                // QR codes take precedence, and the linear barcodes are drawn only when no QR code
                // is configured.
                if (print2DCodes != null&&print2DCodes.Count>0)
                {
                    foreach (var p in print2DCodes)
                    {
                        //设置二维码打印
                        // A double quote inside the text is written as \["], the printer's escape.
                        BaseTSCPrint.sendcommand(string.Format("QRCODE {0},{1},L,{2},A,0,M2,S3,\"{3}\"", p.X, p.Y, p.Height, p.Code.Replace("\"", "\\[\"]")));
                    }
                }
                else
                {
                    if (printCodes != null&&printCodes.Count>0)
                    {
                        foreach (var p in printCodes)
                        {
                            //设置条形码的打印
                            BaseTSCPrint.barcode(p.X, p.Y, p.CodeType, p.Height, p.Readable, p.Rotation, p.Narrow, p.Wide, p.Code);
                        }
                    }
                }                

                // One label set is printed, PrintQty copies; the port is closed even when a step
                // throws.
                BaseTSCPrint.printlabel("1", PrintQty.ToString());
            }
            catch
            {
                throw;
            }
            finally
            {
                BaseTSCPrint.closeport();
            }
        }
    }

    /// <summary>
    /// TSC标签打印API
    /// </summary>
    public class BaseTSCPrint
    {
        /// <summary>
        /// 选择打印机端口
        /// </summary>
        /// <param name="port">打印机端口</param>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int openport(string port);
        /// <summary>
        /// 关闭端口
        /// </summary>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int closeport();
        /// <summary>
        /// 打印位信息
        /// </summary>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int about();

        /// <summary>
        /// 设置标签高度、宽度、速度、浓度、传感器类型等信息，单位mm
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="speed"></param>
        /// <param name="density"></param>
        /// <param name="sensor"></param>
        /// <param name="vertical"></param>
        /// <param name="pchar"></param>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int setup(string width, string height, string speed, string density, string sensor, string vertical, string pchar);
        /// <summary>
        /// 清除缓冲区中的数据
        /// </summary>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int clearbuffer();
        /// <summary>
        /// 打印条码
        /// </summary>
        /// <param name="x"> 水平起始点 distance in dots/milimeters from the left side of the label </param>
        /// <param name="y">垂直起始点 distance in dots/milimeters from the top side of the label </param>
        /// <param name="codeType">条码类型 
        /// 128, 128M, EAN128, 25, 25C, 39, 39C, 93, EAN13, EAN13+2, 
        /// EAN 13+5, EAN8, EAN8+2, EAN8+5, CODA, POST, UPCA, UPCA+2, 
        /// UPCA+5, UPCE, UPCE+2, UPCE+5, CPOST, MSI, MSIC, PLESSEY, 
        /// ITF14, EAN14, 11, TELEPEN, TELEPENN, PLANET, CODE49, DPL,
        ///  FIM, LOGMARS, PHARMA, PZN.
        /// Narrow=1 and wide=2, 3, 4, 5, 6, 7, 8, 9.
        /// Narrow ranges from 1 to 9 diots in a module width.
        /// Wide ranges from 2 to 9 dots in a module width.
        /// W is not less thanN ,so if 1<W<2 W would be 2, 
        /// or if 2<W<3,W would be 3.
        /// </param>
        /// <param name="height">条码高度 height of the bar code in dots/milimeters</param>
        /// <param name="readable">人眼可是  0 – not printed; 1 – printed</param>
        /// <param name="rotation">条码旋转角度  0, 90, 180, 270</param>
        /// <param name="narrow">窄条间距 Range: 1 to 9</param>
        /// <param name="wide">宽条间距  Range: 2 to 9</param>
        /// <param name="code">条码号，字符串  content will be printed</param>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int barcode(string x, string y, string codeType, string height, string readable, string rotation, string narrow, string wide, string code);
        /// <summary>
        /// 以打印机内置字符集打印字符串 
        ///Input the start X,Y to print and the font name,rotation, X multiplication, Y multiplication and content to print a text string by
        /// printer internal font.
        /// </summary>
        /// <param name="x">水平起始点 distance in dots/milimeters from the left side of the label</param>
        /// <param name="y">垂直起始点 distance in dots/milimeters from the top side of the label</param>
        /// <param name="fontName">the font name to print</param>
        /// <param name="rotation">旋转角度 0, 90, 180 and 270</param>
        /// <param name="xmul">x-multiplication (1 to 12)</param>
        /// <param name="ymul"> y-multiplication (1 to 12). </param>
        /// <param name="content">打印内容  string up to 80 characteraters</param>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int printerfont(string x, string y, string fontName, string rotation, string xmul, string ymul, string content);

        /// <summary>
        /// Input the start X, Y and font style (normal,bold,italic), 
        /// FaceName such as "Arial"and content to print a text string by windows font.
        /// This command uses true-type font features and achieves higher printer performance and much better font quality.
        /// </summary>
        /// <param name="x">the start x</param>
        /// <param name="y">the start y</param>
        /// <param name="fontHeight">The true-type font height 12 – 96 points</param>
        /// <param name="rotation"> 0 –normal;  1 –  90 degree; 2-180 degree; 3 -270 degree</param>
        /// <param name="fontStyle"> 0 – normal;   1 – italic;  2 – bold;  3 – italic and bold</param>
        /// <param name="fontUnderline"> 0 – standard;  1 – underlined font</param>
        /// <param name="faceName">face name of the true-font such asArial</param>
        /// <param name="content">The text string to be printed</param>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int windowsfont(int x, int y, int fontHeight, int rotation, int fontStyle, int fontUnderline, string faceName, string content);
        /// <summary>
        /// 向打印机发送ESPL指令
        ///Input the command to send command to printer
        /// </summary>
        /// <param name="command">ESPL指令</param>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int sendcommand(string command);
        /// <summary>
        /// 下载PCX图像到打印机
        /// Input the PCX file name on your disk and the file name to storage in printer, and then downlode PCX file to printer
        /// </summary>
        /// <param name="a">Name of*.pcx file in drive A, where *.pcx may be any filename that will then be used to recall the graphic in the future</param>
        /// <param name="b">DOS pcx file name located on current driver path</param>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int downloadpcx(string a, string b);
        /// <summary>
        /// 打印标签
        ///Input printer print leble fianl print date
        /// </summary>
        /// <param name="a">Set the number of labels to print</param>
        /// <param name="b">Set the number of copies of each label to print</param>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int printlabel(string a, string b);
        /// <summary>
        ///标签走纸 Input printer formfeed 
        /// </summary>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int formfeed();
        /// <summary>
        /// 标签定位 Input printer no backfeed
        /// </summary>
        /// <returns></returns>
        [DllImport("TSCLib.dll")]
        public static extern int nobackfeed(); 
    }
}
