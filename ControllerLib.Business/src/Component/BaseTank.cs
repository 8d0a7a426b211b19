/*
 * Drives one weighing hopper's feeding and learns how fast its weight rises at each drive
 * frequency. Start copies the stored frequency–slope table (TempFrequencySlopes[0]) into a working
 * table ([1]). A 100 ms timer then samples weight against time and fits slopes per speed segment;
 * in automatic mode it also picks the next speed and frequency until the set weight is near. After
 * a settling delay the report timer either resumes topping up or closes the dose: it saves the
 * samples, may save and promote the working table, and raises an upload event. Manual and empty
 * runs step down a fixed frequency ladder instead.
 */
using Common;
using ControllerLib.Business.Convert;
using ControllerLib.Business.Model;
using dbHelper;
using RedisService;
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace ControllerLib.Business.Component
{
    // 摘要:
    //      料斗
    public class BaseTank : INotifyPropertyChanged, IDisposable
    {
        // 摘要: 
        //      快投
        private const int SpeedFrequency = 1;
        // 摘要: 
        //      快点投
        private const int SpeedFrequencyInch = 2;
        // 摘要: 
        //      慢投
        private const int SpeedSmall = 3;
        // 摘要: 
        //      慢点投
        private const int SpeedInch = 4;
        // 摘要: 
        //      组地址
        private string Group = "";
        // 摘要: 
        //      最后一次频率
        private int LastFrequency = 0;
        // 摘要:
        //      最后一次速度
        private int LastSpeed = 0;
        // 摘要: 
        //      定值点动称取斜率（实时）
        private int Speed3SlopeRealValue = 0;
        // 摘要:  
        //      连接池
        private DB dbo;
        // 摘要:     
        //      系统配置
        private Dictionary<string, string> systemConfig;
        // 摘要:
        //      推力
        private double _ActualValue = 0;
        // 摘要:
        //      斜率
        private double _Flow = 0;
        // 摘要:
        //      经过时间
        private double _ElapsedMilliseconds = 0;
        // 摘要:
        //      总经过时间
        private double _TotalElapsedMilliseconds = 0;
        // 摘要:
        //      运行方式
        private int _Speed = 0;
        //摘要：
        //      速度频率GUID
        private string _FrequencySpeedGUID = Guid.NewGuid().ToString();
        //摘要：
        //      是否运行
        private bool _Running = false;
        //摘要：
        //      REDIS
        private RedisDatabaseEx redisDbEx;

        //摘要:
        //      料斗
        //参数:
        //   Parameter:
        //       关联氛围参数
        //   TankControls:
        //       料斗地址
        //   redisDbEx:
        //       REDIS客户端
        //   GroupAddress:
        //       组地址
        //   SystemState:
        //       系统参数
        //   systemConfig:
        //       系统配置
        public BaseTank(StationParameter Parameter, int TankNo, TankControl[] TankControls, RedisDatabaseEx redisDbEx, RedisService.DeviceItem.Group GroupAddress, SystemState SystemState, Dictionary<string, string> systemConfig)
        {
            this.Parameter = Parameter;
            this.SystemState = SystemState;
            // Subscribing FrequencySpeedChange to Parameter.FrequencyChange means a frequency
            // change reported by the station starts a new sample segment, the same as a Speed
            // change: a fresh FrequencySpeedGUID and a restarted IntervalWatch.
            this.Parameter.FrequencyChange += FrequencySpeedChange;
            this.TankNo = TankNo;
            this.systemConfig = systemConfig;
            // Both config keys are needed. connstring is a format string whose {0} receives DBIP
            // and whose {1} receives 15. Without either key the DB default constructor is used.
            // dbo serves every query and save below, including those run on background workers.
            if (systemConfig.ContainsKey("connstring") && systemConfig.ContainsKey("DBIP"))
            {
                dbo = new DB(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
            }
            else
            {
                dbo = new DB();
            }
            ListTankTimeValues = new List<WeightTimeValues>();
            IntervalWatch = new System.Diagnostics.Stopwatch();
            TotalIntervalWatch = new System.Diagnostics.Stopwatch();
            ReaTimeInchValues = new List<InchValues>();
            // Picks the first TankControl whose TankNo matches. With no match both control
            // addresses stay null. Only the TotalElapsedMilliseconds and Running setters test for
            // that; the other members use the addresses directly.
            TankControl TCA = TankControls.Where(tankno => tankno.TankNo == TankNo).FirstOrDefault();
            if (TCA != null)
            {
                ReadControlAddress = TCA.ReadControlAddress;
                WriteControlAddress = TCA.WriteControlAddress;
            }
            ReadTankFrequency = new TankFrequency();
            WriteTankFrequency = new TankFrequency();
            this.redisDbEx = redisDbEx;
            this.GroupAddress = GroupAddress;

            // Index 0 holds the stored frequency–slope table and is created in GetBucketFrequency;
            // index 1 is the working table for the current dose. Index 1 has to exist before
            // GetBucketFrequency runs, because that method clears it and refills it from index 0.
            TempFrequencySlopes = new AsyncObservableCollection<FrequencySlope>[2];
            TempFrequencySlopes[1] = new AsyncObservableCollection<FrequencySlope>();

            // Repeating 100 ms tick that samples the weight and, in automatic mode, makes the
            // speed decisions. It is created disabled and is started by Start, EmptyRunStart,
            // ManualRun, ReportTimer_Elapsed or the vibration timer. Stop and BStop halt it.
            RecordFlowTimer = new Timer();
            RecordFlowTimer.Enabled = false;
            RecordFlowTimer.Interval = 100;
            RecordFlowTimer.AutoReset = true;
            RecordFlowTimer.Elapsed += RecordFlowTimer_Elapsed;

            // One-shot settling delay between stopping the feed and judging the weight. Stop
            // replaces this 2000 ms with MeteringStabilityTime seconds before it starts the timer.
            ReportTimer = new Timer();
            ReportTimer.Enabled = false;
            ReportTimer.Interval = 2000;
            ReportTimer.AutoReset = false;
            ReportTimer.Elapsed += ReportTimer_Elapsed;

            // One-shot timer for the vibration that comes before feeding when Start finds no
            // usable frequency. Start replaces the interval with VibrateON × 100 ms.
            StartVibrationTimer = new Timer();
            StartVibrationTimer.Enabled = false;
            StartVibrationTimer.Interval = 2000;
            StartVibrationTimer.AutoReset = false;
            StartVibrationTimer.Elapsed += StartVibrationTimer_Elapsed;

            // Runs only after ReadTankFrequency, WriteTankFrequency and TempFrequencySlopes[1]
            // exist, because it fills all three.
            GetBucketFrequency();

            // Each command calls the object overload of the same name, which wraps this tank's own
            // start, stop or manual routine.
            ClickCommandStart = new RelayCommand(Start);
            ClickCommandStop = new RelayCommand(Stop);
            ClickCommandManual = new RelayCommand(Manual);
        }

        #region
        // 摘要:
        //      值修改事件
        /// <summary>
        /// 当属性值变化时触发
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性改变通知
        /// </summary>
        /// <param name="propertyName">改变属性的名称</param>
        private void OnPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged for binding; with no subscriber nothing happens.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region 功能块

        //摘要：
        //      拉压比例器事件
        //参数:
        //   Frequency:
        //       频率
        public delegate void ChangeFrequencyEventArgs(int Frequency);
        // 摘要:
        //      称重事件
        //参数:
        // tank:
        //      料斗对象
        // ActualValue:
        //      推力
        // IsError:
        //      溢出
        public delegate void UpLoadWeightEventArgs(int TankNo, double ActualValue, bool IsError);

        // 摘要:
        //      拉压比例器事件
        public event ChangeFrequencyEventArgs ChangeFrequency;
        // 摘要:
        //      称重事件
        public event UpLoadWeightEventArgs UpLoadWeight;
        // 摘要:
        //      称重事件（手动）
        public event UpLoadWeightEventArgs ManualUpLoadWeight;

        // 摘要:
        //      标记频率数据
        private void RecordFlowTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Each tick first checks SystemState. Outside pause and emergency stop, a normal run
            // records a sample for the current speed (fast and slow feed also update slopes). It
            // then lets StopSpeedFrequency pick the next step in automatic mode, or steps the
            // ladder in manual mode. An empty run skips sampling and only steps the ladder. A tick
            // during pause or emergency stop instead flags the working table as anomalous.
            try
            {
                if (!SystemState.Pause && !SystemState.Scram)
                {
                    if (!SystemState.EmptyRun)
                    {
                        // With at least one sample, the sample and any slope work depend on the
                        // current speed. A Speed of 0 or any other code matches no case and
                        // records nothing.
                        if (ListTankTimeValues.Count > 0)
                        {
                            switch (Speed)
                            {
                                case SpeedFrequency:
                                    Speed1();
                                    break;
                                // Fast inch samples are only recorded, with the current station
                                // frequency. No slope is fitted, so Flow and the working table
                                // keep their values while fast inch runs.
                                case SpeedFrequencyInch:
                                    WeightTimeValues FrequencyInchWTV = new WeightTimeValues();
                                    FrequencyInchWTV.Group = Group;
                                    FrequencyInchWTV.WorkOrderNo = Parameter.WorkOrderNo;
                                    FrequencyInchWTV.Batch = Parameter.CurrentBatch;
                                    FrequencyInchWTV.TankNo = TankNo;
                                    FrequencyInchWTV.SpeedGUID = FrequencySpeedGUID;
                                    FrequencyInchWTV.Frequency = Parameter.Frequency;
                                    FrequencyInchWTV.RealTimeValue = Parameter.ActualWeight;
                                    FrequencyInchWTV.IntervalSecond = IntervalWatch.ElapsedMilliseconds / 1000d;
                                    FrequencyInchWTV.BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / 1000d;
                                    FrequencyInchWTV.Speed = Speed;
                                    FrequencyInchWTV.SetValue = Parameter.SetValue;
                                    FrequencyInchWTV.ControlComment = $"获取{Parameter.Frequency}|写入{Parameter.WriteStationAttribute.Frequency}";
                                    FrequencyInchWTV.IsRun = false;
                                    ListTankTimeValues.Add(FrequencyInchWTV);
                                    break;
                                case SpeedSmall:
                                    Speed3();
                                    break;
                                // Slow inch samples carry frequency 0 and, like fast inch samples,
                                // feed no slope.
                                case SpeedInch:
                                    WeightTimeValues InchWTV = new WeightTimeValues();
                                    InchWTV.Group = Group;
                                    InchWTV.WorkOrderNo = Parameter.WorkOrderNo;
                                    InchWTV.Batch = Parameter.CurrentBatch;
                                    InchWTV.TankNo = TankNo;
                                    InchWTV.SpeedGUID = FrequencySpeedGUID;
                                    InchWTV.Frequency = 0;
                                    InchWTV.RealTimeValue = Parameter.ActualWeight;
                                    InchWTV.IntervalSecond = IntervalWatch.ElapsedMilliseconds / 1000d;
                                    InchWTV.BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / 1000d;
                                    InchWTV.Speed = Speed;
                                    InchWTV.SetValue = Parameter.SetValue;
                                    InchWTV.ControlComment = $"获取{Parameter.Frequency}|写入{Parameter.WriteStationAttribute.Frequency}";
                                    InchWTV.IsRun = false;
                                    ListTankTimeValues.Add(InchWTV);
                                    break;
                            }
                        }
                        else
                        {
                            // An empty list gets its first sample only once the weight is above 0.
                            // That sample has IntervalSecond 0 and Slope 0 and resets Flow; from
                            // the next tick on the switch above handles sampling.
                            if (Parameter.ActualWeight > 0)
                            {
                                WeightTimeValues oWTV = new WeightTimeValues();
                                oWTV.Group = Group;
                                oWTV.WorkOrderNo = Parameter.WorkOrderNo;
                                oWTV.Batch = Parameter.CurrentBatch;
                                oWTV.TankNo = TankNo;
                                oWTV.SpeedGUID = FrequencySpeedGUID;
                                // Only fast-feed samples carry the station frequency; the other
                                // speeds record 0, matching how their working-table entries are
                                // keyed.
                                oWTV.Frequency = Speed == SpeedFrequency ? Parameter.Frequency : 0;
                                oWTV.RealTimeValue = Parameter.ActualWeight;
                                oWTV.IntervalSecond = 0;
                                oWTV.BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / 1000d;
                                oWTV.Slope = 0;
                                oWTV.Speed = Speed;
                                Flow = 0;
                                oWTV.SetValue = Parameter.SetValue;
                                oWTV.ControlComment = $"获取{Parameter.Frequency}|写入{Parameter.WriteStationAttribute.Frequency}";
                                oWTV.IsRun = false;
                                ListTankTimeValues.Add(oWTV);
                            }
                        }
                        LastSpeed = Speed;
                        // In automatic mode StopSpeedFrequency runs on every tick and may switch
                        // speed or stop the dose. Speed3Zero is cleared whenever the speed
                        // afterwards is not slow feed; StopSpeedFrequency sets it again while slow
                        // feed runs with a measured slope.
                        if (SystemState.AM)
                        {
                            StopSpeedFrequency();
                            if (Speed != SpeedSmall)
                            {
                                WriteControlAddress.Speed3Zero = false;
                            }
                        }
                        else
                        {
                            // In manual mode the ladder steps by time instead. false marks this as
                            // a normal run, so the top frequency may be held for two durations.
                            ManualChangeFrequency(false);
                        }
                    }
                    else
                    {
                        // Empty run: no samples are recorded; ManualChangeFrequency(true) only
                        // steps the frequency down by time.
                        ManualChangeFrequency(true);
                    }
                    // Both values are in seconds despite their names. Setting
                    // TotalElapsedMilliseconds also raises or clears
                    // WriteControlAddress.AlarmTimeOut against MeasuringTimeOut while Running.
                    ElapsedMilliseconds = IntervalWatch.ElapsedMilliseconds / 1000d;
                    TotalElapsedMilliseconds = TotalIntervalWatch.ElapsedMilliseconds / 1000d;
                }
                else
                {
                    // During pause or emergency stop, each working entry is marked Anomaly.
                    // TempFrequencySlopes1_0 and SaveBucketFrequency skip a table with any
                    // anomaly, so slopes from a disturbed dose are neither promoted nor stored.
                    // The flags stay on these entries until the table is rebuilt with new entries.
                    if (TempFrequencySlopes != null && TempFrequencySlopes.Count() > 1)
                    {
                        foreach (FrequencySlope tempFrequencySlope in TempFrequencySlopes[1])
                        {
                            if (tempFrequencySlope != null)
                            {
                                tempFrequencySlope.Anomaly = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged; the timer keeps firing because AutoReset is set.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        // 摘要:
        //      计算
        // 参数:
        // ListFlowValues:
        //      采样数据
        private double Slope(List<WeightTimeValues> ListFlowValues)
        {
            // Least-squares slope of RealTimeValue over IntervalSecond: (n·Σxy − Σx·Σy) / (n·Σx² −
            // (Σx)²), i.e. weight gained per second. Example: points (0,10), (1,12), (2,14) give
            // n=3, Σx=3, Σy=36, Σx²=5, Σxy=40. The denominator is 15−9=6, the numerator
            // 120−108=12, so the slope is 2.
            double result = 0;
            try
            {
                double numX = ListFlowValues.Select(xy => xy.IntervalSecond).Sum();
                double numY = ListFlowValues.Select(xy => xy.RealTimeValue).Sum();
                double numXX = ListFlowValues.Select(xy => xy.IntervalSecond * xy.IntervalSecond).Sum();
                double numXY = ListFlowValues.Select(xy => xy.IntervalSecond * xy.RealTimeValue).Sum();
                double denominator = (ListFlowValues.Count * numXX) - (numX * numX);
                double numerator = (ListFlowValues.Count * numXY) - (numX * numY);
                // A zero denominator comes from an empty list or from samples that all share one
                // IntervalSecond, such as a single point; the slope is then 0.
                if (denominator == 0)
                {
                    result = 0;
                }
                else
                {
                    // Rounded to 9 decimals; any exception leaves the result at 0.
                    result = Math.Round(numerator / denominator, 9);
                }
            }
            catch { }
            return result;
        }
        // 摘要:
        //      定值点动称
        private void Speed3()
        {
            try
            {
                // Slow-feed sampling, limited to the current segment (SpeedSmall and the current
                // FrequencySpeedGUID). The first tick of a segment records a baseline. Later ticks
                // add a sample only when the weight rose and fit a 3-second slope for it. Once
                // enough settled samples exist, their average is published as Flow and into the
                // working table. Ticks without a rise count towards a stall that eventually
                // records slope 0.
                if (ListTankTimeValues.Where((aa, index) => aa.Speed == SpeedSmall && aa.SpeedGUID == FrequencySpeedGUID).Count() > 0)
                {
                    double lastValue = ListTankTimeValues.Where((aa, index) => aa.Speed == SpeedSmall && aa.SpeedGUID == FrequencySpeedGUID).LastOrDefault().RealTimeValue;
                    // Compares against the newest sample of this segment; an equal or lower weight
                    // adds nothing and goes to the stall branch.
                    if (Parameter.ActualWeight > lastValue)
                    {
                        // A rise resets the stall counter.
                        Speed3SlopeRealValue = 0;
                        WeightTimeValues WTV = new WeightTimeValues();
                        WTV.Group = Group;
                        WTV.SpeedGUID = FrequencySpeedGUID;
                        WTV.Frequency = 0;
                        WTV.WorkOrderNo = Parameter.WorkOrderNo;
                        WTV.Batch = Parameter.CurrentBatch;
                        WTV.TankNo = TankNo;
                        WTV.RealTimeValue = Parameter.ActualWeight;
                        WTV.IntervalSecond = IntervalWatch.ElapsedMilliseconds / 1000d;
                        WTV.BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / 1000d;
                        WTV.Speed = Speed;
                        WTV.SetValue = Parameter.SetValue;
                        WTV.ControlComment = $"获取{Parameter.Frequency}|写入{Parameter.WriteStationAttribute.Frequency}";
                        ListTankTimeValues.Add(WTV);
                        // Window for the per-sample slope: samples of this segment newer than 3
                        // seconds before the one just added, which is itself included. Example: at
                        // 7.4 s the window holds the samples after 4.4 s.
                        List<WeightTimeValues> IntervalSecondList = ListTankTimeValues.Where(ris => ris.Speed == SpeedSmall && ris.SpeedGUID == FrequencySpeedGUID && ris.IntervalSecond > WTV.IntervalSecond - 3).ToList();
                        WTV.Slope = Slope(IntervalSecondList);
                        // Only samples taken after TimeInertia seconds of the segment count, which
                        // skips the start-up response. More than 3 of them, i.e. at least 4, are
                        // needed before Flow is published; until then the working table keeps its
                        // slow-feed slope.
                        List<WeightTimeValues> SlopeList = ListTankTimeValues.Where(ris => ris.Speed == SpeedSmall && ris.SpeedGUID == FrequencySpeedGUID && ris.IntervalSecond > ReadControlAddress.TimeInertia).ToList();
                        if (SlopeList.Count > 3)
                        {
                            Flow = SlopeList.Average(sf => sf.Slope);
                            // Automatic mode marks the sample IsRun and updates the slow entry
                            // together with a Time count. Manual mode only sets the slope and
                            // IsRun.
                            if (SystemState.AM)
                            {
                                WTV.IsRun = true;
                                RealFrequencySlope(Speed, 0, Flow);
                            }
                            else
                            {
                                ManualRealFrequencySlope(Speed, 0, Flow);
                            }
                        }
                    }
                    else
                    {
                        // A tick without a rise counts only after TimeInertia seconds of the
                        // segment. Once the count passes 20 (21 stalled ticks counted since the
                        // last rise, about 2.1 s at 100 ms), the slow entry's slope is written as
                        // 0. This repeats on every further stalled tick.
                        if (IntervalWatch.ElapsedMilliseconds >= ReadControlAddress.TimeInertia * 1000)
                        {
                            Speed3SlopeRealValue++;
                            if (Speed3SlopeRealValue > 20)
                            {
                                if (SystemState.AM)
                                {
                                    RealFrequencySlope(Speed, 0, 0);
                                }
                                else
                                {
                                    ManualRealFrequencySlope(Speed, 0, 0);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // First slow-feed tick of a segment. IntervalWatch restarts, so this baseline
                    // sits at about 0 s and later samples measure time from here; Flow resets to
                    // 0.
                    IntervalWatch.Restart();
                    WeightTimeValues oWTV = new WeightTimeValues();
                    oWTV.Group = Group;
                    oWTV.WorkOrderNo = Parameter.WorkOrderNo;
                    oWTV.Batch = Parameter.CurrentBatch;
                    oWTV.TankNo = TankNo;
                    oWTV.SpeedGUID = FrequencySpeedGUID;
                    oWTV.Frequency = 0;
                    oWTV.RealTimeValue = Parameter.ActualWeight;
                    oWTV.IntervalSecond = IntervalWatch.ElapsedMilliseconds / 1000d;
                    oWTV.BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / 1000d;
                    oWTV.Slope = 0;
                    oWTV.Speed = Speed;
                    Flow = 0;
                    oWTV.SetValue = Parameter.SetValue;
                    oWTV.ControlComment = $"获取{Parameter.Frequency}|写入{Parameter.WriteStationAttribute.Frequency}";
                    oWTV.IsRun = false;
                    ListTankTimeValues.Add(oWTV);
                }
            }
            catch
            {

            }
        }
        // 摘要:
        //      称量关联频率
        private void Speed1()
        {
            try
            {
                // A different station frequency restarts IntervalWatch, so IntervalSecond measures
                // the time spent at this frequency. LastFrequency then keys every sample and
                // lookup below.
                if (LastFrequency != Parameter.Frequency)
                {
                    IntervalWatch.Reset();
                    IntervalWatch.Restart();
                }
                LastFrequency = Parameter.Frequency;
                // Samples are matched by speed, frequency and segment GUID, so each frequency in a
                // dose builds its own series.
                if (ListTankTimeValues.Where((aa, index) => aa.Speed == SpeedFrequency && aa.Frequency == LastFrequency && aa.SpeedGUID == FrequencySpeedGUID).Count() > 0)
                {
                    double lastValue = ListTankTimeValues.Where((aa, index) => aa.Speed == SpeedFrequency && aa.Frequency == LastFrequency && aa.SpeedGUID == FrequencySpeedGUID).LastOrDefault().RealTimeValue;
                    if (Parameter.ActualWeight > lastValue)
                    {
                        WeightTimeValues WTV = new WeightTimeValues();
                        WTV.SpeedGUID = FrequencySpeedGUID;
                        WTV.Group = Group;
                        WTV.WorkOrderNo = Parameter.WorkOrderNo;
                        WTV.Batch = Parameter.CurrentBatch;
                        WTV.TankNo = TankNo;
                        WTV.Frequency = LastFrequency;
                        WTV.RealTimeValue = Parameter.ActualWeight;
                        WTV.IntervalSecond = IntervalWatch.ElapsedMilliseconds / 1000d;
                        WTV.BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / 1000d;
                        WTV.Speed = Speed;
                        WTV.SetValue = Parameter.SetValue;
                        WTV.ControlComment = $"获取{Parameter.Frequency}|写入{Parameter.WriteStationAttribute.Frequency}";
                        ListTankTimeValues.Add(WTV);

                        // The same 3-second window as slow feed, restricted to the current
                        // frequency; the new sample is included.
                        List<WeightTimeValues> IntervalSecondList = ListTankTimeValues.Where(ris => ris.Frequency == LastFrequency && ris.SpeedGUID == FrequencySpeedGUID && ris.Speed == SpeedFrequency && ris.IntervalSecond > WTV.IntervalSecond - 3).ToList();
                        WTV.Slope = Slope(IntervalSecondList);
                        // Unlike slow feed, fast feed averages only positive slopes taken after
                        // TimeInertia seconds. More than 3 such samples are needed before Flow and
                        // the working entry for this frequency are updated.
                        List<WeightTimeValues> SlopeList = ListTankTimeValues.Where(ris => ris.Frequency == LastFrequency && ris.SpeedGUID == FrequencySpeedGUID && ris.Slope > 0 && ris.Speed == SpeedFrequency && ris.IntervalSecond > ReadControlAddress.TimeInertia).ToList();
                        if (SlopeList.Count > 3)
                        {
                            Flow = SlopeList.Average(sf => sf.Slope);
                            if (SystemState.AM)
                            {
                                WTV.IsRun = true;
                                RealFrequencySlope(Speed, Parameter.Frequency, Flow);
                            }
                            else
                            {
                                ManualRealFrequencySlope(Speed, Parameter.Frequency, Flow);
                            }
                        }
                    }
                }
                else
                {
                    // First sample at this frequency in the segment: a 0-slope baseline that also
                    // resets Flow. IntervalWatch is not restarted here, only on a frequency change
                    // above or through FrequencySpeedChange.
                    WeightTimeValues oWTV = new WeightTimeValues();
                    oWTV.Group = Group;
                    oWTV.WorkOrderNo = Parameter.WorkOrderNo;
                    oWTV.Batch = Parameter.CurrentBatch;
                    oWTV.TankNo = TankNo;
                    oWTV.SpeedGUID = FrequencySpeedGUID;
                    oWTV.Frequency = LastFrequency;
                    oWTV.RealTimeValue = Parameter.ActualWeight;
                    oWTV.IntervalSecond = IntervalWatch.ElapsedMilliseconds / 1000d;
                    oWTV.BatchSecond = TotalIntervalWatch.ElapsedMilliseconds / 1000d;
                    oWTV.Slope = 0;
                    oWTV.Speed = Speed;
                    Flow = 0;
                    oWTV.SetValue = Parameter.SetValue;
                    oWTV.ControlComment = $"获取{Parameter.Frequency}|写入{Parameter.WriteStationAttribute.Frequency}";
                    oWTV.IsRun = false;
                    ListTankTimeValues.Add(oWTV);
                }
            }
            catch (Exception) { }
        }
        // 摘要:
        //      实际频率、速度（快速点动/慢速点动/实时斜率更新）
        // 参数:
        //     Speed:
        //       频率
        //   Frequency:
        //      频率
        //   Slope:
        //      斜率
        private void RealFrequencySlope(int Speed, int Frequency, double Slope)
        {
            try
            {
                // Writes a measured slope into the working table (TempFrequencySlopes[1]). Its
                // entries are keyed by Speed and Frequency, and slow feed uses frequency 0.
                // RealFrequency is the entry for this key, or null when the table has none.
                FrequencySlope PreFrequency = null; FrequencySlope NextFrequency = null;
                FrequencySlope NextNextFrequency = null; FrequencySlope PreTwoFrequency = null;
                FrequencySlope RealFrequency = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency).FirstOrDefault();
                if (Frequency >= (ReadTankFrequency.MinFrequency + ReadTankFrequency.FrequencyInterval))
                {
                    PreFrequency = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency - ReadTankFrequency.FrequencyInterval).FirstOrDefault();
                }
                if (Frequency >= (ReadTankFrequency.MinFrequency + ReadTankFrequency.FrequencyInterval * 2))
                {
                    PreTwoFrequency = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency - ReadTankFrequency.FrequencyInterval * 2).FirstOrDefault();
                }
                if (Frequency <= (ReadTankFrequency.MinFrequency + ReadTankFrequency.FrequencyInterval * ReadTankFrequency.FrequencyLength - ReadTankFrequency.FrequencyInterval))
                {
                    NextFrequency = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency + ReadTankFrequency.FrequencyInterval).FirstOrDefault();
                }
                if (Frequency <= (ReadTankFrequency.MinFrequency + ReadTankFrequency.FrequencyInterval * ReadTankFrequency.FrequencyLength - ReadTankFrequency.FrequencyInterval * 2))
                {
                    NextNextFrequency = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency + ReadTankFrequency.FrequencyInterval * 2).FirstOrDefault();
                }
                // Fast feed: the entry is updated or added with IsRun set. The measured slope then
                // serves to extrapolate the slopes of frequencies not yet run in this dose.
                if (Speed == SpeedFrequency)
                {
                    FrequencySlope PositionFrequencySlope = TempFrequencySlopes[0].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency).FirstOrDefault();
                    if (RealFrequency != null)
                    {
                        RealFrequency.WorkOrderNo = Parameter.WorkOrderNo;
                        RealFrequency.Batch = Parameter.CurrentBatch;
                        RealFrequency.TankNo = TankNo;
                        RealFrequency.IsRun = true;
                        RealFrequency.Slope = Slope;
                        RealFrequency.Percent = 0;
                        // Time counts the doses that measured this frequency: the stored count at
                        // index 0 plus one, or 1 when nothing is stored. Because the count is
                        // based on the stored table, repeated updates within one dose keep the
                        // same value; e.g. stored 4 gives 5 however often this runs.
                        RealFrequency.Time = PositionFrequencySlope == null ? 1 : PositionFrequencySlope.Time + 1;
                    }
                    else
                    {
                        TempFrequencySlopes[1].Add(new FrequencySlope()
                        {
                            WorkOrderNo = Parameter.WorkOrderNo,
                            Batch = Parameter.CurrentBatch,
                            TankNo = TankNo,
                            Frequency = Frequency,
                            Speed = Speed,
                            IsRun = true,
                            Percent = 0,
                            Slope = Slope,
                            Time = PositionFrequencySlope == null ? 1 : PositionFrequencySlope.Time + 1
                        });
                    }
                    // Fits a straight line slope = k·frequency + b through this measurement and a
                    // stored reference entry. k comes back as the result and b as newIntercept.
                    double newIntercept = 0; double frequencySlopeValue = CalculateFrequencySlope(Speed, Frequency, out newIntercept);
                    // Extrapolation needs a rising line (k > 0). Outside FeedMode, a measurement
                    // at MinFrequency is not used as a base.
                    if ((ReadControlAddress.FeedMode || Frequency > ReadTankFrequency.MinFrequency) && frequencySlopeValue > 0)
                    {
                        foreach (FrequencySlope tempFrequencySlope in TempFrequencySlopes[1])
                        {
                            // Only the other fast entries that are not yet measured in this dose
                            // are rewritten; measured ones keep their own slopes. Example: k 0.2
                            // and b 0 turn the entry at frequency 30 into slope 6.
                            if (tempFrequencySlope.Speed == Speed && tempFrequencySlope.Frequency != Frequency && !tempFrequencySlope.IsRun)
                            {
                                if (ReadControlAddress.FeedMode)
                                {
                                    tempFrequencySlope.Slope = (tempFrequencySlope.Frequency * frequencySlopeValue) + newIntercept;
                                }
                                else
                                {
                                    // Outside FeedMode the MinFrequency entry is not extrapolated
                                    // and keeps its own value.
                                    if (tempFrequencySlope.Frequency != ReadTankFrequency.MinFrequency)
                                    {
                                        tempFrequencySlope.Slope = (tempFrequencySlope.Frequency * frequencySlopeValue) + newIntercept;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (Speed == SpeedSmall)
                {
                    // Slow feed: the stored Time comes from the first slow entry of index 0.
                    // Unlike fast feed, an existing entry keeps its WorkOrderNo, Batch and TankNo,
                    // and nothing is extrapolated.
                    FrequencySlope PositionFrequencySlope = TempFrequencySlopes[0].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                    if (RealFrequency != null)
                    {
                        RealFrequency.Slope = Slope;
                        RealFrequency.IsRun = true;
                        RealFrequency.Time = PositionFrequencySlope == null ? 1 : PositionFrequencySlope.Time + 1;
                    }
                    else
                    {
                        TempFrequencySlopes[1].Add(new FrequencySlope()
                        {
                            WorkOrderNo = Parameter.WorkOrderNo,
                            Batch = Parameter.CurrentBatch,
                            TankNo = TankNo,
                            Frequency = Frequency,
                            Speed = Speed,
                            IsRun = true,
                            Percent = 0,
                            Slope = Slope,
                            Time = PositionFrequencySlope == null ? 1 : PositionFrequencySlope.Time + 1
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        // 摘要:
        //      计算该频率斜率
        // 参数:
        //     Speed:
        //       频率
        //   Frequency:
        //      频率
        // 输出:
        //      截距
        private double CalculateFrequencySlope(int Speed, int Frequency, out double Intercept)
        {
            // Returns the slope k of a line through two (frequency, slope) points and sets
            // Intercept to b. The measured point is the working entry for Frequency. The reference
            // comes from the stored table, on the other side of a cut frequency. Any case without
            // a usable pair returns 0 with Intercept 0.
            Intercept = 0;
            double result = 0;
            try
            {
                // Max and Min throw on an empty sequence, so with no stored entry for this speed
                // the catch logs the error and returns 0.
                int MaxFrequency = TempFrequencySlopes[0].Where(tfs => tfs.Speed == Speed).Max(tfs => tfs.Frequency);
                int MinFrequency = TempFrequencySlopes[0].Where(tfs => tfs.Speed == Speed).Min(tfs => tfs.Frequency);
                // Cut frequency = ceiling((max + min) · 2 / 3.0) over the stored frequencies.
                // Example: max 50 and min 10 give 120 / 3 = 40; max 50 and min 15 give 43.33,
                // rounded up to 44.
                int CutFrequency = (int)Math.Ceiling((MaxFrequency + MinFrequency) * 2 / 3.0);

                // Reference below the cut: the stored entry measured in the most doses (highest
                // Time), with ties going to the lowest frequency. Reference at or above the cut:
                // highest Time, with ties going to the highest frequency.
                FrequencySlope PreFrequency = TempFrequencySlopes[0].Where(tfs => (tfs.Speed == Speed && tfs.Frequency < CutFrequency)).OrderByDescending(time => time.Time).ThenBy(fre => fre.Frequency).FirstOrDefault();
                FrequencySlope NextFrequency = TempFrequencySlopes[0].Where(tfs => tfs.Speed == Speed && !(tfs.Frequency < CutFrequency)).OrderByDescending(time => time.Time).ThenByDescending(fre => fre.Frequency).FirstOrDefault();
                FrequencySlope tempFrequencySlope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency).FirstOrDefault();
                if (tempFrequencySlope != null)
                {
                    // A measurement above the cut pairs with the low reference. Example: measured
                    // (45, 9) and reference (20, 4) give k = 5 / 25 = 0.2 and b = 4 − 0.2·20 = 0.
                    if (tempFrequencySlope.Frequency > CutFrequency)
                    {
                        if (PreFrequency != null)
                        {
                            double numX = tempFrequencySlope.Frequency - PreFrequency.Frequency;
                            double numY = tempFrequencySlope.Slope - PreFrequency.Slope;
                            if (numX > 0)
                            {
                                result = numY / numX;
                                Intercept = PreFrequency.Slope - result * PreFrequency.Frequency;
                            }
                            else
                            {
                                result = 0;
                            }
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                    else if (tempFrequencySlope.Frequency < CutFrequency)
                    {
                        // A measurement below the cut pairs with the high reference, and the
                        // intercept is taken at the measured point.
                        if (NextFrequency != null)
                        {
                            double numX = NextFrequency.Frequency - tempFrequencySlope.Frequency;
                            double numY = NextFrequency.Slope - tempFrequencySlope.Slope;
                            if (numX > 0)
                            {
                                result = numY / numX;
                                Intercept = tempFrequencySlope.Slope - result * tempFrequencySlope.Frequency;
                            }
                            else
                            {
                                result = 0;
                            }
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                    else
                    {
                        // A measurement exactly at the cut has no reference side and returns 0.
                        result = 0;
                    }
                }
                else
                {
                    result = 0;
                }
                return result;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return 0;
            }
        }
        // 摘要:
        //      实际频率、速度（快速点动/慢速点动/实时斜率更新）（手动）
        // 参数:
        //     Speed:
        //       频率
        //   Frequency:
        //      频率
        //   Slope:
        //      斜率
        private void ManualRealFrequencySlope(int Speed, int Frequency, double Slope)
        {
            try
            {
                // Manual-mode version: updates or adds the working entry with IsRun and the slope.
                // New entries get Time 0, and nothing is extrapolated.
                FrequencySlope RealFrequency = TempFrequencySlopes[1].Where(tfs => tfs.Speed == Speed && tfs.Frequency == Frequency).FirstOrDefault();
                if (RealFrequency != null)
                {
                    RealFrequency.Slope = Slope;
                    RealFrequency.IsRun = true;
                }
                else
                {
                    TempFrequencySlopes[1].Add(new FrequencySlope()
                    {
                        WorkOrderNo = Parameter.WorkOrderNo,
                        Batch = Parameter.CurrentBatch,
                        TankNo = TankNo,
                        Frequency = Frequency,
                        Speed = Speed,
                        IsRun = true,
                        Percent = 0,
                        Slope = Slope,
                        Time = 0
                    });
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        #endregion

        #region 料斗

        // 摘要:
        //      料斗
        public int TankNo { get; }
        // 摘要:
        //      关联参数
        public StationParameter Parameter { get; }
        // 摘要:
        //      采样数据
        public List<WeightTimeValues> ListTankTimeValues { get; }
        // 摘要:
        //      标记频率
        private Timer RecordFlowTimer { get; }
        // 摘要:
        //      稳定称量时间
        private Timer ReportTimer { get; }
        // 摘要:
        //      启动震动
        private Timer StartVibrationTimer { get; }
        // 摘要:
        //      采样定时器
        private System.Diagnostics.Stopwatch IntervalWatch { get; }
        // 摘要:
        //      采样总定时器
        private System.Diagnostics.Stopwatch TotalIntervalWatch { get; }
        //摘要：
        //      临时频率表
        public AsyncObservableCollection<FrequencySlope>[] TempFrequencySlopes { get; set; }
        //摘要：
        //      实时点动详细
        private List<InchValues> ReaTimeInchValues { get; set; }
        // 摘要:
        //      地址
        public TankControlAddress ReadControlAddress { get; }
        /// <summary>
        /// Write side of the same TankControl. It receives the speed, vibration and alarm flags
        /// this class sets, while ReadControlAddress supplies the timings and options it reads.
        /// </summary>
        public TankControlAddress WriteControlAddress { get; }
        //摘要：
        //      料斗参数
        public TankFrequency ReadTankFrequency { get; }
        /// <summary>
        /// Second copy of the frequency ladder. GetBucketFrequency fills both copies. BStop copies
        /// MinFrequency, FrequencyInterval and FrequencyLength from Read to Write, and Manual
        /// copies them back, so edits made on this copy take effect at the next manual run. Its
        /// ClearWeight selects weight-based stopping in manual mode.
        /// </summary>
        public TankFrequency WriteTankFrequency { get; }
        //摘要：
        //      组地址
        public RedisService.DeviceItem.Group GroupAddress { get; }
        //摘要：
        //      系统参数
        public SystemState SystemState { get; }

        //摘要：
        //      推力
        public double ActualValue
        {
            get { return _ActualValue; }
            set
            {
                if (_ActualValue != value)
                {
                    _ActualValue = value;
                }
                // Notification is raised on every set, even when the value did not change; the
                // other setters here do the same.
                OnPropertyChanged("ActualValue");
            }
        }
        //摘要：
        //      斜率
        public double Flow
        {
            get { return _Flow; }
            set
            {
                if (_Flow != value)
                {
                    _Flow = value;
                }
                OnPropertyChanged("Flow");
            }
        }
        //摘要：
        //      经过时间
        public double ElapsedMilliseconds
        {
            get { return _ElapsedMilliseconds; }
            set
            {
                if (_ElapsedMilliseconds != value)
                {
                    _ElapsedMilliseconds = value;
                }
                OnPropertyChanged("ElapsedMilliseconds");
            }
        }
        //摘要：
        //      总经过时间
        public double TotalElapsedMilliseconds
        {
            get { return _TotalElapsedMilliseconds; }
            set
            {
                if (_TotalElapsedMilliseconds != value)
                {
                    _TotalElapsedMilliseconds = value;
                }
                // Sets AlarmTimeOut while Running and the elapsed seconds exceed MeasuringTimeOut,
                // and clears it otherwise. Resetting the total to 0 or ending the run therefore
                // clears the alarm at the next set.
                if (ReadControlAddress != null && TotalElapsedMilliseconds > ReadControlAddress.MeasuringTimeOut && Running)
                {
                    if (WriteControlAddress != null)
                    {
                        WriteControlAddress.AlarmTimeOut = true;
                    }
                }
                else
                {
                    if (WriteControlAddress != null)
                    {
                        WriteControlAddress.AlarmTimeOut = false;
                    }
                }
                OnPropertyChanged("TotalElapsedMilliseconds");
            }
        }
        //摘要：
        //      运行方式
        public int Speed
        {
            get { return _Speed; }
            set
            {
                if (_Speed != value)
                {
                    _Speed = value;
                    // Only a real change of speed starts a new segment, with a new GUID and a
                    // restarted IntervalWatch. Setting the same speed again keeps the current
                    // segment.
                    FrequencySpeedChange();
                }
                OnPropertyChanged("Speed");
            }
        }
        //摘要：
        //      速度频率GUID
        public string FrequencySpeedGUID
        {
            get
            {
                return _FrequencySpeedGUID;
            }
            set
            {
                // Tags every sample of one segment. Sampling and slope lookups select by it, so a
                // new value makes the next tick record a fresh baseline.
                if (_FrequencySpeedGUID != value)
                {
                    _FrequencySpeedGUID = value;
                }
                OnPropertyChanged("FrequencySpeedGUID");
            }
        }
        //摘要：
        //      是否运行
        public bool Running
        {
            get { return _Running; }
            set
            {
                if (_Running != value)
                {
                    _Running = value;
                }
                // Ending the run clears Speed3Zero. TotalElapsedMilliseconds is announced as well,
                // but its setter is not rerun, so AlarmTimeOut changes only at its next set.
                if (!value)
                {
                    if (WriteControlAddress != null)
                    {
                        WriteControlAddress.Speed3Zero = false;
                    }
                }
                OnPropertyChanged("Running");
                OnPropertyChanged("TotalElapsedMilliseconds");
            }
        }

        // 摘要:
        //      速度频率GUID更新
        private void FrequencySpeedChange()
        {
            // Opens a new sample segment: IntervalWatch goes back to 0 and keeps running, and a
            // new FrequencySpeedGUID means earlier samples no longer match any lookup.
            IntervalWatch.Reset();
            IntervalWatch.Restart();
            FrequencySpeedGUID = Guid.NewGuid().ToString();
        }

        // 摘要:
        //      空运行开始
        //参数:
        //    TareWeight:
        //      皮重
        public void EmptyRunStart(out double TareWeight)
        {
            try
            {
                // Empty run: returns the tare in force before the call and takes the current
                // weight as the new tare. It then clears the samples and starts timing and the
                // tick in fast feed at the top of the ladder. Each tick then steps the frequency
                // down through ManualChangeFrequency(true) without sampling.
                TareWeight = Parameter.TareWeight;
                Speed = SpeedFrequency;
                FrequencySpeedChange();
                ListTankTimeValues.Clear();
                IntervalWatch.Start();
                TotalIntervalWatch.Start();
                RecordFlowTimer.Start();
                Running = true;
                Parameter.TareWeight = Parameter.Weight;
                // Top of the ladder = MinFrequency + FrequencyInterval × FrequencyLength. Example:
                // 10 + 5 × 8 = 50.
                int Frequency = ReadTankFrequency.MinFrequency + (ReadTankFrequency.FrequencyInterval * ReadTankFrequency.FrequencyLength);
                ChangeFrequencyRun(Speed, Frequency);
            }
            catch (Exception ex)
            {
                // A failure returns tare 0 and leaves in place any steps already done.
                TareWeight = 0;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        // 摘要:
        //      启动
        //参数:
        //    TareWeight:
        //      皮重
        public void Start(out double TareWeight)
        {
            try
            {
                // Automatic dose start. The total time and speed are reset, and the current weight
                // becomes the tare, which is also returned. The working table is rebuilt from the
                // stored one and the samples are cleared. Feeding then starts either at once or
                // after a vibration phase.
                TotalElapsedMilliseconds = 0;
                TotalIntervalWatch.Reset();
                // Each dose starts from no speed, as feeding resumes in ReportTimer_Elapsed, so the
                // first Speed assignment is a real change even if the last dose ended in slow feed.
                Speed = 0;
                Parameter.TareWeight = Parameter.Weight;
                TareWeight = Parameter.TareWeight;
                // Working copies start unmeasured (IsRun false) and carry this dose's WorkOrderNo
                // and Batch, so RealFrequencySlope can tell measured entries from extrapolated
                // ones.
                TempFrequencySlopes[1].Clear();
                foreach (FrequencySlope frequencySlope in TempFrequencySlopes[0])
                {
                    TempFrequencySlopes[1].Add(new FrequencySlope()
                    {
                        WorkOrderNo = Parameter.WorkOrderNo,
                        Batch = Parameter.CurrentBatch,
                        Time = frequencySlope.Time,
                        Frequency = frequencySlope.Frequency,
                        IsRun = false,
                        Percent = 0,
                        Slope = frequencySlope.Slope,
                        TankNo = frequencySlope.TankNo,
                        Speed = frequencySlope.Speed
                    });
                }
                ListTankTimeValues.Clear();
                Running = true;
                // With no stored table, fast entries are seeded from MaxFrequency downwards in
                // FrequencyInterval steps while the frequency is above 0, each with a slope equal
                // to its frequency. Example: MaxFrequency 50 and interval 10 give 50, 40, 30, 20,
                // 10.
                if (TempFrequencySlopes[1].Count == 0)
                {
                    int cFrequency = ReadTankFrequency.MaxFrequency;
                    while (cFrequency > 0)
                    {
                        TempFrequencySlopes[1].Add(new FrequencySlope()
                        {
                            TankNo = TankNo,
                            Frequency = cFrequency,
                            Slope = cFrequency,
                            Speed = SpeedFrequency
                        });
                        cFrequency = cFrequency - ReadTankFrequency.FrequencyInterval;
                    }
                }
                // MinFrequency is taken from the working table's fast-feed entries, so it always
                // matches an existing entry; the slow-feed entry has frequency 0.
                if (TempFrequencySlopes[1].Any(minfre => minfre.Speed == SpeedFrequency))
                    ReadTankFrequency.MinFrequency = TempFrequencySlopes[1].Where(minfre => minfre.Speed == SpeedFrequency).Min(minfre => minfre.Frequency);
                // With vibration enabled, the first call only asks whether a usable frequency
                // exists. If none does, the hopper vibrates for VibrateON × 100 ms (e.g. 20 gives
                // 2000 ms), and StartVibrationTimer_Elapsed then starts feeding. Timing and
                // sampling wait until then, so the vibration is not counted in the dose time.
                if (ReadControlAddress.VibrateEnable)
                {
                    bool isSuccess = StartSpeedFrequency(true);
                    if (!isSuccess)
                    {
                        WriteControlAddress.Vibrate = true;
                        StartVibrationTimer.Interval = ReadControlAddress.VibrateON * 100d;
                        StartVibrationTimer.Start();
                    }
                    else
                    {
                        IntervalWatch.Start();
                        FrequencySpeedChange();
                        TotalIntervalWatch.Start();
                        RecordFlowTimer.Start();
                        StartSpeedFrequency(false);
                    }
                }
                else
                {
                    // RecordFlowTimer has to be enabled before StartSpeedFrequency, because
                    // SpeedControlAddress allows fast-feed vibration only while that timer runs.
                    IntervalWatch.Start();
                    FrequencySpeedChange();
                    TotalIntervalWatch.Start();
                    RecordFlowTimer.Start();
                    StartSpeedFrequency(false);
                }
            }
            catch (Exception ex)
            {
                // A failure returns tare 0 and leaves in place any steps already done.
                TareWeight = 0;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        // 摘要:
        //      停止震动后计时
        private void StartVibrationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Vibration phase over: clears Vibrate and starts timing, sampling and feeding
                // exactly as Start does without vibration. This runs on a timer thread.
                WriteControlAddress.Vibrate = false;
                IntervalWatch.Start();
                FrequencySpeedChange();
                TotalIntervalWatch.Start();
                RecordFlowTimer.Start();
                StartSpeedFrequency(false);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        // 摘要:
        //      启动速度
        //参数:
        //    VibrateEnableRun:
        //      启动震动时该程序用于控制控制器震动
        private bool StartSpeedFrequency(bool VibrateEnableRun)
        {
            bool result = false;
            try
            {
                // With VibrateEnableRun true this only reports whether FindFrequency found a
                // frequency and changes no output. Otherwise it starts fast feed at that frequency
                // or falls back to LowSpeed. That path returns false either way, and so does an
                // exception.
                if (VibrateEnableRun)
                {
                    return LookingFrequency(out int newFrequency);
                }
                else
                {
                    bool success = LookingFrequency(out int newFrequency);
                    if (success)
                    {
                        Speed = SpeedFrequency;
                        ChangeFrequencyRun(Speed, newFrequency);
                    }
                    else
                    {
                        LowSpeed();
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }

            return result;
        }
        // 摘要:
        //      扣除慢投、点投及落差预留量后的剩余称量值
        private double RemainAfterReserve()
        {
            // Weight left for fast feed once the later stages are reserved. In FeedMode, reserve =
            // Drop + slow slope × (TimeSpeed3 + TimeInch), rounded to 0.1, plus Speed3FixedValue
            // while the slow slope is 0 and unmeasured. Example: set 100, actual 60, Drop 1, slow
            // slope 0.5, TimeSpeed3 4, TimeInch 2 give reserve 4 and result 36.
            double remainValue = Parameter.SetValue - Parameter.ActualWeight;
            if (ReadControlAddress.FeedMode)
            {
                double reserveValue = Parameter.Drop;
                // The first slow entry of the working table stands for slow feed; without one only
                // Drop is reserved.
                FrequencySlope realSlopeSpeed3 = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                if (realSlopeSpeed3 != null)
                {
                    reserveValue += (realSlopeSpeed3.Slope * ReadControlAddress.TimeSpeed3) + (realSlopeSpeed3.Slope * ReadControlAddress.TimeInch);
                    reserveValue = Math.Round(reserveValue, 1);
                    if (realSlopeSpeed3.Slope == 0 && !realSlopeSpeed3.IsRun)
                    {
                        reserveValue += ReadControlAddress.Speed3FixedValue;
                    }
                }
                remainValue -= reserveValue;
            }
            else
            {
                // Without FeedMode the lowest fast slope stands in for slow feed and Drop is not
                // subtracted. Min throws on a table with no fast entry, and the callers catch
                // that.
                double minSlope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedFrequency).Min(tfs => tfs.Slope);
                remainValue = remainValue - minSlope * ReadControlAddress.TimeSpeed3 - minSlope * ReadControlAddress.TimeInch;
            }
            return remainValue;
        }
        // 摘要:
        //      查找满足斜率要求的最大频率
        // 参数:
        //   AboveCurrent:
        //      只查找高于当前频率的频率
        // 输出:
        //      最大频率
        private bool FindFrequency(bool AboveCurrent, out int maxFrequency)
        {
            bool success = false;
            try
            {
                // Target slope = remaining weight / (Duration + TimeInertia): any frequency at or
                // below it needs at least that long to deliver the rest, and the highest
                // qualifying fast frequency wins. Example in FeedMode: remaining 36, Duration 5
                // and TimeInertia 1 give target 6; from entries 50:10, 40:8, 30:6, 20:4, frequency
                // 30 is chosen.
                double targetSlope = RemainAfterReserve() / (ReadControlAddress.Duration + ReadControlAddress.TimeInertia);
                // AboveCurrent limits candidates to frequencies above the station's current one.
                // Outside FeedMode, MinFrequency itself is excluded.
                IEnumerable<FrequencySlope> usableSlopes = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedFrequency && tfs.Slope <= targetSlope && (!AboveCurrent || tfs.Frequency > Parameter.Frequency) && (ReadControlAddress.FeedMode || tfs.Frequency > ReadTankFrequency.MinFrequency));
                if (usableSlopes.Count() > 0)
                {
                    success = true;
                    maxFrequency = usableSlopes.Max(fs => fs.Frequency);
                }
                else
                {
                    maxFrequency = 0;
                }
            }
            catch (Exception ex)
            {
                maxFrequency = 0;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
            return success;
        }
        // 摘要:
        //      查找频率
        // 输出:
        //      最大频率
        private bool LookingFrequency(out int maxFrequency)
        {
            // Search from scratch, used at start and when the current frequency has no working
            // entry.
            return FindFrequency(false, out maxFrequency);
        }
        // 摘要:
        //      下一频率
        // 输出:
        //      最大频率
        private bool NextFrequency(out int maxFrequency)
        {
            // The same search as LookingFrequency, used when the current frequency would finish
            // too soon.
            return FindFrequency(false, out maxFrequency);
        }
        // 摘要:
        //      上一频率（高于当前频率）
        // 输出:
        //      最大频率
        private bool PreFrequency(out int maxFrequency)
        {
            // Search limited to frequencies above the current one, used when the current frequency
            // is too slow.
            return FindFrequency(true, out maxFrequency);
        }
        // 摘要:
        //      当前频率剩余称量时间
        // 参数:
        //   drop:
        //      只扣除落差
        private double CurrentFrequencyTimes(bool drop)
        {
            double times = 0;
            try
            {
                // Seconds left at the current frequency = remaining weight / that frequency's
                // slope. drop true uses the plain set − actual difference; false uses
                // RemainAfterReserve. With no working entry for the frequency the result is 0. A
                // slope of 0 gives an infinite or NaN double rather than an exception.
                double remainValue = drop ? Parameter.SetValue - Parameter.ActualWeight : RemainAfterReserve();
                FrequencySlope realSlope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedFrequency && tfs.Frequency == Parameter.Frequency).FirstOrDefault();
                if (realSlope != null)
                {
                    times = remainValue / realSlope.Slope;
                }
                else
                {
                    times = 0;
                }
            }
            catch (Exception ex)
            {
                times = 0;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
            return times;
        }
        // 摘要:
        //      低速投料
        // 参数:
        //   FrequencyInch:
        //      当前已是快点投
        private void LowSpeed(bool FrequencyInch = false)
        {
            try
            {
                // Chooses a low-rate stage once the fast-feed frequencies no longer fit, and does
                // nothing when the set weight is already reached. FrequencyInch true means fast
                // inch is already running, so it is not started again.
                double remainValue = Parameter.SetValue - Parameter.ActualWeight;
                if (remainValue > 0)
                {
                    // The lowest fast frequency in the working table and its slope drive the time
                    // estimates below.
                    FrequencySlope minFrequencySlope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedFrequency).OrderBy(fs => fs.Frequency).FirstOrDefault();
                    double remainTime = 0;
                    if (ReadControlAddress.FeedMode)
                    {
                        FrequencySlope realSlopeSpeed3 = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                        double reserveValue = Parameter.Drop;
                        bool speed3Usable = false;
                        // Decides what to reserve for slow feed and whether slow feed may be used.
                        // No slow entry, or an unmeasured 0 slope, reserves Speed3FixedValue. A
                        // measured slope below 0.5 is usable only with Speed3Continue, reserving
                        // the fixed value; otherwise it reserves slope × (TimeSpeed3 + TimeInch)
                        // and is not usable. Any other slope is usable, with that slope-based
                        // reserve.
                        if (realSlopeSpeed3 != null)
                        {
                            if (!realSlopeSpeed3.IsRun && realSlopeSpeed3.Slope == 0)
                            {
                                speed3Usable = true;
                                reserveValue += ReadControlAddress.Speed3FixedValue;
                            }
                            else if (realSlopeSpeed3.IsRun && realSlopeSpeed3.Slope < 0.5)
                            {
                                if (ReadControlAddress.Speed3Continue)
                                {
                                    speed3Usable = true;
                                    reserveValue += ReadControlAddress.Speed3FixedValue;
                                }
                                else
                                {
                                    speed3Usable = false;
                                    reserveValue += (realSlopeSpeed3.Slope * ReadControlAddress.TimeSpeed3) + (realSlopeSpeed3.Slope * ReadControlAddress.TimeInch);
                                }
                            }
                            else
                            {
                                speed3Usable = true;
                                reserveValue += (realSlopeSpeed3.Slope * ReadControlAddress.TimeSpeed3) + (realSlopeSpeed3.Slope * ReadControlAddress.TimeInch);
                            }
                        }
                        else
                        {
                            speed3Usable = true;
                            reserveValue += ReadControlAddress.Speed3FixedValue;
                        }
                        remainValue -= reserveValue;
                        // inchOn is the reserve expressed in seconds at the lowest frequency, kept
                        // between 0.4 and 1. Example: reserve 4 and lowest slope 5 give 0.8;
                        // remaining 40 − 4 = 36 gives remainTime 7.2 s.
                        double inchOn = 0.4;
                        if (minFrequencySlope != null)
                        {
                            remainTime = remainValue / minFrequencySlope.Slope;
                            inchOn = reserveValue / minFrequencySlope.Slope;
                        }
                        inchOn = inchOn > 1 ? 1 : inchOn;
                        inchOn = inchOn < 0.4 ? 0.4 : inchOn;
                        // More time left than FrequencyInchStartTime keeps continuous fast feed at
                        // the lowest frequency, without vibration. Otherwise fast inch with
                        // on-time inchOn is used, if it is enabled and either slow feed is not
                        // usable or more than inchOn × FrequencyInchOnSpeed3 seconds remain; the
                        // on-time is refreshed on every call. Failing both, SpeedSmallInchRun
                        // picks slow feed or slow inch. With the 7.2 s example and a start time of
                        // 5, fast feed continues.
                        if (remainTime > ReadControlAddress.FrequencyInchStartTime)
                        {
                            Speed = SpeedFrequency;
                            ChangeFrequencyRun(Speed, minFrequencySlope.Frequency, false);
                        }
                        else if (ReadControlAddress.FrequencyInchEnable && (remainTime > inchOn * ReadControlAddress.FrequencyInchOnSpeed3 || !speed3Usable))
                        {
                            WriteControlAddress.FrequencyON = inchOn;
                            if (!FrequencyInch)
                            {
                                Speed = SpeedFrequencyInch;
                                ChangeFrequencyRun(Speed, minFrequencySlope.Frequency);
                            }
                        }
                        else
                        {
                            if (Speed != SpeedSmall)
                            {
                                SpeedSmallInchRun(realSlopeSpeed3);
                            }
                        }
                    }
                    else
                    {
                        // Without FeedMode there is no slow feed. The second-lowest fast frequency
                        // is tried first, with Drop plus lowest slope × (TimeSpeed3 + TimeInch)
                        // reserved.
                        FrequencySlope lowFrequencySlope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedFrequency && tfs.Frequency > ReadTankFrequency.MinFrequency).OrderBy(fs => fs.Frequency).FirstOrDefault();
                        double reserveValue = Parameter.Drop;
                        if (minFrequencySlope != null && lowFrequencySlope != null)
                        {
                            reserveValue += (minFrequencySlope.Slope * ReadControlAddress.TimeSpeed3) + (minFrequencySlope.Slope * ReadControlAddress.TimeInch);
                            remainTime = (remainValue - reserveValue) / lowFrequencySlope.Slope;
                        }
                        if (remainTime > ReadControlAddress.FrequencyInchStartTime)
                        {
                            Speed = SpeedFrequency;
                            ChangeFrequencyRun(Speed, lowFrequencySlope.Frequency, false);
                        }
                        else
                        {
                            // The last stage reserves the lower of Drop and the lowest slope. More
                            // than TimeInch seconds left keeps continuous feed at the lowest
                            // frequency; otherwise fast inch starts unless it is already running.
                            double dropValue = Parameter.Drop;
                            if (minFrequencySlope.Slope <= Parameter.Drop)
                            {
                                dropValue = minFrequencySlope.Slope;
                            }
                            remainValue -= dropValue;
                            remainTime = remainValue / minFrequencySlope.Slope;
                            if (remainTime > ReadControlAddress.TimeInch)
                            {
                                Speed = SpeedFrequency;
                                ChangeFrequencyRun(Speed, minFrequencySlope.Frequency);
                            }
                            else if (!FrequencyInch)
                            {
                                // On-time = Drop / lowest slope, clamped to 0.4–1. Example: Drop 1
                                // and slope 4 give 0.25, raised to 0.4.
                                double inchOn = Parameter.Drop / minFrequencySlope.Slope;
                                inchOn = inchOn > 1 ? 1 : inchOn;
                                WriteControlAddress.FrequencyON = inchOn < 0.4 ? 0.4 : inchOn;
                                Speed = SpeedFrequencyInch;
                                ChangeFrequencyRun(Speed, minFrequencySlope.Frequency);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        // 摘要:
        //      慢投/慢点投
        // 参数:
        //   RealSlopeSpeed3:
        //      慢投斜率
        private void SpeedSmallInchRun(FrequencySlope RealSlopeSpeed3)
        {
            try
            {
                // Threshold = Drop + slow slope × TimeInch, capped at 7. More than that still
                // missing selects slow feed, otherwise slow inch. Each is set only if it is not
                // already running, so the segment is not restarted. Example: Drop 1, slope 0.8 and
                // TimeInch 2 give 2.6; with 2 missing, slow inch starts.
                double Speed3Value = Parameter.Drop;
                double Speed3Slope = 0;
                if (RealSlopeSpeed3 != null)
                {
                    Speed3Slope = RealSlopeSpeed3.Slope;
                    Speed3Value += RealSlopeSpeed3.Slope * ReadControlAddress.TimeInch;
                }
                Speed3Value = Speed3Value > 7 ? 7 : Speed3Value;
                if (Parameter.SetValue - Parameter.ActualWeight > Speed3Value)
                {
                    if (Speed != SpeedSmall)
                    {
                        Speed = SpeedSmall;
                        ChangeFrequencyRun(Speed, 0);
                    }
                }
                else
                {
                    if (Speed != SpeedInch)
                    {
                        Speed = SpeedInch;
                        double inchOn = 0.4;
                        if (Speed3Slope != 0)
                        {
                            inchOn = Parameter.Drop / Speed3Slope;
                        }
                        // Inch on-time = Drop / slow slope, with a floor of 0.4 and no upper
                        // limit; it is 0.4 when the slope is 0. Example: 1 / 0.8 = 1.25.
                        WriteControlAddress.InchON = inchOn < 0.4 ? 0.4 : inchOn;
                        ChangeFrequencyRun(Speed, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        // 摘要:
        //      停止速度
        private void StopSpeedFrequency()
        {
            try
            {
                // Automatic control step, run on every tick. The dose stops once the weight
                // reaches set − CalculateDrop; e.g. set 100 and CalculateDrop 1.5 stop at 98.5.
                // Otherwise the branch for the current speed decides whether to change the
                // frequency or the stage.
                if (Parameter.SetValue - Parameter.CalculateDrop <= Parameter.ActualWeight)
                {
                    Stop();
                }
                else
                {
                    if (Speed == SpeedFrequency)
                    {
                        FrequencySlope realSlope = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedFrequency && tfs.Frequency == Parameter.Frequency).FirstOrDefault();
                        if (realSlope != null)
                        {
                            double MeasuringTime = 0;
                            double HZTime = 0;
                            // Remaining seconds at the current frequency. When its slope is no
                            // larger than Drop, only the plain difference is used; otherwise the
                            // full reserve is subtracted. The limit is TimeInertia in both cases.
                            if (realSlope.Slope <= Parameter.Drop)
                            {
                                HZTime = ReadControlAddress.TimeInertia;
                                MeasuringTime = CurrentFrequencyTimes(true);
                            }
                            else
                            {
                                HZTime = ReadControlAddress.TimeInertia;
                                MeasuringTime = CurrentFrequencyTimes(false);
                            }
                            if (MeasuringTime <= HZTime)
                            {
                                // Finishing within TimeInertia seconds: search again for the best
                                // frequency, or go to the low-rate stages. Example: 6 left at
                                // slope 8 is 0.75 s, which is within 1 s.
                                bool success = NextFrequency(out int FrequencyPre);
                                if (success)
                                {
                                    Speed = SpeedFrequency;
                                    ChangeFrequencyRun(Speed, FrequencyPre);
                                }
                                else
                                {
                                    LowSpeed();
                                }
                            }
                            else if (MeasuringTime + (IntervalWatch.ElapsedMilliseconds / 1000) > (ReadControlAddress.TimeOut + ReadControlAddress.Duration + ReadControlAddress.TimeInertia) && IntervalWatch.ElapsedMilliseconds > ReadControlAddress.Duration * 1000)
                            {
                                // Reached when the remaining time plus the whole seconds already
                                // spent at this frequency exceed TimeOut + Duration + TimeInertia,
                                // and more than Duration seconds have passed. Only higher
                                // frequencies are then searched; if none qualifies, the current
                                // one stays. Example: 20 s + 6 s > 10 + 5 + 1, and 6 s > 5 s.
                                bool success = PreFrequency(out int FrequencyPre);
                                if (success)
                                {
                                    Speed = SpeedFrequency;
                                    ChangeFrequencyRun(Speed, FrequencyPre);
                                }
                                else
                                {

                                }
                            }
                            else
                            {

                            }
                        }
                        else
                        {
                            // The current frequency has no working entry: fresh search, or the
                            // low-rate stages.
                            bool success = LookingFrequency(out int newFrequency);
                            if (success)
                            {
                                Speed = SpeedFrequency;
                                ChangeFrequencyRun(Speed, newFrequency);
                            }
                            else
                            {
                                LowSpeed();
                            }
                        }
                    }
                    else if (Speed == SpeedFrequencyInch)
                    {
                        // Fast inch re-evaluates the low-rate stages on each tick without
                        // restarting fast inch.
                        LowSpeed(true);
                    }
                    else if (Speed == SpeedSmall && ReadControlAddress.FeedMode)
                    {
                        // Slow feed, in FeedMode only. Switch threshold = slow slope × TimeInch +
                        // Drop, capped at 7.
                        FrequencySlope RealSlopeSpeed3 = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                        double Speed3Slope = 0;
                        bool isRun = false;
                        if (RealSlopeSpeed3 != null)
                        {
                            Speed3Slope = RealSlopeSpeed3.Slope;
                            isRun = RealSlopeSpeed3.IsRun;
                        }
                        double Speed3Value = (Speed3Slope * ReadControlAddress.TimeInch) + Parameter.Drop;
                        Speed3Value = Speed3Value > 7 ? 7 : Speed3Value;
                        if (isRun)
                        {
                            // With a measured slope, Speed3Zero reports a slope under 0.5. A
                            // nonzero slope below Drop becomes the threshold itself; e.g. Drop 1
                            // and slope 0.6 give 0.6.
                            WriteControlAddress.Speed3Zero = Speed3Slope < 0.5;
                            if (Parameter.Drop > Speed3Slope && Speed3Slope != 0)
                            {
                                Speed3Value = RealSlopeSpeed3.Slope;
                            }
                        }
                        else
                        {
                        }
                        if (Parameter.SetValue - Parameter.ActualWeight > Speed3Value)
                        {
                            // Still above the threshold: after TimeSpeed3 seconds of slow feed
                            // with a measured slope, LowSpeed may move back up to fast inch or
                            // fast feed. Before that, slow feed continues.
                            if (IntervalWatch.ElapsedMilliseconds >= ReadControlAddress.TimeSpeed3 * 1000 & isRun)
                            {
                                LowSpeed();
                            }
                            else
                            {
                                
                            }
                        }
                        else
                        {
                            // Within the threshold: slow inch finishes the dose.
                            Speed = SpeedInch;
                            ChangeFrequencyRun(Speed, 0);
                        }
                    }
                    else if (Speed == SpeedInch && ReadControlAddress.FeedMode)
                    {
                        FrequencySlope RealSlopeSpeed3 = TempFrequencySlopes[1].Where(tfs => tfs.Speed == SpeedSmall).FirstOrDefault();
                        // Slow inch (FeedMode only) returns to slow feed when more than the
                        // threshold is missing again; without a slow entry the threshold is 7.
                        double Speed3Value = RealSlopeSpeed3 != null ? (RealSlopeSpeed3.Slope * ReadControlAddress.TimeInch) + Parameter.Drop : 7;
                        Speed3Value = Speed3Value > 7 ? 7 : Speed3Value;
                        if (Parameter.SetValue - Parameter.ActualWeight > Speed3Value)
                        {
                            Speed = SpeedSmall;
                            ChangeFrequencyRun(Speed, 0);
                        }
                        else
                        {

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        //摘要：
        //      停止
        private void Stop()
        {
            try
            {
                // Ends feeding: sampling and timing stop, the speed, vibration and overweight
                // flags are cleared, and frequency 0 is written. Running stays true and Speed
                // keeps its value until the report timer decides, except in an empty run, which
                // ends here.
                RecordFlowTimer.Stop();
                IntervalWatch.Reset();
                IntervalWatch.Stop();
                TotalIntervalWatch.Stop();
                SystemState.ManualScaleNO = 0;
                WriteControlAddress.Run = false;
                WriteControlAddress.FrequencyInchRun = false;
                WriteControlAddress.LowSpeed = false;
                WriteControlAddress.SmallRun = false;
                WriteControlAddress.Leakproof = false;
                WriteControlAddress.InchRun = false;
                WriteControlAddress.Vibrate = false;
                WriteControlAddress.AlarmOverproof = false;
                Flow = 0;
                Parameter.WriteStationAttribute.Frequency = 0;
                if (!SystemState.EmptyRun)
                {
                    // Settling delay before judging = MeteringStabilityTime seconds, with a
                    // minimum of 1; e.g. 0.5 becomes 1000 ms.
                    ReportTimer.Interval = (SystemState.MeteringStabilityTime < 1 ? 1 : SystemState.MeteringStabilityTime) * 1000;
                    ReportTimer.Start();
                }
                else
                {
                    // An empty run has nothing to judge: it resets, clears the tare and reports
                    // weight 0 with IsError false.
                    IntervalWatch.Reset();
                    TotalIntervalWatch.Reset();
                    Running = false;
                    Parameter.TareWeight = 0;
                    UpLoadWeight?.Invoke(TankNo, 0, false);
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        //摘要：
        //      停止后更新频率数据
        private void TempFrequencySlopes1_0()
        {
            try
            {
                // Promotes the working table to the stored one. This happens in manual mode, or in
                // automatic mode only when a stored table already exists, and only if no entry is
                // flagged Anomaly. The copies start unmeasured and leave out WorkOrderNo and
                // Batch.
                if (!SystemState.AM || (SystemState.AM && TempFrequencySlopes[0].Count != 0))
                {
                    if (TempFrequencySlopes[1].Where(al => al.Anomaly).Count() == 0)
                    {
                        TempFrequencySlopes[0].Clear();
                        foreach (FrequencySlope tempFrequencySlope in TempFrequencySlopes[1])
                        {
                            TempFrequencySlopes[0].Add(new FrequencySlope()
                            {
                                Frequency = tempFrequencySlope.Frequency,
                                IsRun = false,
                                Percent = 0,
                                Slope = tempFrequencySlope.Slope,
                                TankNo = tempFrequencySlope.TankNo,
                                Speed = tempFrequencySlope.Speed,
                                Time = tempFrequencySlope.Time
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        // 摘要:
        //      停止
        public void BStop()
        {
            try
            {
                // Full stop from the command. Unlike Stop it starts no report; it ends Running and
                // clears the samples and elapsed values.
                RecordFlowTimer.Stop();
                Running = false;
                IntervalWatch.Reset();
                IntervalWatch.Stop();
                TotalIntervalWatch.Reset();
                TotalIntervalWatch.Stop();
                Flow = 0;
                ElapsedMilliseconds = 0;
                TotalElapsedMilliseconds = 0;
                ListTankTimeValues?.Clear();
                WriteControlAddress.Run = false;
                WriteControlAddress.FrequencyInchRun = false;
                WriteControlAddress.LowSpeed = false;
                WriteControlAddress.SmallRun = false;
                WriteControlAddress.Leakproof = false;
                WriteControlAddress.InchRun = false;
                WriteControlAddress.Vibrate = false;
                WriteControlAddress.AlarmOverproof = false;
                // Copies the ladder (not MaxFrequency) from Read to Write, so the Write copy shows
                // what was in use.
                WriteTankFrequency.MinFrequency = ReadTankFrequency.MinFrequency;
                WriteTankFrequency.FrequencyInterval = ReadTankFrequency.FrequencyInterval;
                WriteTankFrequency.FrequencyLength = ReadTankFrequency.FrequencyLength;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        // 摘要:
        //      启动/运行 速度(包括震动)
        // 参数:
        // Speed:
        //      速度
        // Frequency:
        //      频率
        // Vibrate:
        //      震动
        private void ChangeFrequencyRun(int Speed, int Frequency, bool Vibrate = true)
        {
            try
            {
                // Writes the target frequency, then sets the speed flags; Vibrate false keeps fast
                // feed from vibrating.
                Parameter.WriteStationAttribute.Frequency = Frequency;
                SpeedControlAddress(Speed, Vibrate);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        // 摘要:
        //      手动改变速度频率
        private void ManualChangeFrequency(bool IsEmpty)
        {
            try
            {
                // Time-based ladder for manual and empty runs. The top step is held for 2 ×
                // Duration while the station reports the top frequency (not in empty runs); the
                // other steps last Duration. Example: top 50, interval 5 and Duration 3 give 50
                // for 6 s, then 45, 40 and so on every 3 s down to MinFrequency.
                int Frequency = ReadTankFrequency.MinFrequency + (ReadTankFrequency.FrequencyInterval * ReadTankFrequency.FrequencyLength);
                int NowTime = 1;
                if (Frequency == Parameter.Frequency && !IsEmpty)
                {
                    NowTime = 2;
                }
                // ClearWeight 0 selects stepping by time; any other value stops the run once the
                // weight exceeds it.
                if (WriteTankFrequency.ClearWeight == 0)
                {
                    //如果时间超过了当前频率的时间，则改下一个频率
                    if (IntervalWatch.ElapsedMilliseconds > (ReadControlAddress.Duration * NowTime) * 1000)
                    {
                        //如果当前是快速投料
                        if (Speed == SpeedFrequency)
                        {
                            //如果设置频率比预设频率大，则把预设频率减一级别
                            if (Parameter.Frequency > ReadTankFrequency.MinFrequency)
                            {
                                // Step down one interval. The step time restarts through
                                // FrequencySpeedChange, which the constructor hooks to
                                // Parameter.FrequencyChange.
                                int nFrequency = Parameter.Frequency - ReadTankFrequency.FrequencyInterval;
                                ChangeFrequencyRun(Speed, nFrequency);
                            }
                            else
                            {
                                // At MinFrequency, FeedMode continues in slow feed, which stops
                                // after TimeSpeed3 seconds; otherwise the run stops here.
                                if (ReadControlAddress.FeedMode)
                                {
                                    Speed = SpeedSmall;
                                    ChangeFrequencyRun(Speed, 0);
                                }
                                else
                                {
                                    Stop();
                                }
                            }

                        }
                        else if (ReadControlAddress.FeedMode && Speed == SpeedSmall && IntervalWatch.ElapsedMilliseconds > ReadControlAddress.TimeSpeed3 * 1000)
                        {
                            //小投料
                            Stop();
                        }
                    }
                }
                else
                {
                    if (Parameter.ActualWeight > WriteTankFrequency.ClearWeight)
                    {
                        Stop();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        // 摘要:
        //      称重
        private void ReportTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Runs once after the settling delay. In automatic mode, with the dose still
                // Running, the weight is judged. Above set + Tolerance raises the overweight
                // alarm; below set − CalculateDrop resumes feeding; anything in between completes
                // the dose. Manual mode completes without judging.
                if (SystemState.AM)
                {
                    if (Running)
                    {
                        if (Parameter.ActualWeight > (Parameter.SetValue + Parameter.Tolerance))
                        {
                            // Overweight: Overproof holds the upload until the alarm is cleared,
                            // while StablyWeight saves the data at once.
                            ActualValue = Parameter.ActualWeight;
                            WriteControlAddress.AlarmOverproof = true;
                            Overproof();
                            StablyWeight();
                        }
                        else if (Parameter.ActualWeight < (Parameter.SetValue - Parameter.CalculateDrop))
                        {
                            // Too light: a new segment starts and the tick restarts. Reset leaves
                            // IntervalWatch stopped at 0. Speed = 0 restarts it when the previous
                            // speed was nonzero, and it also makes LowSpeed's choice count as a
                            // change.
                            FrequencySpeedChange();
                            RecordFlowTimer.Start();
                            IntervalWatch.Reset();
                            TotalIntervalWatch.Start();
                            Speed = 0;
                            LowSpeed();
                        }
                        else
                        {
                            // Within tolerance: ends the run, saves, and reports the weight with
                            // IsError false.
                            Running = false;
                            StablyWeight();
                            ActualValue = Parameter.ActualWeight;
                            Parameter.TareWeight = 0;
                            TotalElapsedMilliseconds = 0;
                            UpLoadWeight?.Invoke(TankNo, ActualValue, false);
                        }
                    }
                }
                else
                {
                    // Manual mode ends the run. Only a time-based run (ClearWeight 0) saves
                    // samples and slopes, promotes the table and raises ManualUpLoadWeight.
                    Running = false;
                    ElapsedMilliseconds = 0;
                    ActualValue = Parameter.ActualWeight;
                    Parameter.TareWeight = 0;
                    if (WriteTankFrequency.ClearWeight == 0)
                    {
                        SaveTankTimeValue();
                        SaveBucketFrequency();
                        TempFrequencySlopes1_0();
                        ManualUpLoadWeight?.Invoke(TankNo, ActualValue, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        //摘要：
        //      稳定值
        private void StablyWeight()
        {
            try
            {
                // Appends a final settled-weight sample under its own GUID and speed code 5, which
                // no sampling filter matches. It then saves the samples and the frequency table,
                // promotes the table and zeroes the timing.
                WeightTimeValues Stablyrealvalue = new WeightTimeValues();
                Stablyrealvalue.Group = Group;
                Stablyrealvalue.WorkOrderNo = Parameter.WorkOrderNo;
                Stablyrealvalue.Batch = Parameter.CurrentBatch;
                Stablyrealvalue.TankNo = TankNo;
                Stablyrealvalue.SpeedGUID = Guid.NewGuid().ToString();
                Stablyrealvalue.Frequency = 0;
                Stablyrealvalue.RealTimeValue = Parameter.ActualWeight;
                // Time = last total seconds + settling delay in seconds; e.g. 12.3 + 2000 / 1000 =
                // 14.3.
                Stablyrealvalue.IntervalSecond = TotalElapsedMilliseconds + (ReportTimer.Interval / 1000);
                Stablyrealvalue.BatchSecond = TotalElapsedMilliseconds + (ReportTimer.Interval / 1000);
                Stablyrealvalue.Speed = 5;
                Stablyrealvalue.SetValue = Parameter.SetValue;
                Stablyrealvalue.ControlComment = $"获取{Parameter.Frequency}|写入{Parameter.WriteStationAttribute.Frequency}";
                ListTankTimeValues.Add(Stablyrealvalue);
                SaveTankTimeValue();
                SaveBucketFrequency();
                TempFrequencySlopes1_0();
                // Restart followed by Stop leaves TotalIntervalWatch at 0 and halted until the
                // next start.
                IntervalWatch.Reset();
                TotalIntervalWatch.Restart();
                TotalIntervalWatch.Stop();
                TotalElapsedMilliseconds = 0;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        // 摘要:
        //      超上
        private void Overproof()
        {
            // Waits in a background worker, polling every 20 ms, until AlarmOverproof is cleared
            // (RemoveAlarm does that) or the system leaves running or automatic mode.
            using (BackgroundWorker BW = new BackgroundWorker())
            {
                BW.DoWork += (send, args) =>
                {
                    while (WriteControlAddress.AlarmOverproof)
                    {
                        if (BW.CancellationPending)
                        {
                            args.Cancel = true;
                            return;
                        }
                        if (!SystemState.Running || !SystemState.AM)
                            return;
                        Thread.Sleep(20);
                    }
                };
                // If the system still runs, the dose ends and is reported with IsError true and
                // the overweight ActualValue; otherwise nothing is reported.
                BW.RunWorkerCompleted += (send, args) =>
                {
                    if (!SystemState.Running)
                        return;
                    Running = false;
                    Parameter.TareWeight = 0;
                    TotalElapsedMilliseconds = 0;
                    UpLoadWeight?.Invoke(TankNo, ActualValue, true);
                    BW.Dispose();
                };
                BW.RunWorkerAsync();
            }
        }

        // 摘要:
        //      手动料斗
        public void ManualRun()
        {
            try
            {
                // Manual run in fast feed at the top of the ladder. With ClearWeight 0, a new
                // Group built from the current time becomes WorkOrderNo, Batch restarts at 1, and
                // the working table is emptied, so ManualRealFrequencySlope rebuilds it from
                // measurements.
                Speed = SpeedFrequency;
                FrequencySpeedChange();
                if (WriteTankFrequency.ClearWeight == 0)
                {
                    Group = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fff");
                    Parameter.WorkOrderNo = Group;
                    Parameter.CurrentBatch = 1;
                    TempFrequencySlopes[1].Clear();
                }
                ListTankTimeValues.Clear();
                IntervalWatch.Start();
                TotalIntervalWatch.Start();
                RecordFlowTimer.Start();
                Running = true;
                Parameter.TareWeight = Parameter.Weight;
                int Frequency = ReadTankFrequency.MinFrequency + (ReadTankFrequency.FrequencyInterval * ReadTankFrequency.FrequencyLength);
                ChangeFrequencyRun(Speed, Frequency);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }

        // 摘要:
        //      速度控制地址
        // 参数:
        // Speed:
        //      速度
        // Vibrate:
        //      震动
        private void SpeedControlAddress(int Speed, bool Vibrate = true)
        {
            // Maps a speed code to the output flags. Leakproof is on for all four feed speeds. Run
            // and LowSpeed are on only in fast feed, SmallRun in fast, fast inch and slow,
            // FrequencyInchRun only in fast inch, and InchRun only in slow inch.
            switch (Speed)
            {
                case SpeedFrequency:
                    WriteControlAddress.Run = true;
                    WriteControlAddress.LowSpeed = true;
                    WriteControlAddress.FrequencyInchRun = false;
                    WriteControlAddress.SmallRun = true;
                    WriteControlAddress.Leakproof = true;
                    WriteControlAddress.InchRun = false;
                    // Fast feed vibrates only while the sampling timer runs, vibration is enabled
                    // and the caller allows it.
                    if (RecordFlowTimer.Enabled && ReadControlAddress.VibrateEnable && Vibrate)
                    {
                        WriteControlAddress.Vibrate = true;
                    }
                    else
                    {
                        WriteControlAddress.Vibrate = false;
                    }
                    break;
                case SpeedFrequencyInch:
                    WriteControlAddress.Run = false;
                    WriteControlAddress.LowSpeed = false;
                    WriteControlAddress.FrequencyInchRun = true;
                    WriteControlAddress.SmallRun = true;
                    WriteControlAddress.Leakproof = true;
                    WriteControlAddress.InchRun = false;
                    WriteControlAddress.Vibrate = false;
                    break;
                case SpeedSmall:
                    WriteControlAddress.Run = false;
                    WriteControlAddress.LowSpeed = false;
                    WriteControlAddress.FrequencyInchRun = false;
                    WriteControlAddress.SmallRun = true;
                    WriteControlAddress.Leakproof = true;
                    WriteControlAddress.InchRun = false;
                    WriteControlAddress.Vibrate = false;
                    break;
                case SpeedInch:
                    WriteControlAddress.Run = false;
                    WriteControlAddress.LowSpeed = false;
                    WriteControlAddress.FrequencyInchRun = false;
                    WriteControlAddress.SmallRun = false;
                    WriteControlAddress.Leakproof = true;
                    WriteControlAddress.InchRun = true;
                    WriteControlAddress.Vibrate = false;
                    break;
                // Speed 0 or any other code clears every flag.
                default:
                    WriteControlAddress.Run = false;
                    WriteControlAddress.LowSpeed = false;
                    WriteControlAddress.FrequencyInchRun = false;
                    WriteControlAddress.SmallRun = false;
                    WriteControlAddress.Leakproof = false;
                    WriteControlAddress.InchRun = false;
                    WriteControlAddress.Vibrate = false;
                    break;
            }
        }
        //摘要：
        //     查频率
        private void GetBucketFrequency()
        {
            try
            {
                // Index 0 is created before the queries, so it exists even when loading fails.
                // Stored rows come ordered by Speed and then by descending Frequency.
                TempFrequencySlopes[0] = new AsyncObservableCollection<FrequencySlope>();
                DataSet bFrequency = dbo.Query($"select * from BucketFrequency where TankNo={TankNo}");
                DataSet fSlope = dbo.Query($"select * from FrequencySlope where TankNo={TankNo}  order by Speed,Frequency desc");
                if (fSlope.Tables[0].Rows.Count > 0)
                {
                    // Each column is parsed from text. A failure stops loading at that row, keeps
                    // the entries already added, skips the working copy and the ladder, and logs
                    // the error.
                    foreach (DataRow item in fSlope.Tables[0].Rows)
                    {
                        TempFrequencySlopes[0].Add(new FrequencySlope()
                        {
                            Frequency = int.Parse(item["Frequency"].ToString()),
                            TankNo = TankNo,
                            Slope = double.Parse(item["Slope"].ToString()),
                            Speed = int.Parse(item["Speed"].ToString()),
                            Time = int.Parse(item["Time"].ToString())
                        });
                    }
                    // The working table starts as an unmeasured copy; with no stored rows it is
                    // left as it was.
                    TempFrequencySlopes[1].Clear();
                    foreach (FrequencySlope tempFrequencySlope in TempFrequencySlopes[0])
                    {
                        TempFrequencySlopes[1].Add(new FrequencySlope()
                        {
                            Time = tempFrequencySlope.Time,
                            Frequency = tempFrequencySlope.Frequency,
                            IsRun = false,
                            Percent = 0,
                            Slope = tempFrequencySlope.Slope,
                            TankNo = tempFrequencySlope.TankNo,
                            Speed = tempFrequencySlope.Speed
                        });
                    }
                }
                // Only the first BucketFrequency row is read, and it sets the ladder on both the
                // Read and Write copies. Without a row the ladder keeps its previous values.
                if (bFrequency.Tables[0].Rows.Count > 0)
                {
                    ReadTankFrequency.MinFrequency = int.Parse(bFrequency.Tables[0].Rows[0]["LowFrequency"].ToString());
                    ReadTankFrequency.MaxFrequency = int.Parse(bFrequency.Tables[0].Rows[0]["HighFrequency"].ToString());
                    ReadTankFrequency.FrequencyInterval = int.Parse(bFrequency.Tables[0].Rows[0]["Interval"].ToString());
                    ReadTankFrequency.FrequencyLength = int.Parse(bFrequency.Tables[0].Rows[0]["Length"].ToString());
                    WriteTankFrequency.MaxFrequency = ReadTankFrequency.MaxFrequency;
                    WriteTankFrequency.MinFrequency = ReadTankFrequency.MinFrequency;
                    WriteTankFrequency.FrequencyInterval = ReadTankFrequency.FrequencyInterval;
                    WriteTankFrequency.FrequencyLength = ReadTankFrequency.FrequencyLength;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Record);
            }
        }
        //摘要：
        //      保存频率数据
        private void SaveBucketFrequency()
        {
            try
            {
                // The condition and the working table are taken now: TempFrequencySlopes1_0 and
                // the next Start change both while the worker runs.
                bool save = !SystemState.AM || (SystemState.AM && TempFrequencySlopes[0].Count != 0);
                List<FrequencySlope> slopes = TempFrequencySlopes[1].ToList();
                using (BackgroundWorker BW = new BackgroundWorker())
                {
                    BW.DoWork += (send, args) =>
                    {
                        try
                        {
                            if (save)
                            {
                                // A flagged entry cancels the whole save; otherwise the rows are
                                // written in one ExecuteSqlTran call.
                                if (slopes.Where(al => al.Anomaly).Count() == 0)
                                {
                                    List<string> SqlCommandText = new List<string>();
                                    StringBuilder Sql = new StringBuilder();
                                    // Deletes every stored row for this tank first, so the table
                                    // is replaced rather than merged.
                                    Sql.AppendLine($" delete from [dbo].[FrequencySlope] ");
                                    Sql.AppendLine($" where TankNo={TankNo}");
                                    SqlCommandText.Add(Sql.ToString());
                                    // In manual mode the ladder row is updated or inserted as
                                    // well. AM is read here, when the worker runs, not with the
                                    // snapshot.
                                    if (!SystemState.AM)
                                    {
                                        Sql = new StringBuilder();
                                        Sql.AppendLine(" SET XACT_ABORT OFF ");
                                        Sql.AppendLine(" BEGIN TRAN ");
                                        Sql.AppendLine($" if((select count(*) from [dbo].[BucketFrequency]  where [TankNo]='{TankNo}' )>0) ");
                                        Sql.AppendLine(" 	begin ");
                                        Sql.AppendLine(" 	 update [dbo].[BucketFrequency] ");
                                        Sql.AppendLine($" 	   set [LowFrequency]={ReadTankFrequency.MinFrequency} ");
                                        Sql.AppendLine($" 	   ,[Interval]={ReadTankFrequency.FrequencyInterval} ");
                                        Sql.AppendLine($" 	   ,[HighFrequency]={ReadTankFrequency.MaxFrequency} ");
                                        Sql.AppendLine($" 	   ,[Length]={ReadTankFrequency.FrequencyLength} ");
                                        Sql.AppendLine($" 	 where  [TankNo]='{TankNo}'");
                                        Sql.AppendLine(" 	end ");
                                        Sql.AppendLine(" else ");
                                        Sql.AppendLine(" 	begin ");
                                        Sql.AppendLine(" INSERT INTO [dbo].[BucketFrequency] ");
                                        Sql.AppendLine("            ([TankNo] ");
                                        Sql.AppendLine("            ,[LowFrequency] ");
                                        Sql.AppendLine("            ,[HighFrequency] ");
                                        Sql.AppendLine("            ,[Interval] ");
                                        Sql.AppendLine("            ,[Length]) ");
                                        Sql.AppendLine("      VALUES ");
                                        Sql.AppendLine($"            ({TankNo}");
                                        Sql.AppendLine($"            ,{ReadTankFrequency.MinFrequency} ");
                                        Sql.AppendLine($"            ,{ReadTankFrequency.MaxFrequency} ");
                                        Sql.AppendLine($"            ,{ReadTankFrequency.FrequencyInterval}");
                                        Sql.AppendLine($"            ,{ReadTankFrequency.FrequencyLength})");
                                        Sql.AppendLine(" 	end  ");
                                        Sql.AppendLine(" COMMIT TRAN ");
                                        SqlCommandText.Add(Sql.ToString());
                                    }
                                    // Each entry goes to FrequencySlope, replacing the deleted
                                    // rows, and to FrequencySlopeHistory with its WorkOrderNo and
                                    // Batch. Single quotes in WorkOrderNo are doubled inside the
                                    // literal.
                                    foreach (FrequencySlope tempFrequencySlope in slopes)
                                    {
                                        Sql = new StringBuilder();
                                        Sql.AppendLine(" INSERT INTO [dbo].[FrequencySlope] ");
                                        Sql.AppendLine("            ([Frequency] ");
                                        Sql.AppendLine("            ,[TankNo] ");
                                        Sql.AppendLine("            ,[Slope] ");
                                        Sql.AppendLine("            ,[IsRun] ");
                                        Sql.AppendLine("            ,[SlopePercent] ");
                                        Sql.AppendLine("            ,[Time] ");
                                        Sql.AppendLine("            ,[Speed]) ");
                                        Sql.AppendLine("      VALUES ");
                                        Sql.AppendLine($"            ({tempFrequencySlope.Frequency} ");
                                        Sql.AppendLine($"            ,{tempFrequencySlope.TankNo} ");
                                        Sql.AppendLine($"            ,{tempFrequencySlope.Slope} ");
                                        Sql.AppendLine($"            ,{(tempFrequencySlope.IsRun ? 1 : 0)} ");
                                        Sql.AppendLine($"            ,{tempFrequencySlope.Percent} ");
                                        Sql.AppendLine($"            ,{tempFrequencySlope.Time} ");
                                        Sql.AppendLine($"            ,{tempFrequencySlope.Speed}) ");
                                        SqlCommandText.Add(Sql.ToString());
                                        Sql = new StringBuilder();
                                        Sql.AppendLine(" INSERT INTO [dbo].[FrequencySlopeHistory] ");
                                        Sql.AppendLine("            ([Frequency] ");
                                        Sql.AppendLine("            ,[WorkOrderNo] ");
                                        Sql.AppendLine("            ,[Batch] ");
                                        Sql.AppendLine("            ,[TankNo] ");
                                        Sql.AppendLine("            ,[Slope] ");
                                        Sql.AppendLine("            ,[IsRun] ");
                                        Sql.AppendLine("            ,[SlopePercent] ");
                                        Sql.AppendLine("            ,[Time] ");
                                        Sql.AppendLine("            ,[Speed]) ");
                                        Sql.AppendLine("      VALUES ");
                                        Sql.AppendLine($"            ({tempFrequencySlope.Frequency} ");
                                        Sql.AppendLine($"            ,'{tempFrequencySlope.WorkOrderNo?.Replace("'", "''")}' ");
                                        Sql.AppendLine($"            ,{tempFrequencySlope.Batch} ");
                                        Sql.AppendLine($"            ,{tempFrequencySlope.TankNo} ");
                                        Sql.AppendLine($"            ,{tempFrequencySlope.Slope} ");
                                        Sql.AppendLine($"            ,{(tempFrequencySlope.IsRun ? 1 : 0)} ");
                                        Sql.AppendLine($"            ,{tempFrequencySlope.Percent} ");
                                        Sql.AppendLine($"            ,{tempFrequencySlope.Time} ");
                                        Sql.AppendLine($"            ,{tempFrequencySlope.Speed}) ");
                                        SqlCommandText.Add(Sql.ToString());
                                    }
                                    dbo.ExecuteSqlTran(SqlCommandText);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // 频率数据保存 失败
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Record);
                        }
                    };
                    BW.RunWorkerCompleted += (send, args) =>
                    {
                        BW.Dispose();
                    };
                    BW.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                // 频率数据保存 失败
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Record);
            }
        }
        //摘要：
        //      保存料斗时间数据 +
        private void SaveTankTimeValue()
        {
            try
            {
                // The samples are taken now: the next Start clears the list while the worker runs.
                List<WeightTimeValues> values = ListTankTimeValues.ToList();
                using (BackgroundWorker BW = new BackgroundWorker())
                {
                    BW.DoWork += (send, args) =>
                    {
                        try
                        {
                            // Resolves the current month's sample database, creating it and its
                            // table when needed; null after a failure skips the save.
                            string FlowrecordDBName = this.FlowrecordDBName();
                            if (!string.IsNullOrWhiteSpace(FlowrecordDBName))
                            {
                                List<string> SqlCommandText = new List<string>();
                                foreach (var item in values)
                                {
                                    StringBuilder Sql = new StringBuilder();
                                    Sql.AppendLine($" INSERT INTO {FlowrecordDBName}.[dbo].[flowrecord] ");
                                    Sql.AppendLine("            ([WorkOrderNo] ");
                                    Sql.AppendLine("            ,[Batch] ");
                                    Sql.AppendLine("            ,[TankNo] ");
                                    Sql.AppendLine("            ,[SpeedGUID] ");
                                    Sql.AppendLine("            ,[SetValue] ");
                                    Sql.AppendLine("            ,[Speed] ");
                                    Sql.AppendLine("            ,[BatchSecond] ");
                                    Sql.AppendLine("            ,[Frequency] ");
                                    Sql.AppendLine("            ,[IntervalSecond] ");
                                    Sql.AppendLine("            ,[RealTimeValue] ");
                                    Sql.AppendLine("            ,[Comment] ");
                                    Sql.AppendLine("            ,[IsRun] ");
                                    Sql.AppendLine("            ,[Slope]) ");
                                    Sql.AppendLine("      VALUES ");
                                    Sql.AppendLine($"            ('{item.WorkOrderNo?.Replace("'", "''")}' ");
                                    Sql.AppendLine($"            ,{item.Batch} ");
                                    Sql.AppendLine($"            ,{item.TankNo} ");
                                    Sql.AppendLine($"            ,'{item.SpeedGUID}' ");
                                    Sql.AppendLine($"            ,{item.SetValue} ");
                                    Sql.AppendLine($"            ,{item.Speed} ");
                                    Sql.AppendLine($"            ,{item.BatchSecond} ");
                                    Sql.AppendLine($"            ,{item.Frequency} ");
                                    Sql.AppendLine($"            ,{item.IntervalSecond} ");
                                    Sql.AppendLine($"            ,{item.RealTimeValue} ");
                                    Sql.AppendLine($"            ,'{item.ControlComment}' ");
                                    Sql.AppendLine($"            ,{(item.IsRun ? 1 : 0)} ");
                                    Sql.AppendLine($"            ,{item.Slope}) ");
                                    SqlCommandText.Add(Sql.ToString());
                                }
                                // All samples of the dose are inserted in one ExecuteSqlTran call.
                                dbo.ExecuteSqlTran(SqlCommandText);
                            }
                        }
                        catch (Exception ex)
                        {
                            // 采样数据 保存失败
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.Record);
                        }
                    };
                    BW.RunWorkerCompleted += (send, args) =>
                    {
                        BW.Dispose();
                    };
                    BW.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                // 采样数据 保存失败
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Record);
            }
        }
        //摘要：
        //     采样库
        private string FlowrecordDBName()
        {
            try
            {
                DateTime DT = DateTime.Now;
                // AddDays(1 − Day) moves to day 1 of the current month, so one database holds a
                // whole month. Any day of a month yields Flowrecord_ followed by that month's
                // first day as yyyyMMdd.
                string Time = DT.AddDays(1 - DT.Day).ToString("yyyyMMdd");
                string DBName = string.Format("Flowrecord_{0}", Time);
                string SqlCommandText = string.Format("select COUNT(*) from sys.sysdatabases where name='{0}'", DBName);
                int count = (int)dbo.ExecuteScalar(SqlCommandText);
                // Creates the database only when sys.sysdatabases has no entry with that name.
                if (!(count > 0))
                {
                    StringBuilder Sql = new StringBuilder();
                    FilesOperation FilesOp = new FilesOperation();
                    FilesOp.CreateDirectory(@"D:\Program Files\DB");
                    Sql.AppendLine(" USE [master] ");
                    Sql.AppendLine($" CREATE DATABASE [{DBName}] ");
                    Sql.AppendLine("  CONTAINMENT = NONE ");
                    Sql.AppendLine("  ON  PRIMARY  ");
                    Sql.AppendLine($" ( NAME = N'{DBName}', FILENAME = N'D:\\Program Files\\DB\\{DBName}.mdf' , SIZE = 5120KB , MAXSIZE = UNLIMITED, FILEGROWTH = 1024KB ) ");
                    Sql.AppendLine("  LOG ON  ");
                    Sql.AppendLine($" ( NAME = N'{DBName}_log', FILENAME = N'D:\\Program Files\\DB\\{DBName}_log.ldf' , SIZE = 9216KB , MAXSIZE = 2048GB , FILEGROWTH = 10%) ");
                    Sql.AppendLine($@"ALTER DATABASE[{DBName}] SET COMPATIBILITY_LEVEL = 110
                                                    IF(1 = FULLTEXTSERVICEPROPERTY('IsFullTextInstalled'))
                                                    begin
                                                    EXEC[{DBName}].[dbo].[sp_fulltext_database] @action = 'enable'
                                                    end
                                                    ALTER DATABASE[{DBName}] SET ANSI_NULL_DEFAULT OFF
                                                    ALTER DATABASE[{DBName}] SET ANSI_NULLS OFF
                                                    ALTER DATABASE[{DBName}] SET ANSI_PADDING OFF
                                                    ALTER DATABASE[{DBName}] SET ANSI_WARNINGS OFF
                                                    ALTER DATABASE[{DBName}] SET ARITHABORT OFF
                                                    ALTER DATABASE[{DBName}] SET AUTO_CLOSE OFF
                                                    ALTER DATABASE[{DBName}] SET AUTO_CREATE_STATISTICS ON
                                                    ALTER DATABASE[{DBName}] SET AUTO_SHRINK OFF
                                                    ALTER DATABASE[{DBName}] SET AUTO_UPDATE_STATISTICS ON
                                                    ALTER DATABASE[{DBName}] SET CURSOR_CLOSE_ON_COMMIT OFF
                                                    ALTER DATABASE[{DBName}] SET CURSOR_DEFAULT  GLOBAL
                                                    ALTER DATABASE[{DBName}] SET CONCAT_NULL_YIELDS_NULL OFF
                                                    ALTER DATABASE[{DBName}] SET NUMERIC_ROUNDABORT OFF
                                                    ALTER DATABASE[{DBName}] SET QUOTED_IDENTIFIER OFF
                                                    ALTER DATABASE[{DBName}] SET RECURSIVE_TRIGGERS OFF
                                                    ALTER DATABASE[{DBName}] SET DISABLE_BROKER
                                                    ALTER DATABASE[{DBName}] SET AUTO_UPDATE_STATISTICS_ASYNC OFF
                                                    ALTER DATABASE[{DBName}] SET DATE_CORRELATION_OPTIMIZATION OFF
                                                    ALTER DATABASE[{DBName}] SET TRUSTWORTHY OFF
                                                    ALTER DATABASE[{DBName}] SET ALLOW_SNAPSHOT_ISOLATION OFF
                                                    ALTER DATABASE[{DBName}] SET PARAMETERIZATION SIMPLE
                                                    ALTER DATABASE[{DBName}] SET READ_COMMITTED_SNAPSHOT OFF
                                                    ALTER DATABASE[{DBName}] SET HONOR_BROKER_PRIORITY OFF
                                                    ALTER DATABASE[{DBName}] SET RECOVERY SIMPLE
                                                    ALTER DATABASE[{DBName}] SET MULTI_USER
                                                    ALTER DATABASE[{DBName}] SET PAGE_VERIFY CHECKSUM
                                                    ALTER DATABASE[{DBName}] SET DB_CHAINING OFF
                                                    ALTER DATABASE[{DBName}] SET FILESTREAM(NON_TRANSACTED_ACCESS = OFF)
                                                    ALTER DATABASE[{DBName}] SET TARGET_RECOVERY_TIME = 0 SECONDS
                                                    ALTER DATABASE[{DBName}] SET READ_WRITE");
                    dbo.ExecuteNonQuery(Sql.ToString());
                }
                // The table check runs on every call, including for an existing database.
                CreateTableflowrecord(DBName);
                return DBName;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Record);
                return null;
            }
        }
        //摘要：
        //     采样表
        private void CreateTableflowrecord(string DBName)
        {
            try
            {
                // Creates flowrecord in that database when it is missing. Its numeric columns keep
                // two decimals, and CreateTime defaults to the insert time. The select result is
                // not used.
                StringBuilder Sql = new StringBuilder();
                Sql.AppendLine($" if object_id(N'{DBName}.dbo.flowrecord',N'U') is not null ");
                Sql.AppendLine(" begin ");
                Sql.AppendLine("     select 1 ");
                Sql.AppendLine(" end ");
                Sql.AppendLine(" else ");
                Sql.AppendLine(" begin ");
                Sql.AppendLine($" USE [{DBName}] ");
                Sql.AppendLine(" SET ANSI_NULLS ON ");
                Sql.AppendLine(" SET QUOTED_IDENTIFIER ON ");
                Sql.AppendLine(" CREATE TABLE [dbo].[flowrecord]( ");
                Sql.AppendLine(" 	[ID] [bigint] IDENTITY(1,1) NOT NULL, ");
                Sql.AppendLine(" 	[WorkOrderNo] [nvarchar](100) NOT NULL, ");
                Sql.AppendLine(" 	[Batch] [int] NOT NULL, ");
                Sql.AppendLine(" 	[TankNo] [int] NOT NULL, ");
                Sql.AppendLine(" 	[SpeedGUID] [nvarchar](100) NOT NULL, ");
                Sql.AppendLine(" 	[SetValue] [decimal](18, 2) NOT NULL, ");
                Sql.AppendLine(" 	[Speed] [int] NOT NULL, ");
                Sql.AppendLine(" 	[Frequency] [decimal](18, 2) NOT NULL, ");
                Sql.AppendLine(" 	[BatchSecond] [decimal](18, 2) NOT NULL, ");
                Sql.AppendLine(" 	[IntervalSecond] [decimal](18, 2) NOT NULL, ");
                Sql.AppendLine(" 	[RealTimeValue] [decimal](18, 2) NOT NULL, ");
                Sql.AppendLine(" 	[Slope] [decimal](18, 2) NOT NULL, ");
                Sql.AppendLine(" 	[IsRun] [bit] NOT NULL, ");
                Sql.AppendLine(" 	[CreateTime] [datetime] NOT NULL, ");
                Sql.AppendLine(" 	[Comment] [nvarchar](200) NOT NULL, ");
                Sql.AppendLine("  CONSTRAINT [PK_flowrecord] PRIMARY KEY CLUSTERED  ");
                Sql.AppendLine(" ( ");
                Sql.AppendLine(" 	[ID] ASC ");
                Sql.AppendLine(" )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY] ");
                Sql.AppendLine(" ) ON [PRIMARY] ");
                Sql.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_Batch]  DEFAULT ((0)) FOR [Batch] ");
                Sql.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_TankNo]  DEFAULT ((0)) FOR [TankNo] ");
                Sql.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_SetValue]  DEFAULT ((0)) FOR [SetValue] ");
                Sql.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_Speed]  DEFAULT ((0)) FOR [Speed] ");
                Sql.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_BatchSecond]  DEFAULT ((0)) FOR [BatchSecond] ");
                Sql.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_IsRun]  DEFAULT ((0)) FOR [IsRun] ");
                Sql.AppendLine(" ALTER TABLE [dbo].[flowrecord] ADD  CONSTRAINT [DF_flowrecord_CreateTime]  DEFAULT (getdate()) FOR [CreateTime] ");
                Sql.AppendLine("     select 0 ");
                Sql.AppendLine(" end ");
                dbo.ExecuteScalar(Sql.ToString());
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Record);
            }
        }
        //摘要：
        //      保存手动点动PC数据
        private void SaveManualInchPC()
        {
            try
            {
                // Writes every ReaTimeInchValues entry to InchRecord in one transaction,
                // synchronously on the caller's thread.
                List<string> SqlCommandText = new List<string>();
                foreach (var item in ReaTimeInchValues)
                {
                    StringBuilder Sql = new StringBuilder();
                    Sql.AppendLine(" INSERT INTO [dbo].[InchRecord] ");
                    Sql.AppendLine("            ([HGroup] ");
                    Sql.AppendLine("            ,[RNum] ");
                    Sql.AppendLine("            ,[InchOn] ");
                    Sql.AppendLine("            ,[Weight]) ");
                    Sql.AppendLine("      VALUES ");
                    Sql.AppendLine($"            ('{item.HGroup}' ");
                    Sql.AppendLine($"            ,{item.RNum} ");
                    Sql.AppendLine($"            ,{item.InchOn} ");
                    Sql.AppendLine($"            ,{item.Weight}) ");
                    SqlCommandText.Add(Sql.ToString());
                }
                dbo.ExecuteSqlTran(SqlCommandText);
            }
            catch (Exception ex)
            {
                // 采样数据 保存失败
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Record);
            }
        }
        #endregion

        #region 其他

        // 摘要:
        //      清除超差
        public void RemoveAlarm()
        {
            // Clearing the alarm lets the Overproof worker finish and report the overweight dose;
            // the total time also resets.
            WriteControlAddress.AlarmOverproof = false;
            TotalElapsedMilliseconds = 0;
        }

        // 摘要:
        //      测试
        public void Test()
        {
        }

        //摘要：
        //      释放资源
        public void Dispose()
        {
            // Ends the run and closes the sampling timer, then clears the samples and displayed
            // values.
            Running = false;
            RecordFlowTimer.Close();
            ListTankTimeValues.Clear();
            Flow = 0;
            ElapsedMilliseconds = 0;
            TotalElapsedMilliseconds = 0;
            Running = false;
        }

        #endregion

        #region 命令

        // 摘要:
        //      启动
        public RelayCommand ClickCommand { get; }
        // 摘要:
        //      启动
        public RelayCommand ClickCommandStart { get; }
        // 摘要:
        //      停止
        public RelayCommand ClickCommandStop { get; }
        // 摘要:
        //      手动
        public RelayCommand ClickCommandManual { get; }
        
        // 摘要:
        //      启动
        public void Start(object obj)
        {
            try
            {
                // Command form of Start; the returned tare is discarded.
                Start(out double TareWeight);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }

        }
        // 摘要:
        //      停止
        public void Stop(object obj)
        {
            try
            {
                // Command stop: clears the tare and the manual scale number, then runs BStop.
                Parameter.TareWeight = 0;
                SystemState.ManualScaleNO = 0;
                BStop();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
        }
        // 摘要:
        //      手动
        public void Manual(object obj)
        {
            try
            {
                // A manual run starts only outside emergency stop and with the hopper weight above
                // BucketFloor. This tank then becomes SystemState.ManualScaleNO.
                if (!SystemState.Scram)
                {
                    if (Parameter.Weight > SystemState.BucketFloor)
                    {
                        SystemState.ManualScaleNO = Parameter.Number;
                        TotalIntervalWatch.Reset();
                        TotalElapsedMilliseconds = 0;
                        // The ladder edited on WriteTankFrequency becomes the one
                        // ManualChangeFrequency reads.
                        ReadTankFrequency.MinFrequency = WriteTankFrequency.MinFrequency;
                        ReadTankFrequency.FrequencyInterval = WriteTankFrequency.FrequencyInterval;
                        ReadTankFrequency.FrequencyLength = WriteTankFrequency.FrequencyLength;
                        ManualRun();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }

        }

        #endregion

    }
}
