namespace Materials.Forms
{
    partial class frm_TankStorageAdd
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
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.cbClose = new System.Windows.Forms.CheckBox();
            this.txtWt = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbMaterialNo = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbTankNo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(235, 178);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(154, 178);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // cbClose
            // 
            this.cbClose.AutoSize = true;
            this.cbClose.Checked = true;
            this.cbClose.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbClose.Location = new System.Drawing.Point(154, 143);
            this.cbClose.Name = "cbClose";
            this.cbClose.Size = new System.Drawing.Size(84, 16);
            this.cbClose.TabIndex = 11;
            this.cbClose.TabStop = false;
            this.cbClose.Text = "保存并关闭";
            this.cbClose.UseVisualStyleBackColor = true;
            // 
            // txtWt
            // 
            this.txtWt.Location = new System.Drawing.Point(154, 103);
            this.txtWt.Name = "txtWt";
            this.txtWt.Size = new System.Drawing.Size(156, 21);
            this.txtWt.TabIndex = 10;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(29, 103);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(119, 21);
            this.label3.TabIndex = 5;
            this.label3.Text = "入料重量(kg)";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbMaterialNo
            // 
            this.cbMaterialNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMaterialNo.FormattingEnabled = true;
            this.cbMaterialNo.Location = new System.Drawing.Point(154, 62);
            this.cbMaterialNo.Name = "cbMaterialNo";
            this.cbMaterialNo.Size = new System.Drawing.Size(156, 20);
            this.cbMaterialNo.TabIndex = 9;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(31, 62);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(117, 20);
            this.label2.TabIndex = 6;
            this.label2.Text = "原料编号";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbTankNo
            // 
            this.cbTankNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTankNo.FormattingEnabled = true;
            this.cbTankNo.Location = new System.Drawing.Point(154, 21);
            this.cbTankNo.Name = "cbTankNo";
            this.cbTankNo.Size = new System.Drawing.Size(156, 20);
            this.cbTankNo.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(31, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(117, 20);
            this.label1.TabIndex = 8;
            this.label1.Text = "料桶编号";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // frm_TankStorageAdd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(339, 222);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cbClose);
            this.Controls.Add(this.txtWt);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cbMaterialNo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbTankNo);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frm_TankStorageAdd";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "料桶手工入料";
            this.Load += new System.EventHandler(this.frm_TankStorageAdd_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.CheckBox cbClose;
        private System.Windows.Forms.TextBox txtWt;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbMaterialNo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbTankNo;
        private System.Windows.Forms.Label label1;
    }
}
