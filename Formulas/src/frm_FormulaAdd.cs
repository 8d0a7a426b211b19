/*
 * Dialog that adds a new formula from a code, a name and a group picked from a drop-down list. On
 * load it fills the group list and preselects the group passed to the constructor. On save it
 * validates the code, rejects codes already in use, adds the formula, writes an operation log and
 * raises EndAddFormula with the new code. It then either stays open for another entry or closes
 * with OK, and one model field carries the control values to the business layer on every save.
 */
using FrmTemp;
using FilesOperation;      //  log
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Formulas
{
    public partial class frm_FormulaAdd : FrmTemp.FrmTemp
    {
        public delegate void PopEventArgs(string s);
        /// <summary>
        /// Raised only after AddFormula has returned, so the formula already exists when handlers
        /// run.
        /// </summary>
        public event PopEventArgs EndAddFormula;

        #region global
        /// <summary>
        /// Reused across saves: each click overwrites its code, name and machine, but it overwrites
        /// the group only when the list has items. With an empty list the group keeps whatever
        /// value the model already held.
        /// </summary>
        Model.FormulaModel fm = new Model.FormulaModel();

        /// <summary>
        /// Group to preselect on load; stays empty when the parameterless constructor is used.
        /// </summary>
        string FormulaGroupNo = "";

        #endregion
        //传入配方分组初始化为默认选择
        public frm_FormulaAdd(string _FormulaGroupNo)
        {
            InitializeComponent();
            FormulaGroupNo = _FormulaGroupNo; 
        }

        public frm_FormulaAdd()
        {
            InitializeComponent();
        }

        private void frm_FormulaAdd_Load(object sender, EventArgs e)
        {
            try
            {
                this.fromInitialize();
                BLL.Forms.B_Formula blls = new BLL.Forms.B_Formula();

                // Both value and display use GroupNo, so the list shows the group numbers
                // themselves.
                this.cmbFormulaGroup.DataSource = blls.GetFormulaGroup(true);
                this.cmbFormulaGroup.ValueMember = "GroupNo";
                this.cmbFormulaGroup.DisplayMember = "GroupNo";
                // Set after binding because SelectedValue can only match an item once the data
                // source and ValueMember are in place.
                this.cmbFormulaGroup.SelectedValue = FormulaGroupNo;
            }
            catch (Exception ex) {
                // Load errors are only logged, so the dialog still opens, possibly with an empty
                // group list.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WORD);
            }            
        }

        private void btnSave_Click(object sender, EventArgs e)
        {            
            try
            {
               
                if (this.cmbFormulaGroup.Items.Count > 0)
                {
                    fm.FormulaGroupNo = this.cmbFormulaGroup.SelectedValue.ToString();
                }

                fm.FormulaCode = this.txtFormulaCode.Text.Trim();
                fm.FormulaName = this.txtFormulaName.Text.Trim();
                fm.MachineCode = Common.Mtd.MachineID;

                // Checks run in order: empty code, then the pattern check, then the existence
                // check. Each failure shows a message, selects the code for correction and returns
                // before anything is written. Because of the earlier Trim, a code of only spaces
                // counts as empty.
                if (string.IsNullOrEmpty(fm.FormulaCode))
                {
                    MessageBox.Show(Common.Mtd.GetWordByCode("W0055", "请输入配方编号"));
                    this.txtFormulaCode.Focus();
                    this.txtFormulaCode.SelectAll();
                    return;
                }

                if (!new Common.Mtd().isRegularWords(fm.FormulaCode))
                {
                    MessageBox.Show(Common.Mtd.GetWordByCode("W0820", "配方编号只能包含字母、数字、中线和下划线且必须以字母或数字开头"));
                    this.txtFormulaCode.Focus();
                    this.txtFormulaCode.SelectAll();
                    return;
                }  

                BLL.Forms.B_Formula blls = new BLL.Forms.B_Formula();

                if (blls.isFormulaExisting(fm))
                {
                    MessageBox.Show(Common.Mtd.GetWordByCode("W0056", "该配方编号已存在,无法重复增加!"));
                    this.txtFormulaCode.Focus();
                    this.txtFormulaCode.SelectAll();
                    return;
                }

                blls.AddFormula(fm);

#region 操作记录
                // Logging has its own try, so a failure here only reaches the error log while the
                // already added formula still raises the event and can close.
                try
                {
                    List<OperationLogModel> logsDetailList = new List<OperationLogModel>();
                    OperationLogModel logsDetail;
                    OperationLogModel logs = new OperationLogModel()
                    {
                        Operator = Common.Mtd.UserName,
                        OperatingForm = "W1193",
                        OperatingType = "W1189",
                        OperatingObject = fm.FormulaCode,
                        OperatingTime = DateTime.Now,
                    };
                    // One detail row per saved field, each with only a new value.
                    logsDetail = new OperationLogModel();
                    logsDetail.Field = "W0030";
                    logsDetail.NewValue = fm.FormulaCode;
                    logsDetailList.Add(logsDetail);

                    logsDetail = new OperationLogModel();
                    logsDetail.Field = "W0031";
                    logsDetail.NewValue = fm.FormulaName;
                    logsDetailList.Add(logsDetail);

                   
                    // A blank group adds no row, leaving just the code and name rows.
                    if (!string.IsNullOrWhiteSpace(fm.FormulaGroupNo))
                    {
                        logsDetail = new OperationLogModel();
                        logsDetail.Field = "W0798";
                        logsDetail.NewValue = fm.FormulaGroupNo;
                        logsDetailList.Add(logsDetail);
                    }

                    BLL.B_OperationLog bll_t_oper_logs = new BLL.B_OperationLog();
                    bll_t_oper_logs.AddOperationLogs(logsDetailList, logs);
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WORD);
                }
#endregion

                //委托
                if (EndAddFormula != null)
                {
                    EndAddFormula(fm.FormulaCode);
                }

                // Prepares for the next entry when the dialog stays open; the name and group are
                // kept.
                this.txtFormulaCode.Clear();
                this.txtFormulaCode.Focus();

                if (this.cbClose.Checked == true)
                {
                    // Setting DialogResult closes a form shown with ShowDialog; unchecked, the
                    // dialog stays open for more additions.
                    this.DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

    }
}
