namespace Formulas
{
    partial class frm_FormulaAdd
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.cmbFormulaGroup = new System.Windows.Forms.ComboBox();
            this.lblFormulaGroup = new System.Windows.Forms.Label();
            this.rbSWS = new System.Windows.Forms.RadioButton();
            this.rbMWS = new System.Windows.Forms.RadioButton();
            this.cbClose = new System.Windows.Forms.CheckBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.txtFormulaName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtFormulaCode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cmbFormulaGroup
            // 
            this.cmbFormulaGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormulaGroup.FormattingEnabled = true;
            this.cmbFormulaGroup.Location = new System.Drawing.Point(133, 29);
            this.cmbFormulaGroup.Name = "cmbFormulaGroup";
            this.cmbFormulaGroup.Size = new System.Drawing.Size(233, 20);
            this.cmbFormulaGroup.TabIndex = 17;
            // 
            // lblFormulaGroup
            // 
            this.lblFormulaGroup.Location = new System.Drawing.Point(28, 29);
            this.lblFormulaGroup.Name = "lblFormulaGroup";
            this.lblFormulaGroup.Size = new System.Drawing.Size(99, 18);
            this.lblFormulaGroup.TabIndex = 16;
            this.lblFormulaGroup.Text = "配方分组";
            this.lblFormulaGroup.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // rbSWS
            // 
            this.rbSWS.AutoSize = true;
            this.rbSWS.Location = new System.Drawing.Point(240, 126);
            this.rbSWS.Name = "rbSWS";
            this.rbSWS.Size = new System.Drawing.Size(71, 16);
            this.rbSWS.TabIndex = 12;
            this.rbSWS.Text = "1-4口4磅";
            this.rbSWS.UseVisualStyleBackColor = true;
            this.rbSWS.Visible = false;
            // 
            // rbMWS
            // 
            this.rbMWS.AutoSize = true;
            this.rbMWS.Checked = true;
            this.rbMWS.Location = new System.Drawing.Point(135, 126);
            this.rbMWS.Name = "rbMWS";
            this.rbMWS.Size = new System.Drawing.Size(71, 16);
            this.rbMWS.TabIndex = 10;
            this.rbMWS.TabStop = true;
            this.rbMWS.Text = "0-手工磅";
            this.rbMWS.UseVisualStyleBackColor = true;
            this.rbMWS.Visible = false;
            // 
            // cbClose
            // 
            this.cbClose.AutoSize = true;
            this.cbClose.Checked = true;
            this.cbClose.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbClose.Location = new System.Drawing.Point(45, 162);
            this.cbClose.Name = "cbClose";
            this.cbClose.Size = new System.Drawing.Size(84, 16);
            this.cbClose.TabIndex = 15;
            this.cbClose.TabStop = false;
            this.cbClose.Text = "保存并关闭";
            this.cbClose.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(293, 158);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 14;
            this.btnClose.TabStop = false;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(212, 158);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 13;
            this.btnSave.TabStop = false;
            this.btnSave.Text = "保存(&S)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // txtFormulaName
            // 
            this.txtFormulaName.Location = new System.Drawing.Point(133, 99);
            this.txtFormulaName.MaxLength = 50;
            this.txtFormulaName.Name = "txtFormulaName";
            this.txtFormulaName.Size = new System.Drawing.Size(233, 21);
            this.txtFormulaName.TabIndex = 11;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(28, 99);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(99, 18);
            this.label2.TabIndex = 7;
            this.label2.Text = "配方名称";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtFormulaCode
            // 
            this.txtFormulaCode.Location = new System.Drawing.Point(133, 65);
            this.txtFormulaCode.MaxLength = 50;
            this.txtFormulaCode.Name = "txtFormulaCode";
            this.txtFormulaCode.Size = new System.Drawing.Size(233, 21);
            this.txtFormulaCode.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(28, 65);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 18);
            this.label1.TabIndex = 9;
            this.label1.Text = "配方编号";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frm_FormulaAdd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(402, 216);
            this.Controls.Add(this.cmbFormulaGroup);
            this.Controls.Add(this.lblFormulaGroup);
            this.Controls.Add(this.rbSWS);
            this.Controls.Add(this.rbMWS);
            this.Controls.Add(this.cbClose);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.txtFormulaName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtFormulaCode);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frm_FormulaAdd";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "新增配方";
            this.Load += new System.EventHandler(this.frm_FormulaAdd_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox cmbFormulaGroup;
        private System.Windows.Forms.Label lblFormulaGroup;
        private System.Windows.Forms.RadioButton rbSWS;
        private System.Windows.Forms.RadioButton rbMWS;
        private System.Windows.Forms.CheckBox cbClose;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TextBox txtFormulaName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtFormulaCode;
        private System.Windows.Forms.Label label1;
    }
}
