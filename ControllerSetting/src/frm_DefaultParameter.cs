/*
 * Windows Forms screen, exported through MEF under the metadata name M030, that edits three sets
 * of controller parameters stored in Redis and can rebuild Redis databases from XML files. On load
 * it takes device lists from the first device service's groups. It binds two of them to grids and
 * one to a checkbox, and creates a RedisGroup for each, whose async read and write events report
 * back to the form. A read runs for whichever tab is selected; its results are marshalled to the
 * UI thread, converted to display form and rebound. Saving converts the shown values back to raw
 * strings and writes them, and a write that succeeds for every device triggers a fresh read. The
 * point-data tab's buttons each clear a Redis database and refill it from DeviceParameter.xml,
 * DeviceService.xml or DevicePort.xml.
 */
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Common;
using System.ComponentModel.Composition;
using ComponentParts;
using ControllerLib.Business.Convert;
using ControllerLib.Business.Model.CommonEnum;
using ControllerSetting.Common;

namespace ControllerSetting.Forms
{
    /// <summary>
    /// 系统参数预设界面
    /// </summary>
    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "M030")]
    public class frm_DefaultParameter : FrmTemp
    {
        /// <summary>
        /// Group for the transfer-type grid: SetBucket devices whose ClientHandle is at most the
        /// machine count, with values shown as "true"/"false".
        /// </summary>
        private RedisGroup redisGroupB;
        /// <summary>
        /// Group for the numeric parameter grid: PropertyParameter devices with ClientHandle 10000
        /// or more, shown scaled by their DecimalDigit.
        /// </summary>
        private RedisGroup redisGroupP;
        /// <summary>
        /// Group holding only the EmptyRun device, mirrored by EmptycheckBox.
        /// </summary>
        private RedisGroup redisEmptyRun;
        /// <summary>
        /// The list given to redisEmptyRun; unlike the grids, reads and writes use this same list
        /// rather than a copy.
        /// </summary>
        private List<Device> deviceEmpty;

        /// <summary>
        /// Parameterless constructor, used when the form is built without MEF composition; the
        /// inherited config, user and language fields stay unset.
        /// </summary>
        public frm_DefaultParameter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF builds the form through this constructor, importing the named dictionaries and
        /// storing them in fields declared by the base form.
        /// </summary>
        [ImportingConstructor]
        public frm_DefaultParameter(
            [Import("SystemConfig")]Dictionary<string, string> systemConfig,
            [Import("LoginUser")]Dictionary<string, string> loginUser,
            [Import("Languages")]Dictionary<string, System.Collections.Hashtable> languages
            )
        {
            InitializeComponent();
            this._systemConfig = systemConfig;
            this._loginUser = loginUser;
            this._languageDic = languages;
        }

        #region 实例化数据

        /// <summary>
        /// 系统参数预设界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DefaultParameter_Load(object sender, EventArgs e)
        {
            // Every failure during setup is logged and shown in a message box; a missing group or
            // a null device list also ends up here as an exception.
            try
            {
                setForm();
                SetLanguage();

                // deviceServices and redisDbEx come from the base form; without them nothing is
                // bound and no RedisGroup is created, so later reads and saves have nothing to
                // work on.
                if (deviceServices.Count <= 0) return;
                if (redisDbEx == null) return;

                // Only the first device service's groups are used.
                List<Group> groups = deviceServices.Select(s => s.Groups).FirstOrDefault();
                if (groups == null || groups.Count <= 0)
                {
                    MessageBox.Show("获取不到配置文件信息"); return;
                }

                //实例化表头配置数据
                int tankNum = Mtd.MachineNum();
                // tankNum caps the bucket list, so a machine count of 6 keeps only devices whose
                // ClientHandle is 1 to 6.
                var listB = groups.Where(w => w.Name == "SetBucket" && w.Num == 1).Select(s => s.Devices).FirstOrDefault()
                    .Where(w => w.ClientHandle <= tankNum).ToList();
                dgvBlankingParameter.AutoGenerateColumns = false;

                foreach (Device item in listB)
                {
                    // Stored values are "1" or "0"; they are turned into "true"/"false" here so
                    // that the save step can parse them with Convert.ToBoolean.
                    item.Value = item.Value == "1" ? "true" : "false";
                }
                dgvBlankingParameter.DataSource = listB;

                // Each RedisGroup raises its completion events later, so the handlers must be
                // attached before the first AsynRead at the end of this method.
                redisGroupB = redisDbEx.CreateGroup(listB);
                redisGroupB.AsyncReadComplete += new RedisGroup.AsyncReadCompleteEventHandler(RedisGroupB_AsyncReadComplete);
                redisGroupB.AsyncWriteComplete += new RedisGroup.AsyncWriteCompleteEventHandler(RedisGroupB_AsyncWriteComplete);

                //实例化磅桶参数
                List<Device> listP = groups.Where(w => w.Name == "PropertyParameter" && w.Num == 0).
                    Select(s => s.Devices).
                    FirstOrDefault().
                    ToList().
                    Where(w => w.ClientHandle >= 10000).ToList();

                redisGroupP = redisDbEx.CreateGroup(listP);
                redisGroupP.AsyncReadComplete += new RedisGroup.AsyncReadCompleteEventHandler(RedisGroupP_AsyncReadComplete);
                redisGroupP.AsyncWriteComplete += new RedisGroup.AsyncWriteCompleteEventHandler(RedisGroupP_AsyncWriteComplete);

                dgvParameter.AutoGenerateColumns = false;
                dgvParameter.DataSource = listP;

                // Base-form overload that applies the current language to the parameter rows.
                SetLanguage(listP);

                //空车试机
                List<Device> devices = groups.Where(w => w.Name == "PropertyParameter" && w.Num == 0).Select(s => s.Devices).FirstOrDefault();
                // Taken from the same PropertyParameter list, filtered only by the EmptyRun handle
                // and not by the 10000 threshold used above.
                deviceEmpty = devices.Where(w => w.ClientHandle == (int)PropertyParameterEnum.EmptyRun).ToList();
                redisEmptyRun = redisDbEx.CreateGroup(deviceEmpty);
                redisEmptyRun.AsyncReadComplete += new RedisGroup.AsyncReadCompleteEventHandler(RedisEmptyRun_AsyncReadComplete);
                redisEmptyRun.AsyncWriteComplete += new RedisGroup.AsyncWriteCompleteEventHandler(RedisEmptyRun_AsyncWriteComplete);

                // If several devices matched, the checkbox ends up showing the last one.
                foreach (Device deviceTemp in deviceEmpty)
                {
                    EmptycheckBox.Checked = deviceTemp.Value == "1";
                }

                // Initial load for the tab shown first; other tabs load when selected.
                GetParameter(tabControl1.SelectedTab.Name);
            }
            catch (Exception exception)
            {
                Log.GetIns().WriteErrorLog(exception, Log.LogType.M);
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="name"></param>
        private void GetParameter(string name)
        {
            // Tab names must match the designer's TabPage names; the point-data tab has no case
            // and reads nothing.
            switch (name)
            {
                case "tabBlankingParameter":
                    GetDeviceB();
                    break;
                case "tabTableNum":
                    GetDeviceP();
                    break;
                case "tabEmptyRun":
                    GetDeviceEmpty();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取磅桶参数
        /// </summary>
        private void GetDeviceP()
        {
            // The grid has no source if Load returned early, so this skips the read.
            if (dgvParameter.DataSource == null) return;

            // A copy made by ListDeepCopy is sent to the read, not the list bound to the grid.
            List<Device> deviceTemp = ListDeepCopy((List<Device>)dgvParameter.DataSource);
            redisGroupP.AsynRead(deviceTemp);
        }

        /// <summary>
        /// 写入磅桶参数
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void RedisGroupP_AsyncReadComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                // Invoke needs a window handle; a result that arrives before the grid exists is
                // dropped.
                if (!dgvParameter.IsHandleCreated) { return; }
                // The event can arrive off the UI thread, so grid work is marshalled with Invoke.
                Invoke(new Action(() =>
                {
                    // Updates a copy and rebinds it, because setting DataSource to a new list
                    // makes the grid refresh; editing the bound list in place would not.
                    List<Device> dataSource = ListDeepCopy((List<Device>)dgvParameter.DataSource);
                    foreach (Device item in ItemValues)
                    {
                        // Rows are matched by Address, so each returned device must have a row
                        // with the same Address.
                        Device datasourceItem = dataSource.Where(w => w.Address == item.Address).FirstOrDefault();
                        if (item.ResultID == OperationEnum.Success)
                        {
                            // The raw integer is divided by 10^DecimalDigit: raw "1234" with
                            // DecimalDigit 2 becomes 12.34 and is shown as "12.34".
                            datasourceItem.Value = Convert.ToString((Convert.ToInt32(item.Value) / Math.Pow(10, item.DecimalDigit)));
                        }
                        else
                        {
                            // A failed read shows 0 instead of keeping the previous value.
                            datasourceItem.Value = "0";
                        }
                    }
                    dgvParameter.DataSource = dataSource;
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
            }
        }

        /// <summary>
        /// 获取磅桶参数
        /// </summary>
        private void GetDeviceB()
        {
            // The read path for the transfer-type grid works like GetDeviceP but on the bucket
            // group.
            if (dgvBlankingParameter.DataSource == null) return;

            List<Device> deviceTemp = ListDeepCopy((List<Device>)dgvBlankingParameter.DataSource);
            redisGroupB.AsynRead(deviceTemp);
        }

        /// <summary>
        /// 写入磅桶参数
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void RedisGroupB_AsyncReadComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                if (!dgvBlankingParameter.IsHandleCreated) { return; }
                Invoke(new Action(() =>
                {
                    List<Device> dataSource = ListDeepCopy((List<Device>)dgvBlankingParameter.DataSource);
                    foreach (Device item in ItemValues)
                    {
                        Device datasourceItem = dataSource.Where(w => w.Address == item.Address).FirstOrDefault();
                        if (item.ResultID == OperationEnum.Success)
                        {
                            // Converts "1" to "true" and anything else to "false", matching the
                            // form set in Load.
                            datasourceItem.Value = item.Value == "1" ? "true" : "false";
                        }
                        else
                        {
                            datasourceItem.Value = "false";
                        }
                    }
                    dgvBlankingParameter.DataSource = dataSource;
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
            }
        }

        /// <summary>
        /// 获取空车试机参数
        /// </summary>
        private void GetDeviceEmpty()
        {
            // Null when Load returned early; the shared list itself is passed to the read.
            if (deviceEmpty == null) return;
            redisEmptyRun.AsynRead(deviceEmpty);
        }

        /// <summary>
        /// 写入空车试机参数
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void RedisEmptyRun_AsyncReadComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                // No handle check here, unlike the grid handlers.
                Invoke(new Action(() =>
                {
                    foreach (Device item in ItemValues)
                    {
                        Device datasourceItem = deviceEmpty.Where(w => w.Address == item.Address).FirstOrDefault();
                        if (item.ResultID == OperationEnum.Success)
                        {
                            // Only the checkbox is updated; with several results the last one
                            // decides.
                            EmptycheckBox.Checked = item.Value == "1";
                        }
                        else
                        {
                            EmptycheckBox.Checked = false;
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
            }
        }

        #endregion

        #region 界面操作功能

        /// <summary>
        /// 页签切换加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Loads the newly selected tab each time it is shown, so values are re-read rather
            // than cached.
            TabControl _tabControl = sender as TabControl;
            GetParameter(_tabControl.SelectedTab.Name);
        }

        /// <summary>
        /// 存档按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            // One context-menu item is shared by both grids and the empty-run tab; what it saves
            // depends only on the selected tab.
            SetParameter(tabControl1.SelectedTab.Name);
        }

        /// <summary>
        /// 存档
        /// </summary>
        /// <param name="tabName"></param>
        private void SetParameter(string tabName)
        {
            try
            {
                switch (tabName)
                {
                    case "tabBlankingParameter":
                        // Commits the cell being edited so the value typed last is included in the
                        // copy.
                        dgvBlankingParameter.EndEdit();
                        // The copy is converted to raw form and the grid keeps display values; if
                        // the write fails, the screen is unchanged.
                        List<Device> listB = ListDeepCopy(dgvBlankingParameter.DataSource as List<Device>);
                        if (listB == null) break;
                        foreach (Device itemDevice in listB)
                        {
                            // Empty values are sent as they are, without conversion.
                            if (itemDevice != null && !string.IsNullOrEmpty(itemDevice.Value))
                            {
                                // Convert.ToBoolean accepts "true"/"false" in any case; any other
                                // text throws and is reported by the catch below.
                                itemDevice.Value = Convert.ToBoolean(itemDevice.Value) ? "1" : "0";
                            }
                        }
                        redisGroupB.AsyncWrite(listB);
                        break;
                    case "tabTableNum":
                        dgvParameter.EndEdit();
                        List<Device> listP = ListDeepCopy(dgvParameter.DataSource as List<Device>);
                        if (listP == null) break;
                        foreach (Device itemDevice in listP)
                        {
                            if (itemDevice != null && !string.IsNullOrEmpty(itemDevice.Value))
                            {
                                // The reverse of the read scaling: "12.34" with DecimalDigit 2
                                // gives 12.34 × 100, about 1234, and Convert.ToInt32 rounds to the
                                // nearest integer, so small floating-point error is absorbed and
                                // extra decimals are rounded (12.347 gives 1235).
                                itemDevice.Value = Convert.ToString(Convert.ToInt32(Convert.ToDouble(itemDevice.Value) * Math.Pow(10, itemDevice.DecimalDigit)));
                            }
                        }
                        redisGroupP.AsyncWrite(listP);
                        break;
                    case "tabEmptyRun":
                        // Unlike the grid cases, this changes deviceEmpty directly, so the shared
                        // list then holds the value that was just written.
                        if (deviceEmpty == null) break;
                        foreach (Device itemDevice in deviceEmpty)
                        {
                            if (itemDevice != null && !string.IsNullOrEmpty(itemDevice.Value))
                            {
                                // The checkbox state is written only into devices that already
                                // hold a non-empty value.
                                itemDevice.Value = EmptycheckBox.Checked ? "1" : "0";
                            }
                        }
                        redisEmptyRun.AsyncWrite(deviceEmpty);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
            }
        }

        /// <summary>
        /// 异步写入事件
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void RedisGroupB_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                // One failed device is enough: the error is shown once, its address is logged, and
                // the other results are ignored.
                foreach (Device device in ItemValues)
                {
                    if (device.ResultID != OperationEnum.Success)
                    {
                        string message = Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        Log.GetIns().WriteReadmeLog(new System.Collections.ArrayList() { "系统参数设置错误:" + device.Address }, Log.LogType.M);
                        MessageBox.Show(message);
                        return;
                    }
                }
                // After a full success the group is read again so the grid shows what is stored,
                // not what was typed.
                GetDeviceB();
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
            }
        }

        /// <summary>
        /// 异步写入事件
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void RedisGroupP_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                foreach (Device device in ItemValues)
                {
                    if (device.ResultID != OperationEnum.Success)
                    {
                        string message = Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        Log.GetIns().WriteReadmeLog(new System.Collections.ArrayList() { "系统参数设置错误:" + device.Address }, Log.LogType.M);
                        MessageBox.Show(message);
                        return;
                    }
                }
                // Same success handling for the numeric grid: re-read, then confirm.
                GetDeviceP();
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
            }
        }

        /// <summary>
        /// 异步写入事件
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void RedisEmptyRun_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                foreach (Device device in ItemValues)
                {
                    if (device.ResultID != OperationEnum.Success)
                    {
                        string message = Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        Log.GetIns().WriteReadmeLog(new System.Collections.ArrayList() { "系统参数设置错误:" + device.Address }, Log.LogType.M);
                        MessageBox.Show(message);
                        return;
                    }
                }
                // Re-reading updates EmptycheckBox from the stored value.
                GetDeviceEmpty();
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
            }
        }

        /// <summary>
        /// 表格显示时设置内容颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                // Colours only the cell being edited.
                e.CellStyle.BackColor = System.Drawing.Color.Aquamarine;
                e.Control.KeyPress -= cotrol_KeyPress; // the grid reuses its editing control
                (sender as DataGridView).CurrentCell.DataGridView.EditingControl.KeyPress
                    += new KeyPressEventHandler(cotrol_KeyPress);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
                return;
            }
        }

        /// <summary>
        /// 单元格按键触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cotrol_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Blocks printable keys that are not digits (ASCII 48–57), except '.'. For example
                // 'a' (97) is blocked, while Backspace (8) is a control key and passes.
                if ((e.KeyChar < 48 || e.KeyChar > 57) && e.KeyChar > 31)
                {
                    if (e.KeyChar == 46)
                    {
                        // A second decimal point is blocked, so "1.5" cannot become "1.5.".
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                        {
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                // Control keys such as Backspace, Enter or Ctrl shortcuts are always let through,
                // whatever was decided above.
                if (e.KeyChar <= 31)
                {
                    e.Handled = false;
                }
                else
                {
                    // Looks at the whole text, not the caret position: once "3.1415" holds four
                    // decimals, every printable key is blocked, including digits before the point.
                    if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                    {
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().
                            Substring(((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1).Length >= 4)
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
                return;
            }
        }

        /// <summary>
        /// 格式化数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvBlankingParameter_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Leaves null values and non-grid senders to default formatting.
            if (e == null || e.Value == null || !(sender is DataGridView)) return;

            // Both the hidden ClientHandle4 column and the visible BucketNameB column bind
            // ClientHandle, so this formatting applies to both.
            if ((sender as DataGridView).Columns[e.ColumnIndex].DataPropertyName == "ClientHandle" && e.Value != null)
            {
                // Only the display text changes: 5 is shown as "NO.05" and 12 as "NO.12"; values
                // of two or more digits get no padding.
                e.Value = e.Value.ToString().Length > 1 ? "NO." + e.Value : "NO.0" + e.Value;
            }
        }

        /// <summary>
        /// PLC客户端初始化连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPLCConnection_Click(object sender, EventArgs e)
        {
            try
            {
                // Reads the connection list from the XML next to the application.
                List<DeviceConnect> deviceConnects = XMLConvert.XMLFileConvertClass<List<DeviceConnect>>(Mtd.AssemblyDirectoryPre + "\\DeviceParameter.xml");
                // Database 0 on the configured Redis host is cleared first, so only devices listed
                // in the file remain afterwards.
                RServer.RemoveAllKey(Mtd.RedisIP, 0);
                // This local variable hides the inherited redisDbEx inside this method.
                RedisDatabaseEx redisDbEx = RServer.GetDataBase(0);
                foreach (DeviceConnect item in deviceConnects)
                {
                    // Each device key becomes a hash with one field per connection setting, stored
                    // as strings; the list runs from Name through PlcModel.
                    redisDbEx.UpdateHashValue(item.Key.ToString(), "Name", item.DeviceParameters.Name);
                    redisDbEx.UpdateHashValue(item.Key.ToString(), "Model", item.DeviceParameters.Model.ToString());
                    redisDbEx.UpdateHashValue(item.Key.ToString(), "Protocol", item.DeviceParameters.Protocol.ToString());
                    redisDbEx.UpdateHashValue(item.Key.ToString(), "IP", item.DeviceParameters.IP);
                    redisDbEx.UpdateHashValue(item.Key.ToString(), "Port", item.DeviceParameters.Port.ToString());
                    redisDbEx.UpdateHashValue(item.Key.ToString(), "StationNO", item.DeviceParameters.StationNO.ToString());
                    redisDbEx.UpdateHashValue(item.Key.ToString(), "PortName", item.DeviceParameters.PortName.ToString());
                    redisDbEx.UpdateHashValue(item.Key.ToString(), "BaudRate", item.DeviceParameters.BaudRate.ToString());
                    redisDbEx.UpdateHashValue(item.Key.ToString(), "Parity", item.DeviceParameters.Parity.ToString());
                    redisDbEx.UpdateHashValue(item.Key.ToString(), "DataBits", item.DeviceParameters.DataBits.ToString());
                    redisDbEx.UpdateHashValue(item.Key.ToString(), "StopBits", item.DeviceParameters.StopBits.ToString());
                    redisDbEx.UpdateHashValue(item.Key.ToString(), "PlcModel", item.DeviceParameters.PlcModel.ToString());
                }
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
            }
        }

        /// <summary>
        /// 初始化PLC点位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPLCAddr_Click(object sender, EventArgs e)
        {
            try
            {
                // Point definitions come from DeviceService.xml; only the service named "1" is
                // used, and if none has that name the next line throws and the catch reports it.
                List<DeviceService> list = XMLConvert.XMLFileConvertClass<List<DeviceService>>(Mtd.AssemblyDirectoryPre + "\\DeviceService.xml");
                DeviceService deviceServicePLC = list.Where(n => n.Name == "1").FirstOrDefault();
                // Keys are cleared on the service's own host and DBIndex, while the new points are
                // written through RServer.GetDataBase(2) below.
                RServer.RemoveAllKey(deviceServicePLC.IP, deviceServicePLC.DBIndex);
                RedisDatabaseEx pointDb = RServer.GetDataBase(2);

                // Milliseconds since 1970-01-01, computed from local DateTime.Now; the result is
                // written into three timestamp fields of each record.
                long Milliseconds = (long)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds;
                foreach (Group groupitem in deviceServicePLC.Groups)
                {
                    foreach (Device deviceItem in groupitem.Devices)
                    {
                        // Builds a fixed-width record with left-aligned fields: digits 0, 1, 0 and
                        // the system flag (4 characters), "0", DataType in 2 characters, "0", two
                        // spaces, Address, ComCode, ComAddr and PLCAddr in 20 each, a 13-character
                        // timestamp, ReadMillisecond in 7, and two more timestamps in 13 each.
                        // That makes 136 characters when nothing overflows; alignment pads but
                        // never cuts, so a longer value shifts the fields after it.
                        string propertyValue = string.Format("{0:0}{1:0}{2:0}{3:0}0{4,-2}0{5,-2}{6,-20}{7,-20}{8,-20}{9,-20}{10,-13}{11,-7}{12,-13}{13,-13}",
                            0, 1, 0, deviceItem.SystemFlag ? 1 : 0, deviceItem.DataType,
                            "", deviceItem.Address, deviceItem.ComCode, deviceItem.ComAddr, deviceItem.PLCAddr,
                            Milliseconds, deviceItem.ReadMillisecond, Milliseconds, Milliseconds);
                        // The record is stored as a plain string under the device Key.
                        pointDb.UpdateStringValue(deviceItem.Key, propertyValue);

                        if (deviceItem.SystemFlag)
                        {
                            // System-flag devices also get a hash named "H" plus the Key, whose
                            // Value field holds the device's configured value.
                            pointDb.UpdateHashValue("H" + deviceItem.Key, "Value", deviceItem.Value);
                        }
                    }
                }
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
            }
        }

        /// <summary>
        /// 初始化变频器表头点位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTableIAddr_Click(object sender, EventArgs e)
        {
            try
            {
                // Port tables come from DevicePort.xml.
                List<DevicePort> devicePorts = XMLConvert.XMLFileConvertClass<List<DevicePort>>(Mtd.AssemblyDirectoryPre + "\\DevicePort.xml");
                // Database 1 is cleared and rebuilt in full, as with the connection data.
                RServer.RemoveAllKey(Mtd.RedisIP, 1);
                RedisDatabaseEx redisDbEx = RServer.GetDataBase(1);
                foreach (DevicePort item in devicePorts)
                {
                    foreach (DevicePortParameter port in item.DevicePortParameters)
                    {
                        // One hash per item key, with each port's Name as the field and its Port
                        // as the value.
                        redisDbEx.UpdateHashValue(item.Key.ToString(), port.Name, port.Port);
                    }
                }
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M);
            }
        }

        /// <summary>
        /// Shows the grid's binding or parse error as a message, without the grid's default error
        /// dialog.
        /// </summary>
        private void dgvParameter_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        /// <summary>
        /// Same handling for the transfer-type grid, where a cell value that does not fit the
        /// checkbox column is reported here.
        /// </summary>
        private void dgvBlankingParameter_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        #endregion

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Designer pattern: the components container owns non-control parts such as the
            // context menu, and disposing it releases them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabTableNum = new System.Windows.Forms.TabPage();
            this.dgvParameter = new System.Windows.Forms.DataGridView();
            this.ClientHandle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IOValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Defaults = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            this.tabBlankingParameter = new System.Windows.Forms.TabPage();
            this.dgvBlankingParameter = new System.Windows.Forms.DataGridView();
            this.ClientHandle4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketNameB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueB = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.tabPointData = new System.Windows.Forms.TabPage();
            this.btnTableIAddr = new System.Windows.Forms.Button();
            this.btnPLCAddr = new System.Windows.Forms.Button();
            this.btnPLCConnection = new System.Windows.Forms.Button();
            this.tabEmptyRun = new System.Windows.Forms.TabPage();
            this.EmptycheckBox = new System.Windows.Forms.CheckBox();
            this.tabControl1.SuspendLayout();
            this.tabTableNum.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParameter)).BeginInit();
            this.Defaults.SuspendLayout();
            this.tabBlankingParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBlankingParameter)).BeginInit();
            this.tabPointData.SuspendLayout();
            this.tabEmptyRun.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabTableNum);
            this.tabControl1.Controls.Add(this.tabBlankingParameter);
            this.tabControl1.Controls.Add(this.tabPointData);
            this.tabControl1.Controls.Add(this.tabEmptyRun);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(614, 706);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabTableNum
            // 
            this.tabTableNum.Controls.Add(this.dgvParameter);
            this.tabTableNum.Location = new System.Drawing.Point(4, 22);
            this.tabTableNum.Name = "tabTableNum";
            this.tabTableNum.Padding = new System.Windows.Forms.Padding(3);
            this.tabTableNum.Size = new System.Drawing.Size(606, 680);
            this.tabTableNum.TabIndex = 0;
            this.tabTableNum.Text = "表头数量";
            this.tabTableNum.UseVisualStyleBackColor = true;
            // 
            // dgvParameter
            // 
            this.dgvParameter.AllowUserToAddRows = false;
            this.dgvParameter.AllowUserToDeleteRows = false;
            this.dgvParameter.AllowUserToResizeRows = false;
            this.dgvParameter.BackgroundColor = System.Drawing.Color.White;
            this.dgvParameter.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvParameter.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ClientHandle,
            this.Description,
            this.IOValue});
            this.dgvParameter.ContextMenuStrip = this.Defaults;
            this.dgvParameter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvParameter.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvParameter.Location = new System.Drawing.Point(3, 3);
            this.dgvParameter.Name = "dgvParameter";
            this.dgvParameter.RowTemplate.Height = 23;
            this.dgvParameter.Size = new System.Drawing.Size(600, 674);
            this.dgvParameter.TabIndex = 1;
            this.dgvParameter.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvParameter_DataError);
            this.dgvParameter.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            // 
            // ClientHandle
            // 
            this.ClientHandle.DataPropertyName = "ClientHandle";
            this.ClientHandle.Frozen = true;
            this.ClientHandle.HeaderText = "ClientHandle";
            this.ClientHandle.Name = "ClientHandle";
            this.ClientHandle.Visible = false;
            // 
            // Description
            // 
            this.Description.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Description.DataPropertyName = "Description";
            this.Description.FillWeight = 200F;
            this.Description.Frozen = true;
            this.Description.HeaderText = "参数名称";
            this.Description.MinimumWidth = 200;
            this.Description.Name = "Description";
            this.Description.ReadOnly = true;
            this.Description.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Description.Width = 200;
            // 
            // IOValue
            // 
            this.IOValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.IOValue.DataPropertyName = "Value";
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.IOValue.DefaultCellStyle = dataGridViewCellStyle1;
            this.IOValue.Frozen = true;
            this.IOValue.HeaderText = "参数值";
            this.IOValue.MinimumWidth = 100;
            this.IOValue.Name = "IOValue";
            this.IOValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Defaults
            // 
            this.Defaults.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave});
            this.Defaults.Name = "cms1";
            this.Defaults.Size = new System.Drawing.Size(116, 26);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(115, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // tabBlankingParameter
            // 
            this.tabBlankingParameter.Controls.Add(this.dgvBlankingParameter);
            this.tabBlankingParameter.Location = new System.Drawing.Point(4, 22);
            this.tabBlankingParameter.Name = "tabBlankingParameter";
            this.tabBlankingParameter.Padding = new System.Windows.Forms.Padding(3);
            this.tabBlankingParameter.Size = new System.Drawing.Size(606, 680);
            this.tabBlankingParameter.TabIndex = 1;
            this.tabBlankingParameter.Text = "磅桶传送型式";
            this.tabBlankingParameter.UseVisualStyleBackColor = true;
            // 
            // dgvBlankingParameter
            // 
            this.dgvBlankingParameter.AllowUserToAddRows = false;
            this.dgvBlankingParameter.AllowUserToDeleteRows = false;
            this.dgvBlankingParameter.AllowUserToResizeRows = false;
            this.dgvBlankingParameter.BackgroundColor = System.Drawing.Color.White;
            this.dgvBlankingParameter.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvBlankingParameter.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ClientHandle4,
            this.BucketNameB,
            this.ValueB});
            this.dgvBlankingParameter.ContextMenuStrip = this.Defaults;
            this.dgvBlankingParameter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvBlankingParameter.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvBlankingParameter.Location = new System.Drawing.Point(3, 3);
            this.dgvBlankingParameter.Name = "dgvBlankingParameter";
            this.dgvBlankingParameter.RowTemplate.Height = 23;
            this.dgvBlankingParameter.Size = new System.Drawing.Size(600, 674);
            this.dgvBlankingParameter.TabIndex = 2;
            this.dgvBlankingParameter.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvBlankingParameter_CellFormatting);
            this.dgvBlankingParameter.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvBlankingParameter_DataError);
            this.dgvBlankingParameter.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            // 
            // ClientHandle4
            // 
            this.ClientHandle4.DataPropertyName = "ClientHandle";
            this.ClientHandle4.Frozen = true;
            this.ClientHandle4.HeaderText = "ClientHandle";
            this.ClientHandle4.Name = "ClientHandle4";
            this.ClientHandle4.Visible = false;
            // 
            // BucketNameB
            // 
            this.BucketNameB.DataPropertyName = "ClientHandle";
            this.BucketNameB.Frozen = true;
            this.BucketNameB.HeaderText = "磅桶桶号";
            this.BucketNameB.MinimumWidth = 100;
            this.BucketNameB.Name = "BucketNameB";
            this.BucketNameB.ReadOnly = true;
            // 
            // ValueB
            // 
            this.ValueB.DataPropertyName = "Checked";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            dataGridViewCellStyle2.NullValue = false;
            this.ValueB.DefaultCellStyle = dataGridViewCellStyle2;
            this.ValueB.Frozen = true;
            this.ValueB.HeaderText = "传送型式(勾选为螺旋,否则为皮带)";
            this.ValueB.MinimumWidth = 300;
            this.ValueB.Name = "ValueB";
            this.ValueB.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ValueB.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ValueB.Width = 300;
            // 
            // tabPointData
            // 
            this.tabPointData.Controls.Add(this.btnTableIAddr);
            this.tabPointData.Controls.Add(this.btnPLCAddr);
            this.tabPointData.Controls.Add(this.btnPLCConnection);
            this.tabPointData.Location = new System.Drawing.Point(4, 22);
            this.tabPointData.Name = "tabPointData";
            this.tabPointData.Padding = new System.Windows.Forms.Padding(3);
            this.tabPointData.Size = new System.Drawing.Size(606, 680);
            this.tabPointData.TabIndex = 2;
            this.tabPointData.Text = "初始化点位数据";
            this.tabPointData.UseVisualStyleBackColor = true;
            // 
            // btnTableIAddr
            // 
            this.btnTableIAddr.Location = new System.Drawing.Point(156, 195);
            this.btnTableIAddr.Name = "btnTableIAddr";
            this.btnTableIAddr.Size = new System.Drawing.Size(169, 26);
            this.btnTableIAddr.TabIndex = 2;
            this.btnTableIAddr.Text = "初始化变频器表头点位";
            this.btnTableIAddr.UseVisualStyleBackColor = true;
            this.btnTableIAddr.Click += new System.EventHandler(this.btnTableIAddr_Click);
            // 
            // btnPLCAddr
            // 
            this.btnPLCAddr.Location = new System.Drawing.Point(156, 130);
            this.btnPLCAddr.Name = "btnPLCAddr";
            this.btnPLCAddr.Size = new System.Drawing.Size(169, 26);
            this.btnPLCAddr.TabIndex = 1;
            this.btnPLCAddr.Text = "初始化PLC点位";
            this.btnPLCAddr.UseVisualStyleBackColor = true;
            this.btnPLCAddr.Click += new System.EventHandler(this.btnPLCAddr_Click);
            // 
            // btnPLCConnection
            // 
            this.btnPLCConnection.Location = new System.Drawing.Point(156, 69);
            this.btnPLCConnection.Name = "btnPLCConnection";
            this.btnPLCConnection.Size = new System.Drawing.Size(169, 26);
            this.btnPLCConnection.TabIndex = 0;
            this.btnPLCConnection.Text = "初始化连接";
            this.btnPLCConnection.UseVisualStyleBackColor = true;
            this.btnPLCConnection.Click += new System.EventHandler(this.btnPLCConnection_Click);
            // 
            // tabEmptyRun
            // 
            this.tabEmptyRun.ContextMenuStrip = this.Defaults;
            this.tabEmptyRun.Controls.Add(this.EmptycheckBox);
            this.tabEmptyRun.Location = new System.Drawing.Point(4, 22);
            this.tabEmptyRun.Name = "tabEmptyRun";
            this.tabEmptyRun.Padding = new System.Windows.Forms.Padding(3);
            this.tabEmptyRun.Size = new System.Drawing.Size(606, 680);
            this.tabEmptyRun.TabIndex = 3;
            this.tabEmptyRun.Text = "空车试机";
            this.tabEmptyRun.UseVisualStyleBackColor = true;
            // 
            // EmptycheckBox
            // 
            this.EmptycheckBox.AutoSize = true;
            this.EmptycheckBox.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.EmptycheckBox.Location = new System.Drawing.Point(35, 29);
            this.EmptycheckBox.Name = "EmptycheckBox";
            this.EmptycheckBox.Size = new System.Drawing.Size(104, 23);
            this.EmptycheckBox.TabIndex = 1;
            this.EmptycheckBox.Text = "空车试机";
            this.EmptycheckBox.UseVisualStyleBackColor = true;
            // 
            // frm_DefaultParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(614, 706);
            this.Controls.Add(this.tabControl1);
            this.Name = "frm_DefaultParameter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "系统参数设定";
            this.Load += new System.EventHandler(this.DefaultParameter_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabTableNum.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvParameter)).EndInit();
            this.Defaults.ResumeLayout(false);
            this.tabBlankingParameter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvBlankingParameter)).EndInit();
            this.tabPointData.ResumeLayout(false);
            this.tabEmptyRun.ResumeLayout(false);
            this.tabEmptyRun.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private TabControl tabControl1;
        private TabPage tabTableNum;
        private TabPage tabBlankingParameter;
        private DataGridView dgvParameter;
        /// <summary>
        /// Protected, unlike the other grid, so derived forms can reach it.
        /// </summary>
        protected DataGridView dgvBlankingParameter;
        /// <summary>
        /// Context menu holding the save item, attached to both grids and to the empty-run tab.
        /// </summary>
        protected ContextMenuStrip Defaults;
        private ToolStripMenuItem tsmiSave;
        /// <summary>
        /// Hidden column bound to ClientHandle.
        /// </summary>
        private DataGridViewTextBoxColumn ClientHandle4;
        /// <summary>
        /// Visible bucket-number column, also bound to ClientHandle and shown as "NO.xx" by the
        /// formatting handler.
        /// </summary>
        private DataGridViewTextBoxColumn BucketNameB;
        /// <summary>
        /// Checkbox column bound to a property named Checked, and not to Value.
        /// </summary>
        private DataGridViewCheckBoxColumn ValueB;
        private TabPage tabPointData;
        private Button btnPLCConnection;
        private Button btnPLCAddr;
        private Button btnTableIAddr;
        /// <summary>
        /// Hidden handle column of the numeric parameter grid.
        /// </summary>
        private DataGridViewTextBoxColumn ClientHandle;
        private DataGridViewTextBoxColumn Description;
        /// <summary>
        /// Editable value column of the numeric grid, bound to Value and limited by the key filter
        /// to digits with at most one point.
        /// </summary>
        private DataGridViewTextBoxColumn IOValue;
        private TabPage tabEmptyRun;
        /// <summary>
        /// Shows the single EmptyRun value; it is saved from the context menu of the empty-run tab.
        /// </summary>
        private CheckBox EmptycheckBox;
    }
}
