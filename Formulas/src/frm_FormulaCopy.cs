/*
 * Dialog that copies an existing formula under a new code and name, optionally into another group.
 * On load it shows the source code and name in disabled boxes and preselects the source's group.
 * On save it overwrites the model field with the new values, validates the code as the add dialog
 * does, and calls CopyFormula. It then logs the old and new code and announces the new code
 * through EndCopyFormula.
 */
using FrmTemp;
using FilesOperation; 
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Formulas
{
    public partial class frm_FormulaCopy : FrmTemp.FrmTemp
    {
        #region 委托

        public delegate void PopEventArgs(string s);
        /// <summary>
        /// Raised with the new code only after CopyFormula has returned.
        /// </summary>
        public event PopEventArgs EndCopyFormula;

        #endregion

        /// <summary>
        /// The given formula seeds the read-only boxes at load; save then replaces its values with
        /// those of the copy.
        /// </summary>
        public frm_FormulaCopy(Model.FormulaModel _fm)
        {
            InitializeComponent();
            fm = _fm;
        }

        Model.FormulaModel fm;

        private void frm_FormulaCopy_Load(object sender, EventArgs e)
        {
            try
            {
                this.fromInitialize();
                // These disabled boxes are the only place the source code and name remain once
                // save has overwritten fm. That is why the log takes the old code from
                // txtFormulaCodeO.
                this.txtFormulaCodeO.Text = fm.FormulaCode;
                this.txtFormulaNameO.Text = fm.FormulaName;
                BLL.Forms.B_Formula blls = new BLL.Forms.B_Formula();

                this.cmbFormulaGroup.DataSource = blls.GetFormulaGroup(true);
                this.cmbFormulaGroup.ValueMember = "GroupNo";
                this.cmbFormulaGroup.DisplayMember = "GroupNo";
                // The target group defaults to the source's group.
                this.cmbFormulaGroup.SelectedValue = fm.FormulaGroupNo;
            }
            catch (Exception ex) {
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

                // From here fm describes the copy, not the source.
                fm.FormulaCode = this.txtFormulaCode.Text.Trim();
                fm.FormulaName = this.txtFormulaName.Text.Trim();
                fm.MachineCode = Common.Mtd.MachineID;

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

                // Uses the new code, so the copy is refused only when that target code is already
                // taken.
                if (blls.isFormulaExisting(fm))
                {
                    MessageBox.Show(Common.Mtd.GetWordByCode("W0059", "该配方编号已存在,无法复制!"));
                    this.txtFormulaCode.Focus();
                    this.txtFormulaCode.SelectAll();
                    return;
                }

                blls.CopyFormula(fm);

#region 操作记录
                // Logging errors only reach the error log, so the finished copy still raises the
                // event and can close.
                try
                {
                    List<OperationLogModel> logsDetailList = new List<OperationLogModel>();
                    OperationLogModel logsDetail;
                    OperationLogModel logs = new OperationLogModel()
                    {
                        Operator = Common.Mtd.UserName,
                        OperatingForm = "W1193",
                        OperatingType = "W0057",
                        OperatingObject = fm.FormulaCode,
                        OperatingTime = DateTime.Now,
                    };

                    // Only the code is logged, as an old and new value pair; the new name and
                    // group get no rows.
                    logsDetail = new OperationLogModel();
                    logsDetail.Field = "W0030";
                    logsDetail.OldValve = this.txtFormulaCodeO.Text;
                    logsDetail.NewValue = fm.FormulaCode;
                    logsDetailList.Add(logsDetail);

                    BLL.B_OperationLog bll_t_oper_logs = new BLL.B_OperationLog();
                    bll_t_oper_logs.AddOperationLogs(logsDetailList, logs);
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.WORD);
                }
#endregion
                //委托
                if (EndCopyFormula != null)
                {
                    EndCopyFormula(fm.FormulaCode);
                }

                // Clears only the new code; the new name and the read-only source boxes keep their
                // text.
                this.txtFormulaCode.Clear();
                this.txtFormulaCode.Focus();

                if (this.cbClose.Checked == true)
                {
                    // Closes a dialog shown with ShowDialog; otherwise it stays open for another
                    // copy.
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
