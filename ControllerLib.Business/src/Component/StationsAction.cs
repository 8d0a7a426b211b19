/*
 * Runs one station step at a time for a line of weighing stations: Action is called with an
 * ActionSteps value, runs the matching routine on a thread-pool task, then raises ActionComplete.
 * Most routines write the wanted lift and valve outputs into WriteOutputState, then poll every 20
 * ms until the InputState flags and the read-back OutputState match an expected pattern.
 * SystemState.CurrentStep is shared with the rest of the controller and acts as the abort signal.
 * Action will not start a step that is no longer current, and each wait loop returns as soon as
 * CurrentStep changes. StationMove instead shifts the per-station work data one position along
 * ArrStation.
 */
using Common;
using ControllerLib.Business.Convert;
using ControllerLib.Business.Model.CommonEnum;
using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// 称位自动运转操作集合
    /// </summary>
    public class StationsAction
    {
        /// <summary>
        /// Shared with the rest of the controller. CurrentStep is read before a step starts and on
        /// every poll to decide whether to keep waiting, and Zero is the threshold for the
        /// first-station zero check.
        /// </summary>
        private SystemState SystemState { get; }
        /// <summary>
        /// 写入PLC状态
        /// </summary>
        private OutputState WriteOutputState { get; }
        /// <summary>
        /// 当前PLC状态
        /// </summary>
        private OutputState OutputState { get; }

        /// <summary>
        /// Ordered stations; StationMove copies data from index i-1 into index i and then blanks
        /// index 0.
        /// </summary>
        private Station[] ArrStation { get; }

        /// <summary>
        /// Handlers receive the step that was run and the same obj passed to Action, and are
        /// invoked on the thread that continues Action after its await.
        /// </summary>
        public delegate void ActionCompleteEventArgs(ActionSteps Step, object obj);
        /// <summary>
        /// 动作执行完毕消息抛出
        /// </summary>
        public event ActionCompleteEventArgs ActionComplete;

        /// <summary>
        /// 日志内容（每个线程一份：重叠的 Action 各写各的）
        /// </summary>
        [ThreadStatic]
        private static ArrayList arrLog;

        /// <param name="systemState">系统状态</param>
        /// <param name="WriteOutputState">写入PLC的状态</param>
        /// <param name="OutputState">读取PLC状态</param>
        /// <param name="ArrStation">称位对象</param>
        public StationsAction(SystemState systemState, OutputState WriteOutputState, OutputState OutputState, Station[] ArrStation)
        {
            this.SystemState = systemState;
            this.WriteOutputState = WriteOutputState;
            this.OutputState = OutputState;
            this.ArrStation = ArrStation;
            
        }

        /// <summary>
        /// 预加载所有操作类
        /// </summary>
        /// <param name="Step">步骤</param>
        /// <param name="obj">附带数据</param>
        public async void Action(ActionSteps Step, object obj)
        {
            // An exception escaping an async void method cannot be caught by its caller, so every
            // failure is logged here and the method simply ends.
            try
            {
                try
                {
                    // arrLog is thread-static, so this list belongs to the caller's thread. Each
                    // use assigns a fresh list before adding, since the field starts null on every
                    // thread, including pool threads.
                    arrLog = new ArrayList();
                    arrLog.Add("当前执行动作" + Step.ToString());
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Step");

                    // A step that is no longer current is dropped without running and without
                    // raising ActionComplete. If the logging above throws, the catch skips this
                    // check and the step runs anyway.
                    if (this.SystemState.CurrentStep != Step)
                    {
                        return;
                    }
                }
                catch(Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex,Log.LogType.WARNING11 );
                }
      

                //创建任务令牌源（每次调用一个：先结束的调用不会取消后来调用的令牌）
                CancellationTokenSource cts = new CancellationTokenSource();
                //创建任务令牌
                CancellationToken ct =cts.Token;
            
                // Awaiting the Task.Run and ContinueWith chain means the completion callback below
                // is registered only after the step routine and the 10 ms pause have both
                // finished. The token is not canceled before then, so it never stops either task.
                await Task.Run(() =>
                {
                    try
                    {
                        // Each routine returns normally whether its wait condition was met or
                        // CurrentStep moved on, so ActionComplete is raised in both cases. Default
                        // and any unlisted value do nothing and complete at once.
                        switch (Step)
                        {
                            case ActionSteps.Default:
                                break;
                            //链体下放
                            case ActionSteps.FirstIntoBarrel:
                            case ActionSteps.IntoBarrel:
                            case ActionSteps.Conveyor:

                                // For the three conveyor steps obj carries the error-path flag:
                                // null means false and a boxed bool is used as is. Any other type
                                // throws InvalidCastException, which the catch below logs, so the
                                // step completes without waiting.
                                bool IsError = obj != null ? (bool)obj : false;
                                CheckConveyor(Step, IsError);
                                break;
                            //称位上升
                            case ActionSteps.ScaleUp:
                                ScaleUp(Step);
                                break;
                            //称位下降
                            case ActionSteps.ScaleDown:
                                ScaleDown(Step);
                                break;
                            //链体停止
                            case ActionSteps.ConveyerStop:
                                ConveyerStop(Step);
                                break;
                            //移转
                            case ActionSteps.StationMove:
                                StationMove(Step);
                                break;
                            //排错判断
                            case ActionSteps.DebugLockingJudge:
                                DebugLockingJudge(Step);
                                break;
                            //排错
                            case ActionSteps.DebugLocking:
                                DebugLocking(Step);
                                break;
                            //排错完成
                            case ActionSteps.DebugLockingComplete:
                                DebugLockingComplete(Step);
                                break;
                            //料桶在零点判断
                            case ActionSteps.Testing_01_Zero:
                                Testing_01_ZeroComplete(Step);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
                    }


                }, ct) .ContinueWith(t =>
                {
                    // Runs on a pool thread after the step task ends, adding a 10 ms delay before
                    // Action resumes.
                    Thread.Sleep(10);//休眠10毫秒

                }, ct);

                //使用Task.Run方法后，使用Task.ContinueWith只能等待它前面的任务完成，在执行，而无法等待并行的任务完成后再执行,所以需要使用取消任务方式
                //传入的CancellationToken可以跟踪各个线程的执行情况，然后执行注册在ct上的“回调”。当执行的线程调用Cancel()函数取消任务的执行后，ct对象将执行注册的响应动作。

                ct.Register(() =>
                {
                    // Cancel runs this callback synchronously on its own thread, so ActionComplete
                    // is raised before Action returns. A handler exception is logged here instead
                    // of propagating out of Cancel.
                    try
                    {
                        //动作执行完成抛出状态
                        ActionComplete?.Invoke(Step, obj);
                    }
                    catch(Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
                    }

                });
                // Fires the registered callback. The source is local to this call, so canceling it
                // affects no other Action still in progress.
                cts.Cancel();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
            }
        }

        
     
        /// <summary>
        /// 判断称位上方链体是否可以向下或进桶,前提是入桶
        /// </summary>
        /// <param name="Step">步骤</param>
        /// <param name="IsError">排错阀</param>
        private void CheckConveyor(ActionSteps Step,bool IsError)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("链条或进桶判断机台状态，秤台位置,排错感应");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");

                // Used for FirstIntoBarrel, IntoBarrel and Conveyor alike. It commands lift down,
                // conveyor valve off and the error valve set to IsError, and the wait below
                // expects the read-back OutputState to echo exactly these values.
                WriteOutputState.UpDown = false;
                WriteOutputState.DebugLockingValve = IsError;
                WriteOutputState.ConveyerValve = false;

                try
                {
                    arrLog = new ArrayList();
                    arrLog.Add("链条或进桶判断机台状态,开始判断");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");

                    // Exits only when every condition holds at once. DeclineConfirm and
                    // DebugPassConfirm must be on; the error, error-heap and output-heap sensors
                    // must be clear; the read-back conveyor valve and lift must be off; and the
                    // read-back error valve must equal IsError. Example: with IsError true,
                    // polling goes on until OutputState.DebugLockingValve reads true, even if
                    // every input is already correct.
                    while (!(InputState.DeclineConfirm && !InputState.DebugHeapSensor && !InputState.DebugLockingSensor && !InputState.OutputBarrelHeapSensor && InputState.DebugPassConfirm && !OutputState.ConveyerValve && OutputState.DebugLockingValve == IsError) || OutputState.UpDown)
                    {
                        //当前步骤停止执行
                        if (this.SystemState.CurrentStep != Step)
                        {
                            // Returning here skips the handshake log below, but Action still
                            // raises ActionComplete.
                            return;
                        }
                        //休眠
                        Thread.Sleep(20);

                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
                }
                // Also reached after an exception inside the wait, since the inner catch falls
                // through to here.
                arrLog = new ArrayList();
                arrLog.Add("链条或进桶判断机台状态,执行交握");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
            }
        }

        /// <summary>
        /// 称位上升
        /// </summary>
        /// <param name="Step">步骤</param>
        private void ScaleUp(ActionSteps Step)
        {
            try
            {

                // Lift up with both valves off.
                WriteOutputState.UpDown = true;
                WriteOutputState.DebugLockingValve = false;
                WriteOutputState.ConveyerValve = false;
                arrLog = new ArrayList();
                arrLog.Add("执行称位上升");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");

                try
                {
                    arrLog = new ArrayList();
                    arrLog.Add("判断称位上升到位");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");
                    //判断称台上升状态
                    while (!InputState.RiseConfirm)
                    {
                        if (this.SystemState.CurrentStep != Step)
                        {
                            return;
                        }
                        Thread.Sleep(20);
                    }
                    // A fixed 500 ms pause after RiseConfirm before the step counts as done. An
                    // abort through CurrentStep returns early and skips it.
                    Thread.Sleep(500);
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
                }
             


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
            }
        }


        /// <summary>
        /// 称位下降
        /// </summary>
        /// <param name="Step">步骤</param>
        private void ScaleDown(ActionSteps Step)
        {
            try
            {
                
                WriteOutputState.UpDown = false;
                WriteOutputState.DebugLockingValve = false;
                WriteOutputState.ConveyerValve = false;
                arrLog = new ArrayList();
                arrLog.Add("执行称位下降");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");
                //判断称台下降状态
                try
                {
                    arrLog = new ArrayList();
                    arrLog.Add("判断称位下降到位");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");
                    // Unlike CheckConveyor, this waits only for DeclineConfirm and does not
                    // require the read-back outputs to match what was written.
                    while (!InputState.DeclineConfirm)
                    {
                        //当前步骤停止执行
                        if (this.SystemState.CurrentStep != Step)
                        {
                            return;
                        }
                        //休眠
                        Thread.Sleep(20);
                    }
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
                }
               
 


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
            }
        }

        /// <summary>
        /// Writes no outputs and only waits until the read-back ConveyerRun is off, so it completes
        /// at once if the conveyor is already stopped.
        /// </summary>
        private void ConveyerStop(ActionSteps Step)
        {
            try
            {

                arrLog = new ArrayList();
                arrLog.Add("判断链运机是停止状态");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");
                while (this.OutputState.ConveyerRun)
                {

                    //当前步骤停止执行
                    if (this.SystemState.CurrentStep != Step)
                    {
                        return;
                    }
                    //休眠
                    Thread.Sleep(20);
                }
              
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
            }
        }


        /// <summary>
        /// Moves the work data of every station up one index and resets station 0. It polls nothing
        /// and never consults CurrentStep.
        /// </summary>
        private void StationMove(ActionSteps Step)
        {
            try
            {
               


                arrLog = new ArrayList();
                arrLog.Add( "执行移转Start....");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");

                try
                {

                  

                    // Runs from the last index down to 1, so each source i-1 is read before it is
                    // itself overwritten. Example with three stations: [2] takes [1]'s data, then
                    // [1] takes [0]'s, and the old contents of [2] are discarded. With one station
                    // the loop is skipped; with none, ArrStation[0] below throws and the catch
                    // logs it.
                    for (int i = ArrStation.Length - 1; i > 0; i--)
                    {
                        arrLog = new ArrayList();
                        // Logs the destination's values before they are overwritten, numbering
                        // stations from 1.
                        arrLog.Add( $"称位{(i+1)},桶{ArrStation[i].StationTank.ToString()},工单{ArrStation[i].Parameter.WorkOrderNo},批次{ArrStation[i].Parameter.CurrentBatch}");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "StationsMsg");
                        //重量配方
                        ArrStation[i].FormulaModels = XMLConvert.DeepCopy(ArrStation[i - 1].FormulaModels);
                        //工单
                        ArrStation[i].Parameter.WorkOrderNo = ArrStation[i - 1].Parameter.WorkOrderNo;
                        //当前批次
                        ArrStation[i].Parameter.CurrentBatch = ArrStation[i - 1].Parameter.CurrentBatch;
                        //已完成批次
                        ArrStation[i].Parameter.FinishBatch = ArrStation[i - 1].Parameter.FinishBatch;
                        //总批次
                        ArrStation[i].Parameter.Batch = ArrStation[i - 1].Parameter.Batch;
                        //秤桶状态
                        ArrStation[i].StationTank = ArrStation[i - 1].StationTank;
                        //测量完成
                        ArrStation[i].MeasuringBucketWeight = ArrStation[i - 1].MeasuringBucketWeight;
                        //是否完成
                        ArrStation[i].IsComplete = false;
                        // Like IsComplete above, the alarm and set value are reset on the
                        // destination rather than carried over from the source.
                        ArrStation[i].Parameter.StationAlarm = false;
                        ArrStation[i].Parameter.SetValue = 0;
                        //配方号
                        ArrStation[i].Parameter.FormulaNo = ArrStation[i - 1].Parameter.FormulaNo;
                    }
                    // Station 0 is logged and then blanked. Clearing its FormulaModels in place
                    // leaves station 1 untouched, because station 1 received a deep copy above.
                    arrLog = new ArrayList();
                    arrLog.Add(  $"称位{1},桶{ArrStation[0].StationTank.ToString()},工单{ArrStation[0].Parameter.WorkOrderNo},批次{ArrStation[0].Parameter.CurrentBatch}");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "StationsMsg");
                    //称位重量配方列表
                    ArrStation[0].FormulaModels?.Clear();

                    //测量芯片
                    ArrStation[0].Parameter.SetValue = 0;
                    //工单号
                    ArrStation[0].Parameter.WorkOrderNo = "";
                    //当前批次
                    ArrStation[0].Parameter.CurrentBatch = 0;
                    //已完成批次
                    ArrStation[0].Parameter.FinishBatch =0;
                    //总批次
                    ArrStation[0].Parameter.Batch = 0;
                    //测量完成
                    ArrStation[0].MeasuringBucketWeight =0;
                    ArrStation[0].Parameter.StationAlarm = false;
                    ArrStation[0].IsComplete =false;
                    //称位状态
                    ArrStation[0].StationTank = StationEnum.Empty;
                    //配方号
                    ArrStation[0].Parameter.FormulaNo ="";

                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
                }


                arrLog = new ArrayList();
                arrLog.Add( "执行移转End....");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
            }
        }

        /// <summary>
        /// Pushes the error valve on, with lift down and conveyor valve off. It then waits until
        /// DebugLockingSensor is on and the read-back outputs match; unlike CheckConveyor, this
        /// sensor must be on rather than off.
        /// </summary>
        private void DebugLockingJudge(ActionSteps Step)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add( "料桶排错推出");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");
                WriteOutputState.UpDown = false;
                WriteOutputState.DebugLockingValve = true;
                WriteOutputState.ConveyerValve = false;

                while (!(InputState.DeclineConfirm && !InputState.DebugHeapSensor && InputState.DebugLockingSensor && !InputState.OutputBarrelHeapSensor && InputState.DebugPassConfirm 
                    && !OutputState.ConveyerValve && OutputState.DebugLockingValve) || OutputState.UpDown)
                {
                 
                    //当前步骤停止执行
                    if (this.SystemState.CurrentStep != Step)
                    {
                        return;
                    }
                    //休眠
                    Thread.Sleep(20);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
            }
        }


        private void DebugLocking(ActionSteps Step)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("料桶排错推出");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");
                WriteOutputState.UpDown = false;
                WriteOutputState.DebugLockingValve = true;
                WriteOutputState.ConveyerValve = true;

                // Both valves are commanded on. The loop ends once the read-back conveyor valve is
                // on and both DebugLockingSensor and DebugPassConfirm are off.
                while (!(OutputState.ConveyerValve && !InputState.DebugLockingSensor) || InputState.DebugPassConfirm)
                {
                    //当前步骤停止执行
                    if (this.SystemState.CurrentStep != Step)
                    {
                        return;
                    }
                    //休眠
                    Thread.Sleep(20);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
            }
        }


        private void DebugLockingComplete(ActionSteps Step)
        {
            try
            {

                arrLog = new ArrayList();
                arrLog.Add("料桶推出延时时间到");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");

                WriteOutputState.UpDown = false;
                WriteOutputState.DebugLockingValve = false;
                WriteOutputState.ConveyerValve = false;

                // After both valves are dropped, this waits for DeclineConfirm and
                // DebugPassConfirm on, DebugLockingSensor off, and all three read-back outputs
                // off.
                while (!(InputState.DeclineConfirm && !InputState.DebugLockingSensor && InputState.DebugPassConfirm   && !OutputState.ConveyerValve && !OutputState.DebugLockingValve) || OutputState.UpDown)
                {
                   
                    //当前步骤停止执行
                    if (this.SystemState.CurrentStep != Step)
                    {
                        return;
                    }
                    //休眠
                    Thread.Sleep(20);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
            }
        }


        private void Testing_01_ZeroComplete(ActionSteps Step)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("第一称位零点判断");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");
              
                // Waits until station 0's weight is at or below SystemState.Zero, holding
                // BucketDetection on while it is above. Example: with Zero at 0.5, a reading of
                // 0.8 keeps polling and 0.5 ends the loop.
                while (ArrStation[0].Parameter.Weight > SystemState.Zero)
                {
                    WriteOutputState.BucketDetection = true;
                    //当前步骤停止执行
                    if (this.SystemState.CurrentStep != Step)
                    {
                        // Returning here leaves BucketDetection set to true.
                        return;
                    }
                    //休眠
                    Thread.Sleep(20);
                }
                // Cleared only when the weight has reached the zero threshold.
                WriteOutputState.BucketDetection = false;
                arrLog = new ArrayList();
                arrLog.Add("第一称位在零点");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DEBUG9, "Station");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARNING11);
            }
        }

    }
}
