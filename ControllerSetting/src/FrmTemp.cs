/*
 * Base for the controller settings forms. Derived forms fill the protected dictionaries, then call
 * setForm to copy them into the shared Mtd settings, load the device service list and open Redis.
 * setForm must run before redisDbEx or deviceServices are used, since redisDbEx starts null and
 * deviceServices empty. SetLanguage translates the form and, in its overload, device descriptions.
 * ListDeepCopy lets a form edit copies of devices without changing the loaded list.
 */
using Common;
using ControllerLib.Business.Convert;
using ControllerSetting.Common;
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ControllerSetting.Forms
{
    /// <summary>
    /// 控制器参数设定窗体基类：MEF 注入的配置、登录人员和语言包，Redis 连接与设备点位配置
    /// </summary>
    public class FrmTemp : global::FrmTemp.PublicFrmTemp
    {
        protected Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        protected Dictionary<string, string> _loginUser = new Dictionary<string, string>();
        protected Dictionary<string, Hashtable> _languageDic = new Dictionary<string, Hashtable>();

        /// <summary>
        /// 设备服务配置（DeviceService.xml）
        /// </summary>
        protected List<DeviceService> deviceServices = new List<DeviceService>();

        /// <summary>
        /// Redis服务
        /// </summary>
        protected RedisServer RServer;

        /// <summary>
        /// 第一个设备服务的点位库
        /// </summary>
        protected RedisDatabaseEx redisDbEx;

        /// <summary>
        /// 把注入的配置复制到 Mtd，连接 Redis，读取设备服务配置并打开第一个服务的点位库
        /// </summary>
        protected void setForm()
        {
            try
            {
                // Keys missing from the config leave the current Mtd values in place. A
                // non-numeric count makes Convert.ToInt32 throw, which jumps to the catch and
                // skips the Redis setup.
                if (_systemConfig != null)
                {
                    if (_systemConfig.ContainsKey("RedisConns")) Mtd.RedisConns = _systemConfig["RedisConns"];
                    if (_systemConfig.ContainsKey("RedisIP")) Mtd.RedisIP = _systemConfig["RedisIP"];
                    if (_systemConfig.ContainsKey("Language")) Mtd.Language = _systemConfig["Language"];
                    if (_systemConfig.ContainsKey("ScaleNum")) Mtd.ScaleNum = Convert.ToInt32(_systemConfig["ScaleNum"]);
                    if (_systemConfig.ContainsKey("EmptyScaleNum")) Mtd.EmptyScaleNum = Convert.ToInt32(_systemConfig["EmptyScaleNum"]);
                    if (_systemConfig.ContainsKey("EachScaleBucketNum")) Mtd.EachScaleBucketNum = Convert.ToInt32(_systemConfig["EachScaleBucketNum"]);
                }
                // An empty language table leaves the one already held by Mtd in place.
                if (_languageDic != null && _languageDic.Count > 0)
                {
                    Mtd.languageDic = _languageDic;
                }
                // 每次打开都重新读取，窗体改动的点位对象不会带到下一次
                deviceServices = XMLConvert.XMLFileConvertClass<List<DeviceService>>(Mtd.AssemblyDirectoryPre + "\\DeviceService.xml");
                // Always uses port 6379, and every call creates a new RedisServer.
                RServer = new RedisServer(Mtd.RedisConns, Mtd.RedisIP, 6379);
                // With no configured service redisDbEx keeps its previous value, which is null on
                // the first call, so derived forms must check it.
                if (deviceServices.Count > 0)
                {
                    redisDbEx = RServer.GetDataBase(deviceServices[0].DBIndex);
                }
            }
            catch (Exception ex)
            {
                // The error is logged, shown and then swallowed; the form keeps whatever state was
                // set before the failure.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 设置界面的语种
        /// </summary>
        protected void SetLanguage()
        {
            try
            {
                // Failures are only logged, leaving the form's text unchanged.
                SetFormLanguage(this, Mtd.Language, LoadFormWordMapping(Mtd.AssemblyDirectory), Mtd.languageDic);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
            }
        }

        /// <summary>
        /// 点位说明换成当前语言（以点位的 LanguageCode 为单词编码）
        /// </summary>
        protected void SetLanguage(List<Device> devices)
        {
            // Changes the Description of the given devices in place, passing the current text
            // along with the code. Devices without LanguageCode keep their text, and a null list
            // throws.
            foreach (Device device in devices)
            {
                if (!string.IsNullOrEmpty(device.LanguageCode))
                {
                    device.Description = Mtd.GetWordByCode(device.LanguageCode, device.Description);
                }
            }
        }

        /// <summary>
        /// 深拷贝点位列表，null 返回 null
        /// </summary>
        protected List<Device> ListDeepCopy(List<Device> devices)
        {
            return XMLConvert.DeepCopy(devices);
        }
    }
}
