namespace Formulas
{
    partial class frm_FormulaCopy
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
            this.cbClose = new System.Windows.Forms.CheckBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.txtFormulaName = new System.Windows.Forms.TextBox();
            this.txtFormulaCode = new System.Windows.Forms.TextBox();
            this.txtFormulaNameO = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtFormulaCodeO = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cmbFormulaGroup
            // 
            this.cmbFormulaGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormulaGroup.FormattingEnabled = true;
            this.cmbFormulaGroup.Location = new System.Drawing.Point(133, 22);
            this.cmbFormulaGroup.Name = "cmbFormulaGroup";
            this.cmbFormulaGroup.Size = new System.Drawing.Size(233, 20);
            this.cmbFormulaGroup.TabIndex = 28;
            // 
            // lblFormulaGroup
            // 
            this.lblFormulaGroup.Location = new System.Drawing.Point(28, 24);
            this.lblFormulaGroup.Name = "lblFormulaGroup";
            this.lblFormulaGroup.Size = new System.Drawing.Size(99, 18);
            this.lblFormulaGroup.TabIndex = 27;
            this.lblFormulaGroup.Text = "配方分组";
            this.lblFormulaGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbClose
            // 
            this.cbClose.AutoSize = true;
            this.cbClose.Checked = true;
            this.cbClose.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbClose.Location = new System.Drawing.Point(43, 174);
            this.cbClose.Name = "cbClose";
            this.cbClose.Size = new System.Drawing.Size(84, 16);
            this.cbClose.TabIndex = 26;
            this.cbClose.TabStop = false;
            this.cbClose.Text = "保存并关闭";
            this.cbClose.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(291, 170);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 25;
            this.btnClose.TabStop = false;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(210, 170);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 24;
            this.btnSave.TabStop = false;
            this.btnSave.Text = "保存(&S)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // txtFormulaName
            // 
            this.txtFormulaName.Location = new System.Drawing.Point(133, 131);
            this.txtFormulaName.Name = "txtFormulaName";
            this.txtFormulaName.Size = new System.Drawing.Size(233, 21);
            this.txtFormulaName.TabIndex = 17;
            // 
            // txtFormulaCode
            // 
            this.txtFormulaCode.Location = new System.Drawing.Point(133, 104);
            this.txtFormulaCode.Name = "txtFormulaCode";
            this.txtFormulaCode.Size = new System.Drawing.Size(233, 21);
            this.txtFormulaCode.TabIndex = 16;
            // 
            // txtFormulaNameO
            // 
            this.txtFormulaNameO.Enabled = false;
            this.txtFormulaNameO.Location = new System.Drawing.Point(133, 77);
            this.txtFormulaNameO.Name = "txtFormulaNameO";
            this.txtFormulaNameO.Size = new System.Drawing.Size(233, 21);
            this.txtFormulaNameO.TabIndex = 18;
            this.txtFormulaNameO.TabStop = false;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(15, 77);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 21);
            this.label2.TabIndex = 20;
            this.label2.Text = "配方名称";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtFormulaCodeO
            // 
            this.txtFormulaCodeO.Enabled = false;
            this.txtFormulaCodeO.Location = new System.Drawing.Point(133, 50);
            this.txtFormulaCodeO.Name = "txtFormulaCodeO";
            this.txtFormulaCodeO.Size = new System.Drawing.Size(233, 21);
            this.txtFormulaCodeO.TabIndex = 19;
            this.txtFormulaCodeO.TabStop = false;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(15, 131);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(112, 21);
            this.label3.TabIndex = 21;
            this.label3.Text = "新配方名称";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(15, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 21);
            this.label1.TabIndex = 22;
            this.label1.Text = "配方编号";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(15, 104);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(112, 21);
            this.label4.TabIndex = 23;
            this.label4.Text = "新配方编号";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // frm_FormulaCopy
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(418, 226);
            this.Controls.Add(this.cmbFormulaGroup);
            this.Controls.Add(this.lblFormulaGroup);
            this.Controls.Add(this.cbClose);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.txtFormulaName);
            this.Controls.Add(this.txtFormulaCode);
            this.Controls.Add(this.txtFormulaNameO);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtFormulaCodeO);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label4);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frm_FormulaCopy";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "配方复制";
            this.Load += new System.EventHandler(this.frm_FormulaCopy_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox cmbFormulaGroup;
        private System.Windows.Forms.Label lblFormulaGroup;
        private System.Windows.Forms.CheckBox cbClose;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TextBox txtFormulaName;
        private System.Windows.Forms.TextBox txtFormulaCode;
        private System.Windows.Forms.TextBox txtFormulaNameO;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtFormulaCodeO;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
    }
}
