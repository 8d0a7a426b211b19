/*
 * Polls Redis every 500 ms for the Barcode device's value. When a new non-blank barcode appears,
 * it asks MaterialAndBucket to stock it, writes the outcome to the TXT log file named Barcode, and
 * raises AddBarcodeComplete on success. Without such a device, no timer starts.
 */
using Common;
using ControllerLib.Business.Model;
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// 材料条码入桶（防呆）：ScanBarcode 组中名为 Barcode 的点位值改变时，把该条码的材料入到装该材料的料桶
    /// </summary>
    public class BarcodeScanning
    {
        public delegate void AddBarcodeCompleteEventArgs();
        /// <summary>
        /// 条码入桶完成
        /// </summary>
        public event AddBarcodeCompleteEventArgs AddBarcodeComplete;
        private readonly RedisDatabaseEx redisDbEx;
        private readonly ControllerDAL.MaterialAndBucket dboMaterialAndBucket;
        private readonly Device barcodeDevice;
        private readonly Timer timer;
        private string lastBarcode;

        public BarcodeScanning(TankShowAttributeModel[] tanks, RedisDatabaseEx redisDbEx, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, DeviceService deviceService)
        {
            this.redisDbEx = redisDbEx;
            // Uses the connstring template filled with DBIP when both keys exist; otherwise the
            // DAL's parameterless constructor is used.
            dboMaterialAndBucket = systemConfig.ContainsKey("connstring") && systemConfig.ContainsKey("DBIP")
                ? new ControllerDAL.MaterialAndBucket(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15))
                : new ControllerDAL.MaterialAndBucket();
            barcodeDevice = deviceService.Groups.Where(g => g.Name == "ScanBarcode").SelectMany(g => g.Devices).FirstOrDefault(d => d.Name == "Barcode");
            if (barcodeDevice == null) return;
            // Seeding with the current value keeps a barcode already present at startup from being
            // stocked again.
            lastBarcode = redisDbEx.GetHashValue("H" + barcodeDevice.Key, "Value");
            timer = new Timer(500);
            timer.Elapsed += Timer_Elapsed;
            timer.Start();
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                string barcode = redisDbEx.GetHashValue("H" + barcodeDevice.Key, "Value");
                // Blank values and a repeat of the previous barcode are ignored. A blank value
                // does not reset lastBarcode.
                if (string.IsNullOrWhiteSpace(barcode) || barcode == lastBarcode) return;
                // Recorded before the database call, so a barcode whose stocking throws is not
                // retried on later ticks.
                lastBarcode = barcode;
                bool added = dboMaterialAndBucket.AddBarcodeStock(barcode.Trim());
                ArrayList arrLog = new ArrayList();
                arrLog.Add((added ? "条码入桶：" : "条码不可入桶：") + barcode);
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.TXT, "Barcode");
                if (added) AddBarcodeComplete?.Invoke();
            }
            catch (Exception ex)
            {
                // Errors go to the DAL log type instead of escaping the timer thread.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DAL);
            }
        }
    }
}
