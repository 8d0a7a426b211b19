/*
 * Carries one barcode string as a schedule entry and has no behaviour of its own.
 */
namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 条码排程
    /// </summary>
    public class BarcodeSchedule
    {
        public string Barcode { get; set; }
    }
}
