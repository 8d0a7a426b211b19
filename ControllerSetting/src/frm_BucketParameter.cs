/*
 * Edits per-bucket timing and enable settings held in a controller through a grid, reading and
 * writing them as point values through one Redis device group. On load it collects seven point
 * groups from the device configuration and shifts each group's client handles by its own multiple
 * of 30, so one flat device list can hold them all. It also builds a DataTable with one row per
 * bucket number up to the machine count. SetTableValue copies device values into the table and
 * GetTableValue copies them back, each matching a row by subtracting the group offset from the
 * handle. Saving validates the numeric columns, scales values up to raw integers and writes them
 * asynchronously. A successful write triggers a fresh read, whose completion scales the values
 * back down and refreshes the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel.Composition;
using FilesOperation;
using RedisService.Redis;
using RedisService.DeviceItem;
using ControllerSetting.Common;

namespace ControllerSetting.Forms
{
    /// <summary>
    /// 料桶参数设置
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M070")]
    public partial class frm_BucketParameter : FrmTemp
    {
        /// <summary>
        /// 表格数据
        /// </summary> 
        DataTable paramDt;
        /// <summary>
        /// 点位列表
        /// </summary>
        private List<Device> deviceList = new List<Device>();
        /// <summary>
        /// Created at the end of load from deviceList. Its asynchronous read and write completion
        /// events drive the grid refresh and the save result. It stays null if load returns before
        /// the point lookup finishes.
        /// </summary>
        private RedisGroup redisGroupDevice;

        /// <summary>
        /// Only builds the controls. It assigns none of the configuration, user or language
        /// dictionaries that the importing constructor sets.
        /// </summary>
        public frm_BucketParameter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Used by MEF composition, which supplies the exported system configuration, logged-in
        /// user and language tables by contract name.
        /// </summary>
        [ImportingConstructor]
        public frm_BucketParameter([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, System.Collections.Hashtable> languages)
        {
            InitializeComponent();

            _systemConfig = systemConfig;
            _loginUser = loginUser;
            _languageDic = languages;
        }

        /// <summary>
        /// Builds the table and device list, then starts the first read. A missing point group
        /// shows a message and returns early, leaving the grid unbound. Exceptions are logged under
        /// the M070 type and shown.
        /// </summary>
        private void frm_BucketParameter_Load(object sender, EventArgs e)
        {
            try
            {

                this.setForm();
                SetLanguage();   // 设置界面语言

                // A Duration handle above this count gets no row. For example, with 12 machines,
                // handles 1 to 12 become rows.
                int machineNum = Mtd.MachineNum();
                if (deviceServices.Count > 0 && redisDbEx != null)
                {
                    #region 获取点位信息
                    // Only the first device service's groups are used.
                    var groups = deviceServices.Select(s => { return s.Groups; }).FirstOrDefault();
                    if (groups == null || groups.Count <= 0)
                    {
                        MessageBox.Show("获取不到配置文件信息");
                        return;
                    }

                    // With auto-generation off, only the designer's columns appear, bound by
                    // DataPropertyName, so the TankNo key column stays hidden.
                    this.dgvBucket.AutoGenerateColumns = false;
                    paramDt = new DataTable();
                    paramDt.Columns.Add("TankName", Type.GetType("System.String"));
                    // TankNo is the integer key that every lookup compares against the shifted
                    // client handles.
                    paramDt.Columns.Add("TankNo", Type.GetType("System.Int32"));

                    paramDt.Columns.Add("Duration", Type.GetType("System.String"));
                    paramDt.Columns.Add("FrequencyInchStartTime", Type.GetType("System.String"));
                    paramDt.Columns.Add("TimeInertia", Type.GetType("System.String"));
                    paramDt.Columns.Add("TimeSpeed3", Type.GetType("System.String"));
                    paramDt.Columns.Add("TimeInch", Type.GetType("System.String"));
                    paramDt.Columns.Add("Speed3Continue", Type.GetType("System.Boolean"));
                    paramDt.Columns.Add("FrequencyInchEnable", Type.GetType("System.Boolean"));

                    //1 变频运行时间
                    var SetDurationDevice = groups.Where(w => w.Name == "SetBucket" && w.Num == 10).Select(s => { return s.Devices; }).FirstOrDefault();
                    // The Duration group (Num 10) defines the rows. Its handles stay unshifted and
                    // equal the bucket number.
                    if (SetDurationDevice == null)
                    {
                        MessageBox.Show("获取不到变频运行时间点位信息");
                        return;
                    }
                    foreach (var item in SetDurationDevice)
                    {
                        if (item.Name == "Duration" && item.ClientHandle <= machineNum)
                        {
                            DataRow dr = paramDt.NewRow();
                            dr["TankNo"] = item.ClientHandle;
                            // Pads single-digit numbers to two digits: handle 7 gives "NO.07" and
                            // handle 12 gives "NO.12".
                            dr["TankName"] = item.ClientHandle >= 10 ? "NO." + item.ClientHandle : "NO.0" + item.ClientHandle;
                            paramDt.Rows.Add(dr);
                        }
                    }
                    // Every Duration device goes into the list, even those above the machine
                    // count. Those are still read and written but have no row to show them.
                    foreach (var item in SetDurationDevice)
                    {
                        deviceList.Add(item);
                    }

                    //2 低速寸动时间
                    var SetFrequencyInchStartTimeDevice = groups.Where(w => w.Name == "SetBucket" && w.Num == 11).Select(s => { return s.Devices; }).FirstOrDefault();
                    if (SetFrequencyInchStartTimeDevice == null)
                    {
                        MessageBox.Show("获取不到低速寸动时间点位信息");
                        return;
                    }
                    foreach (var item in SetFrequencyInchStartTimeDevice)
                    {
                        // Adding 30 moves this group into its own handle band, changing the
                        // configured Device object itself. Bucket 3 becomes handle 33, which
                        // SetTableValue maps back by subtracting 30. Each later group uses the
                        // next multiple of 30, so the bands stay apart only while bucket numbers
                        // are below 30.
                        item.ClientHandle = item.ClientHandle + 30;
                        deviceList.Add(item);
                    }

                    //3 惯性时间
                    var SetTimeInertiaDevice = groups.Where(w => w.Name == "SetBucket" && w.Num == 12).Select(s => { return s.Devices; }).FirstOrDefault();
                    if (SetTimeInertiaDevice == null)
                    {
                        MessageBox.Show("获取不到惯性时间点位信息");
                        return;
                    }
                    foreach (var item in SetTimeInertiaDevice)
                    {
                        // Inertia band: bucket 3 becomes handle 63.
                        item.ClientHandle = item.ClientHandle + 60;
                        deviceList.Add(item);
                    }

                    //4 三段速时间
                    var SetTimeSpeed3Device = groups.Where(w => w.Name == "SetBucket" && w.Num == 13).Select(s => { return s.Devices; }).FirstOrDefault();
                    if (SetTimeSpeed3Device == null)
                    {
                        MessageBox.Show("获取不到三段速时间点位信息");
                        return;
                    }
                    foreach (var item in SetTimeSpeed3Device)
                    {
                        // Three-speed time band: bucket 3 becomes handle 93.
                        item.ClientHandle = item.ClientHandle + 90;
                        deviceList.Add(item);
                    }

                    //5 寸动执行时间
                    var SetTimeInchDevice = groups.Where(w => w.Name == "SetBucket" && w.Num == 14).Select(s => { return s.Devices; }).FirstOrDefault();
                    if (SetTimeInchDevice == null)
                    {
                        MessageBox.Show("获取不到寸动执行时间点位信息");
                        return;
                    }
                    foreach (var item in SetTimeInchDevice)
                    {
                        // Inch execution band: bucket 3 becomes handle 123.
                        item.ClientHandle = item.ClientHandle + 120;
                        deviceList.Add(item);
                    }

                    //6 三段速持续计量
                    var SetSpeed3ContinueDevice = groups.Where(w => w.Name == "SetBucket" && w.Num == 16).Select(s => { return s.Devices; }).FirstOrDefault();
                    if (SetSpeed3ContinueDevice == null)
                    {
                        MessageBox.Show("获取不到三段速持续计量点位信息");
                        return;
                    }
                    foreach (var item in SetSpeed3ContinueDevice)
                    {
                        // Boolean band at +150. Its values are carried as "1" or "0" strings and
                        // shown as checkboxes.
                        item.ClientHandle = item.ClientHandle + 150;
                        deviceList.Add(item);
                    }

                    //7 启用螺旋寸动
                    var SetFrequencyInchEnableDevice = groups.Where(w => w.Name == "SetBucket" && w.Num == 17).Select(s => { return s.Devices; }).FirstOrDefault();
                    if (SetFrequencyInchEnableDevice == null)
                    {
                        MessageBox.Show("获取不到启用螺旋寸动点位信息");
                        return;
                    }
                    foreach (var item in SetFrequencyInchEnableDevice)
                    {
                        // Last band at +180: bucket 3 becomes handle 183.
                        item.ClientHandle = item.ClientHandle + 180;
                        deviceList.Add(item);
                    }
                    #endregion
                    // One group covers all seven kinds of point, so a single asynchronous read or
                    // write handles every cell. The handlers are attached before the first read is
                    // issued.
                    redisGroupDevice = redisDbEx.CreateGroup(deviceList, null);
                    this.redisGroupDevice.AsyncReadComplete += RedisGroupDevice_AsyncReadComplete;
                    this.redisGroupDevice.AsyncWriteComplete += RedisGroupDevice_AsyncWriteComplete;

                    // Fills the table from the values the devices already carry before binding.
                    // The grid therefore shows content until the read completes.
                    SetTableValue();
                    dgvBucket.DataSource = paramDt;

                    // Results arrive later in RedisGroupDevice_AsyncReadComplete.
                    ReadDeviceList();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M070);
                MessageBox.Show(ex.Message);
            }
        }
        #region 表格数据 

        /// <summary>
        /// 设置表格值
        /// </summary>
        private void SetTableValue()
        {
            try
            {
                // Each row scans the whole device list. The if/else chain tests the offsets in
                // order and the first match wins. For example, a device with handle 63 on the
                // TankNo 3 row fails 63 == 3 and 63 - 30 == 3, then matches 63 - 60 == 3 and fills
                // TimeInertia.
                for (int g = 0; g < paramDt.Rows.Count; g++)
                {
                    foreach (var item in deviceList)
                    {
                        //1 变频运行时间
                        if (item.ClientHandle == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            paramDt.Rows[g]["Duration"] = item.Value;
                        }
                        //2 低速寸动时间
                        else if (item.ClientHandle - 30 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            paramDt.Rows[g]["FrequencyInchStartTime"] = item.Value;
                        }
                        //3 惯性时间
                        else if (item.ClientHandle - 60 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            paramDt.Rows[g]["TimeInertia"] = item.Value;
                        }
                        //4 三段速时间
                        else if (item.ClientHandle - 90 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            paramDt.Rows[g]["TimeSpeed3"] = item.Value;
                        }
                        //5 寸动执行时间
                        else if (item.ClientHandle - 120 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            paramDt.Rows[g]["TimeInch"] = item.Value;
                        }
                        //6 三段速持续计量 
                        else if (item.ClientHandle - 150 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            // Only the exact string "1" checks the box; "0", an empty string or
                            // any other text leaves it clear.
                            paramDt.Rows[g]["Speed3Continue"] = item.Value == "1" ? true : false;
                        }
                        //7 启用螺旋寸动 
                        else if (item.ClientHandle - 180 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            paramDt.Rows[g]["FrequencyInchEnable"] = item.Value == "1" ? true : false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The table keeps whatever cells were filled before the failure.
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M070);
            }
        }
        /// <summary>
        /// 获取表格值
        /// </summary>
        private void GetTableValue()
        {
            try
            {
                // Validate ends the current cell edit and pushes it into the bound DataTable.
                // Without it, the value still being typed would not be copied.
                this.Validate();
                for (int g = 0; g < paramDt.Rows.Count; g++)
                {
                    // Mirrors SetTableValue with the same offset chain, copying cells into device
                    // values as display strings. An empty cell becomes an empty string, because
                    // DBNull converts to "".
                    foreach (var item in deviceList)
                    {
                        //1 变频运行时间
                        if (item.ClientHandle == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            item.Value = paramDt.Rows[g]["Duration"].ToString();
                        }
                        //2 低速寸动时间
                        else if (item.ClientHandle - 30 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            item.Value = paramDt.Rows[g]["FrequencyInchStartTime"].ToString();
                        }
                        //3 惯性时间
                        else if (item.ClientHandle - 60 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            item.Value = paramDt.Rows[g]["TimeInertia"].ToString();
                        }
                        //4 三段速时间
                        else if (item.ClientHandle - 90 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            item.Value = paramDt.Rows[g]["TimeSpeed3"].ToString();
                        }
                        //5 寸动执行时间
                        else if (item.ClientHandle - 120 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            item.Value = paramDt.Rows[g]["TimeInch"].ToString();
                        }
                        //6 三段速持续计量 
                        else if (item.ClientHandle - 150 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            // Checkbox state goes back as "1" or "0", the form SetTableValue
                            // reads.
                            item.Value = Convert.ToBoolean(paramDt.Rows[g]["Speed3Continue"]) ? "1" : "0";
                        }
                        //7 启用螺旋寸动 
                        else if (item.ClientHandle - 180 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]))
                        {
                            item.Value = Convert.ToBoolean(paramDt.Rows[g]["FrequencyInchEnable"]) ? "1" : "0";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M070);
            }
        }


        private void ReadDeviceList()
        {
            try
            {
                // With an empty list, no read is issued.
                if (deviceList.Count > 0)
                {
                    // Completion comes through the AsyncReadComplete event.
                    this.redisGroupDevice.AsynRead(deviceList);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M070);
            }
        }

        /// <summary>
        /// Matches each result to the list, scales the raw integer down by DecimalDigit and
        /// refreshes the table.
        /// </summary>
        private void RedisGroupDevice_AsyncReadComplete(List<Device> ItemValues, Object requestHandle)
        {
            try
            {
                // Invoke needs a window handle. Without one, for example before the grid is shown,
                // the results are dropped.
                if (!this.dgvBucket.IsHandleCreated)
                    return;
                // Invoke runs the update on the thread that owns the grid and waits for it,
                // because the bound table is changed inside.
                this.Invoke(new Action(() =>
                {
                    foreach (Device item in ItemValues)
                    {
                        // Matched by Address rather than ClientHandle, since handles in the list
                        // were shifted by their group offset.
                        Device device = deviceList.Where(w => w.Address == item.Address).FirstOrDefault();
                        if (item.ResultID == OperationEnum.Success)
                        {
                            // Raw "1234" with DecimalDigit 2 gives 1234 / 100 = 12.34, stored as
                            // "12.34". A raw value that is not an integer string throws and ends
                            // the batch in the catch.
                            device.Value = (Convert.ToInt32(item.Value) / Math.Pow(10, item.DecimalDigit)).ToString();  
                        }
                        else
                        {
                            // A failed read shows 0 instead of keeping the previous value.
                            device.Value = "0";
                        } 
                    }
                    SetTableValue();
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M070);
            }
        }

        /// <summary>
        /// Converts every non-empty value from display units to raw integers in place, then writes
        /// the whole list at once.
        /// </summary>
        private void WriteDeviceList()
        {
            try
            {
                foreach (Device item in deviceList)
                {
                    if (item != null && !string.IsNullOrEmpty(item.Value))
                    {
                        // Reverses the read scaling: "12.34" with DecimalDigit 2 becomes 12.34 ×
                        // 100 = 1234. Convert.ToInt32 rounds any leftover fraction to the nearest
                        // integer. The list then holds raw values until the next read replaces
                        // them.
                        item.Value = Convert.ToString(Convert.ToInt32(Convert.ToDouble(item.Value) * Math.Pow(10, item.DecimalDigit)));
                    }
                }
                this.redisGroupDevice.AsyncWrite(deviceList);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M070);
            }
        }

        /// <summary>
        /// The first failed item logs its address, shows the save error and stops. Otherwise the
        /// list is read again.
        /// </summary>
        private void RedisGroupDevice_AsyncWriteComplete(List<Device> ItemValues, Object requestHandle)
        {
            try
            {
                foreach (Device item in ItemValues)
                {
                    if (item.ResultID != RedisService.Redis.OperationEnum.Success)
                    {
                        string mesg = Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        Log.GetIns().WriteReadmeLog(new System.Collections.ArrayList() { "系统参数设置错误:" + item.Address }, Log.LogType.M070);
                        MessageBox.Show(mesg);
                        return;
                    }
                }
                // Re-reading brings back the controller's stored values and converts the raw
                // integers left by WriteDeviceList back to display units.
                this.ReadDeviceList();
                // The success message appears as soon as the read is issued, not when it
                // completes.
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M070);
            }
        }
        #endregion

        /// <summary>
        /// 存档
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Selected cells draw their selection colour, so clearing the selection lets the
                // red or white backgrounds set below show.
                dgvBucket.ClearSelection();
                // Copies the grid into the devices before checking. Nothing is written unless
                // every check passes.
                this.GetTableValue();
                string errorMessages = string.Empty;
                // Localized column labels for the error messages, looked up by word code.
                string TankNo = Mtd.GetWordByCode("W0206", "桶号");
                string Duration = Mtd.GetWordByCode("W1274", "变频运行时间");
                string FrequencyInchStartTime = Mtd.GetWordByCode("W1275", "低速寸动时间");
                string TimeInertia = Mtd.GetWordByCode("W1276", "惯性时间");
                string TimeSpeed3 = Mtd.GetWordByCode("W1277", "三段速时间");
                string TimeInch = Mtd.GetWordByCode("W1278", "寸动执行时间");
                // For each row and device, the handle band picks the column to check, and empty
                // cells are skipped. Duration must be at least 4 and the other four times at least
                // 1; the two checkbox bands are not checked. For example, a Duration of 3.5 on
                // bucket 2 turns that cell red and adds a message.
                for (int g = 0; g < paramDt.Rows.Count; g++)
                {
                    foreach (var item in deviceList)
                    {
                        //1 变频运行时间
                        if (item.ClientHandle == Convert.ToInt32(paramDt.Rows[g]["TankNo"]) && paramDt.Rows[g]["Duration"] != DBNull.Value)
                        {
                            if (Convert.ToDecimal(paramDt.Rows[g]["Duration"]) < 4)
                            {
                                dgvBucket.Rows[g].Cells["Duration"].Style.BackColor = Color.Red;
                                errorMessages += string.Format("桶号[{0}]的[{1}]必须>=4, ", paramDt.Rows[g]["TankNo"], Duration);
                            }
                            else
                            {
                                dgvBucket.Rows[g].Cells["Duration"].Style.BackColor = Color.White;

                            }
                        }
                        //2 低速寸动时间
                        else if (item.ClientHandle - 30 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]) && paramDt.Rows[g]["FrequencyInchStartTime"] != DBNull.Value)
                        {
                            if (Convert.ToDecimal(paramDt.Rows[g]["FrequencyInchStartTime"]) < 1)
                            {
                                dgvBucket.Rows[g].Cells["FrequencyInchStartTime"].Style.BackColor = Color.Red;
                                errorMessages += string.Format("桶号{0}的{1}必须>=1, ", paramDt.Rows[g]["TankNo"], FrequencyInchStartTime);
                            }
                            else
                            {
                                dgvBucket.Rows[g].Cells["FrequencyInchStartTime"].Style.BackColor = Color.White;

                            }
                        }
                        //3 惯性时间
                        else if (item.ClientHandle - 60 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]) && paramDt.Rows[g]["TimeInertia"] != DBNull.Value)
                        {
                            if (Convert.ToDecimal(paramDt.Rows[g]["TimeInertia"]) < 1)
                            {
                                dgvBucket.Rows[g].Cells["TimeInertia"].Style.BackColor = Color.Red;
                                errorMessages += string.Format("桶号{0}的{1}必须>=1, ", paramDt.Rows[g]["TankNo"], TimeInertia);
                            }
                            else
                            {
                                dgvBucket.Rows[g].Cells["TimeInertia"].Style.BackColor = Color.White;

                            }
                        }
                        //4 三段速时间
                        else if (item.ClientHandle - 90 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]) && paramDt.Rows[g]["TimeSpeed3"] != DBNull.Value)
                        {
                            if (Convert.ToDecimal(paramDt.Rows[g]["TimeSpeed3"]) < 1)
                            {
                                dgvBucket.Rows[g].Cells["TimeSpeed3"].Style.BackColor = Color.Red;
                                errorMessages += string.Format("桶号{0}的{1}必须>=1, ", paramDt.Rows[g]["TankNo"], TimeSpeed3);
                            }
                            else
                            {
                                dgvBucket.Rows[g].Cells["TimeSpeed3"].Style.BackColor = Color.White;

                            }
                        }
                        //5 寸动执行时间
                        else if (item.ClientHandle - 120 == Convert.ToInt32(paramDt.Rows[g]["TankNo"]) && paramDt.Rows[g]["TimeInch"] != DBNull.Value)
                        {
                            if (Convert.ToDecimal(paramDt.Rows[g]["TimeInch"]) < 1)
                            {
                                dgvBucket.Rows[g].Cells["TimeInch"].Style.BackColor = Color.Red;
                                errorMessages += string.Format("桶号{0}的{1}必须>=1, ", paramDt.Rows[g]["TankNo"], TimeInch);
                            }
                            else
                            {
                                dgvBucket.Rows[g].Cells["TimeInch"].Style.BackColor = Color.White;

                            }
                        }
                    }
                }
                // Trim drops the trailing space and TrimEnd drops the last comma of the ", "
                // separator.
                if (!string.IsNullOrEmpty(errorMessages))
                {
                    MessageBox.Show(errorMessages.Trim().TrimEnd(','));
                    return;
                }
                // Reached only when every checked cell passed.
                this.WriteDeviceList();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M070);
            }
        }





        #region 设置限制值
        /// <summary>
        /// Raised when the grid cannot push a cell value into the table. The exception is shown and
        /// logged.
        /// </summary>
        private void dgvBucket_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
            Log.GetIns().WriteErrorLog(e.Exception, Log.LogType.M070);
        }

        /// <summary>
        /// KeyPress绑定时间
        /// </summary>  
        protected virtual void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                // Highlights the cell being edited.
                e.CellStyle.BackColor = Color.Aquamarine; // colour for editing control   
                // The grid reuses one editing control for many cells, so unsubscribing first keeps
                // a single KeyPress handler attached.
                e.Control.KeyPress -= cotrol_KeyPress; // the grid reuses its editing control
                ((TextBox)((DataGridView)sender).CurrentCell.DataGridView.EditingControl).KeyPress += cotrol_KeyPress;
            }
            catch (Exception ex)
            {
                // Failures here are only logged, with no message box.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M070);
            }
        }

        /// <summary>
        /// 输入框设置
        /// </summary> 
        private void cotrol_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lets through digits, control keys and a single decimal point, and rejects every
            // other key, including '-'.
            try
            {
                // A digit is refused once four or more characters follow the first '.' in the
                // whole text, wherever the caret is. For example, "1.2345" blocks another digit
                // but "1.234" does not.
                if (e.KeyChar >= '0' && e.KeyChar <= '9') // is numairc   
                {
                    // the input which exceeds the maximum decimal-digits will be canceled.   
                    if ((((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                        && (((DataGridViewTextBoxEditingControl)sender).Text.Trim().Substring(((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1).Length >= 4))
                    {
                        e.Handled = true;
                    }
                }
                else if (e.KeyChar <= 31) // is control character like BACKSPACE   
                {
                    // Control characters such as Backspace are let through.
                    e.Handled = false;
                }
                //如果输入的是小数点   
                else if (e.KeyChar == '.')
                {
                    //而且之前已经输入过小数点分隔符了   
                    if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                    {
                        // The check uses the current text, so a '.' inside a selection about to be
                        // replaced still blocks a new one.
                        e.Handled = true; // "." has been input, can't input char('.')anymore.   
                    }
                }
                else
                {
                    // Letters, spaces, signs and all other symbols are rejected.
                    e.Handled = true; // is other character   
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.M070);
            }
        }
        #endregion
    }
}
