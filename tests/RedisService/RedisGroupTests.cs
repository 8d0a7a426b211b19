using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using RedisService.DeviceItem;
using RedisService.Redis;
using Xunit;

namespace Tests.Redis
{
    /// <summary>
    /// 测试用 Redis：127.0.0.1:6390，整个测试类共用
    /// </summary>
    public class RedisFixture : IDisposable
    {
        public const int Port = 6390;
        private readonly Process redis;

        public RedisFixture()
        {
            redis = Process.Start(new ProcessStartInfo("redis-server", $"--port {Port} --save \"\" --appendonly no") { UseShellExecute = false, RedirectStandardOutput = true });
            for (int i = 0; Server == null; i++)
            {
                try { Server = new RedisServer("", "127.0.0.1", Port); }
                catch (Exception) when (i < 50) { Thread.Sleep(100); }
            }
        }

        public RedisServer Server { get; }

        public void Dispose()
        {
            try { redis.Kill(); redis.WaitForExit(); } catch (InvalidOperationException) { }
        }
    }

    /// <summary>
    /// RedisService 的点位写入：在测试自己启动的 Redis（127.0.0.1:6390，避开整套程序的 PLC 替身）上，
    /// 有无 PLC 替身（stubs/Plc，Plc.exe 随测试输出）两种情况。读取与交握经 003 的设置画面和 002 的 Stations 测试。
    /// </summary>
    public class RedisGroupTests : IClassFixture<RedisFixture>, IDisposable
    {
        private const int Port = RedisFixture.Port;
        private readonly RedisDatabaseEx pointDb;
        private Process plc;

        public RedisGroupTests(RedisFixture fixture)
        {
            fixture.Server.RemoveAllKey("127.0.0.1", 1);
            fixture.Server.RemoveAllKey("127.0.0.1", 2);
            pointDb = fixture.Server.GetDataBase(2);
        }

        public void Dispose()
        {
            StopPlc();
        }

        private void StartPlc()
        {
            plc = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plc.exe")}\" 127.0.0.1:{Port}") { UseShellExecute = false, RedirectStandardOutput = true });
            // 替身写出时基即已进入循环
            for (int i = 0; i < 200 && pointDb.RedisDatabase.Multiplexer.GetDatabase(1).StringGet("HT001").IsNull; i++) Thread.Sleep(50);
        }

        private void StopPlc()
        {
            if (plc == null) return;
            try { plc.Kill(); plc.WaitForExit(); } catch (InvalidOperationException) { }
            plc = null;
        }

        /// <summary>
        /// 按 003 初始化点位的方式写一条定长点位记录（写请求标志为 "0"）和 H&lt;Key&gt; 的 Value
        /// </summary>
        private Device Point(string key, string value)
        {
            long ms = 1700000000000;
            pointDb.UpdateStringValue(key, string.Format("{0:0}{1:0}{2:0}{3:0}0{4,-2}0{5,-2}{6,-20}{7,-20}{8,-20}{9,-20}{10,-13}{11,-7}{12,-13}{13,-13}",
                0, 1, 0, 1, "1", "", key, "", "", "", ms, 100, ms, ms));
            pointDb.UpdateHashValue("H" + key, "Value", value);
            return new Device { Key = key, Value = value };
        }

        private static List<Device> Write(RedisGroup group, List<Device> devices)
        {
            List<Device> result = null;
            ManualResetEvent done = new ManualResetEvent(false);
            group.AsyncWriteComplete += (items, handle) => { result = items; done.Set(); };
            group.AsyncWrite(devices);
            Assert.True(done.WaitOne(RedisGroup.WriteTimeOut + 5000), "AsyncWriteComplete not raised");
            return result;
        }

        [Fact]
        public void Write_WithPlc_CompletesAndUpdatesValue()
        {
            StartPlc();
            RedisGroup group = pointDb.CreateGroup(new List<Device> { Point("P_Zero1", "0"), Point("P_Zero2", "0") }, 10);
            group.Devices.ForEach(d => d.Value = "1");

            List<Device> result = Write(group, group.Devices);

            Assert.All(result, d => Assert.Equal(OperationEnum.Success, d.ResultID));
            Assert.Equal("1", pointDb.GetHashValue("HP_Zero1", "Value"));
            Assert.Equal("1", pointDb.GetHashValue("HP_Zero2", "Value"));
            Assert.Equal("0", pointDb.GetStringValue("P_Zero1").Substring(2, 1));
            Assert.False(pointDb.GetCommunication(3000));
        }

        [Fact]
        public void Write_WithoutPlc_ReportsTimeOut()
        {
            RedisGroup group = pointDb.CreateGroup(new List<Device> { Point("P_Reset", "1") });
            group.Devices[0].Value = "0";

            List<Device> result = Write(group, group.Devices);

            Assert.Equal(OperationEnum.TimeOut, result[0].ResultID);
            Assert.Equal("1", pointDb.GetHashValue("HP_Reset", "Value"));
            Assert.Equal("0", pointDb.GetHashValue("HP_Reset", "WriteValue"));
            Assert.True(pointDb.GetCommunication(3000));
        }
    }
}
