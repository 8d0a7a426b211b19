/*
 * Opens or reuses a StackExchange.Redis connection for one host and port, then hands out database
 * wrappers and flushes databases through it. Connections live in a process-wide dictionary keyed
 * by the full configuration text, so every RedisServer built with the same options shares one
 * multiplexer.
 */
using System;
using System.Collections.Generic;
using StackExchange.Redis;

namespace RedisService.Redis
{
    /// <summary>
    /// Redis 服务器连接：redisConns 为连接选项（如 password=...），地址取 redisIP:port
    /// </summary>
    public class RedisServer
    {
        /// <summary>
        /// Shared by all instances. Every read and write happens under locker, so two threads
        /// constructing with the same options cannot both connect.
        /// </summary>
        private static readonly Dictionary<string, ConnectionMultiplexer> connections = new Dictionary<string, ConnectionMultiplexer>();
        private static readonly object locker = new object();

        private readonly int port;

        /// <summary>
        /// 连接（同一连接串共用一个连接）；连不上时抛出 RedisConnectionException
        /// </summary>
        public RedisServer(string redisConns, string redisIP, int port)
        {
            this.port = port;
            ConfigurationOptions options = string.IsNullOrWhiteSpace(redisConns) ? new ConfigurationOptions() : ConfigurationOptions.Parse(redisConns);
            // Any endpoints parsed from redisConns are dropped, so the host always comes from
            // redisIP and port.
            options.EndPoints.Clear();
            options.EndPoints.Add(redisIP, port);
            // 清库（RemoveAllKey）需要管理命令
            options.AllowAdmin = true;
            string config = options.ToString(true);
            // 断线后由连接自行重连，不另建
            lock (locker)
            {
                if (!connections.TryGetValue(config, out ConnectionMultiplexer connection))
                {
                    // If Connect throws, nothing is stored, so a later construction tries again.
                    connection = ConnectionMultiplexer.Connect(options);
                    connections[config] = connection;
                }
                Connection = connection;
            }
        }

        internal ConnectionMultiplexer Connection { get; }

        /// <summary>
        /// 取得 db 号数据库
        /// </summary>
        public RedisDatabaseEx GetDataBase(int db)
        {
            return new RedisDatabaseEx(Connection.GetDatabase(db));
        }

        /// <summary>
        /// 清空服务器 ip 上的 db 号数据库
        /// </summary>
        public void RemoveAllKey(string ip, int db)
        {
            // Pairs the ip argument with the port given to the constructor, not with redisIP.
            Connection.GetServer(ip, port).FlushDatabase(db);
        }
    }
}
