/*
 * Runs one weighing station through a recipe. It waits for the scale to settle, checks the scale
 * weight, doses its tanks one at a time until none are pending, then reports completion. Start
 * polls Parameter.Steady on a BackgroundWorker and calls CheckWeight, which sends station 1 to
 * FirstReview, checks other measuring stations against MeasuringBucketWeight, and completes the
 * rest at once. Dosing loops through TankRun, or EmptyRunTankRun in empty-run mode: each tank's
 * UpLoadWeight event reaches Station_UpLoadWeight, which records the result and calls the runner
 * again for the next pending entry. FormulaModels, Parameter and SystemState are the state every
 * step reads, and Reset returns the station to idle between recipes.
 */
using ControllerDAL;
using ControllerLib.Business.Model;
using ControllerLib.Business.Model.CommonEnum;
using ControllerModel;
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Common;
using System.ComponentModel;
using System.Threading;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// 站
    /// </summary>
    public class Station : INotifyPropertyChanged
    {
        #region Public veriable
        /// <summary>
        /// 站的编号，1，2，3
        /// </summary>
        public int Number { get; }
        /// <summary>
        /// 每站的槽的数量
        /// </summary>
        public int Each { get; }
        /// <summary>
        /// 槽数组
        /// </summary>
        public BaseTank[] Tanks { get; }
        /// <summary>
        /// 定站参数
        /// </summary>
        public StationParameter Parameter { get; }
        /// <summary>
        /// 定站参数状态写回模型
        /// </summary>
        StationAttributeModel StationParameter { get; }

        /// <summary>
        /// Redis数据库，存放感应器实际数值和秤数值为动态数据
        /// </summary>
        public RedisDatabaseEx redisTIEx { get; }
        /// <summary>
        /// Redis数据库，存放所有程序固定配置数据
        /// </summary>
        public RedisDatabaseEx redisDbEx { get; }
        /// <summary>
        /// 阶段速度改变处理类
        /// </summary>
        SpeedControl SpeedChangeControl { get; }
        /// <summary>
        /// PLC点位服务器
        /// </summary>
        DeviceService deviceService { get; }
        /// <summary>
        /// 配方
        /// </summary>
        public List<ControllerLib.Business.Model.FormulaModel> FormulaModels
        {
            get
            {
                return _FormulaModels;
            }
            set
            {
                // The setter raises the FormulaModels change even when the same list is assigned
                // again, so reassigning a list always makes bound views refresh.
                if (_FormulaModels != value)
                {
                     _FormulaModels = value;
                }
                OnPropertyChanged("FormulaModels");
            }
        }
        /// <summary>
        /// 秤斗总重,用于进行配方换退料时的重量确认 毛重
        /// </summary>
        public double MeasuringBucketWeight { get; set; }
        /// <summary>
        /// 除铁站/非除铁站
        /// </summary>
        public StationEnum StationTank { get; set; }
        /// <summary>
        /// 站是否完成
        /// </summary>
        public bool IsComplete { get; set; }
        /// <summary>
        /// 系统运行状态
        /// </summary>
        public SystemState SystemState { get; }
        #endregion
        #region Private veriable
        /// <summary>
        /// 定站分组数据，用与控制此站的启止等状态
        /// </summary>
        Group GroupState;
        public List<ControllerLib.Business.Model.FormulaModel> _FormulaModels = null;
        WeighingRecord dboWeighingRecord;
        #endregion
        #region Event
        /// <summary>
        /// 定站计量完成的委托
        /// </summary>
        /// <param name="Number">此定站的编号</param>
        public delegate void StationEventArgs(int Number);
        /// <summary>
        /// 定站计量完成的事件
        /// </summary>
        public event StationEventArgs WeighComplete;
        /// <summary>
        /// 定站计量单个槽完成的事件
        /// </summary>
        public event TankWeighingEventArgs TankMeasuringComplete;
        /// <summary>
        /// 配方每个槽完成发送事件
        /// </summary>
        /// <param name="Number"></param>
        public delegate void TankWeighingEventArgs(int Number, WeighingRecordModel weighingRecordModel);
        /// <summary>
        /// 绑定改变事件
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Public Funciton
        /// <summary>
        /// 一个站的构造函数
        /// </summary>
        /// <param name="StationNumber">定站编号</param>
        /// <param name="Each">每站的定量斗的个数</param>
        /// <param name="Parameter">定站参数</param>
        /// <param name="TankControls">槽控制模型</param>
        /// <param name="redisDbEx">Redis数据库，存储动态数据</param>
        public Station(int StationNumber, int Each, StationParameter Parameter, TankControl[] TankControls, RedisDatabaseEx redisDbEx, RedisDatabaseEx redisTIEx, DeviceService deviceService, SystemState SystemState, Dictionary<string, string> systemConfig)
        {
            Number = StationNumber;
            this.Each = Each;
            IsComplete = false;
            this.SystemState = SystemState;
            this.Parameter = Parameter;
            this.Parameter.SetValueChange += Parameter_SetValueChange;
            this.redisTIEx = redisTIEx;
            this.redisDbEx = redisDbEx;
            this.deviceService = deviceService;
            // One slot per tank; the loop below fills every slot before any other method reads
            // Tanks.
            Tanks = new BaseTank[Each];
            SpeedChangeControl = new SpeedControl(redisDbEx);
            FormulaModels = new List<FormulaModel>();
            // FirstOrDefault leaves GroupState null when deviceService has no StationState group
            // with this station's number.
            GroupState = deviceService.Groups.Where(g => g.Name == "StationState" && g.Num == Number).FirstOrDefault();
            for (int i = 0; i < Tanks.Length; i++)
            {
                // Tank numbers run on across stations: station Number owns (Number-1)*Each+1 to
                // Number*Each, so with Each=4 station 2 builds tanks 5, 6, 7 and 8. The same range
                // test, TankNo > (Number-1)*Each && TankNo <= Number*Each, selects this station's
                // recipe entries below.
                Tanks[i] = new BaseTank(Parameter, (Number - 1) * Each + i + 1, TankControls, redisDbEx, null, SystemState, systemConfig);
                Tanks[i].ChangeFrequency += Station_ChangeFrequency;
                // UpLoadWeight drives the dosing loop through Station_UpLoadWeight, while
                // ManualUpLoadWeight only reports a record and does not advance it.
                Tanks[i].UpLoadWeight += Station_UpLoadWeight;
                Tanks[i].ManualUpLoadWeight += Station_ManualUpLoadWeight;
            }

            // Both keys are needed to build the connection string; if either is missing, the
            // parameterless WeighingRecord is used.
            if (systemConfig.ContainsKey("connstring") && systemConfig.ContainsKey("DBIP"))
            {
                // The connstring value is a format template: DBIP fills {0} and 15 fills {1}.
                dboWeighingRecord = new WeighingRecord(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
            }
            else
            {
                dboWeighingRecord = new WeighingRecord();
            }
        }
        /// <summary>
        /// 此站开始
        /// </summary>
        public void Start()
        {
            try
            {
                // When the system is not running nothing is scheduled, so IsComplete stays false
                // and WeighComplete is not raised.
                if (!SystemState.Running) return;
                using (BackgroundWorker worker = new BackgroundWorker())
                {
                    worker.DoWork += (send, args) =>
                    {
                        // Polls every 20 ms until the scale reports steady. A stop also ends the
                        // loop, and the completion handler then skips CheckWeight because Running
                        // is false.
                        while (!Parameter.Steady)
                        {
                            if(worker.CancellationPending)
                            {
                                args.Cancel = true;
                                return;
                            }
                            if (!SystemState.Running) return;
                            Thread.Sleep(20);
                        }
                    };
                    worker.RunWorkerCompleted += (send, args) =>
                    {
                        if (!SystemState.Running) return;
                        CheckWeight();
                        worker.Dispose();
                    };
                    worker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.定时发生);
            }
        }
        /// <summary>
        /// 配方定量
        /// </summary>
        void CheckWeight()
        {
            try
            {
                // Only measuring and non-measuring stations are handled. Any other StationTank
                // value, such as Empty after Reset, falls into the empty else branch: nothing
                // runs, IsComplete stays false and WeighComplete is not raised.
                if (StationTank == StationEnum.MeasuringTank || StationTank == StationEnum.NotMeasuringTank)
                {
                    if (Number == 1)
                    {
                        //除铁站，经过第一次复核
                        FirstReview();
                    }
                    else
                    {
                        // Stations other than 1 re-check the scale only when no recipe entry
                        // carries an error and this is a measuring station. Otherwise, including
                        // when FormulaModels is null, the station completes at once.
                        if (FormulaModels != null && FormulaModels.Count(tk => tk.IsError > 0) == 0 && StationTank == StationEnum.MeasuringTank)
                        {
                            //其它站，秤，经过第二次复核
                            if (Parameter.ActualWeight > MeasuringBucketWeight + SystemState.ScaleToleranceCeiling || Parameter.ActualWeight < MeasuringBucketWeight - SystemState.ScaleToleranceFloor)
                            {
                                // The gross weight is outside MeasuringBucketWeight plus
                                // ScaleToleranceCeiling or minus ScaleToleranceFloor. For example,
                                // bucket 500, ceiling 10 and floor 5 accept 495 to 510 inclusive,
                                // while 512 raises the alarm and waits in ReviewOverproof.
                                Parameter.WriteStationAttribute.ReweighingOverproof = true;
                                ReviewOverproof();
                            }
                            else
                            { 
                                // This goes straight to EmptyRunTankRun, without the pending-entry
                                // pre-check that EmptyRunMeasuring makes for station 1.
                                if(SystemState.EmptyRun)
                                {
                                    //空转
                                    EmptyRunTankRun();
                                }
                                else
                                {
                                    //其它站，第二次复核后正常，开始计量
                                    Measuring();
                                }
                            }
                        }
                        else
                        {
                            //其它秤直接完成
                            ScaleStationComplete();
                        }
                    }
                }
                else//空料斗，直接如流程，因为空站往下也有料含铁
                {
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.定时发生);
            }
        }
        /// <summary>
        /// 除铁站秤体重量复核
        /// </summary>
        void FirstReview()
        {
            using (BackgroundWorker worker = new BackgroundWorker())
            {
                worker.DoWork += (send, args) =>
                {
                    // Station 1 checks against the fixed BucketFloor..BucketCeiling range rather
                    // than a saved bucket weight. While the weight is out of range the alarm flag
                    // is set again every 200 ms, so clearing it from outside lasts only until the
                    // next pass.
                    while (Parameter.ActualWeight > SystemState.BucketCeiling || Parameter.ActualWeight < SystemState.BucketFloor)
                    {
                        if (worker.CancellationPending)
                        {
                            args.Cancel = true;
                            return;
                        }
                        // Stopping or leaving automatic mode ends the wait with the alarm cleared.
                        // If the system is still Running, the completion handler then goes on to
                        // measuring although the weight never came back into range.
                        if (!SystemState.Running || !SystemState.AM)
                        {
                            Parameter.WriteStationAttribute.ReweighingOverproof = false;
                            return;
                        }
                        Parameter.WriteStationAttribute.ReweighingOverproof = true;
                        Thread.Sleep(200);
                    }
                };
                worker.RunWorkerCompleted += (send, args) =>
                {
                    if (!SystemState.Running) return;
                    // A raised flag means the weight was out of range at least once; it stays set
                    // for one more second before being cleared.
                    if (Parameter.WriteStationAttribute.ReweighingOverproof) Thread.Sleep(1000);
                    Parameter.WriteStationAttribute.ReweighingOverproof = false;
                    // Station 1 enters empty-run mode through EmptyRunMeasuring, which first
                    // checks that a pending entry exists.
                    if (SystemState.EmptyRun)
                    {
                        //空转
                        EmptyRunMeasuring();
                    }
                    else
                    {
                        Measuring();
                    }
                    worker.Dispose();
                };
                worker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// 复核超标
        /// </summary>
        void ReviewOverproof()
        {
            using (BackgroundWorker worker = new BackgroundWorker())
            {
                worker.DoWork += (send, args) =>
                {
                    // Waits until the alarm flag is cleared from outside, for example by
                    // RemoveAlarm, or until the system stops or leaves automatic mode.
                    while (Parameter.WriteStationAttribute.ReweighingOverproof)
                    {
                        if (worker.CancellationPending)
                        {
                            args.Cancel = true;
                            return;
                        }
                        //只有自动才复核
                        if (!SystemState.Running || !SystemState.AM) return;
                        Thread.Sleep(200);
                    }
                };
                worker.RunWorkerCompleted += (send, args) =>
                {
                    // Only a stop cancels the follow-up; leaving automatic mode still marks the
                    // entries and completes the station.
                    if (!SystemState.Running) return;
                    Parameter.WriteStationAttribute.ReweighingOverproof = false;
                    // Marks as error 2 every entry numbered above the previous station's last
                    // tank, which includes entries of later stations, then completes this station
                    // without dosing.
                    FormulaModels.Where(tk=> tk.TankNo > (Number - 1) * Each).ToList().ForEach(ie => ie.IsError = 2);
                    ScaleStationComplete();
                    worker.Dispose();
                };
                worker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// 空转计量
        /// </summary>
        void EmptyRunMeasuring()
        {
            Task task = new Task(() =>
            {
                // Counts this station's entries that are error-free and not yet complete; unlike
                // Measuring, it does not require SetValue above zero.
                if (FormulaModels != null && FormulaModels.Count(tk => tk.TankNo > (Number - 1) * Each && tk.TankNo <= Number * Each && tk.IsError == 0 && !tk.IsComplete) > 0)
                {
                    EmptyRunTankRun();
                }
                else
                {
                    //复核后正常，但没有下料槽，则完成
                    ScaleStationComplete();
                }
            }
            );
            task.Start();
        }
        /// <summary>
        /// 空转料斗生料
        /// </summary>
        void EmptyRunTankRun()
        {
            try
            {
                Task task = new Task(() =>
                {

                    // The outer test ignores IsError while the selection below requires IsError 0.
                    // When only errored entries remain, TankFormula is null and the station
                    // completes.
                    if (FormulaModels.Count(tk => tk.TankNo > (Number - 1) * Each && tk.TankNo <= Number * Each && !tk.IsComplete) > 0)
                    {
                        FormulaModel TankFormula = FormulaModels.Where(tk => tk.TankNo > (Number - 1) * Each && tk.TankNo <= Number * Each &&tk.IsError == 0 && !tk.IsComplete).FirstOrDefault();
                        if (TankFormula != null)
                        {
                            // Recipe values are scaled by 1000 for the parameter, so a SetValue of
                            // 2.5 becomes 2500. Tolerance is set equal to Drop, so a drop of 0.2
                            // gives 200 for both.
                            Parameter.SetValue = TankFormula.SetValue * 1000;
                            //空转假设下料速度一样快
                            Parameter.CalculateDrop = 0.5;
                            Parameter.Drop = TankFormula.Drop * 1000;
                            Parameter.Tolerance = TankFormula.Drop * 1000;//误差即为落差
                            // Only the tank whose number matches the chosen entry is started, and
                            // break ends the search after scheduling it. If no tank matches,
                            // nothing further is started.
                            foreach (BaseTank BaseTankItem in Tanks)
                            {
                                if (BaseTankItem.TankNo == TankFormula.TankNo)
                                {
                                    using (BackgroundWorker worker = new BackgroundWorker())
                                    {
                                        worker.DoWork += (send, args) =>
                                        {
                                            while (!Parameter.Steady)
                                            {
                                                if (worker.CancellationPending)
                                                {
                                                    args.Cancel = true;
                                                    return;
                                                }
                                                if (!SystemState.Running) return;
                                                Thread.Sleep(20);
                                            }
                                        };
                                        worker.RunWorkerCompleted += (send, args) =>
                                        {
                                            if (!SystemState.Running) return;
                                            // EmptyRunStart hands back the tare it held before
                                            // this start, which is kept as the recipe's tare.
                                            BaseTankItem.EmptyRunStart(out double tareWeight);
                                            TankFormula.TareWeight = tareWeight;
                                            worker.Dispose();
                                        };
                                        worker.RunWorkerAsync();
                                    }
                                    break;
                                }
                            }
                        }
                        else//没有料槽，则完成
                        {
                            ScaleStationComplete();
                        }
                    }
                    else//没有料槽，则完成
                    {
                        ScaleStationComplete();
                    }
                }
    );
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.定时发生);
            }
        }
        /// <summary>
        /// 开始计量
        /// </summary>
        void Measuring()
        {
            Task task = new Task(() =>
            {
                // An entry is pending when it lies in this station's range, has SetValue above
                // zero, no error and is not complete. Entries with SetValue 0 are never dosed.
                if (FormulaModels != null && FormulaModels.Count(tk => tk.TankNo > (Number - 1) * Each && tk.TankNo <= Number * Each && tk.SetValue > 0 && tk.IsError == 0 && !tk.IsComplete) > 0)
                {
                    TankRun(); 
                }
                else
                {
                    //复核后正常，但没有下料槽，则完成
                    ScaleStationComplete();
                }
            }
            );
            task.Start();
        }
        /// <summary>
        /// 料斗生料
        /// </summary>
        void TankRun()
        {
            try
            {
                Task task = new Task(() =>
                {

                    if (FormulaModels.Count(tk => tk.TankNo > (Number - 1) * Each && tk.TankNo <= Number * Each && tk.SetValue > 0 && tk.IsError == 0 && !tk.IsComplete) > 0)
                    {
                        // FirstOrDefault takes pending entries in list order, so the order of
                        // FormulaModels, not the tank number, decides the dosing order.
                        FormulaModel TankFormula = FormulaModels.Where(tk => tk.TankNo > (Number - 1) * Each && tk.TankNo <= Number * Each && tk.SetValue > 0 && tk.IsError == 0 && !tk.IsComplete).FirstOrDefault();
                        if (TankFormula != null && TankFormula.SetValue > 0)
                        {
                            //设置计量信息
                            Parameter.SetValue = TankFormula.SetValue * 1000;
                            // The parameter holds only the active tank's target;
                            // Station_UpLoadWeight zeroes all three values once that tank reports.
                            Parameter.Drop = TankFormula.Drop * 1000;
                            Parameter.Tolerance = TankFormula.Tolerance * 1000;
                            foreach (BaseTank BaseTankItem in Tanks)
                            {
                                if (BaseTankItem.TankNo == TankFormula.TankNo)
                                {
                                    //等待计量稳定
                                    using (BackgroundWorker worker = new BackgroundWorker())
                                    {
                                        worker.DoWork += (send, args) =>
                                        {
                                            while (!Parameter.Steady)
                                            {
                                                if (worker.CancellationPending)
                                                {
                                                    args.Cancel = true;
                                                    return;
                                                }
                                                if (!SystemState.Running) return;
                                                Thread.Sleep(20);
                                            }
                                        };
                                        worker.RunWorkerCompleted += (send, args) =>
                                        {
                                            if (!SystemState.Running) return;
                                            // Start returns a tare weight through its out
                                            // parameter, which is stored on the recipe entry. When
                                            // the tank's UpLoadWeight event fires,
                                            // Station_UpLoadWeight calls this method again for the
                                            // next entry.
                                            BaseTankItem.Start(out double tareWeight);
                                            TankFormula.TareWeight = tareWeight;
                                            worker.Dispose();
                                        };
                                        worker.RunWorkerAsync();
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            ScaleStationComplete();
                        }
                    }
                    else
                    {
                        //没有料槽，则完成
                        ScaleStationComplete();
                    }
                }
                );
            task.Start();
            }
            catch(Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.定时发生);
            }
        }
        /// <summary>
        /// 秤完成，启动秤完成事件
        /// </summary>
        void ScaleStationComplete()
        {
            IsComplete = true;
            // Saves the scale's gross weight at completion into MeasuringBucketWeight, the value
            // the tolerance check in CheckWeight compares against. IsComplete stays true until
            // Reset.
            MeasuringBucketWeight = Parameter.ActualWeight;
            WeighComplete?.Invoke(Number);
        }
        /// <summary>
        /// 槽计量上传动作
        /// </summary>
        /// <param name="TankNo">槽号</param>
        /// <param name="ActualValue">实际重量</param>
        private void Station_UpLoadWeight(int TankNo, double ActualValue, bool IsError)
        {
            try
            {
                if (FormulaModels != null)
                {
                    // The lookup covers all entries, not just this station's range. An unknown
                    // TankNo skips the bookkeeping but still continues the sequence below.
                    FormulaModel formulaModel = FormulaModels.Where(tk => tk.TankNo == TankNo).FirstOrDefault();
                    if (formulaModel!=null)
                    {
                        Parameter.SetValue = 0;//设定值归零
                        Parameter.Drop = 0;//落差为0
                        Parameter.Tolerance = 0;//误差归零
                        formulaModel.IsComplete = true;
                        // IsError 1 marks a tank's own failure; 2 marks entries skipped because of
                        // an earlier failure or a review alarm.
                        formulaModel.IsError = IsError?1:0;
                        // Converts back to recipe units, so a reported 2480 becomes 2.48.
                        formulaModel.ActualValue = ActualValue / 1000.0;
                        //不是空转才记录
                        if (!SystemState.EmptyRun)
                        {
                            WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                            weighingRecordModel.WorkOrderNo = Parameter.WorkOrderNo;
                            weighingRecordModel.Batch = Parameter.CurrentBatch;
                            // Channel and material come from the recipe entry, while the manual
                            // path builds the channel from the tank number.
                            weighingRecordModel.ChannelNo = formulaModel.ChannelNo;
                            weighingRecordModel.MaterialNo = formulaModel.MaterialNo;
                            weighingRecordModel.WeighingValue = (decimal)formulaModel.ActualValue;
                            TankMeasuringComplete?.Invoke(Number, weighingRecordModel);
                        }
                    }
                    if (!SystemState.EmptyRun)
                    {
                        if (IsError)
                        {
                            // A failed tank stops the station: all entries numbered above it, in
                            // this station or later ones, are marked error 2 and the station
                            // completes.
                            FormulaModels.Where(tk => tk.TankNo > TankNo).ToList().ForEach(ie => ie.IsError = 2);
                            ScaleStationComplete();
                        }
                        else
                        {
                            TankRun();
                        }
                    }
                    else
                    {
                        // In empty-run mode the next tank is started whatever IsError says.
                        EmptyRunTankRun();
                    }
                }
                else
                {
                    // Without a recipe list, the station completes at once.
                    ScaleStationComplete();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.定时发生);
            }
        }
        /// <summary>
        /// 定站参数改变，需求界面绑定数据
        /// </summary>
        private void Parameter_SetValueChange()
        {
            // Re-raises FormulaModels so that views bound to the recipe list refresh when the
            // station parameter's setpoint changes.
            OnPropertyChanged("FormulaModels");
        }
        /// <summary>
        /// 回写实时速度
        /// </summary>
        /// <param name="Frequency"></param>
        void Station_ChangeFrequency(int Frequency)
        {
            try
            {
                // Writes the tank's reported frequency straight into the station's write-back
                // attribute.
                Parameter.WriteStationAttribute.Frequency = Frequency;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.定时发生);
            }
        }
        /// <summary>
        /// Reports a manually uploaded weight on a BackgroundWorker; it changes no recipe entry and
        /// does not advance the dosing sequence.
        /// </summary>
        private void Station_ManualUpLoadWeight(int TankNo, double ActualValue, bool IsError)
        {
            try
            {
                using (BackgroundWorker worker = new BackgroundWorker())
                {
                    worker.DoWork += (send, args) =>
                    {
                        try
                        {
                            WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                            weighingRecordModel.WorkOrderNo = Parameter.WorkOrderNo;
                            weighingRecordModel.Batch = Parameter.CurrentBatch;
                            // The channel label is built from the tank number, so tank 5 gives
                            // NO.05, and the number itself is kept in ChannelNo_Sort.
                            weighingRecordModel.ChannelNo = string.Format("NO.{0:00}", TankNo);
                            weighingRecordModel.ChannelNo_Sort = TankNo;
                            // Divided by 1000 as on the automatic path, so 1500 becomes 1.5.
                            weighingRecordModel.WeighingValue = (decimal)(ActualValue / 1000);
                            TankMeasuringComplete?.Invoke(Number, weighingRecordModel);
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.主线程程序异常);
                        }
                    };
                    worker.RunWorkerCompleted += (send, args) =>
                    {
                        worker.Dispose();
                    };
                    worker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.定时发生);
            }
        }

        /// <summary>
        /// 复位，进行配方结束时的操作
        /// </summary>
        public void Reset()
        {
            // Setting StationTank back to Empty means a later CheckWeight does nothing until a
            // station type is assigned again.
            StationTank = StationEnum.Empty;
            IsComplete = false;
            MeasuringBucketWeight = 0;
            Parameter.WriteStationAttribute.ReweighingOverproof = false;
            FormulaModels = new List<FormulaModel>();
            Parameter.FormulaNo = "";
            // The formula number is cleared before Parameter.Dispose, and then every tank is
            // stopped with BStop.
            Parameter.Dispose();
            foreach (BaseTank BaseTankItem in Tanks)
            {
                BaseTankItem.BStop();
            }
        }
        /// <summary>
        /// 移除报警信息
        /// </summary>
        public void RemoveAlarm()
        {
            // Clearing the flag ends the wait in ReviewOverproof, which then marks the remaining
            // entries and completes. During FirstReview, the flag is set again on the next pass if
            // the weight is still out of range.
            Parameter.WriteStationAttribute.ReweighingOverproof = false;
            foreach (BaseTank BaseTankItem in Tanks)
            {
                BaseTankItem.RemoveAlarm();
            }
        }

        /// <summary>
        /// 绑定改变
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
