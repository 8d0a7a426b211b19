/*
 * Declares only a constructor taking a Redis wrapper, and that constructor's body is empty.
 */
using RedisService.Redis;

namespace ControllerLib.Business.Component
{
    /// <summary>
    /// 阶段速度改变处理类
    /// </summary>
    public class SpeedControl
    {
        public SpeedControl(RedisDatabaseEx redisDbEx)
        { }
    }
}
