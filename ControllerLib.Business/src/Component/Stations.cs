  /*
   * Drives an automatic weighing line of Number scale stations, with Each tanks on every non-empty
   * station. Redis hashes are the exchange with the device side, and a database holds orders and
   * records. The constructor builds the tanks, stations, handshakes and point groups, then starts
   * four endless loops: one reads inputs and system state, one reads tank and station parameters,
   * one writes pending outputs, and one refreshes orders and stock. The automatic cycle is a chain
   * of completion events: zero, stop the conveyor, raise, weigh, lower, save the exit station,
   * move, then load the next bucket from CurrentWorkOrder. Manual mode offers single moves and a
   * calibration walk over the stations.
   */
  using ControllerDAL;
using ControllerLib.Business.Convert;
using ControllerLib.Business.Function;
using ControllerModel;
using Newtonsoft.Json;
using RedisService.DeviceItem;
using RedisService.Redis;
using Group = RedisService.DeviceItem.Group;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace ControllerLib.Business.Component
{
    public class Stations
    {
        /// <summary>
        /// 空称架数量
        /// </summary>
        public int EmptyScaleNum = 0;
        /// <summary>
        /// 执行计量过程中，不执行生产工单，工单直接进空桶,直到设备节拍时间满足要求后，进入开始生产
        /// </summary>
        public bool Mode = true;

        public event StationWeighCompleteEventArgs StationWeighComplete;//计量完成事件
        public delegate void StationWeighCompleteEventArgs();//称量完成方法

        public event BarcodeTankNoEventArgs BarcodeTankNo;
        public delegate void BarcodeTankNoEventArgs(int TankNo, Model.CommonEnum.TankChangeTypeEnum tankChangeTypeEnum, string Value);

        /// <summary>
        /// Both barrel handshakes report to IntoBarrelHandShake_DeviceActionComplete. A first load
        /// and a regular load therefore lead into the same zeroing step in automatic mode and into
        /// the same calibration routing in manual mode.
        /// </summary>
        PcHandShake IntoBarrelHandShake;//进桶交握
        PcHandShake FirstIntoBarrelHandShake;//进桶交握
        /// <summary>
        /// Its completion handler ends the automatic run when every station is empty after a chain
        /// move. Otherwise it zeroes directly or goes through the reject step, depending on the
        /// handshake result.
        /// </summary>
        PcHandShake ConveyorHandShake;//链备机动送料不执行进桶交握
        /// <summary>
        /// Started by Restart, which runs after the reset write completes. Its completion sets
        /// SystemState.ResetComplete back to true and issues an order state update with an empty
        /// order number.
        /// </summary>
        PcHandShake RestartHandShake;//重启交握
        /// <summary>
        /// Bound to the SystemControl device named "17". Pause writes 1 or 0 to it, and an
        /// emergency stop pressed during a run writes 1.
        /// </summary>
        RedisGroup GroupPause;//执行暂停
        /// <summary>
        /// GroupZero and GroupCancelZero are two groups over the same SetStation group 3 points.
        /// The constructor presets them to "1" and "0", and this class does not reassign them, so
        /// every zero write and every cancel write repeats the same level.
        /// </summary>
        RedisGroup GroupZero;//执行归零
        RedisGroup GroupCancelZero;//执行取消归零
        /// <summary>
        /// Preset to "0". Reset writes it, and its write completion starts the restart handshake.
        /// </summary>
        RedisGroup GroupReset;//执行复位
        /// <summary>
        /// GroupRunning and GroupStopRunning both hold the Running point of the PropertyParameter
        /// group, preset to "1" and "0". Starting and stopping a run differ only in which of the
        /// two groups is written.
        /// </summary>
        RedisGroup GroupRunning;//启动旗标
        RedisGroup GroupStopRunning;//启动旗标停止
        /// <summary>
        /// Holds the AM point. AM() sets its value right before each write, as the inverse of the
        /// AM state last read back.
        /// </summary>
        RedisGroup GroupAM;//自动和手动状态切换写入
        /// <summary>
        /// Read on every pass of ReadSystemState by GroupInputStateRealTime. It stays null when no
        /// State group with Num 0 exists, and the read then does nothing.
        /// </summary>
        Group GInputStates;//输入状态信号
        /// <summary>
        /// Read back by GroupOutputStateRealTime into OutputState and SystemState.Pause.
        /// WriteThread walks the same device list to find the four output points it writes.
        /// </summary>
        Group GOutputStates;//输出状态信号
        /// <summary>
        /// Alarm group 1 is polled for value changes. Each change goes to AlarmMsg and to AddAlarm.
        /// </summary>
        Group GAlarms;//报警信号
        /// <summary>
        /// Alarm group 2 holds points the PC side writes. Its Light point is read into
        /// AlarmMsg.PCReadLight and written from AlarmMsg.PCWriteLight.
        /// </summary>
        Group GPCAlarms;//需写入报警信号
        /// <summary>
        /// Holds Running, AM, EmptyRun and the scaled parameters read into SystemState. The
        /// constructor also takes the Running and AM devices out of this group for the write
        /// groups.
        /// </summary>
        Group GPropertyParameters;//属性参数
        /// <summary>
        /// Only its device with ClientHandle 1 is read, and only while GAlarms also exists.
        /// </summary>
        Group GScanBarcodes;//扫描条码报警

        /// <summary>
        /// All groups named SetBucket. Every TankControl receives the whole list.
        /// </summary>
        List<Group> GroupSetBuckets;//料桶参数设置写入
        /// <summary>
        /// All groups named SetStation. Every StationParameter receives the whole list, and group 3
        /// of the same name also supplies the zero points.
        /// </summary>
        List<Group> GroupSetStations;//称架参数设置写入

        /// <summary>
        /// A point whose ClientHandle equals a tank number carries that tank's disable flag, which
        /// GetGroupTankState reads.
        /// </summary>
        Group GroupTankState;//料桶禁用状态读取
        /// <summary>
        /// Started when the zero write completes. On elapse it writes the cancel level, so this
        /// timer sets how long the zero signal is held.
        /// </summary>
        DuFunction ZeroTime;//归零时间检测，2.5S
        /// <summary>
        /// Started at the DebugLocking step with a 1000 ms period. On elapse the cycle moves to
        /// DebugLockingComplete, which writes the zero signal.
        /// </summary>
        DuFunction DebugLockingTime;//排空感应气缸自动退回时间
        /// <summary>
        /// The five data-access objects below are built in the constructor, either from the
        /// connection string template or with their parameterless constructors.
        /// </summary>
        WorkOrder dboWorkOrder;
        WeighingRecord dboWeighingRecord;
        MaterialAndBucket MaterialAndBucket;
        SysAlarmLog dboSysAlarmLog;
        D_AppConfig dbAppConfig;//参数配置表
        // Each thread builds its own log lines: the polling threads, workers and events log at once.
        [ThreadStatic]
        static ArrayList arrLog;//存储日志集合
        /// <summary>
        /// All four threads are background threads with endless loops. thread writes outputs and
        /// parameters every 30 ms, threadStationTank reads tank and station points every 30 ms,
        /// threadSystemState reads system points every 100 ms, and threadWorkOrder refreshes orders
        /// and stock every 500 ms.
        /// </summary>
        Thread thread;
        Thread threadStationTank;
        Thread threadSystemState;
        /// <summary>
        /// The raw configuration is kept for UpdateBucketsQty, which reads FoolProofing and
        /// BucketLowGaugeValue again on every call.
        /// </summary>
        Dictionary<string, string> systemConfig;
        /// <summary>
        /// 更新工单批次线程
        /// </summary>
        Thread threadWorkOrder;
        /// <summary>
        /// There are three Redis handles. redisDbEx holds the device points as H-prefixed hashes.
        /// redisTIEx holds the HI_ and HT_ hashes for frequency and weight, plus the HT001
        /// reference string. redisDb14 holds the RealTimeWorkOrder, RefreshWorkOrderList,
        /// MaterialAndBucket and PrintBarCode hashes.
        /// </summary>
        RedisDatabaseEx redisTIEx;
        RedisDatabaseEx redisDbEx;
        RedisDatabaseEx redisDb14;
        /// <summary>
        /// Created only when FoolProofing is "Y". Otherwise it stays null and no barcode
        /// completions arrive.
        /// </summary>
        BarcodeScanning barcodeScanning;
        /// <summary>
        /// Turns the first table of the order query into FormulaDetailModel rows for GetWorkOrder.
        /// </summary>
        Common.ConvertHelper<FormulaDetailModel> chFormulaDetailModel = new Common.ConvertHelper<FormulaDetailModel>();
        /// <summary>
        /// Serializes the all-complete check in Stations_WeighComplete, so that only one caller
        /// issues the scale-down step.
        /// </summary>
        object LockArrStation = new object();
        /// <summary>
        /// 当前工单类
        /// </summary>
        public Business.Model.WorkOrderBatch CurrentWorkOrder { get; set; }
        /// <summary>
        /// 料桶禁用区分大小写
        /// </summary>
        public Dictionary<string, int> DicTankChannelNo { get; set; }
        /// <summary>
        /// These three flags come from configuration entries equal to "Y". ShowFormulaName picks
        /// FormulaName over FormulaCode in the schedule. ShowPartName picks PartName over PartNo
        /// for the tank material text. PrintBarcode enables the completion label.
        /// </summary>
        bool ShowFormulaName = false;
        bool ShowPartName = false;
        bool PrintBarcode = false;

        /// <summary>
        /// 批次排程集合
        /// </summary>
        public Business.Model.ScheduleModel[] ScheduleModels { get; }
        /// <summary>
        /// 条码排程集合
        /// </summary>
        public Business.Model.BarcodeSchedule[] BarcodeSchedules { get; }
        /// <summary>
        /// 料桶显示属性集合，包括位置，料桶号，材料号，材料批次，库存
        /// </summary>
        public Business.Model.TankShowAttributeModel[] TankShowAttributes { get; }
        /// <summary>
        /// 料桶界面控制集合
        /// </summary>
        public Business.Model.TankControl[] TankControls { get; }
        /// <summary>
        /// 称架参数设置
        /// </summary>
        public Business.Model.StationParameter[] StationParameters { get; }
        /// <summary>
        /// The device configuration. Every point group used in this class is looked up in
        /// deviceService.Groups by name, sometimes also by Num.
        /// </summary>
        public DeviceService deviceService { get; }
        /// <summary>
        /// Index 0 is station 1, where AddBatch loads each new bucket. The last element is the exit
        /// station, read by SaveEndStation and GetWorkOrderCompletionMsg.
        /// </summary>
        public Station[] ArrStation { get; set; }
        /// <summary>
        /// Number counts all stations, including the empty scales at the end. Each is the tank
        /// count per non-empty station. Both are fixed at construction.
        /// </summary>
        public int Number { get; }
        public int Each { get; }
        public AlarmNotify AlarmMsg { get; }
        /// <summary>
        /// Shared with every Station, with CalibratingScale and with StationsAction. Its AM,
        /// Running, Scram and Pause values come from the polling thread.
        /// </summary>
        public SystemState SystemState { get; }
        /// <summary>
        /// OutputState holds the outputs read back from the points. WriteOutputState holds the
        /// wanted lift and valve states, and WriteThread writes a point only while the two differ.
        /// </summary>
        public OutputState OutputState { get; }
        public OutputState WriteOutputState { get; }
        /// <summary>
        /// Runs each machine step handed to Action and reports completion through ActionComplete.
        /// That handler decides the next step.
        /// </summary>
        private StationsAction StationAction { get; }
        private CalibratingScale CalibratingScale { get; }
        /// <summary>
        /// 校准保存
        /// </summary>
        public AsyncObservableCollection<Model.CalibratingModel> calibratingModels { get; }
        /// <summary>
        /// 校秤保存
        /// </summary>
        public AsyncObservableCollection<Model.CalibratingModel> calibrationModels { get; }

        /// <summary>
        /// Order matters here. The stations need TankControls and StationParameters, and the
        /// handshakes and groups need deviceService. Everything runs inside one try, so an
        /// exception is logged and every member assigned after it stays null.
        /// </summary>
        public Stations(int Number, int Each, RedisDatabaseEx redisDbEx, RedisDatabaseEx redisTIEx, DeviceService deviceService, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, RedisDatabaseEx redis14, RedisDatabaseEx redis15, Dictionary<string, string> AlarmLanguage)            
        {
            try
            {                
                this.systemConfig = systemConfig;
                if (systemConfig.ContainsKey("EmptyScaleNum"))
                {
                    // Only plain digits are accepted. Anything else, including a sign or spaces,
                    // leaves EmptyScaleNum at 0.
                    Regex r = new Regex("^[0-9]+$");
                    if (!string.IsNullOrWhiteSpace(systemConfig["EmptyScaleNum"]))
                    {
                        if (r.Match(systemConfig["EmptyScaleNum"]).Success)
                        {
                            // Example: "12" gives 12. A digit string beyond int range, such as
                            // eleven nines, passes the regex, but int.Parse throws and the
                            // constructor stops in its catch.
                            EmptyScaleNum = int.Parse(systemConfig["EmptyScaleNum"]);
                        }
                    }
                }
                // The comparison is exact and case-sensitive: "y" or "Yes" leave the flag false,
                // and so does a missing key.
                if (systemConfig.ContainsKey("ShowFormulaName")) { ShowFormulaName = systemConfig["ShowFormulaName"] == "Y"; }
                if (systemConfig.ContainsKey("ShowPartName")) { ShowPartName = systemConfig["ShowPartName"] == "Y"; }
                if (systemConfig.ContainsKey("PrintBarcode")) PrintBarcode = systemConfig["PrintBarcode"] == "Y";
                // Both keys must be present. Otherwise each data-access object is built with its
                // parameterless constructor.
                if (systemConfig.ContainsKey("connstring") && systemConfig.ContainsKey("DBIP"))
                {
                    // The connection string template receives the DB host as {0} and 15 as {1}.
                    this.dboWorkOrder = new ControllerDAL.WorkOrder(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                    this.dboWeighingRecord = new ControllerDAL.WeighingRecord(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                    this.MaterialAndBucket = new ControllerDAL.MaterialAndBucket(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                    this.dbAppConfig = new ControllerDAL.D_AppConfig(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                    this.dboSysAlarmLog = new ControllerDAL.SysAlarmLog(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
                }
                else
                {
                    this.dboWorkOrder = new ControllerDAL.WorkOrder();
                    this.dboWeighingRecord = new ControllerDAL.WeighingRecord();
                    this.MaterialAndBucket = new ControllerDAL.MaterialAndBucket();
                    this.dbAppConfig = new ControllerDAL.D_AppConfig();
                    this.dboSysAlarmLog = new ControllerDAL.SysAlarmLog();
                }                               
                // Starts as a fresh batch object, so GetWorkOrder and WorkBatchIntoBarrel find an
                // object to fill from the first cycle on.
                this.CurrentWorkOrder = new Business.Model.WorkOrderBatch();

                // Filled in the tank loop below. Its keys also decide which formula lines
                // GetWorkOrder builds, one per key.
                DicTankChannelNo = new Dictionary<string, int>();
                AlarmMsg = new AlarmNotify(AlarmLanguage, systemConfig);
                SystemState = new SystemState();
                // Subscribed before the polling threads start, so the first Scram and CurrentStep
                // changes already reach SystemState_ValueChange.
                SystemState.ValueChange += SystemState_ValueChange;
                this.deviceService = deviceService;
                this.redisTIEx = redisTIEx;
                this.redisDbEx = redisDbEx;
                this.redisDb14 = redis14;
                // Two separate instances. OutputState is filled from the points, while
                // WriteOutputState is set by this class and handed to StationsAction.
                OutputState = new OutputState();
                WriteOutputState = new OutputState();
                // Six schedule rows with SerialNo "1" to "6". UpdateWorkOrder refills them in
                // place and does not resize the array.
                ScheduleModels = new Business.Model.ScheduleModel[6];
                for (int i = 0; i < ScheduleModels.Length; i++)
                {
                    ScheduleModels[i] = new Business.Model.ScheduleModel();
                    ScheduleModels[i].SerialNo = (i + 1).ToString();
                }
                // Four barcode slots. Slot 0 shows the bucket just leaving, and the rest shift
                // only when a bucket leaves with an error.
                BarcodeSchedules = new Business.Model.BarcodeSchedule[4];
                for (int i = 0; i < BarcodeSchedules.Length; i++)
                {
                    BarcodeSchedules[i] = new Business.Model.BarcodeSchedule();
                }
                this.Number = Number;
                this.Each = Each;
                // Only non-empty stations carry tanks. With Number 8, EmptyScaleNum 2 and Each 4,
                // there are (8 − 2) × 4 = 24 tanks.
                TankShowAttributes = new Business.Model.TankShowAttributeModel[(Number - EmptyScaleNum) * Each];
                // Both tank arrays have one entry per tank on a non-empty station. If
                // EmptyScaleNum exceeds Number the size is negative and the array creation throws.
                TankControls = new Business.Model.TankControl[(Number - EmptyScaleNum) * Each];
                GroupSetBuckets = deviceService.Groups.Where(g => g.Name == "SetBucket").ToList();
                // Tanks are created only inside this block. If it is skipped, the tank arrays stay
                // null-filled and DicTankChannelNo stays empty.
                if (GroupSetBuckets != null)
                {
                    // Tank numbers run from 1 to (Number − EmptyScaleNum) × Each, so 24 tanks give
                    // keys NO.01 to NO.24. The two-digit format widens from tank 100 on, giving
                    // NO.100.
                    for (int i = 0; i < (Number - EmptyScaleNum) * Each; i++)
                    {
                        // MaterialNo starts as the tank number text until Redis_MaterialAndBucket
                        // overwrites it from the database.
                        TankShowAttributes[i] = new Business.Model.TankShowAttributeModel() { TankNo = i + 1, MaterialNo = (i + 1).ToString() };
                        TankControls[i] = new Business.Model.TankControl(i + 1, GroupSetBuckets);
                        // Each tank's light alarms reach AlarmMsg through Tanks_AlarmValueChange,
                        // with a Type of "Tank" plus the two-digit tank number.
                        TankControls[i].AlarmValueChange += Tanks_AlarmValueChange;
                        // Keys look like "NO.01", "NO.02" and so on. The same format is used to
                        // match BucketNo rows and formula ChannelNo.
                        DicTankChannelNo.Add(string.Format("NO.{0:00}", i + 1), i + 1);
                    }
                }

                // There is one Station and one StationParameter per scale, empty scales included,
                // each numbered from 1.
                ArrStation = new Station[Number];
                StationParameters = new Business.Model.StationParameter[Number];
                GroupSetStations = deviceService.Groups.Where(g => g.Name == "SetStation").ToList();//0属性 1-2输出 3-4报警，串口自动装载系统超时时间
                for (int i = 0; i < ArrStation.Length; i++)
                {
                    // The last EmptyScaleNum stations are empty scales. With Number 8 and
                    // EmptyScaleNum 2, i = 6 and 7 (stations 7 and 8) get EmptyScale.
                    StationParameters[i] = new Business.Model.StationParameter(i + 1, GroupSetStations) { EmptyScale = (Number - i) <= EmptyScaleNum };
                    // Station light alarms and frequency flags both come back to this class. The
                    // first go to AlarmMsg, the second to the station's HI_ frequency hash.
                    StationParameters[i].AlarmValueChange += Stations_AlarmValueChange;
                    StationParameters[i].FrequencyFlagChange += Stations_FrequencyFlagChange;
                    // Every station receives the full TankControls array, its own parameter object
                    // and the shared SystemState.
                    ArrStation[i] = new Station(i + 1, Each, StationParameters[i], TankControls, redisDbEx, redisTIEx, deviceService, SystemState, systemConfig);
                    // WeighComplete drives the scale-down check. TankMeasuringComplete saves each
                    // tank's record as soon as that tank is weighed.
                    ArrStation[i].WeighComplete += Stations_WeighComplete;
                    ArrStation[i].TankMeasuringComplete += Stations_TankMeasuringComplete;
                }

                // Each handshake binds to the first group with the given name. The Chinese text is
                // its label.
                IntoBarrelHandShake = new PcHandShake(redisDbEx, deviceService.Groups.Where(g => g.Name == "IntoBarrel").FirstOrDefault(), "进桶交握");
                IntoBarrelHandShake.DeviceActionComplete += IntoBarrelHandShake_DeviceActionComplete;
                FirstIntoBarrelHandShake = new PcHandShake(redisDbEx, deviceService.Groups.Where(g => g.Name == "FirstIntoBarrel").FirstOrDefault(), "首次进桶交握");
                FirstIntoBarrelHandShake.DeviceActionComplete += IntoBarrelHandShake_DeviceActionComplete;
                ConveyorHandShake = new PcHandShake(redisDbEx, deviceService.Groups.Where(g => g.Name == "Conveyor").FirstOrDefault(), "链运机单独运行");
                ConveyorHandShake.DeviceActionComplete += ConveyorHandShake_DeviceActionComplete;
                RestartHandShake = new PcHandShake(redisDbEx, deviceService.Groups.Where(g => g.Name == "Restart").FirstOrDefault(), "重启交握");
                RestartHandShake.DeviceActionComplete += RestartHandShake_DeviceActionComplete;
                GInputStates = deviceService.Groups.Where(g => g.Name == "State" && g.Num == 0).FirstOrDefault();
                GOutputStates = deviceService.Groups.Where(g => g.Name == "SystemControl" && g.Num == 0).FirstOrDefault();
                GAlarms = deviceService.Groups.Where(g => g.Name == "Alarm" && g.Num == 1).FirstOrDefault();//报警点位组
                GPCAlarms = deviceService.Groups.Where(g => g.Name == "Alarm" && g.Num == 2).FirstOrDefault();//报警点位组
                GPropertyParameters = deviceService.Groups.Where(g => g.Name == "PropertyParameter").FirstOrDefault();//属性参数组
                GScanBarcodes = deviceService.Groups.Where(g => g.Name == "ScanBarcode").FirstOrDefault();//扫描条码报警

                // The CreateGroup calls below build write groups. Their device values are set once
                // here, before any write, except for GroupPause and GroupAM, which set them right
                // before each write.
                GroupZero = redisDbEx.CreateGroup(deviceService.Groups.Where(g => g.Name == "SetStation" && g.Num == 3).FirstOrDefault(), 11);//执行归零
                GroupZero.AsyncWriteComplete += GroupZero_AsyncWriteComplete;
                // Zeroing writes "1" and cancel-zero writes "0" to the same SetStation group 3
                // points. The pair, separated by the 2.5 s timer, forms one zero pulse.
                GroupZero.Devices.ForEach(v => v.Value = "1");
                GroupTankState = deviceService.Groups.Where(g => g.Name == "TankState").FirstOrDefault();//料桶禁用
                // 2500 ms is the zero hold between the zero write and the cancel write.
                ZeroTime = new DuFunction(2500);//归零2.5s等待..
                ZeroTime.TimeElapsedComplete += ZeroTime_TimeElapsedComplete;//归零写入取消
                DebugLockingTime = new DuFunction(1000);
                DebugLockingTime.TimeElapsedComplete += DebugLockingTime_TimeElapsedComplete;

                GroupCancelZero = redisDbEx.CreateGroup(deviceService.Groups.Where(g => g.Name == "SetStation" && g.Num == 3).FirstOrDefault(), 10);//执行取消归零
                GroupCancelZero.AsyncWriteComplete += GroupCancelZero_AsyncWriteComplete;
                GroupCancelZero.Devices.ForEach(v => v.Value = "0");

                GroupReset = redisDbEx.CreateGroup(deviceService.Groups.Where(g => g.Name == "Reset").FirstOrDefault(), 10);//执行复位
                GroupReset.Devices.ForEach(v => v.Value = "0");
                GroupReset.AsyncWriteComplete += GroupReset_AsyncWriteComplete;

                // GroupRunning and GroupStopRunning pick the Running device by name out of the
                // PropertyParameter group.
                GroupRunning = redisDbEx.CreateGroup(deviceService.Groups.Where(g => g.Name == "PropertyParameter").FirstOrDefault().Devices.Where(n => n.Name == "Running").ToList(), 10);//执行启动旗标
                GroupRunning.Devices.ForEach(v => v.Value = "1");
                GroupRunning.AsyncWriteComplete += GroupRunning_AsyncWriteComplete;
                // Only the SystemControl device named "17" goes into the pause group.
                GroupPause = redisDbEx.CreateGroup(deviceService.Groups.Where(g => g.Name == "SystemControl").FirstOrDefault().Devices.Where(n => n.Name == "17").ToList(), 10);//执行暂停
                GroupPause.AsyncWriteComplete += GroupPause_AsyncWriteComplete;
                GroupStopRunning = redisDbEx.CreateGroup(deviceService.Groups.Where(g => g.Name == "PropertyParameter").FirstOrDefault().Devices.Where(n => n.Name == "Running").ToList(), 10);//执行启动旗标
                GroupStopRunning.Devices.ForEach(v => v.Value = "0");
                GroupStopRunning.AsyncWriteComplete += GroupStopRunning_AsyncWriteComplete;
                GroupAM = redisDbEx.CreateGroup(deviceService.Groups.Where(g => g.Name == "PropertyParameter").FirstOrDefault().Devices.Where(n => n.Name == "AM").ToList(), 10);//执行自动
                GroupAM.AsyncWriteComplete += GroupAM_AsyncWriteComplete;

                // The calibration chain runs through these events: ScaleNo completion calls Zero,
                // Zero completion raises the scales, and Span completion lowers them again.
                CalibratingScale = new CalibratingScale(redisTIEx, SystemState);
                CalibratingScale.ZeroComplete += CalibratingScale_ZeroComplete;
                CalibratingScale.ScaleNoComplete += CalibratingScale_ScaleNoComplete;
                CalibratingScale.SpanComplete += CalibratingScale_SpanComplete;
                calibratingModels = new AsyncObservableCollection<Model.CalibratingModel>();//校准保存
                calibrationModels = new AsyncObservableCollection<Model.CalibratingModel>();//校秤保存

                // The four loops never end: as background threads they end with the program.
                thread = new Thread(WriteThread) { IsBackground = true };
                thread.Start();
                threadWorkOrder = new Thread(WorkThread) { IsBackground = true };
                threadWorkOrder.Start();
                threadStationTank = new Thread(ReadStationTankState) { IsBackground = true };
                threadStationTank.Start();
                threadSystemState = new Thread(ReadSystemState) { IsBackground = true };
                threadSystemState.Start();
                // StationsAction works on the same SystemState, output objects and station array,
                // so its steps and this class act on one shared state.
                StationAction = new StationsAction(SystemState, WriteOutputState, OutputState, ArrStation);
                StationAction.ActionComplete += StationAction_ActionComplete;
                if (systemConfig["FoolProofing"] == "Y")
                {
                    // Barcode scanning gets the same TankShowAttributes array, so scans and the
                    // stock refresh act on the same tank display objects.
                    barcodeScanning = new BarcodeScanning(TankShowAttributes, redisDbEx, systemConfig, loginUser, deviceService);
                    barcodeScanning.AddBarcodeComplete += BarcodeScanning_AddBarcodeComplete;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 状态变化监控
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="Value"></param>
        private void SystemState_ValueChange(string propertyName, object Value)
        {
            // Reacts to only two properties. Each CurrentStep change is logged under Step, and a
            // Scram change may trigger the pause write. Every other property is ignored.
            try
            {
                switch (propertyName)
                {
                    case nameof(SystemState.CurrentStep):
                        arrLog = new ArrayList();
                        arrLog.Add("需要执行的步" + (Value == null ? null : Value.ToString()));
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Step");
                        break;
                    case nameof(SystemState.Scram):
                        // An emergency stop pressed while running also writes the pause signal.
                        bool IsKey = Value == null ? false : (bool)Value;
                        // Value carries the new Scram state, and null is treated as released.
                        // Running is the value last read from the Running point.
                        if (SystemState.Running && IsKey)
                        {
                            try
                            {
                                arrLog = new ArrayList();
                                arrLog.Add("计量过程中按下急停");
                                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                                // The devices are set to "1" before the write because the write
                                // carries the values held by the devices. Pause(false) later sets
                                // them back to "0".
                                GroupPause.Devices.ForEach(v => v.Value = "1");
                                GroupPause.AsyncWrite(GroupPause.Devices);
                            }
                            catch (Exception ex)
                            {
                                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 步位按键和交握完成事件
        /// </summary>
        /// <param name="Step"></param>
        /// <param name="obj"></param>
        private void StationAction_ActionComplete(Model.CommonEnum.ActionSteps Step, object obj)
        {
            // Every step that StationAction finishes lands here. Most cases set
            // SystemState.CurrentStep and call Action for the next step, which chains the
            // automatic cycle. Testing_01_Zero, then an optional reject pass (DebugLockingJudge,
            // DebugLocking, 1 s hold, DebugLockingComplete), zeroing, ConveyerStop, ScaleUp,
            // weighing, ScaleDown and StationMove, then IntoBarrel or Conveyor. Their handshakes
            // lead back to Testing_01_Zero or to zeroing. ScaleUp, ScaleDown and Testing_01_Zero
            // act only in automatic mode with Running set.
            try
            {
                // obj carries a bool for the handshake, move and zero steps. A null obj reads as
                // false.
                bool Value = false;
                switch (Step)
                {
                    case Model.CommonEnum.ActionSteps.Default:
                        break;
                    case Model.CommonEnum.ActionSteps.FirstIntoBarrel:
                        Value = (obj == null ? false : (bool)obj);
                        // The flag becomes the handshake's action code: 1 for true, 0 for false.
                        FirstIntoBarrelHandShake.DeviceAction(Value ? 1 : 0);
                        break;
                    case Model.CommonEnum.ActionSteps.IntoBarrel:
                        Value = (obj == null ? false : (bool)obj);
                        IntoBarrelHandShake.DeviceAction(Value ? 1 : 0);
                        break;
                    case Model.CommonEnum.ActionSteps.Conveyor:
                        Value = (obj == null ? false : (bool)obj);
                        ConveyorHandShake.DeviceAction(Value ? 1 : 0);
                        break;
                    case Model.CommonEnum.ActionSteps.ScaleUp:
                        arrLog = new ArrayList();
                        arrLog.Add("称位已经上升到位");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        if (SystemState.AM)
                        {
                            // This return leaves the whole method. In automatic mode without
                            // Running the raise is only logged. In manual mode the case only logs.
                            if (!SystemState.Running) return;
                            arrLog = new ArrayList();
                            arrLog.Add("执行计量");
                            Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                            StartMeasuring();//进桶到位并启动称量
                        }
                        break;
                    case Model.CommonEnum.ActionSteps.ScaleDown:
                        arrLog = new ArrayList();
                        arrLog.Add("称位下降已到位");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        if (SystemState.AM)
                        {
                            if (!SystemState.Running) return;
                            arrLog = new ArrayList();
                            arrLog.Add("执行最后一个称位保存");
                            Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                            // SaveEndStation reads the exit station, so it runs before the
                            // StationMove step is issued. Its error flag travels through
                            // StationMove into the next IntoBarrel or Conveyor action.
                            bool Error = SaveEndStation();//保存最后称位数据
                            arrLog = new ArrayList();
                            arrLog.Add("执行称位移动");
                            Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                            WorkBatchMove(Error);//称位移动后，页面显示读取的返回计量结果
                        }
                        break;
                    case Model.CommonEnum.ActionSteps.ConveyerStop:
                        // This step is started after every cancel-zero write completes, so both
                        // the automatic cycle and a calibration weigh pass through here.
                        if (SystemState.AM)
                        {
                            // In automatic mode, the conveyor stopping starts the next raise and
                            // weigh. In manual mode it only continues while a calibration station
                            // is selected.
                            SystemState.CurrentStep = Model.CommonEnum.ActionSteps.ScaleUp;
                            StationAction.Action(Model.CommonEnum.ActionSteps.ScaleUp, false);
                        }
                        else
                        {
                            // CalibratingScaleNO 0 means no calibration walk is active, so a
                            // manual zero ends here without raising the scales.
                            if (SystemState.CalibratingScaleNO == 0)
                                return;
                            // GroupUp2(true) raises the scales, waits for the rise and for the
                            // station to be steady, and then records a weight.
                            GroupUp2(true);
                        }
                        break;
                    case Model.CommonEnum.ActionSteps.StationMove:
                        // The error flag from SaveEndStation comes back here through StationMove
                        // and is passed on to the next loading action.
                        Value = (obj == null ? false : (bool)obj);
                        arrLog = new ArrayList();
                        arrLog.Add("移转完成，错误标识：" + Value.ToString());
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        WorkBatchIntoBarrel(Value);//执行进桶  
                        break;
                    case Model.CommonEnum.ActionSteps.DebugLockingJudge:
                        arrLog = new ArrayList();
                        arrLog.Add("检测到排错料桶，执行排错气缸推出");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        SystemState.CurrentStep = Model.CommonEnum.ActionSteps.DebugLocking;
                        StationAction.Action(Model.CommonEnum.ActionSteps.DebugLocking, false);
                        break;
                    case Model.CommonEnum.ActionSteps.DebugLocking:
                        // The reject cylinder is pushed during the DebugLocking step. Its
                        // completion only starts the 1 s timer, whose elapse then issues
                        // DebugLockingComplete.
                        DebugLockingTime.Start();
                        break;
                    case Model.CommonEnum.ActionSteps.DebugLockingComplete:
                        // Only scales numbered up to Number − EmptyScaleNum are zeroed. Empty
                        // scales at the end are left alone.
                        GroupZero.AsyncWrite(GroupZero.Devices.Where(c => c.ClientHandle <= (Number - EmptyScaleNum)).ToList());//归零开始
                        break;
                    // Reached from the into-barrel handshake in automatic mode. The flag is true
                    // when that handshake reported a non-zero result.
                    case Model.CommonEnum.ActionSteps.Testing_01_Zero:
                        if (SystemState.AM)
                        {
                            if (!SystemState.Running) return;
                            Value = (obj == null ? false : (bool)obj);
                            // Both branches end in zeroing: true goes through the reject step
                            // first, false zeroes at once.
                            if (Value)
                            {
                                SystemState.CurrentStep = Model.CommonEnum.ActionSteps.DebugLockingJudge;
                                StationAction.Action(Model.CommonEnum.ActionSteps.DebugLockingJudge, false);
                            }
                            else
                            {
                                GroupZero.AsyncWrite(GroupZero.Devices.Where(c => c.ClientHandle <= (Number - EmptyScaleNum)).ToList());//归零开始
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }        
        /// <summary>
        /// 进桶交握，执行页面进桶动作
        /// </summary>
        /// <param name="WorkOrder">页面需要执行称量的工单</param>
        /// <param name="stationEnum">工单在称位的位置</param>
        public void AddBatch(Business.Model.WorkOrderBatch WorkOrder, Business.Model.CommonEnum.StationEnum stationEnum)
        {
            // Writes station 1 only. Empty and NotMeasuringTank clear the same fields, and
            // MeasuringTank copies the order. Any other enum value changes nothing but
            // StationTank. WorkOrder may be null for the two clearing cases, and it is then
            // written to Redis as no order.
            try
            {
                switch (stationEnum)
                {
                    case Model.CommonEnum.StationEnum.Empty:
                    case Model.CommonEnum.StationEnum.NotMeasuringTank:
                        // An empty or non-measuring bucket clears station 1 so stale order data
                        // does not travel down the line.
                        ArrStation[0].FormulaModels = new List<Business.Model.FormulaModel>();
                        ArrStation[0].Parameter.WorkOrderNo = "";
                        ArrStation[0].Parameter.CurrentBatch = 0;
                        ArrStation[0].Parameter.Batch = 0;
                        ArrStation[0].Parameter.FinishBatch = 0;
                        ArrStation[0].Parameter.StationAlarm = false;
                        ArrStation[0].MeasuringBucketWeight = 0;
                        ArrStation[0].IsComplete = false;
                        ArrStation[0].Parameter.SetValue = 0;
                        ArrStation[0].Parameter.FormulaNo = "";
                        break;
                    case Model.CommonEnum.StationEnum.MeasuringTank:
                        // The formula list is deep-copied so each station keeps its own actual
                        // values while CurrentWorkOrder moves to later batches.
                        ArrStation[0].FormulaModels = XMLConvert.DeepCopy<List<Business.Model.FormulaModel>>(WorkOrder.FormulaModels);
                        // The batch numbers are ints copied by value, so later changes to
                        // CurrentWorkOrder leave this station as loaded. Only the two
                        // UpdateWorkOrderBatch methods reach back into stations carrying the same
                        // order.
                        ArrStation[0].Parameter.WorkOrderNo = WorkOrder.WorkOrderNo;
                        ArrStation[0].Parameter.CurrentBatch = WorkOrder.CurrentBatch;
                        ArrStation[0].Parameter.Batch = WorkOrder.Batch;
                        ArrStation[0].Parameter.FinishBatch = WorkOrder.FinishBatch;
                        ArrStation[0].MeasuringBucketWeight = 0;
                        ArrStation[0].Parameter.StationAlarm = false;
                        ArrStation[0].IsComplete = false;
                        ArrStation[0].Parameter.SetValue = 0;
                        ArrStation[0].Parameter.FormulaNo = WorkOrder.FormulaNo;
                        // Only the order's first batch in this run marks it as started (state 2).
                        if (WorkOrder.CurrentBatch == WorkOrder.StartBatch)
                        {
                            // UpdateWorkOrderState runs on a worker and refreshes the schedule
                            // when done. Later batches have CurrentBatch above StartBatch, so they
                            // are not marked again.
                            UpdateWorkOrderState(WorkOrder.WorkOrderNo, 2);
                        }                        
                        break;
                    default:
                        break;
                }
                // StationTank is set in every case. StartMeasuring, SaveEndStation and the
                // conveyor handler read it later.
                ArrStation[0].StationTank = stationEnum;
                arrLog = new ArrayList();
                arrLog.Add(String.Format("进桶标记{0},工单{1},批次{2}", stationEnum.ToString(), ArrStation[0].Parameter.WorkOrderNo, ArrStation[0].Parameter.CurrentBatch));
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "WorkOrderBatch");
                // The Redis mirror is updated on every load, including the empty ones, which clear
                // it.
                UpdateRealTimeWorkOrder(WorkOrder);//更新实时工单
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 更新实时工单
        /// </summary>
        /// <param name="WorkOrder"></param>
        private void UpdateRealTimeWorkOrder(Business.Model.WorkOrderBatch WorkOrder)
        {
            // Mirrors the order being loaded into the RealTimeWorkOrder hash in redisDb14.
            // FromUpdateBatch reads the Action and TargetBatchNum fields of the same hash. For a
            // null order, WorkOrderNo becomes "" and CurrentBatch "0".
            try
            {
                if (WorkOrder != null)
                {
                    redisDb14.UpdateHashValue("RealTimeWorkOrder", "WorkOrderNo", WorkOrder.WorkOrderNo);
                    redisDb14.UpdateHashValue("RealTimeWorkOrder", "CurrentBatch", WorkOrder.CurrentBatch.ToString());
                }
                else
                {
                    redisDb14.UpdateHashValue("RealTimeWorkOrder", "WorkOrderNo", "");
                    redisDb14.UpdateHashValue("RealTimeWorkOrder", "CurrentBatch", "0");
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 称位全部到位，启动称量
        /// </summary>
        private void StartMeasuring()
        {
            // Runs at ScaleUp during an automatic run. Weighing stations start their own work, and
            // each reports back through WeighComplete when it is done.
            try
            {
                foreach (Station item in ArrStation)
                {
                    // Only stations holding a bucket on a non-empty scale weigh. All others are
                    // marked complete at once so the all-complete check below can pass.
                    if ((item.StationTank == Model.CommonEnum.StationEnum.MeasuringTank || item.StationTank == Model.CommonEnum.StationEnum.NotMeasuringTank) && item.Parameter != null && !item.Parameter.EmptyScale)
                    {
                        item.Start();
                    }
                    else
                    {
                        item.IsComplete = true;
                        // This call is synchronous, so the all-complete check can pass inside this
                        // loop. If no station holds a bucket, the check passes here and ScaleDown
                        // is issued without any weighing.
                        Stations_WeighComplete(item.Number);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 称量结束
        /// </summary>
        /// <param name="Number"></param>
        private void Stations_WeighComplete(int Number)
        {
            try
            {                                
                // Scale-down is issued only when no station is incomplete. Each finishing station
                // re-checks under LockArrStation, and only the first to see all complete triggers
                // the step: stations that finish together would otherwise each issue it.
                lock (LockArrStation)
                {
                    // Example with three stations where 1 and 3 hold no bucket: their calls find
                    // station 2 still incomplete. When station 2 reports, the count is 0 and
                    // ScaleDown is issued. A later report finds CurrentStep already at ScaleDown
                    // and does nothing.
                    if (ArrStation.Count(ic => ic.IsComplete == false) == 0 && SystemState.CurrentStep != Model.CommonEnum.ActionSteps.ScaleDown)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("所有称位计量完成");
                        arrLog.Add("执行称位下降");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        SystemState.CurrentStep = Model.CommonEnum.ActionSteps.ScaleDown;
                        StationAction.Action(Model.CommonEnum.ActionSteps.ScaleDown, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 料桶计量完成，保存数据
        /// </summary>
        /// <param name="Number">称位编号</param>
        /// <param name="weighingRecordModel">计量记录</param>
        private void Stations_TankMeasuringComplete(int Number, WeighingRecordModel weighingRecordModel)
        {
            // Called once per weighed tank. In automatic mode only the real-time record is
            // written, and the batch record is written later from the exit station. In manual mode
            // the tank is saved both as a real-time record and as its own one-record batch under
            // the order number "ManualWeighed", batch 1.
            try
            {
                if (SystemState.AM)
                {
                    AddRealTimeWeighingRecord(weighingRecordModel);//保存实时计量单数据
                }
                else
                {
                    WorkOrderCompletionBarcodeModel barcodeModel = new WorkOrderCompletionBarcodeModel();
                    barcodeModel.ListWeighingRecordModels = new List<WeighingRecordModel>();
                    barcodeModel.FormulaNo = "";
                    barcodeModel.WorkOrderNo = "ManualWeighed";
                    barcodeModel.Barcode = "";
                    barcodeModel.Batch = 1;
                    if (TankShowAttributes != null)
                    {
                        // In manual weighing the record takes its material number from the tank
                        // display, matched by tank number.
                        var sta = TankShowAttributes.Where(tn => tn.TankNo == weighingRecordModel.ChannelNo_Sort).FirstOrDefault();
                        if (sta != null)
                        {
                            weighingRecordModel.MaterialNo = sta.MaterialNo;
                        }
                    }
                    barcodeModel.ListWeighingRecordModels.Add(weighingRecordModel);
                    // Both workers refresh stock when they finish, so one manual weighing triggers
                    // two stock refreshes.
                    AddRealTimeWeighingRecord(weighingRecordModel);
                    AddManualWeighingRecord(barcodeModel);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 计量收尾
        /// </summary>
        /// <param name="IsError">计量误差是否NG</param>
        private void WorkBatchMove(bool IsError)
        {
            // Hands the error flag to StationMove. The move's completion returns to
            // StationAction_ActionComplete, which then calls WorkBatchIntoBarrel with the same
            // flag.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("称位移动开始移转");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                try
                {
                    arrLog = new ArrayList();
                    arrLog.Add("执行错误判断和移转");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                    SystemState.CurrentStep = Model.CommonEnum.ActionSteps.StationMove;
                    StationAction.Action(Model.CommonEnum.ActionSteps.StationMove, IsError);
                }
                catch (Exception ex)
                {
                    Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }      
        /// <summary>
        /// 进桶下一个工单
        /// </summary>
        private void WorkBatchIntoBarrel(bool IsError)
        {
            try
            {
                // There are three cases: batches remain (advance and load the next), the last
                // batch was just loaded (feed an empty bucket to flush the line), or there is no
                // order (fetch one, else move the chain with nothing loaded).
                if (CurrentWorkOrder.FinishBatch != 0 && CurrentWorkOrder.CurrentBatch < CurrentWorkOrder.FinishBatch)
                {
                    // Example: an order fetched with CurrentBatch 3 and FinishBatch 5 loads batch
                    // 3 at start, then batches 4 and 5 through this branch. When CurrentBatch is
                    // 5, the second branch feeds an empty bucket.
                    arrLog = new ArrayList();
                    arrLog.Add("有生产工单，进桶");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                    // The batch is incremented before AddBatch so the first station receives the
                    // new batch number.
                    CurrentWorkOrder.CurrentBatch++;
                    //加入页面第一个称位的信号参数和工单
                    AddBatch(CurrentWorkOrder, Business.Model.CommonEnum.StationEnum.MeasuringTank);
                    SystemState.CurrentStep = Model.CommonEnum.ActionSteps.IntoBarrel;
                    StationAction.Action(Model.CommonEnum.ActionSteps.IntoBarrel, IsError);
                }
                else if (CurrentWorkOrder.FinishBatch != 0 && CurrentWorkOrder.CurrentBatch == CurrentWorkOrder.FinishBatch)
                {
                    //上个工单执行结束
                    arrLog = new ArrayList();
                    // The empty NotMeasuringTank bucket is still started in StartMeasuring but
                    // carries no order, and SaveEndStation records nothing for it when it leaves.
                    arrLog.Add("无生产工单，进空桶");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                    // Clearing the order makes FinishBatch 0, so the next cycle takes the fetch
                    // branch.
                    CurrentWorkOrder.Dispose();
                    AddBatch(null, Business.Model.CommonEnum.StationEnum.NotMeasuringTank);
                    SystemState.CurrentStep = Model.CommonEnum.ActionSteps.IntoBarrel;
                    StationAction.Action(Model.CommonEnum.ActionSteps.IntoBarrel, IsError);
                }
                else
                {
                    //没有工单执行
                    if (GetWorkOrder() == true)
                    {
                        //有可生产的工单
                        arrLog = new ArrayList();
                        // A freshly fetched order is loaded without incrementing, so the fetched
                        // CurrentBatch itself is the first batch loaded.
                        arrLog.Add("有生产工单，进桶");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        AddBatch(CurrentWorkOrder, Business.Model.CommonEnum.StationEnum.MeasuringTank);
                        SystemState.CurrentStep = Model.CommonEnum.ActionSteps.IntoBarrel;
                        StationAction.Action(Model.CommonEnum.ActionSteps.IntoBarrel, IsError);
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("无生产工单，移链条");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        // With no order, station 1 is marked Empty and the chain moves. Once all
                        // stations read Empty after such a move, the conveyor handler clears
                        // Running.
                        AddBatch(null, Business.Model.CommonEnum.StationEnum.Empty);
                        SystemState.CurrentStep = Model.CommonEnum.ActionSteps.Conveyor;
                        StationAction.Action(Model.CommonEnum.ActionSteps.Conveyor, IsError);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 保存最后称位信息
        /// </summary>
        /// <returns></returns>
        private bool SaveEndStation()
        {
            // Returns true only when the exit station holds a measuring bucket with at least one
            // formula line whose IsError is above 0. All other states give false, and so does an
            // exception thrown before result is set.
            bool result = false;
            Business.Model.CommonEnum.StationEnum st = Model.CommonEnum.StationEnum.Empty;
            try
            {
                // The state is captured first because the completion message below depends on it
                // even when the error check is skipped.
                st = ArrStation.LastOrDefault().StationTank;//这句必须执行
                if (ArrStation.LastOrDefault().StationTank == Model.CommonEnum.StationEnum.MeasuringTank)
                {
                    //按照超差标准检测结果
                    if (ArrStation.LastOrDefault().FormulaModels != null && ArrStation.LastOrDefault().FormulaModels.Count(fm => fm.IsError > 0) > 0)
                    {
                        //计量结果有超差的
                        result = true;
                    }
                    arrLog = new ArrayList();
                    arrLog.Add(String.Format("出桶标记{0},工单{1},批次{2}", ArrStation.LastOrDefault().StationTank.ToString(), ArrStation.LastOrDefault().Parameter.WorkOrderNo, ArrStation.LastOrDefault().Parameter.CurrentBatch));
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "WorkOrderBatch");
                }                
                // Only a measuring bucket leaving produces a completion record, a label and a
                // barcode slot update. Empty and non-measuring buckets leave nothing.
                if(st == Model.CommonEnum.StationEnum.MeasuringTank) GetWorkOrderCompletionMsg(result);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
            return result;
        }
        /// <summary>
        /// 计量桶出桶保存收尾数据
        /// </summary> 
        private void GetWorkOrderCompletionMsg(bool IsError)
        {
            try
            {               
                // Every value is taken from the exit station's Parameter and formula copy, not
                // from CurrentWorkOrder, which may already hold a later batch or another order.
                var barcodeModel = new WorkOrderCompletionBarcodeModel();
                barcodeModel.ListWeighingRecordModels = new List<WeighingRecordModel>();
                barcodeModel.WorkOrderNo = ArrStation.LastOrDefault().Parameter.WorkOrderNo;
                barcodeModel.FinishBatch = ArrStation.LastOrDefault().Parameter.FinishBatch;
                barcodeModel.Batch = ArrStation.LastOrDefault().Parameter.Batch;
                barcodeModel.CurrentBatch = ArrStation.LastOrDefault().Parameter.CurrentBatch;
                // The barcode is the order number plus the batch padded to four digits: order
                // "A12", batch 7 gives "A120007". Batches over 9999 simply get longer.
                barcodeModel.Barcode = ArrStation.LastOrDefault().Parameter.WorkOrderNo + ArrStation.LastOrDefault().Parameter.CurrentBatch.ToString("0000");
                barcodeModel.FormulaNo = ArrStation.LastOrDefault().Parameter.FormulaNo;
                // Example: Batch 10, FinishBatch 8 and CurrentBatch 8 give state 1. FinishBatch 10
                // and CurrentBatch 10 give state 3. CurrentBatch 7 skips the update.
                if (barcodeModel.CurrentBatch >= barcodeModel.FinishBatch)
                {
                    // When the last batch leaves, the order gets state 1 if its finish batch was
                    // cut below the planned batch, otherwise 3.
                    UpdateWorkOrderState(barcodeModel.WorkOrderNo, barcodeModel.FinishBatch < barcodeModel.Batch ? 1 : 3);
                }
                // Slot 0 always shows the barcode of the bucket just leaving.
                BarcodeSchedules[0].Barcode = barcodeModel.Barcode;
                // Example with slots [A, B, C, D] and new barcode X: without an error the result
                // is [X, B, C, D]. With an error, the loop moves C to slot 3 and B to slot 2, then
                // slot 1 takes X, giving [X, X, B, C], and D is dropped.
                if(IsError)
                {
                    //错误出桶，不进入ERP，覆盖未进ERP的条码流
                    for (int i = BarcodeSchedules.Length - 1; i > 1; i--)
                    {
                        BarcodeSchedules[i].Barcode = BarcodeSchedules[i - 1].Barcode;
                    }
                    BarcodeSchedules[1].Barcode = BarcodeSchedules[0].Barcode;
                }

                if (ArrStation.LastOrDefault().FormulaModels != null)
                {
                    foreach (var item in ArrStation.LastOrDefault().FormulaModels)
                    {
                        // Only channels with a positive set value go into the record. Unused tanks
                        // in the formula are skipped.
                        if (item.SetValue > 0)
                        {
                            // The double values from the formula copy are cast to decimal.
                            // ChannelNo_Sort carries the tank number, the same field the manual
                            // path uses to find material.
                            barcodeModel.ListWeighingRecordModels.Add(new WeighingRecordModel()
                            {
                                Batch = ArrStation.LastOrDefault().Parameter.CurrentBatch,
                                MaterialNo = item.MaterialNo,
                                MaterialName = item.MaterialName,
                                ChannelNo = item.ChannelNo,
                                SetValue = (decimal)item.SetValue,
                                WeighingValue = (decimal)item.ActualValue,
                                IsError = item.IsError,
                                ChannelNo_Sort = item.TankNo
                            });
                        }
                    }
                }
                arrLog = new ArrayList();
                arrLog.Add("执行移转保存整理完成...");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                // The save, the label and, for the last batch, the schedule refresh all run on a
                // worker after this method returns.
                AddWeighingRecord(barcodeModel);//添加工单收尾                                 
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
            }
        }        
        /// <summary>
        /// 添加工单收尾
        /// </summary>
        /// <param name="workOrderCompletionBarcodeModel"></param>
        private void AddWeighingRecord(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            // The three DoWork steps share one try. If the record save throws, no label is printed
            // and the schedule is not refreshed.
            try
            {
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                    {
                        try
                        {
                            dboWeighingRecord.AddWeighingRecord(workOrderCompletionBarcodeModel);                            
                            WorkOrderCompletionPrinter(workOrderCompletionBarcodeModel);//工单收尾打印
                            // The comparison uses the model's own batch numbers, so the schedule
                            // is refreshed once the order's last batch has been saved.
                            if (workOrderCompletionBarcodeModel.CurrentBatch >= workOrderCompletionBarcodeModel.FinishBatch)
                            {
                             UpdateWorkOrder();
                            }
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
            }
        }
        /// <summary>
        /// 执行手动计量
        /// </summary>
        /// <param name="workOrderCompletionBarcodeModel"></param>
        private void AddManualWeighingRecord(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            // The save error is caught inside DoWork, so the completion handler still runs and
            // refreshes stock even when the save failed.
            try
            {
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                    {
                        try
                        {
                            dboWeighingRecord.AddWeighingRecord(workOrderCompletionBarcodeModel);                            
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        UpdateBucketsQty();                        
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
            }
        }
        /// <summary>
        /// 添加实时计量单
        /// </summary>
        /// <param name="weighingRecordModel"></param>
        private void AddRealTimeWeighingRecord(WeighingRecordModel weighingRecordModel)
        {
            // Called for each weighed tank in both modes. Stock is refreshed after every record,
            // so the tank quantities follow the weighing one tank at a time.
            try
            {
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                    {
                        try
                        {
                            dboWeighingRecord.AddRealTimeWeighingRecord(weighingRecordModel);//保存实时计量单记录
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        UpdateBucketsQty();
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
            }
        }
        /// <summary>
        /// The states used in this class are 1, 2 and 3. State 2 is set when an order's first batch
        /// is loaded, 3 or 1 when its last batch leaves, and 1 with an empty order number after a
        /// restart. The completion handler refreshes the schedule whether or not the update
        /// succeeded.
        /// </summary>
        protected void UpdateWorkOrderState(string strWorkOrderNo, int OrderState)
        {
            try
            {
                BackgroundWorker backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                {
                    try
                    {
                        dboWeighingRecord.UpdateWorkOrderState(strWorkOrderNo, OrderState);
                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
                    }
                };
                backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                {
                    UpdateWorkOrder();
                    backgroundWorker.Dispose();
                };
                backgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 获取工单ERP读取超差值，料桶能否计量
        /// </summary>
        /// <returns></returns>
        public bool GetWorkOrder()
        {
            bool result = false;
            try
            {
                //取可生产工单数据
                DataSet ds = dboWorkOrder.GetWorkOrder();
                // Returns false for a null DataSet, a set with no tables, an empty first table or
                // an exception. In each case the order fields already held in CurrentWorkOrder are
                // left as they were, unless the exception came partway through filling them.
                if (ds != null && ds.Tables.Count > 0)
                {
                    List<FormulaDetailModel> formulaDetailModelList = chFormulaDetailModel.ConvertToList(ds.Tables[0]);
                    // Rows are grouped per order, and only the first group is used. It becomes the
                    // current order, and its current batch is also recorded as StartBatch.
                    var gFormula = (from w in formulaDetailModelList
                                    group w by new { w.WorkOrderNo, w.ProductNo, w.FormulaNo, w.FormulaName, w.Batch, w.IsJump, w.DenseRank, w.CurrentBatch, w.BU_Code } into WG
                                    select WG).ToList();
                    if (gFormula.Count > 0)
                    {
                        CurrentWorkOrder.BU_Code = gFormula.FirstOrDefault().Key.BU_Code;
                        CurrentWorkOrder.WorkOrderNo = gFormula.FirstOrDefault().Key.WorkOrderNo;
                        CurrentWorkOrder.FormulaNo = gFormula.FirstOrDefault().Key.FormulaNo;
                        CurrentWorkOrder.FormulaName = gFormula.FirstOrDefault().Key.FormulaName;
                        // Batch and FinishBatch both start at the planned batch count. Either
                        // UpdateWorkOrderBatch overload can later change FinishBatch to stop
                        // earlier or to set a new target.
                        CurrentWorkOrder.FinishBatch = gFormula.FirstOrDefault().Key.Batch;
                        CurrentWorkOrder.Batch = gFormula.FirstOrDefault().Key.Batch;
                        CurrentWorkOrder.CurrentBatch = gFormula.FirstOrDefault().Key.CurrentBatch;
                        // StartBatch remembers where this run began. AddBatch marks the order as
                        // started only on that first batch, including when an order resumes
                        // partway through.
                        CurrentWorkOrder.StartBatch = gFormula.FirstOrDefault().Key.CurrentBatch;
                        CurrentWorkOrder.IsJump = gFormula.FirstOrDefault().Key.IsJump;
                        // Example with 24 tanks and formula rows for NO.03 and NO.07:
                        // FormulaModels gets 24 lines. Two of them carry material and set values,
                        // and 22 keep SetValue 0, which GetWorkOrderCompletionMsg later leaves out
                        // of the record.
                        CurrentWorkOrder.FormulaModels = new List<Model.FormulaModel>();
                        // Every configured tank gets a formula line. Tanks without a matching
                        // formula row keep a zero set value.
                        foreach (var item in DicTankChannelNo.Keys)
                        {
                            Business.Model.FormulaModel fm = new Model.FormulaModel();
                            fm.TankNo = DicTankChannelNo[item];
                            fm.ChannelNo = item;
                            fm.IsComplete = false;
                            fm.WorkOrdrNo = CurrentWorkOrder.WorkOrderNo;
                            fm.FinishBatch = CurrentWorkOrder.FinishBatch;
                            fm.Batch = CurrentWorkOrder.Batch;
                            // The inner loop scans the group's rows and takes the first with the
                            // same ChannelNo, so later duplicates are ignored. The match is an
                            // exact string comparison, so a row "NO.3" matches no tank.
                            foreach (var fdm in gFormula.FirstOrDefault().ToList())
                            {
                                if (fdm.ChannelNo == item)
                                {
                                    fm.MaterialNo = fdm.MaterialNo;
                                    fm.MaterialName = fdm.MaterialName;
                                    // Decimal database values are converted to double for the
                                    // formula model.
                                    fm.SetValue = (double)fdm.SetValue;
                                    fm.Tolerance = (double)fdm.Tolerance;
                                    fm.Drop = (double)fdm.Drop;
                                    break;
                                }
                            }
                            CurrentWorkOrder.FormulaModels.Add(fm);
                        }
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 所有磅秤归零写入成功，执行延时
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void GroupZero_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            // The zero write may come from the automatic cycle, the reject path or calibration.
            // All of them continue the same way, through the 2.5 s hold and the cancel write.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("所有磅秤归零点位写入成功");
                arrLog.Add("执行2.5s延时");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                ZeroTime.Start();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 归零延时结束，执行归零取消
        /// </summary>
        private void ZeroTime_TimeElapsedComplete()
        {
            // Number − EmptyScaleNum is evaluated when the timer elapses. With 8 stations and 2
            // empty scales, handles 1 to 6 are released and handles 7 and 8 are not written.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("2.5s延时时间到");
                arrLog.Add("执行归零取消");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                // This releases the zero signal on the same scale range that was zeroed, after the
                // 2.5 s hold.
                GroupCancelZero.AsyncWrite(GroupCancelZero.Devices.Where(c => c.ClientHandle <= (Number - EmptyScaleNum)).ToList());
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 归零取消完成，执行链条停止步
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void GroupCancelZero_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("执行归零取消完成");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                // Cancel-zero completion always moves on to the conveyor-stop step, both in the
                // automatic cycle and during calibration.
                SystemState.CurrentStep = Model.CommonEnum.ActionSteps.ConveyerStop;
                StationAction.Action(Model.CommonEnum.ActionSteps.ConveyerStop, false);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 执行启动作业
        /// </summary>
        public void SystemRun()
        {
            // Starting takes two phases. GetWorkOrder fills CurrentWorkOrder here, and only after
            // the Running write completes does GroupRunning_AsyncWriteComplete load it into
            // station 1 and start the first barrel handshake. Without an order, only the log lines
            // are written.
            try
            {
                // Start needs the emergency stop released and air pressure present, plus an order
                // available. Otherwise nothing is written.
                if (!SystemState.Scram && InputState.UnderPressure) 
                {
                    arrLog = new ArrayList();
                    arrLog.Add("点击启动");
                    arrLog.Add("写入启动旗标Running");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                    if (GetWorkOrder())
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("获取到可生产的工单");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        arrLog = new ArrayList();
                        arrLog.Add("写入启动旗标Running");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        GroupRunning.AsyncWrite(GroupRunning.Devices);                        
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 暂停
        /// </summary>
        /// <param name="Value"></param>
        public void Pause(bool Value)
        {
            // Writes only the pause point. SystemState.Pause changes when GroupOutputStateRealTime
            // next reads the point back.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("点击暂停");
                arrLog.Add(String.Format("Pause:{0}", Value));
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                GroupPause.Devices.ForEach(v => v.Value = Value ? "1" : "0");
                GroupPause.AsyncWrite(GroupPause.Devices);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 系统启动前进桶执行称位下降
        /// </summary>
        private void GroupDown2(bool Conveyor)
        {
            // Lowers the scales for manual and calibration use. The lift and both valves are set
            // off in WriteOutputState, WriteThread writes them, and a worker polls DeclineConfirm
            // every 20 ms. In calibration the Conveyor flag picks the next step: true after a
            // weight reading moves to the next station, false after a span write zeroes again.
            try
            {
                WriteOutputState.UpDown = false;
                WriteOutputState.DebugLockingValve = false;
                WriteOutputState.ConveyerValve = false;
                arrLog = new ArrayList();
                arrLog.Add("执行称位下降");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("判断称位下降到位");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        // The wait ends on the lowered confirmation, on a switch to automatic, or
                        // on cancellation. The completion step still runs, but acts only if the
                        // line is still in manual mode.
                        while (!InputState.DeclineConfirm)
                        {
                            if (backgroundWorker.CancellationPending)
                            {
                                args.Cancel = true;
                                return;
                            }
                            if (SystemState.AM) return;
                            Thread.Sleep(20);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("称位下降已到位");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        if (!SystemState.AM)
                        {
                            // This sleep runs on the completion thread, giving the scale 1 s to
                            // settle after lowering.
                            Thread.Sleep(1000);
                            //切换到校准再判断，每次执行下降到位等待1s，停止运动
                            if (SystemState.CalibratingScale)
                            {
                                if (Conveyor)
                                {
                                    // After a weight is recorded, CalibratingJudge moves to the
                                    // next station or ends the walk.
                                    CalibratingJudge();
                                }
                                else
                                {
                                    // After the span write, zeroing again leads through
                                    // ConveyerStop and GroupUp2(true) to a weight reading taken
                                    // with the new span.
                                    CalibrationGetWeight();
                                }
                            }
                            else
                            {
                                // In check mode every lowering goes on to the next station.
                                CalibratingJudge();
                            }
                        }
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 系统启动前进桶执行称位上升
        /// </summary>
        private void GroupUp2(bool GetWeight)
        {
            // Raises the scales for the station in CalibratingScaleNO and waits in a worker until
            // RiseConfirm is set and that station reports Steady. In calibration the GetWeight
            // flag picks the next step: true records a weight, false writes the span.
            try
            {
                WriteOutputState.UpDown = true;
                WriteOutputState.DebugLockingValve = false;
                WriteOutputState.ConveyerValve = false;
                arrLog = new ArrayList();
                arrLog.Add("执行称位上升");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                //得到正在校准的称架的属性
                var spSteady = StationParameters.Where(n => n.Number == SystemState.CalibratingScaleNO).FirstOrDefault();//获取系统切换到校秤，当前称位
                // The lift is already commanded above. When no station has this number, the scales
                // still rise, but no wait or follow-up step starts.
                if (spSteady == null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("未找到桶");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                    return;
                }
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("判断称位上升到位");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        //当自动模式时跳出循环
                        while (!InputState.RiseConfirm || !spSteady.Steady)
                        {
                            if (backgroundWorker.CancellationPending)
                            {
                                args.Cancel = true;
                                return;
                            }
                            // The wait also ends when the walk is cleared to CalibratingScaleNO 0,
                            // as Reset and AM() do.
                            if (SystemState.AM || SystemState.CalibratingScaleNO == 0) return;
                            Thread.Sleep(20);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("称位已经上升到位");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        if (!SystemState.AM)
                        {
                            // This 2.5 s settle happens before the weight is read or span is
                            // written.
                            Thread.Sleep(2500);
                            //切换到校准再判断，每次执行上升到位等待2.5s，停止运动
                            if (SystemState.CalibratingScale)
                            {
                                if (GetWeight)
                                {
                                    CalibratingWeigh();
                                }
                                else
                                {
                                    // False comes from ZeroComplete, so the span is written once
                                    // the raised scale has settled for 2.5 s.
                                    CalibratingScaleSpan(SystemState.CalibratingScaleNO);
                                }
                            }
                            else
                            {
                                CalibratingWeigh();
                            }
                        }
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 首次进桶或进桶动作执行完成后检测称位桶状态，改变下降标志位
        /// </summary>
        /// <param name="HandShakeClient"></param>
        private void IntoBarrelHandShake_DeviceActionComplete(int HandShakeClient)
        {
            // Shared by the first and the regular barrel handshakes. In an automatic run it starts
            // the zero step. Outside automatic mode it continues a calibration walk, and with no
            // walk active it only logs.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("进桶交握完成");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                if (SystemState.AM)
                {
                    if (SystemState.Running)
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("自动状态");
                        arrLog.Add("执行所有磅秤归零");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                        SystemState.CurrentStep = Model.CommonEnum.ActionSteps.Testing_01_Zero;
                        // A non-zero handshake result is passed on, so the zero step goes through
                        // the reject-cylinder path first.
                        StationAction.Action(Model.CommonEnum.ActionSteps.Testing_01_Zero, HandShakeClient != 0);//自动模式去执行归零一次
                    }
                }
                else
                {                    
                    if (SystemState.CalibratingScaleNO != 0)
                    {
                        if (SystemState.CalibratingScale)
                        {
                            Business.Model.StationParameter spSteady = StationParameters.Where(n => n.Number == SystemState.CalibratingScaleNO).FirstOrDefault();//获取系统切换到校秤，当前称位
                            // A station is calibrated only when it exists, is not an empty scale
                            // and has Calibrating set. Otherwise the walk skips it through
                            // CalibratingJudge.
                            if (spSteady != null && !spSteady.EmptyScale && spSteady.Calibrating)//如果不是空称位，执行校准程序
                            {                                
                                CalibratingScale.ScaleNo(SystemState.CalibratingScaleNO);
                            }
                            else
                            {
                                CalibratingJudge();
                            }
                        }
                        else
                        {
                            // Check mode weighs every station after zeroing, and no span is
                            // written.
                            CalibrationGetWeight();
                        }
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("手动进桶");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 链条机动先移链条交握
        /// </summary>
        /// <param name="HandShakeClient"></param>
        private void ConveyorHandShake_DeviceActionComplete(int HandShakeClient)
        {
            // The conveyor handshake follows a chain move with nothing loaded in automatic mode,
            // and each station step of a calibration walk in manual mode.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("移链条交握完成");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                if (SystemState.AM)
                {
                    if (SystemState.Running)
                    {
                        // When every station is empty after a chain move, the run is finished and
                        // the Running flag is cleared.
                        if (ArrStation.Count(ic => ic.StationTank != Model.CommonEnum.StationEnum.Empty) == 0)
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("称位中无计量桶，称量结束");
                            Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                            arrLog = new ArrayList();
                            arrLog.Add("系统启动旗标复位");
                            Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                            // Writing "0" to Running ends the automatic run. Once the polling
                            // thread reads it back, the step handlers that check Running stop
                            // acting.
                            GroupStopRunning.AsyncWrite(GroupStopRunning.Devices);
                        }
                        else
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("称位中有称量的桶");
                            arrLog.Add("执行归零");
                            Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                            //料桶下降到位，写入归零点位，写入取消归零点位
                            if (HandShakeClient == 0)
                            {
                                // A zero result zeroes directly. Any other result goes through the
                                // reject step, which ends in the same zero write.
                                GroupZero.AsyncWrite(GroupZero.Devices.Where(c => c.ClientHandle <= (Number - EmptyScaleNum)).ToList());//归零开始
                            }
                            else
                            {
                                SystemState.CurrentStep = Model.CommonEnum.ActionSteps.DebugLockingJudge;
                                StationAction.Action(Model.CommonEnum.ActionSteps.DebugLockingJudge, false);
                            }
                        }
                    }
                }
                else
                {                    
                    if (SystemState.CalibratingScaleNO != 0)
                    {
                        //进入校准，当前进空桶
                        ConveyorHandShakeComplete();
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("手动进桶");
                        Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 称位灯光报警
        /// </summary>
        /// <param name="Number"></param>
        /// <param name="AttributeIndex"></param>
        /// <param name="Value"></param>
        private void Stations_AlarmValueChange(int Number, int AttributeIndex, bool Value)
        {
            // Example: station 3, attribute 2, true gives Type "Station03", ClientHandle 2 and
            // Value "1" to AlarmMsg.
            try
            {
                AlarmMsg.LightAlarmsChange(new Device() { Value = Value ? "1" : "0", ClientHandle = AttributeIndex, Type = string.Format("Station{0:00}", Number) });
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 料桶灯光报警
        /// </summary>
        /// <param name="TankNo"></param>
        /// <param name="AttributeIndex"></param>
        /// <param name="Value"></param>
        private void Tanks_AlarmValueChange(int TankNo, int AttributeIndex, bool Value)
        {
            // Example: tank 12, attribute 3, false gives Type "Tank12", ClientHandle 3 and Value
            // "0". Tank numbers above 99 print in full.
            try
            {
                AlarmMsg.LightAlarmsChange(new Device() { Value = Value ? "1" : "0", ClientHandle = AttributeIndex, Type = string.Format("Tank{0:00}", TankNo) });
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 更换界面语言
        /// </summary>
        public void ChangeLanguage()
        {
            try
            {
                if (AlarmMsg != null)
                {
                    AlarmMsg.ChangeLanguage();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 系统复位
        /// </summary>
        public void Reset()
        {
            // ResetComplete goes false now and true only after the whole chain has run: the reset
            // write completes, Restart runs the restart handshake, and the handshake's completion
            // sets it.
            try
            {
                SystemState.ResetComplete = false;
                arrLog = new ArrayList();
                arrLog.Add("点击复位按钮");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                SystemState.CurrentStep = Model.CommonEnum.ActionSteps.Default;
                WriteOutputState.UpDown = false;
                WriteOutputState.DebugLockingValve = false;
                WriteOutputState.ConveyerValve = false;
                SystemState.CalibratingScaleNO = 0;
                SystemState.ManualScaleNO = 0;
                SystemState.CalibratingScale = false;
                // ScaleNo(0) takes the calibration side off any station, matching
                // CalibratingScaleNO 0 above.
                CalibratingScale.ScaleNo(0);
                calibratingModels.Clear();
                calibrationModels.Clear();
                foreach (Station station in ArrStation)
                {
                    station.Reset();
                }
                // The reset write comes last, after all local state is cleared, because its
                // completion starts the restart handshake.
                GroupReset.AsyncWrite(GroupReset.Devices);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 复位写入后执行plc
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void GroupReset_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            Restart();
        }
        /// <summary>
        /// 重启
        /// </summary>
        public void Restart()
        {
            // Also public. Calling it directly runs the same handshake and sets ResetComplete
            // without clearing it first.
            RestartHandShake.DeviceAction(0);
        }
        private void RestartHandShake_DeviceActionComplete(int HandShakeClient)
        {
            // The state update runs with an empty order number after a restart handshake.
            UpdateWorkOrderState("", 1);
            SystemState.ResetComplete = true;
        }
        int ReadSystemNum = 1;
        /// <summary>
        /// 读取系统状态线程
        /// </summary>
        /// <param name="obj"></param>
        private void ReadSystemState(object obj)
        {
            try
            {
                // This captures the current Action value as the baseline, so a value left over
                // from before startup does not trigger a batch update.
                FromUpdateBatch(true);
                // Each pass is wrapped in its own try, so one failed read is logged and the loop
                // continues after the 100 ms sleep.
                while (true)
                {
                    try
                    {
                        if (ReadSystemNum == 1)
                        {
                            // The slow reads come first on the passes where the counter is 1. AM
                            // and Running are refreshed here, so the cycle handlers see their
                            // values from the last such pass.
                            GroupOutputStateRealTime();
                            GroupAlarmRealTime();
                            GroupPropertyParameterRealTime();
                            FromUpdateBatch(false);
                            GroupScanBarcodeRealTime();
                        }
                        // ReadSystemNum cycles 1, 2, 3, 1… With the 100 ms sleep, the slower
                        // groups above are read about every 300 ms. Inputs are still read on every
                        // pass.
                        if (ReadSystemNum > 2) { ReadSystemNum = 0; }
                        ReadSystemNum++;
                        // Inputs are read last on every pass, so a rising RemoveAlarm edge is
                        // caught within about one 100 ms pass.
                        GroupInputStateRealTime();
                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                    }
                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 读取输入状态实时点位内容
        /// </summary>
        private void GroupInputStateRealTime()
        {
            try
            {
                if (GInputStates != null)
                {
                    // Each device is dispatched by its ClientHandle cast to InputStateEnum, and
                    // handles without a case are ignored. A value that is not "1" reads false, and
                    // for Scram a value that is not "0" reads as released.
                    foreach (var item in GInputStates.Devices)
                    {
                        switch ((Model.CommonEnum.InputStateEnum)item.ClientHandle)
                        {
                            case Model.CommonEnum.InputStateEnum.Scram:
                                // The emergency stop input is inverted: a stored "0" means the
                                // stop is active.
                                SystemState.Scram = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "0";
                                // The same Scram value goes to SystemState, whose change event may
                                // write the pause, and to InputState, which SystemRun checks
                                // before starting.
                                InputState.Scram = SystemState.Scram;
                                break;
                            case Model.CommonEnum.InputStateEnum.ReleaseAlarm:
                                InputState.ReleaseAlarm = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.HeapSensor:
                                InputState.HeapSensor = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.LockingSensor:
                                InputState.LockingSensor = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.ShiftingSensor:
                                InputState.ShiftingSensor = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.InPlaceSensor:
                                InputState.InPlaceSensor = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.RiseConfirm:
                                InputState.RiseConfirm = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.DeclineConfirm:
                                InputState.DeclineConfirm = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.DebugLockingSensor:
                                InputState.DebugLockingSensor = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.DebugPassConfirm:
                                InputState.DebugPassConfirm = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.PrecipitronMotorOverload:
                                InputState.PrecipitronMotorOverload = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.ConveyerMotorOverload:
                                InputState.ConveyerMotorOverload = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.RollerMotorOverload_1:
                                InputState.RollerMotorOverload_1 = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.RollerMotorOverload_2:
                                InputState.RollerMotorOverload_2 = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.SpurtCodeButton:
                                InputState.SpurtCodeButton = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.OutputBarrelHeapSensor:
                                InputState.OutputBarrelHeapSensor = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.DebugHeapSensor:
                                InputState.DebugHeapSensor = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.PowerFailure:
                                InputState.PowerFailure = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.SmallWeightConfirm:
                                InputState.SmallWeightConfirm = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.PrintBarcode:
                                InputState.PrintBarcode = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.InputStateEnum.RemoveAlarm:
                                bool CurrentRemoveAlarm = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                // Alarm removal fires only on a rising edge (0 → 1). Holding the
                                // input high does not repeat it.
                                if (CurrentRemoveAlarm && !InputState.RemoveAlarm)//上升沿触发
                                {
                                    // RemoveAlarm starts a worker, so this read pass continues at
                                    // once.
                                    RemoveAlarm();
                                }
                                InputState.RemoveAlarm = CurrentRemoveAlarm;
                                break;
                            case Model.CommonEnum.InputStateEnum.UnderPressure:
                                // UnderPressure must be set, with no emergency stop, for SystemRun
                                // to start.
                                InputState.UnderPressure = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 读取输出状态实时点位内容
        /// </summary>
        private void GroupOutputStateRealTime()
        {
            try
            {
                if (GOutputStates != null)
                {
                    // The outputs read here are the reference for WriteThread. UpDown,
                    // DebugLockingValve, ConveyerValve and BucketDetection are compared with
                    // WriteOutputState on every write pass.
                    foreach (var item in GOutputStates.Devices)
                    {
                        switch ((Model.CommonEnum.OutputStateEnum)item.ClientHandle)
                        {
                            case Model.CommonEnum.OutputStateEnum.PrecipitronRun:
                                OutputState.PrecipitronRun = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.ConveyerRun:
                                OutputState.ConveyerRun = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.RollerRun_1:
                                OutputState.RollerRun_1 = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.RollerRun_2:
                                OutputState.RollerRun_2 = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.UpDown:
                                OutputState.UpDown = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.PrecipitronValve:
                                OutputState.PrecipitronValve = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.PrecipitronBackValveRun:
                                OutputState.PrecipitronBackValveRun = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.LockingValve:
                                OutputState.LockingValve = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.DebugLockingValve:
                                OutputState.DebugLockingValve = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.ConveyerValve:
                                OutputState.ConveyerValve = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.CautionLight:
                                OutputState.CautionLight = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.WarningIndicator:
                                OutputState.WarningIndicator = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.WeightConfirmIndicate:
                                OutputState.WeightConfirmIndicate = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.Pause:
                                // The pause output is stored in SystemState.Pause instead of
                                // OutputState.
                                SystemState.Pause = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.OutputStateEnum.BucketDetection:
                                OutputState.BucketDetection = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 读取报警状态实时点位内容
        /// </summary>
        private void GroupAlarmRealTime()
        {
            try
            {
                if (GAlarms != null)
                {
                    // item.Value doubles as the last value seen, so only changes are acted on. An
                    // empty or whitespace read is ignored and keeps the previous value. Example:
                    // "0" to "1" raises and "1" to "0" clears, and both go to AlarmMsg and
                    // AddAlarm.
                    foreach (var item in GAlarms.Devices)
                    {
                        var value = redisDbEx.GetHashValue("H" + item.Key, "Value");
                        if (!string.IsNullOrWhiteSpace(value) && !value.Equals(item.Value))
                        {
                            item.Value = value;
                            AlarmMsg.AlarmChange(item);//报警检查
                            AddAlarm(item);//报警信息记录到DB
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.E_DEFAULT);
            }
        }
        /// <summary>
        /// 读取工单更新实时点位,检测是否可更新批次，执行更新批次程序
        /// </summary>
        private void FromUpdateBatch(bool Init)
        {
            // Example: with Action stored as "a" at startup, a new Action "b" and TargetBatchNum
            // "12" set Batch and FinishBatch to 12 for the current order and for the stations
            // carrying it. A later pass with Action still "b" does nothing.
            try
            {
                var Value = redisDb14.GetHashValue("RealTimeWorkOrder", "Action");
                if (Init)
                {
                    SystemState.FormUpdateBatch = Value;
                }
                else
                {
                    // Only a change in the Action token triggers a reload. The token is stored
                    // even when TargetBatchNum is empty or not numeric, so a bad request is
                    // consumed and not retried.
                    if (SystemState.FormUpdateBatch != Value)
                    {
                        string TargetBatchNum = redisDb14.GetHashValue("RealTimeWorkOrder", "TargetBatchNum");
                        Regex r = new Regex("^[0-9]+$");
                        if (!string.IsNullOrWhiteSpace(TargetBatchNum))
                        {
                            if (r.Match(TargetBatchNum).Success)
                            {
                                if (!string.IsNullOrWhiteSpace(CurrentWorkOrder.WorkOrderNo))
                                {
                                    UpdateWorkOrderBatch(int.Parse(TargetBatchNum));
                                }

                            }
                        }
                        SystemState.FormUpdateBatch = Value;
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 读取属性参数实时点位内容
        /// </summary>
        private void GroupPropertyParameterRealTime()
        {
            try
            {
                if (GPropertyParameters != null)
                {
                    // AM and Running, read here, decide nearly every branch of the automatic cycle
                    // and every guard of the manual commands.
                    foreach (var item in GPropertyParameters.Devices)
                    {
                        switch ((Model.CommonEnum.PropertyParameterEnum)item.ClientHandle)
                        {
                            case Model.CommonEnum.PropertyParameterEnum.Running:
                                SystemState.Running = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.PropertyParameterEnum.AM:
                                SystemState.AM = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.PropertyParameterEnum.EmptyRun:
                                SystemState.EmptyRun = redisDbEx.GetHashValue($"H{item.Key}", "Value") == "1";
                                break;
                            case Model.CommonEnum.PropertyParameterEnum.MeteringStabilityTime:
                                // Raw register values are integers with DecimalDigit implied
                                // decimals. A raw 125 with DecimalDigit 1 becomes 12.5. A missing
                                // value reads as 0, but a non-numeric one throws and skips the
                                // rest of this pass.
                                SystemState.MeteringStabilityTime = double.Parse(redisDbEx.GetHashValue($"H{item.Key}", "Value") ?? "0") / Math.Pow(10, item.DecimalDigit);
                                break;
                            case Model.CommonEnum.PropertyParameterEnum.BucketCeiling:
                                // BucketCeiling, BucketFloor, Zero and both scale tolerance limits
                                // use the same decimal scaling as MeteringStabilityTime.
                                SystemState.BucketCeiling = double.Parse(redisDbEx.GetHashValue($"H{item.Key}", "Value") ?? "0") / Math.Pow(10, item.DecimalDigit);
                                break;
                            case Model.CommonEnum.PropertyParameterEnum.BucketFloor:
                                SystemState.BucketFloor = double.Parse(redisDbEx.GetHashValue($"H{item.Key}", "Value") ?? "0") / Math.Pow(10, item.DecimalDigit);
                                break;
                            case Model.CommonEnum.PropertyParameterEnum.Zero:
                                SystemState.Zero = double.Parse(redisDbEx.GetHashValue($"H{item.Key}", "Value") ?? "0") / Math.Pow(10, item.DecimalDigit);
                                break;
                            case Model.CommonEnum.PropertyParameterEnum.ScaleToleranceCeiling:
                                SystemState.ScaleToleranceCeiling = double.Parse(redisDbEx.GetHashValue($"H{item.Key}", "Value") ?? "0") / Math.Pow(10, item.DecimalDigit);
                                break;
                            case Model.CommonEnum.PropertyParameterEnum.ScaleToleranceFloor:
                                SystemState.ScaleToleranceFloor = double.Parse(redisDbEx.GetHashValue($"H{item.Key}", "Value") ?? "0") / Math.Pow(10, item.DecimalDigit);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 扫描条码报警
        /// </summary>
        private void GroupScanBarcodeRealTime()
        {
            try
            {
                if (GAlarms != null && GScanBarcodes != null)
                {
                    // Only the device with ClientHandle 1 is used. Its value is cached on every
                    // change, but the light changes only for plain digit strings: "95" turns it
                    // on, "90" turns it off, and "9a" is cached with no light change.
                    foreach (var item in GScanBarcodes.Devices)
                    {
                        if (item.ClientHandle == 1)
                        {
                            var value = redisDbEx.GetHashValue("H" + item.Key, "Value");
                            if (!string.IsNullOrWhiteSpace(value) && !value.Equals(item.Value))
                            {
                                item.Value = value;
                                Regex r = new Regex("^[0-9]+$");
                                if (r.Match(value).Success)
                                {
                                    // The scan alarm light turns on when the value exceeds 90.
                                    AlarmMsg.LightAlarmsChange(new Device() { Value = int.Parse(value) > 90 ? "1" : "0", ClientHandle = item.ClientHandle, Type = "ScanBarcode" });
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.E_DEFAULT);
            }
        }
        /// <summary>
        /// 启动旗标停止写入成功
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void GroupStopRunning_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("系统启动旗标复位成功");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 启动旗标写入成功后，加入工单并执行首次进桶交握
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void GroupRunning_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("启动旗标Running成功");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                // The order is loaded into station 1 and the barcode queue is cleared only after
                // the Running flag is confirmed written.
                AddBatch(CurrentWorkOrder, Business.Model.CommonEnum.StationEnum.MeasuringTank);
                arrLog = new ArrayList();
                arrLog.Add("执行第一次进桶交握");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                SystemState.CurrentStep = Model.CommonEnum.ActionSteps.FirstIntoBarrel;
                StationAction.Action(Model.CommonEnum.ActionSteps.FirstIntoBarrel, false);
                // The barcode slots are cleared at each start, so slots from an earlier run are
                // blank.
                foreach (var item in BarcodeSchedules)
                {
                    item.Barcode = "";
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 暂停写入完成
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void GroupPause_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("暂停写入成功");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 排错气缸延时结束
        /// </summary>
        private void DebugLockingTime_TimeElapsedComplete()
        {
            // Reported after the 1 s reject hold. StationAction's completion of
            // DebugLockingComplete then writes the zero signal.
            try
            {
                SystemState.CurrentStep = Model.CommonEnum.ActionSteps.DebugLockingComplete;
                StationAction.Action(Model.CommonEnum.ActionSteps.DebugLockingComplete, false);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        #region 界面更新批次
        /// <summary>
        /// These four methods are plain pass-throughs to the order data-access object and run on
        /// the caller's thread. Errors are logged, and the two query methods return "" and false on
        /// failure.
        /// </summary>
        public void UpdateWorkOrder(string WorkOrder, int Batch)
        {
            try
            {
                dboWorkOrder.UpdateWorkOrder(WorkOrder, Batch);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
            }
        }
        public void UpdateJumpState(string WorkOrderNo, string jWorkOrderNo)
        {
            try
            {
                dboWorkOrder.UpdateJumpState(WorkOrderNo, jWorkOrderNo);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
            }
        }
        public string GetJumpWorkOrderNo()
        {
            try
            {
                return dboWorkOrder.GetJumpWorkOrderNo();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
                return "";
            }
        }
        public bool CanJumpOrderQueue()
        {
            try
            {
                return dboWorkOrder.CanJumpOrderQueue();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
                return false;
            }
        }
        /// <summary>
        /// 获取当前工单
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <param name="CurrentBatch"></param>
        public void GetCurrentWorkOrder(out string WorkOrderNo, out int CurrentBatch)
        {
            // Reads the live CurrentWorkOrder, which the cycle may change at any step. A null
            // order or an exception gives "" and 0.
            try
            {
                if (CurrentWorkOrder != null)
                {
                    WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                    CurrentBatch = CurrentWorkOrder.CurrentBatch;
                }
                else
                {
                    WorkOrderNo = "";
                    CurrentBatch = 0;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                WorkOrderNo = "";
                CurrentBatch = 0;
            }
        }
        /// <summary>
        /// 更新当前工单的批次
        /// </summary>
        public int UpdateWorkOrderBatch(bool WorkOrderEnd)
        {
            // Stops the order at the batch being loaded. Example: with Batch 10 and CurrentBatch
            // 6, FinishBatch becomes 6, so WorkBatchIntoBarrel feeds an empty bucket next. When
            // batch 6 leaves, the order gets state 1 because 6 < 10. With WorkOrderEnd true, Batch
            // also becomes 6 and the state is 3.
            try
            {
                if (CurrentWorkOrder != null && !string.IsNullOrWhiteSpace(CurrentWorkOrder.WorkOrderNo))
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                        {
                            try
                            {
                                if (WorkOrderEnd)
                                {
                                    // Ending the order also sets the planned batch to the current
                                    // one. Either way no further batches are loaded.
                                    CurrentWorkOrder.Batch = CurrentWorkOrder.CurrentBatch;
                                }
                                CurrentWorkOrder.FinishBatch = CurrentWorkOrder.CurrentBatch;
                                // Stations already carrying this order get the same limits,
                                // because their completion message uses their own copies of the
                                // batch numbers.
                                for (int i = 0; i < ArrStation.Length; i++)
                                {
                                    if (ArrStation[i].StationTank == Model.CommonEnum.StationEnum.MeasuringTank)
                                    {
                                        if (ArrStation[i].Parameter.WorkOrderNo == CurrentWorkOrder.WorkOrderNo)
                                        {
                                            if (WorkOrderEnd)
                                            {
                                                ArrStation[i].Parameter.Batch = CurrentWorkOrder.CurrentBatch;
                                            }
                                            ArrStation[i].Parameter.FinishBatch = CurrentWorkOrder.CurrentBatch;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                            }
                        };
                        backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                        {
                            backgroundWorker.Dispose();
                        };
                        backgroundWorker.RunWorkerAsync();
                    }
                    // The returned batch is read right away. The worker does not change
                    // CurrentBatch, so the value matches the new FinishBatch.
                    return CurrentWorkOrder.CurrentBatch;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                return 0;
            }

        }
        /// <summary>
        /// 更新当前工单的目标批次
        /// </summary>
        /// <param name="Batch"></param>
        public void UpdateWorkOrderBatch(int Batch)
        {
            try
            {
                // Sets the planned and finish batch to the target, for the current order and for
                // the stations carrying it. Example: target 8 with CurrentBatch 5 lets batches 6
                // to 8 load. A target below CurrentBatch matches neither batch branch of
                // WorkBatchIntoBarrel, so the next cycle asks the database for an order.
                if (CurrentWorkOrder != null && !string.IsNullOrWhiteSpace(CurrentWorkOrder.WorkOrderNo))
                {
                    using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                    {
                        backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                        {
                            try
                            {
                                CurrentWorkOrder.Batch = Batch;
                                CurrentWorkOrder.FinishBatch = Batch;
                                for (int i = 0; i < ArrStation.Length; i++)
                                {
                                    if (ArrStation[i].StationTank == Model.CommonEnum.StationEnum.MeasuringTank)
                                    {
                                        if (ArrStation[i].Parameter.WorkOrderNo == CurrentWorkOrder.WorkOrderNo)
                                        {
                                            ArrStation[i].Parameter.Batch = Batch;
                                            ArrStation[i].Parameter.FinishBatch = Batch;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                            }
                        };
                        backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                        {
                            backgroundWorker.Dispose();
                        };
                        backgroundWorker.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        #endregion
        #region 界面工艺要求
        /// <summary>
        /// 手自动切换
        /// </summary>
        public void AM()
        {
            try
            {
                // Mode switching is refused while running. The written value is the inverse of the
                // current AM state.
                if (SystemState.Running) return;
                // The outputs are dropped, calibration is cleared and the stations are reset
                // before the switch, so neither mode starts with a step left over from the other.
                WriteOutputState.UpDown = false;
                WriteOutputState.DebugLockingValve = false;
                WriteOutputState.ConveyerValve = false;
                SystemState.CalibratingScaleNO = 0;
                SystemState.ManualScaleNO = 0;
                SystemState.CalibratingScale = false;
                SystemState.CurrentStep = Model.CommonEnum.ActionSteps.Default;
                calibratingModels.Clear();
                foreach (Station station in ArrStation)
                {
                    station.Reset();
                }
                // The value is the inverse of the AM state last read. SystemState.AM changes only
                // when the polling thread reads the new point value.
                GroupAM.Devices.ForEach(v => v.Value = SystemState.AM ? "0" : "1");
                GroupAM.AsyncWrite(GroupAM.Devices);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }


        }
        /// <summary>
        /// 自动和手动状态切换成功
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void GroupAM_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
        }
        /// <summary>
        /// 报警解除
        /// </summary> 
        private void RemoveAlarm()
        {
            try
            {
                // Runs on a worker and is called on the rising edge of the remove-alarm input.
                // Empty scales are skipped.
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                    {
                        foreach (Station station in ArrStation)
                        {
                            if (!station.Parameter.EmptyScale)
                                station.RemoveAlarm();
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 进桶
        /// </summary>
        /// <param name="first"></param>
        public void MIntoBarrel(bool first)
        {
            try
            {
                // Manual barrel moves are allowed only outside automatic mode, without an
                // emergency stop and with the scales down. Otherwise the call does nothing. The
                // handshake completion then takes the manual branch of
                // IntoBarrelHandShake_DeviceActionComplete.
                if (SystemState.AM || SystemState.Scram) return;
                if (InputState.DeclineConfirm)
                {
                    if (first)
                    {
                        FirstIntoBarrelHandShake.DeviceAction(0);
                    }
                    else
                    {
                        IntoBarrelHandShake.DeviceAction(0);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 走链条
        /// </summary>
        public void MConveyor()
        {
            try
            {
                // Same guards as MIntoBarrel. The conveyor handshake completion then takes its
                // manual branch.
                if (SystemState.AM || SystemState.Scram) return;
                if (InputState.DeclineConfirm)
                {
                    ConveyorHandShake.DeviceAction(0);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 称斗手动上升下降
        /// </summary>
        public void ScaleUpDown()
        {
            try
            {
                // The two confirm checks are independent: the scales go down when the rise is
                // confirmed and up when the fall is confirmed. Nothing happens while neither
                // confirm is set, as during travel.
                if (SystemState.AM || SystemState.Scram) return;
                if (InputState.RiseConfirm)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("执行称位下降");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                    SystemState.CurrentStep = Model.CommonEnum.ActionSteps.ScaleDown;
                    StationAction.Action(Model.CommonEnum.ActionSteps.ScaleDown, false);

                }
                if (InputState.DeclineConfirm)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("执行称位上升");
                    Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");
                    SystemState.CurrentStep = Model.CommonEnum.ActionSteps.ScaleUp;
                    StationAction.Action(Model.CommonEnum.ActionSteps.ScaleUp, false);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        #endregion
        #region 命令线程-Redis(AM,归零清除,跨距,料桶禁用,高低速切换,开始排空,重置排空时间,单机运行,复位,关掉蜂鸣，过量约束操作）
        private void WriteThread(object obj)
        {
            try
            {
                while (true)
                {
                    try
                    {
                        // The stamp is milliseconds since the Unix epoch, counted from local time.
                        // It is taken once per pass and shared by every point written in that
                        // pass.
                        TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        long timestamp = (long)ts.TotalMilliseconds;
                        if (GOutputStates != null)
                        {
                            foreach (var item in GOutputStates.Devices)
                            {
                                // Only four outputs are written here. The other output points in
                                // the group are only read by this class.
                                switch ((Model.CommonEnum.OutputStateEnum)item.ClientHandle)
                                {
                                    case Model.CommonEnum.OutputStateEnum.UpDown:
                                        // A write is issued only while the wanted state differs
                                        // from the last state read back. The loop keeps rewriting
                                        // every 30 ms until the read side catches up.
                                        if (WriteOutputState.UpDown != OutputState.UpDown)
                                        {
                                            //更新点位值
                                            redisDbEx.UpdateHashValue($"H{item.Key}", "WriteValue", WriteOutputState.UpDown ? "1" : "0");
                                            //更新点位的交握时间，和标识
                                            redisDbEx.UpdateStringValue(item.Key, timestamp.ToString(), 90, 13);
                                            // Every output write here has three steps: the
                                            // WriteValue field of the point's hash, then the two
                                            // string writes on the point key, one with the stamp
                                            // and one with "1". The tank, station and alarm writes
                                            // below follow the same pattern.
                                            redisDbEx.UpdateStringValue(item.Key, "1", 2, 1);
                                        }
                                        break;
                                    case Model.CommonEnum.OutputStateEnum.DebugLockingValve:
                                        if (WriteOutputState.DebugLockingValve != OutputState.DebugLockingValve)
                                        {
                                            //更新点位值
                                            redisDbEx.UpdateHashValue($"H{item.Key}", "WriteValue", WriteOutputState.DebugLockingValve ? "1" : "0");
                                            //更新点位的交握时间，和标识
                                            redisDbEx.UpdateStringValue(item.Key, timestamp.ToString(), 90, 13);
                                            redisDbEx.UpdateStringValue(item.Key, "1", 2, 1);
                                        }
                                        break;
                                    case Model.CommonEnum.OutputStateEnum.ConveyerValve:
                                        if (WriteOutputState.ConveyerValve != OutputState.ConveyerValve)
                                        {
                                            //更新点位值
                                            redisDbEx.UpdateHashValue($"H{item.Key}", "WriteValue", WriteOutputState.ConveyerValve ? "1" : "0");
                                            //更新点位的交握时间，和标识
                                            redisDbEx.UpdateStringValue(item.Key, timestamp.ToString(), 90, 13);
                                            redisDbEx.UpdateStringValue(item.Key, "1", 2, 1);
                                        }
                                        break;
                                    case Model.CommonEnum.OutputStateEnum.BucketDetection:
                                        if (WriteOutputState.BucketDetection != OutputState.BucketDetection)
                                        {
                                            //更新点位值
                                            redisDbEx.UpdateHashValue($"H{item.Key}", "WriteValue", WriteOutputState.BucketDetection ? "1" : "0");
                                            //更新点位的交握时间，和标识
                                            redisDbEx.UpdateStringValue(item.Key, timestamp.ToString(), 90, 13);
                                            redisDbEx.UpdateStringValue(item.Key, "1", 2, 1);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        // The parameter and alarm writes follow the outputs on every 30 ms pass,
                        // each catching its own errors.
                        SetGroupSetBucket();//执行料桶参数设置写
                        SetGroupSetStation();//执行称台参数设置写
                        SetGroupSetPCAlarm();//执行报警信号写入
                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                    }
                    Thread.Sleep(30);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
            finally
            {
                ;
            }
        }
        /// <summary>
        /// 通道频率
        /// </summary>
        /// <param name="Number"></param>
        /// <param name="Frequency"></param>
        /// <param name="isWrite"></param>
        private void Stations_FrequencyFlagChange(int Number, int Frequency, bool isWrite)
        {
            // Example: frequency 50 on station 3 writes NewValue "5000" and WriteFlag "1" to
            // HI_3_HZ.
            try
            {
                // The frequency is scaled ×100 and written with WriteFlag = "1" so the other side
                // knows a new value is pending.
                redisTIEx.UpdateHashValue($"HI_{Number}_HZ", "NewValue", (Frequency * 100).ToString());
                redisTIEx.UpdateHashValue($"HI_{Number}_HZ", "WriteFlag", "1");
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 符合写入条件的料桶参数写切换料桶写入线程
        /// </summary>
        private void SetGroupSetBucket()
        {
            try
            {
                // Tank parameters are written by comparing ReadControlAddress, which
                // GetGroupSetBucket fills every 30 ms, with WriteControlAddress. A point is
                // rewritten on every pass until the read side shows the wanted value.
                if (TankControls != null)
                {
                    TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    long timestamp = (long)ts.TotalMilliseconds;
                    foreach (Business.Model.TankControl item in TankControls)
                    {
                        foreach (var did in item.Devices)
                        {
                            switch (did.Name)
                            {
                                case "BigRun":
                                    if (item.ReadControlAddress.Run != item.WriteControlAddress.Run)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", item.WriteControlAddress.Run ? "1" : "0");
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "LowSpeed":
                                    // LowSpeed is read in GetGroupSetBucket but is not written
                                    // here.
                                    break;
                                case "SmallRun":
                                    if (item.ReadControlAddress.SmallRun != item.WriteControlAddress.SmallRun)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", item.WriteControlAddress.SmallRun ? "1" : "0");
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "Leakproof":
                                    if (item.ReadControlAddress.Leakproof != item.WriteControlAddress.Leakproof)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", item.WriteControlAddress.Leakproof ? "1" : "0");
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "InchRun":
                                    if (item.ReadControlAddress.InchRun != item.WriteControlAddress.InchRun)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", item.WriteControlAddress.InchRun ? "1" : "0");
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "Vibrate":
                                    if (item.ReadControlAddress.Vibrate != item.WriteControlAddress.Vibrate)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", item.WriteControlAddress.Vibrate ? "1" : "0");
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "FrequencyInchRun":
                                    if (item.ReadControlAddress.FrequencyInchRun != item.WriteControlAddress.FrequencyInchRun)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", item.WriteControlAddress.FrequencyInchRun ? "1" : "0");
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "VibrateON":
                                    // Analog values are scaled up by DecimalDigit and floored.
                                    // VibrateON 1.25 with DecimalDigit 2 is written as 125, and
                                    // with DecimalDigit 1 as 12.
                                    if (item.ReadControlAddress.VibrateON != item.WriteControlAddress.VibrateON)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", Math.Floor(item.WriteControlAddress.VibrateON * Math.Pow(10, did.DecimalDigit)).ToString());
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "VibrateOFF":
                                    if (item.ReadControlAddress.VibrateOFF != item.WriteControlAddress.VibrateOFF)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", Math.Floor(item.WriteControlAddress.VibrateOFF * Math.Pow(10, did.DecimalDigit)).ToString());
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "InchON":
                                    if (item.ReadControlAddress.InchON != item.WriteControlAddress.InchON)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", Math.Floor(item.WriteControlAddress.InchON * Math.Pow(10, did.DecimalDigit)).ToString());
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "InchOFF":
                                    if (item.ReadControlAddress.InchOFF != item.WriteControlAddress.InchOFF)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", Math.Floor(item.WriteControlAddress.InchOFF * Math.Pow(10, did.DecimalDigit)).ToString());
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "FrequencyInchRunON":
                                    // The FrequencyInchRunON point carries FrequencyON. The point
                                    // names and property names differ here and in the OFF case
                                    // below.
                                    if (item.ReadControlAddress.FrequencyON != item.WriteControlAddress.FrequencyON)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", Math.Floor(item.WriteControlAddress.FrequencyON * Math.Pow(10, did.DecimalDigit)).ToString());
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "FrequencyInchRunOFF":
                                    if (item.ReadControlAddress.FrequencyOFF != item.WriteControlAddress.FrequencyOFF)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", Math.Floor(item.WriteControlAddress.FrequencyOFF * Math.Pow(10, did.DecimalDigit)).ToString());
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "AlarmTimeOut":
                                    if (item.ReadControlAddress.AlarmTimeOut != item.WriteControlAddress.AlarmTimeOut)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", item.WriteControlAddress.AlarmTimeOut ? "1" : "0");
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "AlarmOverproof":
                                    if (item.ReadControlAddress.AlarmOverproof != item.WriteControlAddress.AlarmOverproof)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", item.WriteControlAddress.AlarmOverproof ? "1" : "0");
                                        //更新点位的交握时间，和标识
                                        redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                        redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                    }
                                    break;
                                case "Speed3Zero":
                                    // Speed3Zero is written straight to Value, with no WriteValue
                                    // or handshake strings, unlike the other signals here.
                                    if (item.ReadControlAddress.Speed3Zero != item.WriteControlAddress.Speed3Zero)
                                    {
                                        //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "Value", item.WriteControlAddress.Speed3Zero ? "1" : "0");
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 符合写入条件的称台参数写入称台写入线程
        /// </summary>
        private void SetGroupSetStation()
        {
            try
            {
                //拒绝多参数属性组，将属性组适应到每一个称架的参数设置
                if (StationParameters != null)
                {
                    TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    long timestamp = (long)ts.TotalMilliseconds;
                    foreach (Business.Model.StationParameter item in StationParameters)
                    {
                        // Empty scales get no writes. The frequency goes only to NewValue, with no
                        // WriteFlag, unlike Stations_FrequencyFlagChange.
                        if (!item.EmptyScale)
                        {
                            //重称过量幅度;平台稳定；频率超限；电机过载；称量异常
                            if (item.Frequency != item.WriteStationAttribute.Frequency)
                            {
                                // The frequency is stored ×100. A target of 50 is written as 5000,
                                // matching the /100 in GetGroupSetStation.
                                redisTIEx.UpdateHashValue($"HI_{item.Number}_HZ", "NewValue", (item.WriteStationAttribute.Frequency * 100).ToString());
                            }
                            foreach (var did in item.Devices)
                            {
                                switch (did.Name)
                                {
                                    case "ReviewOverproof":
                                        if (item.ReadStationAttribute.ReweighingOverproof != item.WriteStationAttribute.ReweighingOverproof)
                                        {
                                            //更新点位值
                                            redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", item.WriteStationAttribute.ReweighingOverproof ? "1" : "0");
                                            //更新点位的交握时间，和标识
                                            redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                            redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                        }
                                        break;
                                    // This flag comes from GetFrequencyCommunicationAbnormal in
                                    // the read thread and is written straight to Value, so this
                                    // class itself drives the anomaly point.
                                    case "FrequencyCommunicationAnomaly":
                                        //本地频率通信正常判断
                                        if (item.ReadStationAttribute.FrequencyCommunicationAnomaly != item.WriteStationAttribute.FrequencyCommunicationAnomaly)
                                        {
                                            //更新点位值
                                            redisDbEx.UpdateHashValue($"H{did.Key}", "Value", item.WriteStationAttribute.FrequencyCommunicationAnomaly ? "1" : "0");
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 符合写入条件的报警信号
        /// </summary>
        private void SetGroupSetPCAlarm()
        {
            try
            {
                if (TankControls != null)
                {
                    TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    long timestamp = (long)ts.TotalMilliseconds;
                    // Only the Light point is handled. AlarmMsg decides PCWriteLight,
                    // GetGroupSetPCAlarm reads back PCReadLight, and the point is rewritten until
                    // the two agree.
                    foreach (var did in GPCAlarms.Devices)
                    {
                        switch (did.Name)
                        {
                            case "Light":
                                if (AlarmMsg.PCReadLight != AlarmMsg.PCWriteLight)
                                {
                                    //更新点位值
                                        redisDbEx.UpdateHashValue($"H{did.Key}", "WriteValue", AlarmMsg.PCWriteLight ? "1" : "0");
                                    //更新点位的交握时间，和标识
                                    redisDbEx.UpdateStringValue(did.Key, timestamp.ToString(), 90, 13);
                                    redisDbEx.UpdateStringValue(did.Key, "1", 2, 1);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        #endregion
        #region 状态读取线程-Redis(起始状态读取工位状态，完成或中断计量状态，料桶电子秤超重，错误输出+首次AM模式切换，同时涉及磅秤状态,校准模式）
        /// <summary>
        /// 工位状态,完成或中断计量状态,计量电子秤超重,错误输出+首次AM模式切换,同时涉及磅秤状态,校准模式
        /// </summary>
        /// <param name="obj"></param>
        private void ReadStationTankState(object obj)
        {
            try
            {
                // The four reads run in sequence every 30 ms. Each catches its own errors, so a
                // failing group does not stop the others.
                while (true)
                {
                    try
                    {
                        SystemState.Error = redisDbEx.GetCommunication(3000);
                        GetGroupTankState();//读取禁用状态
                        GetGroupSetBucket();//读取料桶参数
                        GetGroupSetStation();//读取称架参数
                        GetGroupSetPCAlarm();//扫描指示灯状态
                    }
                    catch (Exception ex)
                    {
                        Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                    }
                    Thread.Sleep(30);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 料桶禁用/禁用周期执行
        /// </summary>
        private void GetGroupTankState()
        {
            try
            {
                if (GroupTankState != null && GroupTankState.Devices != null)
                {
                    // Example: tank 5 uses the TankState device with ClientHandle 5 and reads its
                    // value "1" as BucketNoLock true. The lookup runs for every tank on every
                    // pass.
                    for (int i = 0; i < TankShowAttributes.Length; i++)
                    {
                        // The disable state is matched by ClientHandle equal to the tank number.
                        // Tanks without a point keep their last value.
                        string key = GroupTankState.Devices.Where(w => w.ClientHandle == this.TankShowAttributes[i].TankNo).Select(s => s.Key).FirstOrDefault();
                        if (!string.IsNullOrEmpty(key)) TankShowAttributes[i].BucketNoLock = redisDbEx.GetHashValue($"H{key}", "Value") == "1";
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 料桶参数读取
        /// </summary>
        private void GetGroupSetBucket()
        {
            try
            {
                if (TankControls != null)
                {
                    foreach (Business.Model.TankControl item in TankControls)
                    {
                        // Fills ReadControlAddress for each tank. Numeric points are divided by 10
                        // to the power DecimalDigit, the reverse of the scaling in
                        // SetGroupSetBucket, so a raw 125 with DecimalDigit 2 reads as 1.25.
                        foreach (var did in item.Devices)
                        {
                            switch (did.Name)
                            {
                                case "BigRun":
                                    item.ReadControlAddress.Run = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "LowSpeed":
                                    item.ReadControlAddress.LowSpeed = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "SmallRun":
                                    item.ReadControlAddress.SmallRun = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "Leakproof":
                                    item.ReadControlAddress.Leakproof = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "InchRun":
                                    item.ReadControlAddress.InchRun = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "Vibrate":
                                    item.ReadControlAddress.Vibrate = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "FrequencyInchRun":
                                    item.ReadControlAddress.FrequencyInchRun = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "VibrateON":
                                    item.ReadControlAddress.VibrateON = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "VibrateOFF":
                                    item.ReadControlAddress.VibrateOFF = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "InchON":
                                    item.ReadControlAddress.InchON = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "InchOFF":
                                    item.ReadControlAddress.InchOFF = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "FrequencyInchRunON":
                                    item.ReadControlAddress.FrequencyON = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "FrequencyInchRunOFF":
                                    item.ReadControlAddress.FrequencyOFF = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "FeedMode":
                                    item.ReadControlAddress.FeedMode = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "SetVibrate":
                                    item.ReadControlAddress.VibrateEnable = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "SetVibrateON":
                                    // SetVibrateON and SetVibrateOFF fill WriteControlAddress, not
                                    // the read side. The wanted vibrate times therefore come from
                                    // these points, and SetGroupSetBucket pushes them to VibrateON
                                    // and VibrateOFF.
                                    item.WriteControlAddress.VibrateON = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "SetVibrateOFF":
                                    item.WriteControlAddress.VibrateOFF = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "MeasuringTimeOut":
                                    item.ReadControlAddress.MeasuringTimeOut = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "FrequencyInchOnSpeed3":
                                    item.ReadControlAddress.FrequencyInchOnSpeed3 = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "Duration":
                                    item.ReadControlAddress.Duration = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "FrequencyInchStartTime":
                                    item.ReadControlAddress.FrequencyInchStartTime = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "TimeInertia":
                                    item.ReadControlAddress.TimeInertia = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "TimeSpeed3":
                                    item.ReadControlAddress.TimeSpeed3 = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "TimeInch":
                                    item.ReadControlAddress.TimeInch = (double.Parse(redisDbEx.GetHashValue($"H{did.Key}", "Value") ?? "0")) / Math.Pow(10, did.DecimalDigit);
                                    break;
                                case "AlarmOverproof":
                                    item.ReadControlAddress.AlarmOverproof = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "AlarmTimeOut":
                                    item.ReadControlAddress.AlarmTimeOut = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "Speed3Zero":
                                    item.ReadControlAddress.Speed3Zero = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "Speed3Continue":
                                    item.ReadControlAddress.Speed3Continue = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                case "FrequencyInchEnable":
                                    item.ReadControlAddress.FrequencyInchEnable = redisDbEx.GetHashValue($"H{did.Key}", "Value") == "1";
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 称架参数读取
        /// </summary>
        private void GetGroupSetStation()
        {
            try
            {
                if (StationParameters != null)
                {
                    foreach (Business.Model.StationParameter item in StationParameters)
                    {
                        // For each non-empty station, frequency and weight are read from redisTIEx
                        // and flags from redisDbEx. A non-numeric frequency or weight throws and
                        // skips the remaining stations for this pass.
                        if (!item.EmptyScale)
                        {
                            // This is integer division by 100, so a raw 5049 reads as 50 and any
                            // fraction is discarded.
                            item.Frequency = int.Parse(redisTIEx.GetHashValue($"HI_{item.Number}_HZ", "Value") ?? "0") / 100;
                            // item.Frequency is what SetGroupSetStation compares with the wanted
                            // frequency before writing NewValue.
                            item.ReadStationAttribute.Frequency = item.Frequency;
                            item.ReadStationAttribute.WriteFlag = (redisTIEx.GetHashValue($"HI_{item.Number}_HZ", "WriteFlag") ?? "0") == "1";
                            // The raw weight is in tenths, so 1234 reads as 123.4.
                            item.Weight = int.Parse(redisTIEx.GetHashValue($"HT_{item.Number}_12", "Value") ?? "0") / 10.0;
                            // A station counts as having lost frequency communication when its
                            // TimeBase is more than 400 behind HT001.
                            item.WriteStationAttribute.FrequencyCommunicationAnomaly = GetFrequencyCommunicationAbnormal(item.Number, 400);//默认4S
                            foreach (var did in item.Devices)
                            {
                                switch (did.Name)
                                {
                                    case "Tablesteady":
                                        // Steady is what GroupUp2 waits on, together with
                                        // RiseConfirm, during calibration.
                                        item.Steady = redisDbEx.GetHashValue("H" + did.Key, "Value") == "1";
                                        break;
                                    case "ReviewOverproof":
                                        item.ReadStationAttribute.ReweighingOverproof = redisDbEx.GetHashValue("H" + did.Key, "Value") == "1";
                                        break;
                                    case "MotorOverload":
                                        item.ReadStationAttribute.MotorOverload = redisDbEx.GetHashValue("H" + did.Key, "Value") == "1";
                                        break;
                                    case "ScaleAbnormal":
                                        item.ReadStationAttribute.ScaleAbnormal = redisDbEx.GetHashValue("H" + did.Key, "Value") == "1";
                                        break;
                                    case "FrequencyCommunicationAnomaly":
                                        item.ReadStationAttribute.FrequencyCommunicationAnomaly = redisDbEx.GetHashValue("H" + did.Key, "Value") == "1";
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 获取电机通信是否断开
        /// </summary>
        /// <returns></returns>
        public bool GetFrequencyCommunicationAbnormal(int Number, int TimeOut)
        {
            try
            {
                Regex r = new Regex("^[0-9]+$");
                string timeBase = redisTIEx.GetHashValue($"HI_{Number}_HZ", "TimeBase");
                string referenceTime = redisTIEx.GetStringValue("HT001");
                // A missing or non-numeric value on either side counts as abnormal (true), as does
                // any exception.
                if (!string.IsNullOrWhiteSpace(timeBase) && !string.IsNullOrWhiteSpace(referenceTime))
                {
                    // Example with TimeOut 400: reference 10500 and TimeBase 10000 differ by 500,
                    // which is abnormal. 10300 gives 300, which is normal. A digit string too long
                    // for long passes the regex but throws in Parse, and that also reads as
                    // abnormal.
                    if (r.Match(timeBase.Trim()).Success && r.Match(referenceTime.Trim()).Success)
                    {
                        // The difference is taken as referenceTime − timeBase. If TimeBase is ahead
                        // of the reference, the result is negative and reads as normal.
                        if (long.Parse(referenceTime) - long.Parse(timeBase) > TimeOut) { return true; }
                        else { return false; }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                return true;
            }
        }
        /// <summary>
        /// 读取报警指示灯状态
        /// </summary>
        private void GetGroupSetPCAlarm()
        {
            try
            {
                if (TankControls != null)
                {
                    // Fills AlarmMsg.PCReadLight, the read side that SetGroupSetPCAlarm compares
                    // with.
                    foreach (var did in GPCAlarms.Devices)
                    {
                        switch (did.Name)
                        {
                            case "Light":
                                AlarmMsg.PCReadLight = redisDbEx.GetHashValue("H" + did.Key, "Value") == "1";
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        #endregion
        #region 工单显示读取线程-Redis(计划单显示，材料电子秤信号，校准完成料桶材料参数检测，料桶位置显示，材料库存实时电子秤，获取计量电子秤重量，初始状态）
        private void WorkThread(object obj)
        {
            try
            {
                // Each pass checks three change tokens in redisDb14 and reloads only what changed.
                // The helpers catch their own errors, so the loop keeps going every 500 ms.
                while (true)
                {
                    //更新计划单
                    WorkOrderThread();
                    //更新料桶材料参数
                    Redis_MaterialAndBucket();
                    //更新料桶材料库存
                    Redis_BucketStock();
                    Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
            finally
            {
                ;
            }
        }
        /// <summary>
        /// 界面计划单显示更新
        /// </summary>
        private void WorkOrderThread()
        {
            try
            {
                string WOn = redisDb14.GetHashValue("RefreshWorkOrderList", "RefreshWorkOrderList");
                // The refresh token starts as "0", so any other stored value loads the schedule on
                // the first pass.
                if (WOn != WOnum)
                {
                    WOnum = WOn;
                    UpdateWorkOrder();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 更新计划单
        /// </summary>
        public void UpdateWorkOrder()
        {
            try
            {
                // Called on a schedule token change, after every order state update and after an
                // order's last batch is saved, so it can run on worker threads as well as on the
                // order thread.
                DataTable dt = dboWorkOrder.GetWorkOrderList(2, 6);
                // The schedule always has 6 rows. Rows beyond the returned data are blanked.
                for (int i = 0; i < ScheduleModels.Length; i++)
                {
                    // Each row is blanked first and then filled, so a shorter result leaves the
                    // tail rows with OrderState "0" and empty text.
                    ScheduleModels[i].OrderState = "0";
                    ScheduleModels[i].FormulaNo = "";
                    ScheduleModels[i].WorkOrderNo = "";
                    ScheduleModels[i].Batch = "";
                    if (dt.Rows.Count > i)
                    {
                        ScheduleModels[i].OrderState = dt.Rows[i]["OrderState"].ToString();
                        if (ShowFormulaName)
                            ScheduleModels[i].FormulaNo = dt.Rows[i]["FormulaName"].ToString();
                        else
                            ScheduleModels[i].FormulaNo = dt.Rows[i]["FormulaCode"].ToString();
                        ScheduleModels[i].WorkOrderNo = dt.Rows[i]["WorkOrderNo"].ToString();
                        ScheduleModels[i].Batch = dt.Rows[i]["BatchNum"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
            }
        }
        /// <summary>
        /// The three change tokens start at "0". Each holds the last value seen in redisDb14, so a
        /// stored "0" at startup causes no first load.
        /// </summary>
        string WOnum = "0";
        string MABnum = "0";
        string BSnum = "0";
        /// <summary>
        /// 更新料桶材料参数，用redis标识更新料桶材料信息
        /// </summary>
        public void Redis_MaterialAndBucket()
        {
            try
            {
                string MAB = redisDb14.GetHashValue("MaterialAndBucket", "MaterialAndBucket");
                if (MAB != MABnum)
                {
                    MABnum = MAB;
                    // A token change reloads the whole material table and reassigns every tank's
                    // material text.
                    DataSet info = MaterialAndBucket.GetMaterialBuckets();
                    for (int i = 0; i < TankShowAttributes.Length; i++)
                    {
                        Model.TankShowAttributeModel tsa = TankShowAttributes[i];
                        var tankNo = string.Format("NO.{0:00}", tsa.TankNo);
                        // A tank with no matching BucketNo row gets a null material number.
                        if (ShowPartName)
                            tsa.MaterialNo = info.Tables[0].AsEnumerable().Where(w => w.Field<string>("BucketNo") == tankNo).Select(s => s.Field<string>("PartName")).FirstOrDefault();
                        else
                            tsa.MaterialNo = info.Tables[0].AsEnumerable().Where(w => w.Field<string>("BucketNo") == tankNo).Select(s => s.Field<string>("PartNo")).FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 根据redis更新料桶材料库存
        /// </summary>
        public void Redis_BucketStock()
        {
            try
            {
                string BS = redisDb14.GetHashValue("MaterialAndBucket", "BucketStock");
                if (BS != BSnum)
                {
                    BSnum = BS;
                    UpdateBucketsQty();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 更新料桶库存及低料位报警
        /// </summary>
        private void UpdateBucketsQty()
        {
            try
            {
                // Called after every real-time or manual record, after a barcode fill and when the
                // stock token changes. Each call recomputes every tank's stock and the shared
                // low-level light from the database.
                bool LowLevelAlarm = false;
                bool FoolProofing = systemConfig.ContainsKey("FoolProofing") && systemConfig["FoolProofing"] == "Y";
                decimal LowGaugeValue = 0;
                if (systemConfig.ContainsKey("BucketLowGaugeValue"))
                {
                    if (!string.IsNullOrWhiteSpace(systemConfig["BucketLowGaugeValue"]))
                    {
                        // The gauge must be a plain non-negative number: "20" and "12.5" are
                        // accepted, while "-5" and ".5" leave it at 0.
                        if (Regex.IsMatch(systemConfig["BucketLowGaugeValue"], @"^\d+(\.\d+)?$"))
                        {
                            LowGaugeValue = decimal.Parse(systemConfig["BucketLowGaugeValue"]);
                        }
                    }
                }
                DataSet ds = MaterialAndBucket.GetBucketsQty();
                for (int i = 0; i < TankShowAttributes.Count(); i++)
                {
                    Model.TankShowAttributeModel tsa = TankShowAttributes[i];
                    var tankNo = string.Format("NO.{0:00}", tsa.TankNo);
                    // A tank with no stock row reads as 0. With fool-proofing on and a positive
                    // low gauge, that counts as low level.
                    decimal qty = ds.Tables[0].AsEnumerable().Where(w => w.Field<string>("BucketNo") == tankNo).Select(s => s.Field<decimal>("Qty")).FirstOrDefault();
                    // Example: gauge 20 and Qty 15 mark the tank low and turn the shared light on,
                    // while Qty 20 is not low. With fool-proofing off no tank is low, and the
                    // light goes off.
                    if (FoolProofing && LowGaugeValue > qty)
                    {
                        tsa.LowLevel = true;
                        LowLevelAlarm = true;
                    }
                    else
                    {
                        tsa.LowLevel = false;
                    }
                    if (tsa.Stock != qty) tsa.Stock = qty;
                }
                // One aggregated low-level light is set for all tanks, on if any tank is low.
                AlarmMsg.LightAlarmsChange(new Device() { Value = LowLevelAlarm ? "1" : "0", ClientHandle = 1, Type = "BucketsQty" });
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        #endregion
        #region 界面校准和校秤实现（校准、校秤、料桶切换/称架切换/降图标）
        /// <summary>
        /// 校准和校秤切换页面及校准料桶切换料斗
        /// </summary>
        /// <param name="checkConveyorEnum"></param>
        public void CalibratingConveyor(Model.CommonEnum.CheckConveyorEnum checkConveyorEnum)
        {
            try
            {
                // Shared entry for every chain or barrel move in calibration. The outputs are
                // dropped first, a worker waits for the safe state, and the chosen handshake then
                // runs, unless automatic mode was switched on in the meantime.
                arrLog = new ArrayList();
                arrLog.Add("校准和较秤 链条或进桶判断机台状态，秤台位置,排错感应");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Station");

                WriteOutputState.UpDown = false;
                WriteOutputState.DebugLockingValve = false;
                WriteOutputState.ConveyerValve = false;
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                    {
                        // Chain or barrel moves wait until the scales are down, the reject and
                        // outlet sensors are clear, the reject pass is confirmed, and all valves
                        // and the lift are off.
                        while (!(InputState.DeclineConfirm && !InputState.DebugHeapSensor && !InputState.DebugLockingSensor && 
                            !InputState.OutputBarrelHeapSensor && InputState.DebugPassConfirm && !OutputState.ConveyerValve && !OutputState.DebugLockingValve) || OutputState.UpDown)
                        {
                            if (backgroundWorker.CancellationPending)
                            {
                                args.Cancel = true;
                                return;
                            }
                            if (SystemState.AM) return;
                            Thread.Sleep(20);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        if (SystemState.AM) return;
                        switch (checkConveyorEnum)
                        {
                            case Model.CommonEnum.CheckConveyorEnum.Conveyor:
                                ConveyorHandShake.DeviceAction(0);
                                break;
                            case Model.CommonEnum.CheckConveyorEnum.FirstIntoBarrel:
                                FirstIntoBarrelHandShake.DeviceAction(0);
                                break;
                            case Model.CommonEnum.CheckConveyorEnum.IntoBarrel:
                                IntoBarrelHandShake.DeviceAction(0);
                                break;
                        }
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 校秤
        /// </summary>
        public void CalibrationRun()
        {
            try
            {
                // Starts a check walk: CalibratingScale false, station 1, fresh results and the
                // first barrel load. The walk then goes station by station through the handshake
                // handlers until CalibratingJudge saves the results.
                SystemState.CalibratingStartTime = DateTime.Now;
                calibrationModels.Clear();
                SystemState.CalibratingScale = false;
                SystemState.CalibratingScaleNO = 1;
                CalibratingConveyor(Model.CommonEnum.CheckConveyorEnum.FirstIntoBarrel);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 校准
        /// </summary>
        public void CalibratingRun()
        {
            try
            {
                // Same start as CalibrationRun, but with CalibratingScale true. Stations with
                // Calibrating set go through zero and span writes before their weight is recorded.
                SystemState.CalibratingStartTime = DateTime.Now;
                calibratingModels.Clear();
                SystemState.CalibratingScale = true;
                SystemState.CalibratingScaleNO = 1;
                CalibratingConveyor(Model.CommonEnum.CheckConveyorEnum.FirstIntoBarrel);
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }

        /// <summary>
        /// 校秤过程中进桶，先执行归零
        /// </summary>
        private void CalibrationGetWeight()
        {
            // The zero write starts the usual 2.5 s hold and cancel write. Its completion reaches
            // ConveyerStop, which, with a walk active, raises the scales to weigh.
            try
            {
                //执行归零
                GroupZero.AsyncWrite(GroupZero.Devices.Where(c => c.ClientHandle <= (Number - EmptyScaleNum)).ToList());//归零开始
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 校准和校秤称重获取数据
        /// </summary>
        public void CalibratingWeigh()
        {
            try
            {
                //校准
                if (SystemState.CalibratingScale)
                {
                    // This guards the index: a station number above the array length records
                    // nothing.
                    if (!(StationParameters.Count() < SystemState.CalibratingScaleNO))
                    {
                        // The reading is the station's ActualWeight at the moment of the call,
                        // after the 2.5 s settle in GroupUp2. It is stored with the set value and
                        // tolerance from SystemState.
                        calibratingModels.Add(new Model.CalibratingModel()
                        {
                            ScaleNO = SystemState.CalibratingScaleNO,
                            ActualValue = StationParameters[SystemState.CalibratingScaleNO - 1].ActualWeight,
                            SetValue = SystemState.CalibratingValue,
                            Tolerance = SystemState.Tolerance,
                            StartTime = SystemState.CalibratingStartTime,
                            EndTime = DateTime.Now
                        });
                    }
                    // Both modes lower the scales with Conveyor true, so the next step is the
                    // station change in CalibratingJudge.
                    GroupDown2(true);
                }
                else
                {
                    if (!(StationParameters.Count() < SystemState.CalibratingScaleNO))
                    {
                        calibrationModels.Add(new Model.CalibratingModel()
                        {
                            ScaleNO = SystemState.CalibratingScaleNO,
                            ActualValue = StationParameters[SystemState.CalibratingScaleNO - 1].ActualWeight,
                            SetValue = SystemState.CalibratingValue,
                            Tolerance = SystemState.Tolerance,
                            StartTime = SystemState.CalibratingStartTime,
                            EndTime = DateTime.Now
                        });
                    }
                    GroupDown2(true);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 校准和校秤切换称架判断
        /// </summary>
        public void CalibratingJudge()
        {
            try
            {
                // Calibration steps through stations 1 … Number. After the last station it resets
                // to 0, moves the chain once more and saves the results.
                if (SystemState.CalibratingScaleNO > 0 && SystemState.CalibratingScaleNO < Number)
                {
                    // Example with Number 8: at station 3 the walk moves to 4 and moves the chain.
                    // At 8 it sets 0 and moves the chain once more, and that move's manual handler
                    // only logs; then the results are saved. At 0 nothing happens.
                    SystemState.CalibratingScaleNO++;
                    CalibratingConveyor(Model.CommonEnum.CheckConveyorEnum.Conveyor);
                }
                else if (SystemState.CalibratingScaleNO == Number)//达到最大数量归零
                {
                    SystemState.CalibratingScaleNO = 0;
                    CalibratingConveyor(Model.CommonEnum.CheckConveyorEnum.Conveyor);
                    if (SystemState.CalibratingScale)
                    {
                        // In calibration mode, ScaleNo(0) also takes the calibration side off the
                        // last station.
                        CalibratingScale.ScaleNo(0);
                    }
                    // SaveCalibration runs on a worker and reads the result collection that
                    // matches the mode.
                    SaveCalibration();
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 链条切换执行切换称架、进桶交握判断
        /// </summary>
        private void ConveyorHandShakeComplete()
        {
            try
            {
                // Called after each chain move of a walk, with CalibratingScaleNO already set to
                // the new station. An eligible station starts calibration or a check weigh. Any
                // other station, empty scales included, is skipped at once through
                // CalibratingJudge.
                if (SystemState.CalibratingScale)//进行校准
                {
                    Business.Model.StationParameter spSteady = StationParameters.Where(n => n.Number == SystemState.CalibratingScaleNO).FirstOrDefault();//获取系统切换到校秤，当前称位
                    if (spSteady != null && !spSteady.EmptyScale && spSteady.Calibrating)//如果不是空称位，执行校准程序
                    {
                        //执行归零
                        CalibratingScale.ScaleNo(SystemState.CalibratingScaleNO);
                    }
                    else//切换查看
                    {
                        CalibratingScale.ScaleNo(0);
                        CalibratingJudge();
                    }
                }
                else//正常校秤
                {
                    Business.Model.StationParameter spSteady = StationParameters.Where(n => n.Number == SystemState.CalibratingScaleNO).FirstOrDefault();//获取系统切换到校秤，当前称位
                    if (spSteady != null && !spSteady.EmptyScale)
                    {
                        CalibrationGetWeight();
                    }
                    else
                    {
                        CalibratingJudge();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 校准和校秤跨度写入
        /// </summary>
        /// <param name="Number"></param>
        public void CalibratingScaleSpan(int Number)
        {
            // The span value is sent ×10, so 20 becomes 200.
            CalibratingScale.Span(Number, SystemState.CalibratingValue * 10f);
        }
        /// <summary>
        /// 校准中归零
        /// </summary>
        /// <param name="Number"></param>
        private void CalibratingScale_ZeroComplete(int Number)
        {
            // Zero done: raise the scales, and with GetWeight false write the span once they have
            // settled.
            GroupUp2(false);
        }
        /// <summary>
        /// 校准和校秤跨度完成程序
        /// </summary>
        /// <param name="Number"></param>
        private void CalibratingScale_SpanComplete(int Number)
        {
            // Span done: lower the scales. With Conveyor false, the next step zeroes again and
            // then weighs.
            GroupDown2(false);
        }
        /// <summary>
        /// 校准和校秤置零值写入
        /// </summary>
        /// <param name="Number"></param>
        private void CalibratingScale_ScaleNoComplete(int Number)
        {
            // The station is now selected on the calibration side, so its zero is written next.
            CalibratingScale.Zero(Number);
        }
        /// <summary>
        /// 校准和校秤保存结果
        /// </summary>
        private void SaveCalibration()
        {
            try
            {
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                    {
                        try
                        {
                            // The mode flag is read when the worker runs, and it picks
                            // calibratingModels or calibrationModels. Each result becomes one row
                            // with fixed BU_Code and MachineID values.
                            if (SystemState.CalibratingScale)
                            {
                                List<AutoCalibrateScaleModel> models = new List<AutoCalibrateScaleModel>();
                                foreach (var item in calibratingModels)
                                {
                                    models.Add(new AutoCalibrateScaleModel()
                                    {
                                        BU_Code = "A1",
                                        MachineID = 1,
                                        ScaleNo = item.ScaleNO,
                                        SetValue = item.SetValue,
                                        CalibrateRealValue = item.ActualValue,
                                        Tolerance = item.Tolerance,
                                        CalibrateStartTime = item.StartTime,
                                        CalibrateEndTime = item.EndTime,
                                        CalibrateType = 0,
                                        IsCalibrate = true
                                    });
                                }
                                dboWeighingRecord.AddAutoCheckScaleRecord(models);
                            }
                            else
                            {
                                List<ScaleCheckModel> datamodel = new List<ScaleCheckModel>();
                                foreach (var item in calibrationModels)
                                {
                                    datamodel.Add(new ScaleCheckModel()
                                    {
                                        BU_Code = "A1",
                                        MachineID = 1,
                                        ScaleNo = item.ScaleNO.ToString(),
                                        StandardValue = item.SetValue.ToString(),
                                        RealValue = item.ActualValue.ToString(),
                                        Tolerance = item.Tolerance.ToString(),
                                        StartTime = item.StartTime,
                                        EndTime = item.EndTime
                                    });
                                }
                                dboWeighingRecord.AddScaleCheckDataToDB(datamodel, true);
                            }
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        #endregion
        #region 扫描条码报警-Redis
        /// <summary>
        /// 条码扫描完成更改料桶量
        /// </summary>
        private void BarcodeScanning_AddBarcodeComplete()
        {
            try
            {
                // A local list is used here in place of the thread-static field.
                ArrayList arrLog = new ArrayList();
                arrLog.Add("原料入桶完成,更新界面显示料桶存量");
                Common.Log.GetIns().WriteReadmeLog(arrLog, Common.Log.LogType.TXT, "Barcode");
                UpdateBucketsQty();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        #endregion
        #region 工单执行完成打印条码标签
        /// <summary>
        /// 工单执行完成打印条码标签
        /// </summary>
        /// <param name="model"></param>
        private void WorkOrderCompletionPrinter(WorkOrderCompletionBarcodeModel model)
        {
            try
            {
                // A label needs both the PrintBarcode setting and an isPrint value of "Y" in the
                // PrintBarCode hash.
                if (PrintBarcode && IsPrint())
                {
                    List<WorkOrderCompletionBarcodeModel> models = new List<WorkOrderCompletionBarcodeModel>();
                    models.Add(model);
                    // The num field is a counter from 1 to 255: a missing value gives "1", "7"
                    // gives "8", and "255" wraps to "1". The content is written before num, so a
                    // reader triggered by the counter finds the new label. A non-numeric num
                    // throws, and nothing is written.
                    string num = redisDb14.GetHashValue("PrintBarCode", "num");//num默认为1
                    if (string.IsNullOrEmpty(num))
                        num = "1";
                    else
                        num = System.Convert.ToInt32(num) + 1 > 255 ? "1" : (System.Convert.ToInt32(num) + 1).ToString();
                    //写入
                    redisDb14.UpdateHashValue("PrintBarCode", "content", JsonConvert.SerializeObject(models));
                    //更新点位的交握，当Num不等于请求0时，发送指令。
                    redisDb14.UpdateHashValue("PrintBarCode", "num", num);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// 获取条码打印开关状态
        /// </summary>
        /// <returns></returns>
        private bool IsPrint()
        {
            try
            {
                if (redisDb14 == null)
                    return false;
                // Any value other than "Y", including a missing one, disables printing.
                string isPrint = redisDb14.GetHashValue("PrintBarCode", "isPrint");
                if (string.IsNullOrEmpty(isPrint))
                    return false;
                return isPrint == "Y";
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
                return false;
            }
        }
        #endregion
        #region 报警信息队列
        /// <summary>
        /// 添加报警
        /// </summary>
        /// <param name="AlarmItem"></param>
        protected void AddAlarm(Device AlarmItem)
        {
            try
            {
                using (BackgroundWorker backgroundWorker = new BackgroundWorker())
                {
                    backgroundWorker.DoWork += (object send, DoWorkEventArgs args) =>
                    {
                        try
                        {
                            //E1报警分类
                            Business.Model.CommonEnum.AlarmEnum ae = Model.CommonEnum.AlarmEnum.None;
                            // The alarm is logged with its LanguageCode as the message. It carries
                            // no order unless a station is found below, and the ClientHandle range
                            // decides the group, the alarm type and the station mapping.
                            SysAlarmModel sam = new SysAlarmModel();
                            sam.AlarmMsg = AlarmItem.LanguageCode;
                            sam.WorkOrderNo = "";
                            sam.Batch = 0;
                            // Ranges below 100, 100–199, 400–499 and 700–799 map per tank. Ranges
                            // 200–299, 300–399 and 800–899 map per station. Ranges 500–699 and 900
                            // up name no station and change no station flag.
                            if (AlarmItem.ClientHandle < 100)
                            {
                                sam.AlarmGroup = "E1";
                                ae = Model.CommonEnum.AlarmEnum.TimeOut;
                                // Timeout alarms (handles 1–99) are numbered per tank, so the
                                // station is the tank's handle divided by Each, rounded up. With
                                // Each = 4, handle 7 gives ceil(1.75) = 2, which is
                                // StationParameters[1].
                                int no = (int)Math.Ceiling((double)AlarmItem.ClientHandle / Each);
                                // A handle beyond the configured station count leaves WorkOrderNo
                                // empty and Batch at 0, and changes no station alarm flag. A
                                // handle that lands on no = 0 would index -1 and end in the catch
                                // below.
                                if (StationParameters.Count() >= no && StationParameters[no - 1] != null)
                                {
                                    // The station's current order and batch are copied into the
                                    // log row, so the alarm is tied to whatever that station
                                    // carried when the change was read.
                                    sam.WorkOrderNo = StationParameters[no - 1].WorkOrderNo;
                                    sam.Batch = StationParameters[no - 1].CurrentBatch;
                                    if (AlarmItem.Value == "1")
                                    {
                                        StationParameters[no - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[no - 1].StationAlarm = false;
                                    }
                                }
                            }
                            else if (AlarmItem.ClientHandle < 200)
                            {
                                sam.AlarmGroup = "E1";
                                ae = Model.CommonEnum.AlarmEnum.MeasuringSurplus;
                                // Handles 100–199 are also per tank. The 100 offset is removed
                                // before the same rounding up, so with Each = 4, handle 105 maps
                                // to station 2.
                                int no = (int)Math.Ceiling((double)(AlarmItem.ClientHandle - 100) / Each);
                                if (StationParameters.Count() >= no && StationParameters[no - 1] != null)
                                {
                                    sam.WorkOrderNo = StationParameters[no - 1].WorkOrderNo;
                                    sam.Batch = StationParameters[no - 1].CurrentBatch;
                                    if (AlarmItem.Value == "1")
                                    {
                                        StationParameters[no - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[no - 1].StationAlarm = false;
                                    }
                                }
                            }
                            else if (AlarmItem.ClientHandle < 300)
                            {
                                sam.AlarmGroup = "E1";
                                ae = Model.CommonEnum.AlarmEnum.ScaleWeightChecking;//计量电子秤超重
                                // Handles 200–299 are per station, not per tank. The offset alone
                                // is the station number, so handle 203 is station 3.
                                int no = AlarmItem.ClientHandle - 200;
                                if (StationParameters.Count() >= no && StationParameters[no - 1] != null)
                                {
                                    sam.WorkOrderNo = StationParameters[no - 1].WorkOrderNo;
                                    sam.Batch = StationParameters[no - 1].CurrentBatch;
                                    if (AlarmItem.Value == "1")
                                    {
                                        StationParameters[no - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[no - 1].StationAlarm = false;
                                    }
                                }
                            }
                            else if (AlarmItem.ClientHandle < 400)
                            {
                                sam.AlarmGroup = "E2";
                                ae = Model.CommonEnum.AlarmEnum.MotorOverload;//电机过载
                                // Handles 300–399 are per station, like the 200 range. Handle 301
                                // is station 1.
                                int no = AlarmItem.ClientHandle - 300;
                                if (StationParameters.Count() >= no && StationParameters[no - 1] != null)
                                {
                                    sam.WorkOrderNo = StationParameters[no - 1].WorkOrderNo;
                                    sam.Batch = StationParameters[no - 1].CurrentBatch;
                                    if (AlarmItem.Value == "1")
                                    {
                                        StationParameters[no - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[no - 1].StationAlarm = false;
                                    }
                                }
                            }
                            else if (AlarmItem.ClientHandle < 500)
                            {
                                sam.AlarmGroup = "E2";
                                ae = Model.CommonEnum.AlarmEnum.Abnormal;//称量异常
                                // Handles 400–499 are per tank again, so the 400 offset is removed
                                // and the result is divided by Each, rounded up.
                                int no = (int)Math.Ceiling((double)(AlarmItem.ClientHandle - 400) / Each);
                                if (StationParameters.Count() >= no && StationParameters[no - 1] != null)
                                {
                                    sam.WorkOrderNo = StationParameters[no - 1].WorkOrderNo;
                                    sam.Batch = StationParameters[no - 1].CurrentBatch;
                                    if (AlarmItem.Value == "1")
                                    {
                                        StationParameters[no - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[no - 1].StationAlarm = false;
                                    }
                                }
                            }
                            else if (AlarmItem.ClientHandle < 600) //稳定时间 未使用报警
                            {
                                sam.AlarmGroup = "E2";
                                ae = Model.CommonEnum.AlarmEnum.StableTimeOut;
                            }
                            else if (AlarmItem.ClientHandle < 700)//低料位 已经计算到料桶禁用 未使用报警
                            {
                                sam.AlarmGroup = "E2";
                                ae = Model.CommonEnum.AlarmEnum.Low_Level;
                            }
                            else if (AlarmItem.ClientHandle < 800)
                            {
                                sam.AlarmGroup = "E1";
                                ae = Model.CommonEnum.AlarmEnum.SmallAbnormal;//称量异常
                                // Handles 700–799 are per tank. With Each = 4, handle 709 gives
                                // ceil(9 / 4) = 3.
                                int no = (int)Math.Ceiling((double)(AlarmItem.ClientHandle - 700) / Each);
                                if (StationParameters.Count() >= no && StationParameters[no - 1] != null)
                                {
                                    sam.WorkOrderNo = StationParameters[no - 1].WorkOrderNo;
                                    sam.Batch = StationParameters[no - 1].CurrentBatch;
                                    if (AlarmItem.Value == "1")
                                    {
                                        StationParameters[no - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[no - 1].StationAlarm = false;
                                    }
                                }
                            }
                            else if (AlarmItem.ClientHandle < 900)
                            {
                                //频率超限/频率通讯异常/
                                sam.AlarmGroup = "E2";
                                ae = Model.CommonEnum.AlarmEnum.FrequencyAbnormalCommunication;//频率通讯异常
                                // Handles 800–899 are per station. Handle 802 is station 2.
                                int no = AlarmItem.ClientHandle - 800;
                                if (StationParameters.Count() >= no && StationParameters[no - 1] != null)
                                {
                                    sam.WorkOrderNo = StationParameters[no - 1].WorkOrderNo;
                                    sam.Batch = StationParameters[no - 1].CurrentBatch;
                                    if (AlarmItem.Value == "1")
                                    {
                                        StationParameters[no - 1].StationAlarm = true;
                                    }
                                    else
                                    {
                                        StationParameters[no - 1].StationAlarm = false;
                                    }
                                }
                            }
                            else
                            {
                                sam.AlarmGroup = "E2";
                                ae = Model.CommonEnum.AlarmEnum.OtherAlarm;
                            }
                            // Both raising and clearing update StationAlarm above, but only a
                            // raise ("1") writes a log row.
                            if (AlarmItem.Value == "1")
                            {
                                // GetHashCode on an enum returns its underlying integer, so the
                                // stored code is the enum's numeric value.
                                sam.AlarmCode = ae.GetHashCode().ToString();
                                dboSysAlarmLog.AddAlarmLog(sam);//添加报警记录
                            }
                        }
                        catch (Exception ex)
                        {
                            Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.DAL);
                        }
                    };
                    backgroundWorker.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                    {
                        backgroundWorker.Dispose();
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        #endregion
    }
}
