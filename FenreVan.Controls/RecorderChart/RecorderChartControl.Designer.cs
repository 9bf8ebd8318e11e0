namespace FenreVan.Controls.RecorderChart
{
    partial class RecorderChartControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecorderChartControl));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.zg1 = new FenreVan.TraceChart.ZedGraphControl();
            this.toolStripHistory = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonPrevPage = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrevSmp = new System.Windows.Forms.ToolStripButton();
            this.toolStripProgressBarBuffer = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripButtonNextSmp = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonNextPage = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripComboBoxWindowSize = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonChartStyle = new System.Windows.Forms.ToolStripButton();
            this.timerRepeatedClick = new System.Windows.Forms.Timer(this.components);
            this.imageListCursors = new System.Windows.Forms.ImageList(this.components);
            this.imageListChartStyle = new System.Windows.Forms.ImageList(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.toolStripHistory.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.zg1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.toolStripHistory, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(916, 357);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // zg1
            // 
            this.zg1.AllowDrop = true;
            this.zg1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zg1.Location = new System.Drawing.Point(4, 4);
            this.zg1.Margin = new System.Windows.Forms.Padding(4);
            this.zg1.Name = "zg1";
            this.zg1.PanButtons2 = System.Windows.Forms.MouseButtons.None;
            this.zg1.ScrollGrace = 0D;
            this.zg1.ScrollMaxX = 0D;
            this.zg1.ScrollMaxY = 0D;
            this.zg1.ScrollMaxY2 = 0D;
            this.zg1.ScrollMinX = 0D;
            this.zg1.ScrollMinY = 0D;
            this.zg1.ScrollMinY2 = 0D;
            this.zg1.Size = new System.Drawing.Size(908, 324);
            this.zg1.TabIndex = 0;
            this.zg1.DragDrop += new System.Windows.Forms.DragEventHandler(this.zg1_DragDrop);
            this.zg1.DragOver += new System.Windows.Forms.DragEventHandler(this.zg1_DragOver);
            // 
            // toolStripHistory
            // 
            this.toolStripHistory.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonPrevPage,
            this.toolStripButtonPrevSmp,
            this.toolStripProgressBarBuffer,
            this.toolStripButtonNextSmp,
            this.toolStripButtonNextPage,
            this.toolStripSeparator2,
            this.toolStripComboBoxWindowSize,
            this.toolStripSeparator1,
            this.toolStripButtonChartStyle});
            this.toolStripHistory.Location = new System.Drawing.Point(0, 332);
            this.toolStripHistory.Name = "toolStripHistory";
            this.toolStripHistory.Size = new System.Drawing.Size(916, 25);
            this.toolStripHistory.TabIndex = 1;
            this.toolStripHistory.Text = "toolStrip1";
            this.toolStripHistory.SizeChanged += new System.EventHandler(this.toolStripHistory_SizeChanged);
            this.toolStripHistory.VisibleChanged += new System.EventHandler(this.toolStripHistory_VisibleChanged);
            // 
            // toolStripButtonPrevPage
            // 
            this.toolStripButtonPrevPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPrevPage.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonPrevPage.Image")));
            this.toolStripButtonPrevPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPrevPage.Name = "toolStripButtonPrevPage";
            this.toolStripButtonPrevPage.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonPrevPage.Text = "toolStripButton1";
            this.toolStripButtonPrevPage.ToolTipText = "Fast Scroll";
            this.toolStripButtonPrevPage.Click += new System.EventHandler(this.toolStripButtonPrevPage_Click);
            // 
            // toolStripButtonPrevSmp
            // 
            this.toolStripButtonPrevSmp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPrevSmp.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonPrevSmp.Image")));
            this.toolStripButtonPrevSmp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPrevSmp.Name = "toolStripButtonPrevSmp";
            this.toolStripButtonPrevSmp.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonPrevSmp.Text = "toolStripButton2";
            this.toolStripButtonPrevSmp.ToolTipText = "Scroll";
            this.toolStripButtonPrevSmp.Click += new System.EventHandler(this.toolStripButtonPrevSmp_Click);
            // 
            // toolStripProgressBarBuffer
            // 
            this.toolStripProgressBarBuffer.Name = "toolStripProgressBarBuffer";
            this.toolStripProgressBarBuffer.Size = new System.Drawing.Size(100, 22);
            this.toolStripProgressBarBuffer.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.toolStripProgressBarBuffer.ToolTipText = "Sample window overview";
            this.toolStripProgressBarBuffer.ProgressBar.MouseClick += new System.Windows.Forms.MouseEventHandler(this.toolStripProgressBarBuffer_Click);
            // 
            // toolStripButtonNextSmp
            // 
            this.toolStripButtonNextSmp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNextSmp.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonNextSmp.Image")));
            this.toolStripButtonNextSmp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonNextSmp.Name = "toolStripButtonNextSmp";
            this.toolStripButtonNextSmp.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonNextSmp.Text = "toolStripButton5";
            this.toolStripButtonNextSmp.ToolTipText = "Scroll";
            this.toolStripButtonNextSmp.Click += new System.EventHandler(this.toolStripButtonNextSmp_Click);
            // 
            // toolStripButtonNextPage
            // 
            this.toolStripButtonNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNextPage.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonNextPage.Image")));
            this.toolStripButtonNextPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonNextPage.Name = "toolStripButtonNextPage";
            this.toolStripButtonNextPage.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonNextPage.Text = "toolStripButton6";
            this.toolStripButtonNextPage.ToolTipText = "Fast Scroll";
            this.toolStripButtonNextPage.Click += new System.EventHandler(this.toolStripButtonNextPage_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripComboBoxWindowSize
            // 
            this.toolStripComboBoxWindowSize.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.toolStripComboBoxWindowSize.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.toolStripComboBoxWindowSize.Items.AddRange(new object[] {
            "10 Samples",
            "20 Samples",
            "50 Samples",
            "100 Samples",
            "200 Samples",
            "500 Samples",
            "1k Samples",
            "2k Samples",
            "5k Samples",
            "10k Samples",
            "20k Samples",
            "50k Samples",
            "100k Samples",
            "200k Samples",
            "500k Samples",
            "1M Samples"});
            this.toolStripComboBoxWindowSize.Name = "toolStripComboBoxWindowSize";
            this.toolStripComboBoxWindowSize.Size = new System.Drawing.Size(120, 25);
            this.toolStripComboBoxWindowSize.Text = "1k Samples";
            this.toolStripComboBoxWindowSize.ToolTipText = "Sample window size.\r\n";
            this.toolStripComboBoxWindowSize.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxWindowSize_SelectedIndexChanged);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonChartStyle
            // 
            this.toolStripButtonChartStyle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonChartStyle.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonChartStyle.Image")));
            this.toolStripButtonChartStyle.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonChartStyle.Name = "toolStripButtonChartStyle";
            this.toolStripButtonChartStyle.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonChartStyle.Text = "toolStripButton1";
            this.toolStripButtonChartStyle.ToolTipText = "Set printable chart style";
            this.toolStripButtonChartStyle.Click += new System.EventHandler(this.toolStripButtonChartStyle_Click);
            // 
            // imageListCursors
            // 
            this.imageListCursors.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCursors.ImageStream")));
            this.imageListCursors.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCursors.Images.SetKeyName(0, "SelectBoth.gif");
            this.imageListCursors.Images.SetKeyName(1, "SelectCursor1.gif");
            this.imageListCursors.Images.SetKeyName(2, "SelectCursor2.gif");
            this.imageListCursors.Images.SetKeyName(3, "SelectNone.gif");
            this.imageListCursors.Images.SetKeyName(4, "HideCursor.gif");
            this.imageListCursors.Images.SetKeyName(5, "ShowCursor.gif");
            // 
            // imageListChartStyle
            // 
            this.imageListChartStyle.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListChartStyle.ImageStream")));
            this.imageListChartStyle.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListChartStyle.Images.SetKeyName(0, "SelectBoth.gif");
            this.imageListChartStyle.Images.SetKeyName(1, "SelectCursor1.gif");
            this.imageListChartStyle.Images.SetKeyName(2, "SelectCursor2.gif");
            this.imageListChartStyle.Images.SetKeyName(3, "SelectNone.gif");
            this.imageListChartStyle.Images.SetKeyName(4, "HideCursor.gif");
            this.imageListChartStyle.Images.SetKeyName(5, "ShowCursor.gif");
            this.imageListChartStyle.Images.SetKeyName(6, "Oscilloscope.gif");
            this.imageListChartStyle.Images.SetKeyName(7, "Printable.gif");
            // 
            // RecorderChartControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "RecorderChartControl";
            this.Size = new System.Drawing.Size(916, 357);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.toolStripHistory.ResumeLayout(false);
            this.toolStripHistory.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private FenreVan.TraceChart.ZedGraphControl zg1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolStrip toolStripHistory;
        private System.Windows.Forms.ToolStripButton toolStripButtonPrevPage;
        private System.Windows.Forms.ToolStripButton toolStripButtonPrevSmp;
        private System.Windows.Forms.ToolStripButton toolStripButtonNextSmp;
        private System.Windows.Forms.ToolStripButton toolStripButtonNextPage;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxWindowSize;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBarBuffer;
        private System.Windows.Forms.Timer timerRepeatedClick;
        private System.Windows.Forms.ImageList imageListCursors;
        private System.Windows.Forms.ImageList imageListChartStyle;
        private System.Windows.Forms.ToolStripButton toolStripButtonChartStyle;
    }
}
