namespace PritaTra
{
    partial class OLMExportOptions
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OLMExportOptions));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.BrowseFile = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SplitPanel = new System.Windows.Forms.Panel();
            this.comboBoxSplitSize = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.pMode = new System.Windows.Forms.CheckBox();
            this.mergeMbox = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.fastObjectListView1 = new BrightIdeasSoftware.FastObjectListView();
            this.cPath = new BrightIdeasSoftware.OLVColumn();
            this.cSavedCount = new BrightIdeasSoftware.OLVColumn();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.toolStripStatusL1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.SaveMailboxBtn = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.szFile = new System.Windows.Forms.Label();
            this.objectListView1 = new BrightIdeasSoftware.FastObjectListView();
            this.cExport = new BrightIdeasSoftware.OLVColumn();
            this.ExportDesc = new BrightIdeasSoftware.OLVColumn();
            this.groupBox1.SuspendLayout();
            this.SplitPanel.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fastObjectListView1)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.BrowseFile);
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Location = new System.Drawing.Point(4, 25);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(604, 52);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // BrowseFile
            // 
            this.BrowseFile.BackColor = System.Drawing.Color.FromArgb(51, 60, 128);
            this.BrowseFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BrowseFile.ForeColor = System.Drawing.Color.White;
            this.BrowseFile.Location = new System.Drawing.Point(481, 11);
            this.BrowseFile.Name = "BrowseFile";
            this.BrowseFile.Size = new System.Drawing.Size(117, 30);
            this.BrowseFile.TabIndex = 1;
            this.BrowseFile.Text = "Browse";
            this.BrowseFile.UseVisualStyleBackColor = false;
            this.BrowseFile.Click += new System.EventHandler(this.BrowseFile_Click);
            // 
            // textBox1
            // 
            this.textBox1.Enabled = false;
            this.textBox1.Location = new System.Drawing.Point(6, 17);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(456, 20);
            this.textBox1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(127, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Select Destination Path : ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 80);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Export Options";
            // 
            // SplitPanel
            // 
            this.SplitPanel.Controls.Add(this.comboBoxSplitSize);
            this.SplitPanel.Controls.Add(this.label3);
            this.SplitPanel.Controls.Add(this.pMode);
            this.SplitPanel.Location = new System.Drawing.Point(6, 154);
            this.SplitPanel.Name = "SplitPanel";
            this.SplitPanel.Size = new System.Drawing.Size(350, 34);
            this.SplitPanel.TabIndex = 5;
            // 
            // comboBoxSplitSize
            // 
            this.comboBoxSplitSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSplitSize.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.comboBoxSplitSize.FormattingEnabled = true;
            this.comboBoxSplitSize.Items.AddRange(new object[] {
            "100-MB",
            "200-MB",
            "500-MB",
            "1-GB",
            "2-GB",
            "3-GB",
            "4-GB",
            "5-GB",
            "6-GB",
            "7-GB",
            "8-GB",
            "9-GB",
            "10-GB",
            "15-GB",
            "20-GB",
            "25-GB",
            "30-GB",
            "35-GB"});
            this.comboBoxSplitSize.Location = new System.Drawing.Point(178, 6);
            this.comboBoxSplitSize.Name = "comboBoxSplitSize";
            this.comboBoxSplitSize.Size = new System.Drawing.Size(144, 21);
            this.comboBoxSplitSize.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.label3.Location = new System.Drawing.Point(117, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(46, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "File Size";
            // 
            // pMode
            // 
            this.pMode.AutoSize = true;
            this.pMode.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.pMode.Location = new System.Drawing.Point(7, 8);
            this.pMode.Name = "pMode";
            this.pMode.Size = new System.Drawing.Size(70, 17);
            this.pMode.TabIndex = 0;
            this.pMode.Text = "Split PST";
            this.pMode.UseVisualStyleBackColor = true;
            // 
            // mergeMbox
            // 
            this.mergeMbox.AutoSize = true;
            this.mergeMbox.Enabled = false;
            this.mergeMbox.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.mergeMbox.Location = new System.Drawing.Point(390, 160);
            this.mergeMbox.Name = "mergeMbox";
            this.mergeMbox.Size = new System.Drawing.Size(203, 17);
            this.mergeMbox.TabIndex = 11;
            this.mergeMbox.Text = "Merge All Items into Single MBOX File";
            this.mergeMbox.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.fastObjectListView1);
            this.groupBox2.Controls.Add(this.progressBar1);
            this.groupBox2.Controls.Add(this.toolStripStatusL1);
            this.groupBox2.ForeColor = System.Drawing.Color.Gray;
            this.groupBox2.Location = new System.Drawing.Point(7, 313);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(601, 221);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            // 
            // fastObjectListView1
            // 
            this.fastObjectListView1.AllColumns.Add(this.cPath);
            this.fastObjectListView1.AllColumns.Add(this.cSavedCount);
            this.fastObjectListView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.fastObjectListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cPath,
            this.cSavedCount});
            this.fastObjectListView1.Cursor = System.Windows.Forms.Cursors.Default;
            this.fastObjectListView1.FullRowSelect = true;
            this.fastObjectListView1.GridLines = true;
            this.fastObjectListView1.HideSelection = false;
            this.fastObjectListView1.Location = new System.Drawing.Point(6, 12);
            this.fastObjectListView1.Name = "fastObjectListView1";
            this.fastObjectListView1.ShowGroups = false;
            this.fastObjectListView1.Size = new System.Drawing.Size(584, 160);
            this.fastObjectListView1.TabIndex = 10;
            this.fastObjectListView1.UseCompatibleStateImageBehavior = false;
            this.fastObjectListView1.View = System.Windows.Forms.View.Details;
            this.fastObjectListView1.VirtualMode = true;
            // 
            // cPath
            // 
            this.cPath.AspectName = "folder_path";
            this.cPath.CellPadding = null;
            this.cPath.FillsFreeSpace = true;
            this.cPath.MinimumWidth = 260;
            this.cPath.Text = "Folder Path";
            this.cPath.Width = 407;
            // 
            // cSavedCount
            // 
            this.cSavedCount.AspectName = "saved_message_count";
            this.cSavedCount.CellPadding = null;
            this.cSavedCount.Text = "Save Items";
            this.cSavedCount.Width = 90;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(7, 198);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(583, 8);
            this.progressBar1.TabIndex = 1;
            // 
            // toolStripStatusL1
            // 
            this.toolStripStatusL1.AutoSize = true;
            this.toolStripStatusL1.Location = new System.Drawing.Point(8, 177);
            this.toolStripStatusL1.Name = "toolStripStatusL1";
            this.toolStripStatusL1.Size = new System.Drawing.Size(67, 13);
            this.toolStripStatusL1.TabIndex = 0;
            this.toolStripStatusL1.Text = "--------------------";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 296);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(84, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Process Status :";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.SplitPanel);
            this.groupBox3.Controls.Add(this.objectListView1);
            this.groupBox3.Controls.Add(this.mergeMbox);
            this.groupBox3.ForeColor = System.Drawing.Color.Gray;
            this.groupBox3.Location = new System.Drawing.Point(4, 96);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(604, 194);
            this.groupBox3.TabIndex = 7;
            this.groupBox3.TabStop = false;
            // 
            // SaveMailboxBtn
            // 
            this.SaveMailboxBtn.BackColor = System.Drawing.Color.FromArgb(51, 60, 128);
            this.SaveMailboxBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SaveMailboxBtn.ForeColor = System.Drawing.Color.White;
            this.SaveMailboxBtn.Location = new System.Drawing.Point(162, 543);
            this.SaveMailboxBtn.Name = "SaveMailboxBtn";
            this.SaveMailboxBtn.Size = new System.Drawing.Size(156, 37);
            this.SaveMailboxBtn.TabIndex = 8;
            this.SaveMailboxBtn.Text = "Save Data";
            this.SaveMailboxBtn.UseVisualStyleBackColor = false;
            this.SaveMailboxBtn.Click += new System.EventHandler(this.SaveMailboxBtn_Click);
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.Gray;
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button3.ForeColor = System.Drawing.Color.White;
            this.button3.Location = new System.Drawing.Point(323, 543);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(104, 37);
            this.button3.TabIndex = 9;
            this.button3.Text = "Exit";
            this.button3.UseVisualStyleBackColor = false;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // szFile
            // 
            this.szFile.AutoSize = true;
            this.szFile.Location = new System.Drawing.Point(99, 296);
            this.szFile.Name = "szFile";
            this.szFile.Size = new System.Drawing.Size(49, 13);
            this.szFile.TabIndex = 11;
            this.szFile.Text = "--------------";
            // 
            // objectListView1
            // 
            this.objectListView1.AllowColumnReorder = true;
            this.objectListView1.AllowDrop = true;
            this.objectListView1.CheckBoxes = true;
            this.objectListView1.CheckedAspectName = "exportcheck";
            this.objectListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cExport,
            this.ExportDesc});
            this.objectListView1.Cursor = System.Windows.Forms.Cursors.Default;
            this.objectListView1.FullRowSelect = true;
            this.objectListView1.GridLines = true;
            this.objectListView1.HeaderWordWrap = true;
            this.objectListView1.HideSelection = false;
            this.objectListView1.IncludeColumnHeadersInCopy = true;
            this.objectListView1.Location = new System.Drawing.Point(6, 10);
            this.objectListView1.Name = "objectListView1";
            this.objectListView1.ShowGroups = false;
            this.objectListView1.ShowImagesOnSubItems = true;
            this.objectListView1.Size = new System.Drawing.Size(587, 141);
            this.objectListView1.TabIndex = 49;
            this.objectListView1.UseCompatibleStateImageBehavior = false;
            this.objectListView1.UseSubItemCheckBoxes = true;
            this.objectListView1.View = System.Windows.Forms.View.Details;
            this.objectListView1.VirtualMode = true;
            this.objectListView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.objectListView1_ItemChecked);
            this.objectListView1.SelectedIndexChanged += new System.EventHandler(this.objectListView1_SelectedIndexChanged);
            // 
            // cExport
            // 
            this.cExport.AspectName = "ExportOption";
            this.cExport.CellPadding = null;
            this.cExport.Groupable = false;
            this.cExport.HeaderForeColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.cExport.Text = "Export Option";
            this.cExport.Width = 97;
            // 
            // ExportDesc
            // 
            this.ExportDesc.AspectName = "ExportDesc";
            this.ExportDesc.CellPadding = null;
            this.ExportDesc.FillsFreeSpace = true;
            this.ExportDesc.Text = "Description";
            this.ExportDesc.Width = 357;
            // 
            // OLMExportOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(620, 591);
            this.Controls.Add(this.szFile);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.SaveMailboxBtn);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "OLMExportOptions";
            this.Text = "Export Options";
            this.Load += new System.EventHandler(this.OLMExportOptions_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.SplitPanel.ResumeLayout(false);
            this.SplitPanel.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fastObjectListView1)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button BrowseFile;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel SplitPanel;
        private System.Windows.Forms.ComboBox comboBoxSplitSize;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox pMode;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label toolStripStatusL1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button SaveMailboxBtn;
        private System.Windows.Forms.Button button3;
        private BrightIdeasSoftware.FastObjectListView fastObjectListView1;
        private BrightIdeasSoftware.OLVColumn cPath;
        private BrightIdeasSoftware.OLVColumn cSavedCount;
        private System.Windows.Forms.CheckBox mergeMbox;
        private System.Windows.Forms.Label szFile;
        private BrightIdeasSoftware.FastObjectListView objectListView1;
        private BrightIdeasSoftware.OLVColumn cExport;
        private BrightIdeasSoftware.OLVColumn ExportDesc;
    }
}
