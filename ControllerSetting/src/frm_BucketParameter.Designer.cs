namespace ControllerSetting.Forms
{
    partial class frm_BucketParameter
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.Defaults = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            this.dgvBucket = new System.Windows.Forms.DataGridView();
            this.TankName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Duration = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FrequencyInchStartTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TimeInertia = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TimeSpeed3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TimeInch = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Speed3Continue = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.FrequencyInchEnable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Defaults.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBucket)).BeginInit();
            this.SuspendLayout();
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
            // dgvBucket
            // 
            this.dgvBucket.AllowUserToAddRows = false;
            this.dgvBucket.AllowUserToDeleteRows = false;
            this.dgvBucket.AllowUserToResizeRows = false;
            this.dgvBucket.BackgroundColor = System.Drawing.Color.White;
            this.dgvBucket.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvBucket.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TankName,
            this.Duration,
            this.FrequencyInchStartTime,
            this.TimeInertia,
            this.TimeSpeed3,
            this.TimeInch,
            this.Speed3Continue,
            this.FrequencyInchEnable});
            this.dgvBucket.ContextMenuStrip = this.Defaults;
            this.dgvBucket.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvBucket.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvBucket.Location = new System.Drawing.Point(0, 0);
            this.dgvBucket.Name = "dgvBucket";
            this.dgvBucket.RowTemplate.Height = 23;
            this.dgvBucket.Size = new System.Drawing.Size(853, 706);
            this.dgvBucket.TabIndex = 3;
            this.dgvBucket.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvBucket_DataError);
            this.dgvBucket.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            // 
            // TankName
            // 
            this.TankName.DataPropertyName = "TankName";
            this.TankName.Frozen = true;
            this.TankName.HeaderText = "桶号";
            this.TankName.MinimumWidth = 80;
            this.TankName.Name = "TankName";
            this.TankName.ReadOnly = true;
            this.TankName.Width = 80;
            // 
            // Duration
            // 
            this.Duration.DataPropertyName = "Duration";
            this.Duration.Frozen = true;
            this.Duration.HeaderText = "变频运行时间";
            this.Duration.MinimumWidth = 100;
            this.Duration.Name = "Duration";
            this.Duration.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // FrequencyInchStartTime
            // 
            this.FrequencyInchStartTime.DataPropertyName = "FrequencyInchStartTime";
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            this.FrequencyInchStartTime.DefaultCellStyle = dataGridViewCellStyle1;
            this.FrequencyInchStartTime.Frozen = true;
            this.FrequencyInchStartTime.HeaderText = "低速寸动时间";
            this.FrequencyInchStartTime.MinimumWidth = 100;
            this.FrequencyInchStartTime.Name = "FrequencyInchStartTime";
            // 
            // TimeInertia
            // 
            this.TimeInertia.DataPropertyName = "TimeInertia";
            this.TimeInertia.Frozen = true;
            this.TimeInertia.HeaderText = "惯性时间";
            this.TimeInertia.MinimumWidth = 100;
            this.TimeInertia.Name = "TimeInertia";
            // 
            // TimeSpeed3
            // 
            this.TimeSpeed3.DataPropertyName = "TimeSpeed3";
            this.TimeSpeed3.Frozen = true;
            this.TimeSpeed3.HeaderText = "三段速时间";
            this.TimeSpeed3.MinimumWidth = 100;
            this.TimeSpeed3.Name = "TimeSpeed3";
            // 
            // TimeInch
            // 
            this.TimeInch.DataPropertyName = "TimeInch";
            this.TimeInch.Frozen = true;
            this.TimeInch.HeaderText = "寸动执行时间";
            this.TimeInch.MinimumWidth = 100;
            this.TimeInch.Name = "TimeInch";
            // 
            // Speed3Continue
            // 
            this.Speed3Continue.DataPropertyName = "Speed3Continue";
            this.Speed3Continue.Frozen = true;
            this.Speed3Continue.HeaderText = "三段速持续计量";
            this.Speed3Continue.Name = "Speed3Continue";
            // 
            // FrequencyInchEnable
            // 
            this.FrequencyInchEnable.DataPropertyName = "FrequencyInchEnable";
            this.FrequencyInchEnable.HeaderText = "启用螺旋寸动";
            this.FrequencyInchEnable.Name = "FrequencyInchEnable";
            // 
            // frm_BucketParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(853, 706);
            this.Controls.Add(this.dgvBucket);
            this.Name = "frm_BucketParameter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "料桶参数设置";
            this.Load += new System.EventHandler(this.frm_BucketParameter_Load);
            this.Defaults.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvBucket)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        protected System.Windows.Forms.ContextMenuStrip Defaults;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        protected System.Windows.Forms.DataGridView dgvBucket;
        private System.Windows.Forms.DataGridViewTextBoxColumn TankName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Duration;
        private System.Windows.Forms.DataGridViewTextBoxColumn FrequencyInchStartTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn TimeInertia;
        private System.Windows.Forms.DataGridViewTextBoxColumn TimeSpeed3;
        private System.Windows.Forms.DataGridViewTextBoxColumn TimeInch;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Speed3Continue;
        private System.Windows.Forms.DataGridViewCheckBoxColumn FrequencyInchEnable;
    }
}
