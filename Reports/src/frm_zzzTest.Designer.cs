namespace Reports
{
    partial class frm_zzzTest
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.打开窗体ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.称量记录查询ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.批次条码追溯ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.异常记录查询ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.料桶存量调整记录ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.工单耗用统计ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.料桶入料记录ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.原料耗用查询ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.手动称量查询ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.产量统计功能ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.操作日志功能ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.frmRptBatchReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.料桶手工入料ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.空桶复秤记录ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.frmRptAutoCheckScaleRecordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.报表视图ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.条码打印ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.打开窗体ToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(483, 25);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // 打开窗体ToolStripMenuItem
            // 
            this.打开窗体ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.称量记录查询ToolStripMenuItem,
            this.批次条码追溯ToolStripMenuItem,
            this.异常记录查询ToolStripMenuItem,
            this.料桶存量调整记录ToolStripMenuItem,
            this.工单耗用统计ToolStripMenuItem,
            this.料桶入料记录ToolStripMenuItem,
            this.原料耗用查询ToolStripMenuItem,
            this.手动称量查询ToolStripMenuItem,
            this.产量统计功能ToolStripMenuItem,
            this.操作日志功能ToolStripMenuItem,
            this.frmRptBatchReportToolStripMenuItem,
            this.料桶手工入料ToolStripMenuItem,
            this.空桶复秤记录ToolStripMenuItem,
            this.frmRptAutoCheckScaleRecordToolStripMenuItem,
            this.报表视图ToolStripMenuItem,
            this.条码打印ToolStripMenuItem});
            this.打开窗体ToolStripMenuItem.Name = "打开窗体ToolStripMenuItem";
            this.打开窗体ToolStripMenuItem.Size = new System.Drawing.Size(68, 21);
            this.打开窗体ToolStripMenuItem.Text = "打开窗体";
            // 
            // 称量记录查询ToolStripMenuItem
            // 
            this.称量记录查询ToolStripMenuItem.Name = "称量记录查询ToolStripMenuItem";
            this.称量记录查询ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.称量记录查询ToolStripMenuItem.Tag = "M013";
            this.称量记录查询ToolStripMenuItem.Text = "称量记录查询";
            this.称量记录查询ToolStripMenuItem.Click += new System.EventHandler(this.称量记录查询ToolStripMenuItem_Click);
            // 
            // 批次条码追溯ToolStripMenuItem
            // 
            this.批次条码追溯ToolStripMenuItem.Name = "批次条码追溯ToolStripMenuItem";
            this.批次条码追溯ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.批次条码追溯ToolStripMenuItem.Tag = "M014";
            this.批次条码追溯ToolStripMenuItem.Text = "批次条码追溯";
            this.批次条码追溯ToolStripMenuItem.Click += new System.EventHandler(this.批次条码追溯ToolStripMenuItem_Click);
            // 
            // 异常记录查询ToolStripMenuItem
            // 
            this.异常记录查询ToolStripMenuItem.Name = "异常记录查询ToolStripMenuItem";
            this.异常记录查询ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.异常记录查询ToolStripMenuItem.Tag = "M015";
            this.异常记录查询ToolStripMenuItem.Text = "异常记录查询";
            this.异常记录查询ToolStripMenuItem.Click += new System.EventHandler(this.异常记录查询ToolStripMenuItem_Click);
            // 
            // 料桶存量调整记录ToolStripMenuItem
            // 
            this.料桶存量调整记录ToolStripMenuItem.Name = "料桶存量调整记录ToolStripMenuItem";
            this.料桶存量调整记录ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.料桶存量调整记录ToolStripMenuItem.Tag = "M016";
            this.料桶存量调整记录ToolStripMenuItem.Text = "料桶存量调整记录";
            this.料桶存量调整记录ToolStripMenuItem.Click += new System.EventHandler(this.料桶存量调整记录ToolStripMenuItem_Click);
            // 
            // 工单耗用统计ToolStripMenuItem
            // 
            this.工单耗用统计ToolStripMenuItem.Name = "工单耗用统计ToolStripMenuItem";
            this.工单耗用统计ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.工单耗用统计ToolStripMenuItem.Tag = "M017";
            this.工单耗用统计ToolStripMenuItem.Text = "工单耗用统计";
            this.工单耗用统计ToolStripMenuItem.Click += new System.EventHandler(this.工单耗用统计ToolStripMenuItem_Click);
            // 
            // 料桶入料记录ToolStripMenuItem
            // 
            this.料桶入料记录ToolStripMenuItem.Name = "料桶入料记录ToolStripMenuItem";
            this.料桶入料记录ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.料桶入料记录ToolStripMenuItem.Tag = "M018";
            this.料桶入料记录ToolStripMenuItem.Text = "料桶入料记录";
            this.料桶入料记录ToolStripMenuItem.Click += new System.EventHandler(this.料桶入料记录ToolStripMenuItem_Click);
            // 
            // 原料耗用查询ToolStripMenuItem
            // 
            this.原料耗用查询ToolStripMenuItem.Name = "原料耗用查询ToolStripMenuItem";
            this.原料耗用查询ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.原料耗用查询ToolStripMenuItem.Tag = "M019";
            this.原料耗用查询ToolStripMenuItem.Text = "原料耗用查询";
            this.原料耗用查询ToolStripMenuItem.Click += new System.EventHandler(this.原料耗用查询ToolStripMenuItem_Click);
            // 
            // 手动称量查询ToolStripMenuItem
            // 
            this.手动称量查询ToolStripMenuItem.Name = "手动称量查询ToolStripMenuItem";
            this.手动称量查询ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.手动称量查询ToolStripMenuItem.Tag = "M020";
            this.手动称量查询ToolStripMenuItem.Text = "手动称量查询";
            this.手动称量查询ToolStripMenuItem.Click += new System.EventHandler(this.手动称量查询ToolStripMenuItem_Click);
            // 
            // 产量统计功能ToolStripMenuItem
            // 
            this.产量统计功能ToolStripMenuItem.Name = "产量统计功能ToolStripMenuItem";
            this.产量统计功能ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.产量统计功能ToolStripMenuItem.Tag = "M071";
            this.产量统计功能ToolStripMenuItem.Text = "产量统计功能";
            this.产量统计功能ToolStripMenuItem.Click += new System.EventHandler(this.产量统计功能ToolStripMenuItem_Click);
            // 
            // 操作日志功能ToolStripMenuItem
            // 
            this.操作日志功能ToolStripMenuItem.Name = "操作日志功能ToolStripMenuItem";
            this.操作日志功能ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.操作日志功能ToolStripMenuItem.Tag = "M072";
            this.操作日志功能ToolStripMenuItem.Text = "操作日志功能";
            this.操作日志功能ToolStripMenuItem.Click += new System.EventHandler(this.操作日志功能ToolStripMenuItem_Click);
            // 
            // frmRptBatchReportToolStripMenuItem
            // 
            this.frmRptBatchReportToolStripMenuItem.Name = "frmRptBatchReportToolStripMenuItem";
            this.frmRptBatchReportToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.frmRptBatchReportToolStripMenuItem.Tag = "M040";
            this.frmRptBatchReportToolStripMenuItem.Text = "批次称量报表";
            this.frmRptBatchReportToolStripMenuItem.Click += new System.EventHandler(this.frmRptBatchReportToolStripMenuItem_Click);
            // 
            // 料桶手工入料ToolStripMenuItem
            // 
            this.料桶手工入料ToolStripMenuItem.Name = "料桶手工入料ToolStripMenuItem";
            this.料桶手工入料ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.料桶手工入料ToolStripMenuItem.Tag = "M047";
            this.料桶手工入料ToolStripMenuItem.Text = "数据分析报表";
            this.料桶手工入料ToolStripMenuItem.Click += new System.EventHandler(this.料桶手工入料ToolStripMenuItem_Click);
            // 
            // 空桶复秤记录ToolStripMenuItem
            // 
            this.空桶复秤记录ToolStripMenuItem.Name = "空桶复秤记录ToolStripMenuItem";
            this.空桶复秤记录ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.空桶复秤记录ToolStripMenuItem.Tag = "M054";
            this.空桶复秤记录ToolStripMenuItem.Text = "空桶复秤记录";
            this.空桶复秤记录ToolStripMenuItem.Click += new System.EventHandler(this.空桶复秤记录ToolStripMenuItem_Click);
            // 
            // frmRptAutoCheckScaleRecordToolStripMenuItem
            // 
            this.frmRptAutoCheckScaleRecordToolStripMenuItem.Name = "frmRptAutoCheckScaleRecordToolStripMenuItem";
            this.frmRptAutoCheckScaleRecordToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.frmRptAutoCheckScaleRecordToolStripMenuItem.Tag = "M058";
            this.frmRptAutoCheckScaleRecordToolStripMenuItem.Text = "自动校秤记录";
            this.frmRptAutoCheckScaleRecordToolStripMenuItem.Click += new System.EventHandler(this.frmRptAutoCheckScaleRecordToolStripMenuItem_Click);
            // 
            // 报表视图ToolStripMenuItem
            // 
            this.报表视图ToolStripMenuItem.Name = "报表视图ToolStripMenuItem";
            this.报表视图ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.报表视图ToolStripMenuItem.Tag = "M055";
            this.报表视图ToolStripMenuItem.Text = "报表视图";
            this.报表视图ToolStripMenuItem.Click += new System.EventHandler(this.报表视图ToolStripMenuItem_Click);
            // 
            // 条码打印ToolStripMenuItem
            // 
            this.条码打印ToolStripMenuItem.Name = "条码打印ToolStripMenuItem";
            this.条码打印ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.条码打印ToolStripMenuItem.Tag = "M056";
            this.条码打印ToolStripMenuItem.Text = "条码打印";
            this.条码打印ToolStripMenuItem.Click += new System.EventHandler(this.条码打印ToolStripMenuItem_Click);
            // 
            // frm_zzzTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(483, 392);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.IsMdiContainer = true;
            this.Name = "frm_zzzTest";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frm_zzzTest";
            this.Load += new System.EventHandler(this.frm_zzzTest_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 打开窗体ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 称量记录查询ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 批次条码追溯ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 异常记录查询ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 料桶存量调整记录ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 工单耗用统计ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 料桶入料记录ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 原料耗用查询ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 手动称量查询ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 产量统计功能ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 操作日志功能ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem frmRptBatchReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 料桶手工入料ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 空桶复秤记录ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem frmRptAutoCheckScaleRecordToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 报表视图ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 条码打印ToolStripMenuItem;
    }
}
