/*
 * Builds the line controller Stations as the host program does: from config.xml settings, from the
 * SQL database reached through dbHelper, and from three cleared Redis databases. Tests drive it
 * through work orders, tank dosing, alarms and start-up. Input points a test needs are written
 * before NewStations, and RunPlc can answer writes and handshakes as the PLC would. Dispose aborts
 * the four Stations threads and retires every order made through AddOrder, so later tests do not
 * pick them up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Threading;
using ControllerLib.Business.Component;
using ControllerLib.Business.Model;
using ControllerLib.Business.Model.CommonEnum;
using RedisService.DeviceItem;
using RedisService.Redis;
using Tests.ControllerSetting;
using Xunit;

namespace Tests.Controller
{
    /// <summary>
    /// 产线控制器（ControllerLib.Business）：Stations 按主程序的方式建立（config.xml 的设置、SQL Server 替身、Redis），
    /// 点位库/仪表库/DB14 用 Redis 的 12/11/13 号库，避开整套程序与 PLC 替身。
    /// Stations 的四个线程永不结束：它们是后台线程（随程序结束），测试结束时中止。
    /// </summary>
    [Collection("ProcessSettings")]
    public class ControllerTests : IDisposable
    {
        /// <summary>
        /// These are passed to Stations as its two sizes. Their product, 8, is the number of
        /// formula lines an order gets.
        /// </summary>
        const int Number = 2, Each = 4;
        readonly Dictionary<string, string> systemConfig = new Config.ConfigSetting().GetAppSettings();
        readonly RedisDatabaseEx points, indicators, db14;
        readonly dbHelper.DB db;
        readonly List<string> orders = new List<string>();
        Stations stations;

        public ControllerTests()
        {
            // connstring is a format string, filled with the DB IP and 15, just as it is for
            // ControllerDAL.WeighingRecord below.
            db = new dbHelper.DB(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
            // db is built first, from the unchanged string. Only Stations and the RedisServer
            // below use the connection strings named here.
            OwnConnections(systemConfig);
            RedisServer server = new RedisServer(systemConfig["RedisConns"], "127.0.0.1", 6379);
            // Points, indicators and DB14 start empty in every test, so values left by an earlier
            // test cannot trigger alarms or steps here.
            foreach (int n in new[] { 11, 12, 13 }) server.RemoveAllKey("127.0.0.1", n);
            points = server.GetDataBase(12);
            indicators = server.GetDataBase(11);
            db14 = server.GetDataBase(13);
        }

        /// <summary>
        /// 这次的 Stations 用自己的 Redis 连接与 SQL 连接池：结束时中止线程可能停在写了一半的命令上，
        /// 坏掉的只是之后没人用的连接（共用的连接会让后面的测试超时或被服务器断开）
        /// </summary>
        internal static void OwnConnections(Dictionary<string, string> systemConfig)
        {
            string name = "Stations" + Guid.NewGuid().ToString("N");
            // Appending a fresh name makes both strings unique to this call. SqlClient pools
            // connections by the exact connection string, so Stations gets a pool that nothing
            // else draws from.
            systemConfig["RedisConns"] += ",name=" + name;
            // TrimEnd keeps a trailing semicolon from leaving an empty segment before Application
            // Name.
            systemConfig["connstring"] = systemConfig["connstring"].TrimEnd(';') + ";Application Name=" + name;
        }

        public void Dispose()
        {
            if (stations != null)
            {
                // Only a test that called NewStations has threads to stop. Thread.Abort ends them
                // wherever they are, which is why they run on their own connections.
                foreach (Thread thread in Threads(stations)) thread.Abort();
            }
            foreach (string wo in orders)
            {
                // The orders leave states 0 and 2, which these tests queue and produce with, and
                // lose their jump flag, so GetWorkOrder in later tests does not return them.
                db.ExecuteNonQuery("update t_MFG_WorkOrder set OrderState=3,IsJump=0 where WorkOrderNo=@v", new SqlParameter("@v", wo));
            }
        }

        /// <summary>
        /// Stations 的四个线程
        /// </summary>
        internal static IEnumerable<Thread> Threads(Stations stations)
        {
            // The fields are private and read by name. If one is renamed, GetField returns null
            // and the call throws NullReferenceException.
            return new[] { "thread", "threadWorkOrder", "threadStationTank", "threadSystemState" }
                .Select(name => (Thread)typeof(Stations).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(stations));
        }

        static Device Point(string key, int clientHandle, string name = null, int decimalDigit = 0, string languageCode = null)
        {
            return new Device { Key = key, ClientHandle = clientHandle, Name = name ?? key, DecimalDigit = decimalDigit, LanguageCode = languageCode };
        }

        /// <summary>
        /// 控制器读取的组（最小配置）：料斗 1 的时长点位、称架稳定点、属性参数、暂停点、报警、复位
        /// </summary>
        static DeviceService Service()
        {
            // DBIndex 12 is the Redis database that the constructor opens as points.
            DeviceService service = new DeviceService { Name = "1", IP = "127.0.0.1", DBIndex = 12 };
            service.Groups.Add(new Group { Name = "SetBucket", Num = 10, Devices = { Point("T1_Duration", 1, "Duration", 1) } });
            service.Groups.Add(new Group { Name = "SetStation", Num = 0, Devices = { Point("S1_Steady", 1, "Tablesteady"), Point("S2_Steady", 2, "Tablesteady") } });
            service.Groups.Add(new Group { Name = "SetStation", Num = 3, Devices = { Point("S1_Zero", 1, "Zero"), Point("S2_Zero", 2, "Zero") } });
            service.Groups.Add(new Group { Name = "PropertyParameter", Num = 0, Devices = { Point("P_Running", 1, "Running"), Point("P_AM", 2, "AM"), Point("P_Stable", 101, "MeteringStabilityTime", 1) } });
            service.Groups.Add(new Group { Name = "SystemControl", Num = 0, Devices = { Point("O_Pause", 17, "17"), Point("O_UpDown", 5), Point("O_ConveyerRun", 2) } });
            service.Groups.Add(new Group { Name = "State", Num = 0, Devices = { Point("I_Scram", 1), Point("I_Decline", 8), Point("I_DebugPass", 10), Point("I_Pressure", 22) } });
            foreach (string handShake in new[] { "FirstIntoBarrel", "IntoBarrel", "Conveyor", "Restart" })
            {
                // Every handshake gets a _Req point at handle 1 and a _Res point at handle 2.
                // RunPlc completes the _Req ones.
                service.Groups.Add(new Group { Name = handShake, Num = 0, Devices = { Point(handShake + "_Req", 1), Point(handShake + "_Res", 2) } });
            }
            service.Groups.Add(new Group { Name = "Alarm", Num = 1, Devices = { Point("A_TimeOut5", 5, "TimeOut5", 0, "AL005") } });
            service.Groups.Add(new Group { Name = "Alarm", Num = 2, Devices = { Point("A_Light", 1, "Light") } });
            service.Groups.Add(new Group { Name = "ScanBarcode", Num = 0, Devices = { Point("B_Scan", 1, "ScanBarcode") } });
            service.Groups.Add(new Group { Name = "Reset", Num = 0, Devices = { Point("R_Reset", 1, "Reset") } });
            return service;
        }

        Stations NewStations(Dictionary<string, string> alarmLanguage = null)
        {
            // The last argument maps an alarm's language code to its text. The alarm test passes
            // one entry, for AL005.
            stations = new Stations(Number, Each, points, indicators, Service(), systemConfig, new Dictionary<string, string> { { "UserNo", "T001" }, { "UserName", "Tester" } },
                db14, null, alarmLanguage ?? new Dictionary<string, string>());
            // Background threads do not keep the test process alive if Dispose fails to stop them.
            Assert.All(Threads(stations), thread => Assert.True(thread.IsBackground));
            return stations;
        }

        /// <summary>
        /// 测试里的 PLC：完成点位写入（WriteValue 复制到 Value、写请求标志置回 "0"），交握请求置 "1" 半秒后完成（置回 "0"）
        /// </summary>
        CancellationTokenSource RunPlc()
        {
            CancellationTokenSource stop = new CancellationTokenSource();
            StackExchange.Redis.IDatabase redis = points.RedisDatabase;
            // The loop watches every key the Service configuration defines.
            List<string> keys = Service().Groups.SelectMany(g => g.Devices).Select(d => d.Key).ToList();
            Dictionary<string, DateTime> requests = new Dictionary<string, DateTime>();
            // requests is used only inside this task, so it needs no lock. The loop runs until the
            // returned source is cancelled, which callers do in a finally block.
            System.Threading.Tasks.Task.Run(() =>
            {
                while (!stop.IsCancellationRequested)
                {
                    foreach (string key in keys)
                    {
                        // The character at index 2 of a point's string value is its write-request
                        // flag. A pending write is completed by copying WriteValue to Value in the
                        // point's H hash and then clearing the flag.
                        if (redis.StringGetRange(key, 2, 2) == "1")
                        {
                            redis.HashSet("H" + key, "Value", redis.HashGet("H" + key, "WriteValue"));
                            redis.StringSetRange(key, 2, "0");
                        }
                        if (key.EndsWith("_Req") && redis.HashGet("H" + key, "Value") == "1")
                        {
                            // A request stays set for about 500 ms. Its first sighting is timed,
                            // and once more than half a second has passed it is reset to 0 and
                            // forgotten.
                            if (!requests.ContainsKey(key)) requests[key] = DateTime.Now;
                            else if ((DateTime.Now - requests[key]).TotalMilliseconds > 500) { redis.HashSet("H" + key, "Value", "0"); requests.Remove(key); }
                        }
                    }
                    Thread.Sleep(20);
                }
            });
            return stop;
        }

        internal static string NewCode(string prefix)
        {
            // Ten hex digits of a new GUID keep codes from colliding across runs that share the
            // database.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>
        /// 建配方（通道 → 设定值）与工单，返回工单号
        /// </summary>
        string AddOrder(int batchNum, int orderState, params (string channel, string material, decimal setValue)[] lines)
        {
            string guid = Guid.NewGuid().ToString(), wo = NewCode("WO");
            // Each order gets its own formula GUID and code, so orders never share recipe lines.
            db.ExecuteNonQuery("insert into t_MFG_Formula(GUID,FormulaCode,FormulaName) values(@g,@c,@n)",
                new SqlParameter("@g", guid), new SqlParameter("@c", NewCode("F")), new SqlParameter("@n", "配方" + wo));
            foreach (var line in lines)
            {
                // Drop is bracketed because DROP is a reserved word in T-SQL. Tolerance and drop
                // are the same for every line.
                db.ExecuteNonQuery("insert into t_MFG_FormulaDetail(FormulaGUID,ChannelNo,MaterialNo,SetValue,Tolerance,[Drop]) values(@g,@c,@m,@s,0.01,0.002)",
                    new SqlParameter("@g", guid), new SqlParameter("@c", line.channel), new SqlParameter("@m", line.material), new SqlParameter("@s", line.setValue));
            }
            db.ExecuteNonQuery("insert into t_MFG_WorkOrder(WorkOrderNo,FormulaGUID,BatchNum,OrderState) values(@w,@g,@b,@s)",
                new SqlParameter("@w", wo), new SqlParameter("@g", guid), new SqlParameter("@b", batchNum), new SqlParameter("@s", orderState));
            // The order is recorded so that Dispose can retire it.
            orders.Add(wo);
            return wo;
        }

        DataTable Query(string sql, string value)
        {
            // The SQL may use only the single parameter @v.
            return db.Query(sql, new SqlParameter("@v", value)).Tables[0];
        }

        [Fact]
        public void NextOrderRecipeFillsFormulaLinesAndMovesDownTheLine()
        {
            string material = NewCode("M");
            // The part row supplies the formula line's MaterialName, which is checked below.
            db.ExecuteNonQuery("insert into t_BAS_Parts(PartNo,PartName) values(@p,@n)", new SqlParameter("@p", material), new SqlParameter("@n", "名称" + material));
            string wo = AddOrder(3, 0, ("NO.02", material, 1.5m), ("NO.06", material, 0.25m));
            NewStations();
            // 插单排到待生产工单的最前面
            Assert.True(stations.CanJumpOrderQueue());
            stations.UpdateJumpState(wo, "");
            Assert.Equal(wo, stations.GetJumpWorkOrderNo());

            Assert.True(stations.GetWorkOrder());

            var order = stations.CurrentWorkOrder;
            Assert.Equal(wo, order.WorkOrderNo);
            // A new order starts at batch 1, and FinishBatch equals the BatchNum of 3 given to
            // AddOrder.
            Assert.Equal(1, order.CurrentBatch);
            Assert.Equal(3, order.FinishBatch);
            Assert.Equal(Number * Each, order.FormulaModels.Count);
            var line = order.FormulaModels.Single(f => f.ChannelNo == "NO.02");
            // Channel NO.02 maps to tank 2. Channels missing from the recipe still get a line with
            // SetValue 0, as NO.01 shows.
            Assert.Equal(2, line.TankNo);
            Assert.Equal(1.5, line.SetValue);
            Assert.Equal("名称" + material, line.MaterialName);
            Assert.Equal(0.25, order.FormulaModels.Single(f => f.ChannelNo == "NO.06").SetValue);
            Assert.Equal(0, order.FormulaModels.Single(f => f.ChannelNo == "NO.01").SetValue);

            // 进桶：第一称位拿到本批配方，工单转为生产中，不再被取为下一个工单
            stations.AddBatch(order, StationEnum.MeasuringTank);
            Assert.Equal(wo, stations.ArrStation[0].Parameter.WorkOrderNo);
            // The state change may land after AddBatch returns, so it is polled through Line.Pump
            // rather than read once.
            Assert.True(Line.Pump(() => Query("select OrderState from t_MFG_WorkOrder where WorkOrderNo=@v", wo).Rows[0][0].ToString() == "2"));
            Assert.Equal(wo, db14.GetHashValue("RealTimeWorkOrder", "WorkOrderNo"));

            // 移转：第二称位拿到配方的副本，第一称位清空
            SystemState state = new SystemState { CurrentStep = ActionSteps.StationMove };
            // A separate StationsAction over the same stations array performs the move. Its
            // completion event sets the handle, and the wait is limited to 5 s.
            StationsAction action = new StationsAction(state, new OutputState(), new OutputState(), stations.ArrStation);
            ManualResetEventSlim moved = new ManualResetEventSlim();
            action.ActionComplete += (step, obj) => moved.Set();
            action.Action(ActionSteps.StationMove, false);
            Assert.True(moved.Wait(5000));
            Assert.Equal(StationEnum.MeasuringTank, stations.ArrStation[1].StationTank);
            Assert.Equal(wo, stations.ArrStation[1].Parameter.WorkOrderNo);
            Assert.Equal(1.5, stations.ArrStation[1].FormulaModels.Single(f => f.TankNo == 2).SetValue);
            // The second station must hold its own list, so clearing the first station's list
            // cannot empty it.
            Assert.NotSame(order.FormulaModels, stations.ArrStation[1].FormulaModels);
            Assert.Equal(StationEnum.Empty, stations.ArrStation[0].StationTank);
            Assert.Empty(stations.ArrStation[0].FormulaModels);
        }

        [Fact]
        public void AStepStartedWhileAnotherStillWaitsLetsBothComplete()
        {
            // 称位上升等上升到位时，步骤改为默认并执行：两次调用各自报完成
            InputState.RiseConfirm = false;
            // RiseConfirm is static and false here, so the ScaleUp call keeps waiting for the
            // rise. The 100 ms sleep lets it reach that wait before the step is switched.
            SystemState state = new SystemState { CurrentStep = ActionSteps.ScaleUp };
            StationsAction action = new StationsAction(state, new OutputState(), new OutputState(), new Station[0]);
            List<ActionSteps> completed = new List<ActionSteps>();
            action.ActionComplete += (step, obj) => { lock (completed) completed.Add(step); };
            action.Action(ActionSteps.ScaleUp, null);
            Thread.Sleep(100);
            state.CurrentStep = ActionSteps.Default;
            action.Action(ActionSteps.Default, null);
            // Both completions must arrive within 3 s, the waiting ScaleUp one included.
            Assert.True(Line.Pump(() => { lock (completed) return completed.Count == 2; }, 3000));
            Assert.Contains(ActionSteps.ScaleUp, completed);
        }

        [Fact]
        public void StationsFinishingTogetherLowerTheScalesOnce()
        {
            // 两个称位同时称完（如工单最后一轮：两站都无料可投），各自的完成处理都看到全部完成
            points.UpdateHashValue("HI_Decline", "Value", "1");
            // HI_Decline was written before Stations starts, so the controller reads the scales as
            // lowered, which DeclineConfirm then shows.
            NewStations();
            Assert.True(Line.Pump(() => InputState.DeclineConfirm));
            // StationAction is a private property and Stations_WeighComplete a private handler, so
            // both are reached through reflection by name.
            StationsAction action = (StationsAction)typeof(Stations).GetProperty("StationAction", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(stations);
            List<ActionSteps> completed = new List<ActionSteps>();
            action.ActionComplete += (step, obj) => { lock (completed) completed.Add(step); };
            MethodInfo weighComplete = typeof(Stations).GetMethod("Stations_WeighComplete", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                stations.SystemState.CurrentStep = ActionSteps.ScaleUp;
                foreach (Station station in stations.ArrStation) station.IsComplete = true;
                // With every station already IsComplete, each call sees all stations finished, as
                // when both stations end their last round together.
                weighComplete.Invoke(stations, new object[] { 1 });
                weighComplete.Invoke(stations, new object[] { 2 });

                // 称位下降只执行一次：最后一批只保存一次
                Assert.True(Line.Pump(() => { lock (completed) return completed.Contains(ActionSteps.ScaleDown); }, 3000));
                // The half-second pause gives a second ScaleDown time to arrive before Single
                // checks that there was exactly one.
                Thread.Sleep(500);
                lock (completed) Assert.Single(completed, ActionSteps.ScaleDown);
            }
            finally
            {
                // Resets the step that was forced to ScaleUp above.
                stations.SystemState.CurrentStep = ActionSteps.Default;
            }
        }

        [Fact]
        public void TankStartsAtTheHighestFastFrequencyThatLeavesTheReserves()
        {
            // 料斗 97：快投 50..10 Hz，斜率为频率的 1/10；慢投一条，频率为 0
            db.ExecuteNonQuery("delete from BucketFrequency where TankNo=97");
            // Both tables are cleared of tank 97 first, so reruns start from only the rows
            // inserted here.
            db.ExecuteNonQuery("delete from FrequencySlope where TankNo=97");
            // (50 − 10) / 10 = 4 steps, matching Length 4.
            db.ExecuteNonQuery("insert into BucketFrequency(TankNo,LowFrequency,HighFrequency,Interval,Length) values(97,10,50,10,4)");
            foreach (var (frequency, speed) in new[] { (50, 1), (40, 1), (30, 1), (20, 1), (10, 1), (0, 3) })
            {
                db.ExecuteNonQuery("insert into FrequencySlope(Frequency,TankNo,Slope,IsRun,SlopePercent,Time,Speed) values(@f,97,@s,0,0,0,@v)",
                    new SqlParameter("@f", frequency), new SqlParameter("@s", frequency == 0 ? 0.2m : frequency / 10m), new SqlParameter("@v", speed));
            }
            TankControl control = new TankControl(97, new List<Group>());
            // These are the 10 s dosing window and the 5 s reserve used in the worked numbers
            // below.
            control.ReadControlAddress.Duration = 10;
            control.ReadControlAddress.TimeInch = 5;
            StationParameter parameter = new StationParameter(1, new List<Group>()) { SetValue = 40 };
            BaseTank tank = new BaseTank(parameter, 97, new[] { control }, null, new Group(), new SystemState(), systemConfig);

            // The required 3.5 per second rules out 50 Hz (slope 5) and 40 Hz (slope 4), so 30 Hz
            // (slope 3) is the highest that fits. tare is not checked.
            tank.Start(out double tare);
            tank.BStop();

            // 剩余 40 − 点投预留（最低斜率 1 × 5 s）= 35，10 s 内每秒 3.5：30 Hz；最低频率仍为 10
            Assert.Equal(30, parameter.WriteStationAttribute.Frequency);
            Assert.Equal(10, tank.ReadTankFrequency.MinFrequency);
        }

        [Fact]
        public void TankWithNoFrequencyBandStartsSlowFeedAgainOnItsSecondDose()
        {
            // 料斗 96 没有频率段：每次称量都只能慢投
            db.ExecuteNonQuery("delete from BucketFrequency where TankNo=96");
            // Tank 96 is cleared from both tables, so it has no frequency rows at all.
            db.ExecuteNonQuery("delete from FrequencySlope where TankNo=96");
            TankControl control = new TankControl(96, new List<Group>());
            control.ReadControlAddress.FeedMode = true;
            StationParameter parameter = new StationParameter(1, new List<Group>()) { SetValue = 1 };
            BaseTank tank = new BaseTank(parameter, 96, new[] { control }, null, new Group(), new SystemState(), systemConfig);

            tank.Start(out double tare);
            Assert.True(tank.WriteControlAddress.SmallRun);
            tank.BStop();
            Assert.False(tank.WriteControlAddress.SmallRun);
            tank.Start(out tare);
            // SmallRun is read before BStop, because BStop clears it, as the first dose shows.
            bool smallRunAgain = tank.WriteControlAddress.SmallRun;
            tank.BStop();
            Assert.True(smallRunAgain);
        }

        [Fact]
        public void RestartInterruptsRunningOrderWhichResumesAfterItsLastCompletedBatch()
        {
            // An order in production (state 2) with 5 batches, of which batches 1 and 2 get
            // weighing records below.
            string running = AddOrder(5, 2, ("NO.01", "MX", 1m));
            var records = new ControllerDAL.WeighingRecord(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15));
            // Records are written through ControllerDAL as the controller writes them, each with
            // one line weighing 0.998 against a set value of 1.
            foreach (int batch in new[] { 1, 2 })
            {
                records.AddWeighingRecord(new ControllerModel.WorkOrderCompletionBarcodeModel
                {
                    WorkOrderNo = running, CurrentBatch = batch, Batch = 5, FinishBatch = 5, Barcode = running + batch.ToString("0000"), FormulaNo = "F",
                    ListWeighingRecordModels = new List<ControllerModel.WeighingRecordModel> { new ControllerModel.WeighingRecordModel { Batch = batch, ChannelNo = "NO.01", MaterialNo = "MX", SetValue = 1m, WeighingValue = 0.998m } }
                });
            }
            NewStations();
            // Even when marked to jump, the producing order is not returned: the next check
            // accepts either no order or a different one.
            stations.UpdateJumpState(running, "");
            // 生产中的工单（批次都已进桶）不再作为下一个工单
            Assert.True(!stations.GetWorkOrder() || stations.CurrentWorkOrder.WorkOrderNo != running);

            // 重启交握（测试里的 PLC 完成）后，生产中的工单置为中断
            CancellationTokenSource plc = RunPlc();
            try
            {
                // Restart waits on its handshake, which RunPlc completes after half a second.
                stations.Restart();
                Assert.True(Line.Pump(() => Query("select OrderState from t_MFG_WorkOrder where WorkOrderNo=@v", running).Rows[0][0].ToString() == "1"));
            }
            finally
            {
                plc.Cancel();
            }

            // The interrupted order comes back resuming at batch 3, the last recorded batch 2 plus
            // 1, which is also its new StartBatch.
            Assert.True(stations.GetWorkOrder());
            Assert.Equal(running, stations.CurrentWorkOrder.WorkOrderNo);
            Assert.Equal(3, stations.CurrentWorkOrder.CurrentBatch);
            Assert.Equal(3, stations.CurrentWorkOrder.StartBatch);
            // There is one completion row per recorded batch, and batch 2 weighs 0.998, the value
            // of its single line.
            DataTable batchRows = Query("select Batch,BatchWeight from t_MFG_WorkOrderCompletionBarcode where WorkOrderNo=@v order by Batch", running);
            Assert.Equal(2, batchRows.Rows.Count);
            Assert.Equal(0.998m, Convert.ToDecimal(batchRows.Rows[1]["BatchWeight"]));
        }

        [Fact]
        public void PlcAlarmIsLoggedWithTheStationsOrderAndShownInTheAlarmTexts()
        {
            string wo = NewCode("WO");
            // AL005 is the LanguageCode of the A_TimeOut5 point, so this text is what AlarmMsg
            // should show.
            NewStations(new Dictionary<string, string> { { "AL005", "料斗5超时" } });
            // The second station's order and batch should appear on the logged alarm row.
            stations.ArrStation[1].Parameter.WorkOrderNo = wo;
            stations.ArrStation[1].Parameter.CurrentBatch = 4;

            // Setting the point's hash Value to 1 raises the alarm, as the PLC would.
            points.UpdateHashValue("HA_TimeOut5", "Value", "1");

            Assert.True(Line.Pump(() => Query("select count(*) from t_SYS_AlarmLog where WorkOrderNo=@v", wo).Rows[0][0].ToString() == "1"));
            DataRow row = Query("select AlarmGroup,AlarmCode,AlarmMsg,Batch from t_SYS_AlarmLog where WorkOrderNo=@v", wo).Rows[0];
            Assert.Equal("E1", row["AlarmGroup"]);
            Assert.Equal(((int)AlarmEnum.TimeOut).ToString(), row["AlarmCode"]);
            // The log stores the language code, while the translated text appears only in
            // AlarmMsg.Messages.
            Assert.Equal("AL005", row["AlarmMsg"]);
            Assert.Equal(4, Convert.ToInt32(row["Batch"]));
            Assert.True(stations.StationParameters[1].StationAlarm);
            Assert.Equal(new[] { "料斗5超时" }, stations.AlarmMsg.Messages.ToArray());

            // 报警解除：不再记录，文字移除
            points.UpdateHashValue("HA_TimeOut5", "Value", "0");
            Assert.True(Line.Pump(() => !stations.StationParameters[1].StationAlarm && stations.AlarmMsg.Messages.Count == 0));
            // Still one row: clearing the alarm writes nothing to the log.
            Assert.Equal("1", Query("select count(*) from t_SYS_AlarmLog where WorkOrderNo=@v", wo).Rows[0][0].ToString());
        }

        [Fact]
        public void SystemRunLoadsTheOrderHandsShakesZeroesAndRaisesTheScales()
        {
            string wo = AddOrder(2, 0, ("NO.05", "MX", 1m));
            // With these inputs at 1, the wait below must see AM and UnderPressure true and Scram
            // false before SystemRun is called.
            foreach (string key in new[] { "HI_Scram", "HI_Decline", "HI_DebugPass", "HI_Pressure", "HP_AM" }) points.UpdateHashValue(key, "Value", "1");
            indicators.UpdateHashValue("HT_1_12", "Value", "0");
            // RunPlc starts before NewStations, so every write and handshake is answered from the
            // start.
            CancellationTokenSource plc = RunPlc();
            try
            {
                NewStations();
                stations.UpdateJumpState(wo, "");
                Assert.True(Line.Pump(() => stations.SystemState.AM && InputState.UnderPressure && !stations.SystemState.Scram));

                stations.SystemRun();

                // 启动旗标 → 第一称位进桶 → 首次进桶交握 → 零点判断 → 归零 2.5 s → 取消归零 → 链条停止 → 称位上升（等上升到位）
                Assert.True(Line.Pump(() => stations.SystemState.CurrentStep == ActionSteps.ScaleUp, 15000));
                Assert.True(stations.SystemState.Running);
                Assert.Equal(wo, stations.ArrStation[0].Parameter.WorkOrderNo);
                Assert.Equal(StationEnum.MeasuringTank, stations.ArrStation[0].StationTank);
                // The handshake request is back at 0, so RunPlc completed it. The zero point's
                // WriteValue of 0 shows zeroing was cancelled.
                Assert.Equal("0", points.GetHashValue("HFirstIntoBarrel_Req", "Value"));
                Assert.Equal("0", points.GetHashValue("HS1_Zero", "WriteValue"));
                // HO_UpDown's Value becomes 1 only when RunPlc copies a write, so this shows the
                // raise command went through.
                Assert.True(Line.Pump(() => points.GetHashValue("HO_UpDown", "Value") == "1"));
                Assert.True(Line.Pump(() => Query("select OrderState from t_MFG_WorkOrder where WorkOrderNo=@v", wo).Rows[0][0].ToString() == "2"));
            }
            finally
            {
                // stations is null if NewStations never ran. The step is reset before the PLC loop
                // stops.
                if (stations != null) stations.SystemState.CurrentStep = ActionSteps.Default;
                plc.Cancel();
            }
        }

        [Fact]
        public void ScheduleListsOrderInProductionFirstThenTheQueue()
        {
            string queued = AddOrder(4, 0, ("NO.01", "MX", 1m));
            string producing = AddOrder(7, 2, ("NO.01", "MX", 1m));
            NewStations();
            stations.UpdateJumpState(queued, "");

            // A new random value under RefreshWorkOrderList is what this test writes to get the
            // schedule rebuilt, and the poll below waits for the rebuild.
            db14.UpdateHashValue("RefreshWorkOrderList", "RefreshWorkOrderList", NewCode("R"));

            // The producing order leads even though the queued one was marked to jump.
            Assert.True(Line.Pump(() => stations.ScheduleModels[0].WorkOrderNo == producing && stations.ScheduleModels[1].WorkOrderNo == queued));
            Assert.Equal("2", stations.ScheduleModels[0].OrderState);
            Assert.Equal("7", stations.ScheduleModels[0].Batch);
            Assert.Equal("0", stations.ScheduleModels[1].OrderState);
            // Schedule values are strings, and SerialNo numbers the list from 1.
            Assert.Equal("1", stations.ScheduleModels[0].SerialNo);
        }
    }
}
