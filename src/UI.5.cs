/*
 * Sets the layout, styles and event hookups for grids, menus, tabs and the remote keypad labels.
 */
using Plugin.BLE;
using System.ComponentModel;
using System.IO.Ports;
using System.Security.Cryptography;
using Button = System.Windows.Forms.Button;
using Color = System.Drawing.Color;
using ComboBox = System.Windows.Forms.ComboBox;

namespace welvaNor {
    public partial class UI : Form {
        /// <summary>
        /// All keypad labels share the RemoteKey_Down and RemoteKey_Up handlers, and each label
        /// carries its own Tag string.
        /// </summary>
        void InitializeComponentPart2() {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();

            SortDecMenu.Size = new Size(136, 22);
            SortDecMenu.Text = "Decsending";

            ClusterMenu.Name = "ClusterMenu";
            ClusterMenu.Size = new Size(146, 22);
            ClusterMenu.Text = "Cluster";

            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new Size(143, 6);

            ClearAllMenu.DropDownItems.AddRange(new ToolStripItem[] { ClearConfirmMenu });
            ClearAllMenu.Name = "ClearAllMenu";
            ClearAllMenu.Size = new Size(146, 22);
            ClearAllMenu.Text = "Clear All";

            ClearConfirmMenu.Name = "ClearConfirmMenu";
            ClearConfirmMenu.Size = new Size(118, 22);
            ClearConfirmMenu.Text = "Confirm";

            InsertMenu.Name = "InsertMenu";
            InsertMenu.Size = new Size(146, 22);
            InsertMenu.Text = "Insert Above";

            CopyMenu.Name = "CopyMenu";
            CopyMenu.Size = new Size(146, 22);
            CopyMenu.Text = "Copy";

            DeleteMenu.Name = "DeleteMenu";
            DeleteMenu.Size = new Size(146, 22);
            DeleteMenu.Text = "Cut";

            PasteInsertMenu.Name = "PasteInsertMenu";
            PasteInsertMenu.Size = new Size(146, 22);
            PasteInsertMenu.Text = "Paste Insert";

            PasteMenu.Name = "PasteMenu";
            PasteMenu.Size = new Size(146, 22);
            PasteMenu.Text = "Paste Replace";

            toolStripSeparator7.Name = "toolStripSeparator7";
            toolStripSeparator7.Size = new Size(143, 6);

            PresetsMenu.DropDownItems.AddRange(new ToolStripItem[] { GMRSPreset_Menu, PresetPMR446_Menu, PresetNoaa_Menu });
            PresetsMenu.Name = "PresetsMenu";
            PresetsMenu.Size = new Size(146, 22);
            PresetsMenu.Text = "Presets";

            GMRSPreset_Menu.Name = "GMRSPreset_Menu";
            GMRSPreset_Menu.Size = new Size(135, 22);
            GMRSPreset_Menu.Text = "GMRS";

            PresetPMR446_Menu.Name = "PresetPMR446_Menu";
            PresetPMR446_Menu.Size = new Size(135, 22);
            PresetPMR446_Menu.Text = "UK PMR446";

            PresetNoaa_Menu.Name = "PresetNoaa_Menu";
            PresetNoaa_Menu.Size = new Size(135, 22);
            PresetNoaa_Menu.Text = "NOAA";

            ExportChannelCSVMenu.Name = "ExportChannelCSVMenu";
            ExportChannelCSVMenu.Size = new Size(146, 22);
            ExportChannelCSVMenu.Text = "Export CSV";
            ExportChannelCSVMenu.Click += ExportChannelCSVMenu_Click;

            BandPlanTab.BackColor = Color.Black;
            BandPlanTab.Controls.Add(this.BandPlanGrid);
            BandPlanTab.Location = new Point(4, 29);
            BandPlanTab.Margin = new Padding(2);
            BandPlanTab.Name = "BandPlanTab";
            BandPlanTab.Padding = new Padding(2);
            BandPlanTab.Size = new Size(1453, 427);
            BandPlanTab.TabIndex = 2;
            BandPlanTab.Text = " Band Plan ";

            BandPlanGrid.AllowUserToAddRows = false;
            BandPlanGrid.AllowUserToDeleteRows = false;
            BandPlanGrid.AllowUserToResizeRows = false;
            BandPlanGrid.BackgroundColor = Color.Black;
            BandPlanGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(50, 50, 60);
            dataGridViewCellStyle1.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = Color.FromArgb(255, 255, 50);
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            BandPlanGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            BandPlanGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            BandPlanGrid.Columns.AddRange(new DataGridViewColumn[] { Column2, dataGridViewCheckBoxColumn1, dataGridViewTextBoxColumn1, dataGridViewTextBoxColumn3, dataGridViewTextBoxColumn4, dataGridViewTextBoxColumn5, Column1, Column3, Column4, });
            BandPlanGrid.ContextMenuStrip = BandPlanMenu;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.Black;
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = Color.White;
            dataGridViewCellStyle2.SelectionBackColor = Color.Maroon;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            BandPlanGrid.DefaultCellStyle = dataGridViewCellStyle2;
            BandPlanGrid.Dock = DockStyle.Fill;
            BandPlanGrid.EnableHeadersVisualStyles = false;
            BandPlanGrid.Location = new Point(2, 2);
            BandPlanGrid.Margin = new Padding(2);
            BandPlanGrid.MultiSelect = false;
            BandPlanGrid.Name = "BandPlanGrid";
            BandPlanGrid.RowHeadersVisible = false;
            BandPlanGrid.RowHeadersWidth = 62;
            BandPlanGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            BandPlanGrid.Size = new Size(1449, 423);
            BandPlanGrid.TabIndex = 1;
            BandPlanGrid.CellEndEdit += this.BandPlanGrid_CellEndEdit;
            BandPlanGrid.CellValueChanged += BandPlanGrid_CellValueChanged;
            BandPlanGrid.KeyDown += BandPlanGrid_KeyDown;
            Column2.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            Column2.HeaderText = "#";
            Column2.MinimumWidth = 8;
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            Column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column2.Width = 22;
            dataGridViewCheckBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCheckBoxColumn1.HeaderText = "Start Frequency";
            dataGridViewCheckBoxColumn1.MinimumWidth = 8;
            dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            dataGridViewCheckBoxColumn1.Resizable = DataGridViewTriState.True;
            dataGridViewCheckBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewCheckBoxColumn1.Width = 123;
            dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn1.HeaderText = "End Frequency";
            dataGridViewTextBoxColumn1.MinimumWidth = 8;
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn1.Width = 115;
            dataGridViewTextBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.Format = "N5";
            dataGridViewCellStyle3.NullValue = false;
            dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle3;
            dataGridViewTextBoxColumn3.HeaderText = "TX Allowed";
            dataGridViewTextBoxColumn3.MinimumWidth = 8;
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            dataGridViewTextBoxColumn3.Resizable = DataGridViewTriState.True;
            dataGridViewTextBoxColumn3.Width = 93;
            dataGridViewTextBoxColumn4.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle4.Format = "N5";
            dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle4;
            dataGridViewTextBoxColumn4.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            dataGridViewTextBoxColumn4.FlatStyle = FlatStyle.Flat;
            dataGridViewTextBoxColumn4.HeaderText = "Modulation";
            dataGridViewTextBoxColumn4.Items.AddRange(new object[] { "Ignore", "FM", "AM", "USB", "Enforce FM", "Enforce AM", "Enforce USB", "Enforce None" });
            dataGridViewTextBoxColumn4.MinimumWidth = 8;
            dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            dataGridViewTextBoxColumn4.Resizable = DataGridViewTriState.True;
            dataGridViewTextBoxColumn4.Width = 94;
            dataGridViewTextBoxColumn5.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle5.Format = "N1";
            dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle5;
            dataGridViewTextBoxColumn5.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            dataGridViewTextBoxColumn5.FlatStyle = FlatStyle.Flat;
            dataGridViewTextBoxColumn5.HeaderText = "Bandwidth";
            dataGridViewTextBoxColumn5.Items.AddRange(new object[] { "Ignore", "Wide", "Narrow", "Enforce Wide", "Enforce Narrow", "FM Tuner" });
            dataGridViewTextBoxColumn5.MinimumWidth = 8;
            dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            dataGridViewTextBoxColumn5.Resizable = DataGridViewTriState.True;
            dataGridViewTextBoxColumn5.Width = 89;
            Column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            Column1.HeaderText = "Wrap";
            Column1.MinimumWidth = 8;
            Column1.Name = "Column1";
            Column1.Width = 51;
            Column3.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            Column3.HeaderText = "Max Power";
            Column3.MinimumWidth = 8;
            Column3.Name = "Column3";
            Column3.Width = 110;
            Column4.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            Column4.HeaderText = "Comment";
            Column4.MinimumWidth = 8;
            Column4.Name = "Column4";
            Column4.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column4.Width = 82;

            BandPlanMenu.ImageScalingSize = new Size(24, 24);
            BandPlanMenu.Items.AddRange(new ToolStripItem[] { BP_ClearMenu, BP_DeleteMenu, BP_InsertMenu, BandplanCVSExportMenu });
            BandPlanMenu.Name = "BandPlanMenu";
            BandPlanMenu.Size = new Size(141, 92);

            BP_ClearMenu.Name = "BP_ClearMenu";
            BP_ClearMenu.Size = new Size(140, 22);
            BP_ClearMenu.Text = "Clear";

            BP_DeleteMenu.Name = "BP_DeleteMenu";
            BP_DeleteMenu.Size = new Size(140, 22);
            BP_DeleteMenu.Text = "Delete";

            BP_InsertMenu.Name = "BP_InsertMenu";
            BP_InsertMenu.Size = new Size(140, 22);
            BP_InsertMenu.Text = "Insert Above";

            BandplanCVSExportMenu.Name = "BandplanCVSExportMenu";
            BandplanCVSExportMenu.Size = new Size(140, 22);
            BandplanCVSExportMenu.Text = "Export CSV";
            BandplanCVSExportMenu.Click += BandplanCVSExportMenu_Click;

            SettingsMenu.Items.AddRange(new ToolStripItem[] { SettingsExportMenu });
            SettingsMenu.Name = "SettingsMenu";
            SettingsMenu.Size = new Size(133, 26);

            SettingsExportMenu.Name = "SettingsExportMenu";
            SettingsExportMenu.Size = new Size(132, 22);
            SettingsExportMenu.Text = "Export CSV";
            SettingsExportMenu.Click += SettingsExportMenu_Click;



            TuningTab.BackColor = Color.Black;
            TuningTab.Controls.Add(TuningTabControl);
            TuningTab.Location = new Point(4, 29);
            TuningTab.Name = "TuningTab";
            TuningTab.Size = new Size(1453, 427);
            TuningTab.TabIndex = 14;
            TuningTab.Text = "Tuning2";

            TuningTabControl.Controls.Add(VhfTuningTab);
            TuningTabControl.Controls.Add(UhfTuningTab);
            TuningTabControl.Controls.Add(AlignmentTab);
            TuningTabControl.Dock = DockStyle.Fill;
            TuningTabControl.Location = new Point(0, 0);
            TuningTabControl.Name = "TuningTabControl";
            TuningTabControl.SelectedIndex = 0;
            TuningTabControl.Size = new Size(1453, 427);
            TuningTabControl.TabIndex = 0;

            VhfTuningTab.BackColor = Color.Black;
            VhfTuningTab.Location = new Point(4, 29);
            VhfTuningTab.Name = "VhfTuningTab";
            VhfTuningTab.Size = new Size(1445, 394);
            VhfTuningTab.TabIndex = 2;
            VhfTuningTab.Text = "VHF";

            UhfTuningTab.BackColor = Color.Black;
            UhfTuningTab.Location = new Point(4, 24);
            UhfTuningTab.Name = "UhfTuningTab";
            UhfTuningTab.Padding = new Padding(3);
            UhfTuningTab.Size = new Size(1445, 399);
            UhfTuningTab.TabIndex = 0;
            UhfTuningTab.Text = "UHF";

            AlignmentTab.BackColor = Color.Black;
            AlignmentTab.Location = new Point(4, 24);
            AlignmentTab.Name = "AlignmentTab";
            AlignmentTab.Padding = new Padding(3);
            AlignmentTab.Size = new Size(1445, 399);
            AlignmentTab.TabIndex = 1;
            AlignmentTab.Text = "Tune Settings";


            SettingsTab.BackColor = Color.Black;
            SettingsTab.Controls.Add(SettingsFlow);
            SettingsTab.Location = new Point(4, 29);
            SettingsTab.Margin = new Padding(2);
            SettingsTab.Name = "SettingsTab";
            SettingsTab.Padding = new Padding(2);
            SettingsTab.Size = new Size(1453, 427);
            SettingsTab.TabIndex = 7;
            SettingsTab.Text = " Settings ";

            SettingsFlow.AutoScroll = true;
            SettingsFlow.ContextMenuStrip = SettingsMenu;
            SettingsFlow.Dock = DockStyle.Fill;
            SettingsFlow.Location = new Point(2, 2);
            SettingsFlow.Margin = new Padding(2);
            SettingsFlow.Name = "SettingsFlow";
            SettingsFlow.Size = new Size(1449, 423);
            SettingsFlow.TabIndex = 0;



            GroupNamesTab.BackColor = Color.Black;
            GroupNamesTab.Controls.Add(GroupNameGrid);
            GroupNamesTab.Location = new Point(4, 29);
            GroupNamesTab.Margin = new Padding(2);
            GroupNamesTab.Name = "GroupNamesTab";
            GroupNamesTab.Padding = new Padding(2);
            GroupNamesTab.Size = new Size(1453, 427);
            GroupNamesTab.TabIndex = 12;
            GroupNamesTab.Text = "Group Labels";

            GroupNameGrid.AllowUserToAddRows = false;
            GroupNameGrid.AllowUserToDeleteRows = false;
            GroupNameGrid.AllowUserToResizeRows = false;
            GroupNameGrid.BackgroundColor = Color.Black;
            GroupNameGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = Color.FromArgb(50, 50, 60);
            dataGridViewCellStyle6.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle6.ForeColor = Color.FromArgb(255, 255, 50);
            dataGridViewCellStyle6.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = DataGridViewTriState.True;
            GroupNameGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            GroupNameGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            GroupNameGrid.Columns.AddRange(new DataGridViewColumn[] { dataGridViewTextBoxColumn16, dataGridViewTextBoxColumn17 });
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = Color.Black;
            dataGridViewCellStyle7.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle7.ForeColor = Color.White;
            dataGridViewCellStyle7.SelectionBackColor = Color.Maroon;
            dataGridViewCellStyle7.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = DataGridViewTriState.False;
            GroupNameGrid.DefaultCellStyle = dataGridViewCellStyle7;
            GroupNameGrid.Dock = DockStyle.Fill;
            GroupNameGrid.EnableHeadersVisualStyles = false;
            GroupNameGrid.Location = new Point(2, 2);
            GroupNameGrid.Margin = new Padding(0);
            GroupNameGrid.MultiSelect = false;
            GroupNameGrid.Name = "GroupNameGrid";
            GroupNameGrid.RowHeadersVisible = false;
            GroupNameGrid.RowHeadersWidth = 62;
            GroupNameGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            GroupNameGrid.Size = new Size(1449, 423);
            GroupNameGrid.TabIndex = 9;

            dataGridViewTextBoxColumn16.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn16.HeaderText = "Group";
            dataGridViewTextBoxColumn16.MinimumWidth = 8;
            dataGridViewTextBoxColumn16.Name = "dataGridViewTextBoxColumn16";
            dataGridViewTextBoxColumn16.ReadOnly = true;
            dataGridViewTextBoxColumn16.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn16.Width = 57;
            dataGridViewTextBoxColumn17.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn17.HeaderText = "Label              ";
            dataGridViewTextBoxColumn17.MaxInputLength = 5;
            dataGridViewTextBoxColumn17.MinimumWidth = 8;
            dataGridViewTextBoxColumn17.Name = "dataGridViewTextBoxColumn17";
            dataGridViewTextBoxColumn17.Resizable = DataGridViewTriState.True;
            dataGridViewTextBoxColumn17.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn17.Width = 106;

            DTMFTab.BackColor = Color.Black;
            DTMFTab.Controls.Add(DTMFGrid);
            DTMFTab.Location = new Point(4, 29);
            DTMFTab.Margin = new Padding(2);
            DTMFTab.Name = "DTMFTab";
            DTMFTab.Padding = new Padding(2);
            DTMFTab.Size = new Size(1453, 427);
            DTMFTab.TabIndex = 10;
            DTMFTab.Text = " DTMF ";

            DTMFGrid.AllowUserToAddRows = false;
            DTMFGrid.AllowUserToDeleteRows = false;
            DTMFGrid.AllowUserToResizeRows = false;
            DTMFGrid.BackgroundColor = Color.Black;
            DTMFGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle8.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = Color.FromArgb(50, 50, 60);
            dataGridViewCellStyle8.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle8.ForeColor = Color.FromArgb(255, 255, 50);
            dataGridViewCellStyle8.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = DataGridViewTriState.True;
            DTMFGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle8;
            DTMFGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DTMFGrid.Columns.AddRange(new DataGridViewColumn[] { dataGridViewTextBoxColumn12, dataGridViewTextBoxColumn13, Column15, });
            DTMFGrid.ContextMenuStrip = GeneralRCMenu;
            dataGridViewCellStyle9.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = Color.Black;
            dataGridViewCellStyle9.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle9.ForeColor = Color.White;
            dataGridViewCellStyle9.SelectionBackColor = Color.Maroon;
            dataGridViewCellStyle9.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = DataGridViewTriState.False;
            DTMFGrid.DefaultCellStyle = dataGridViewCellStyle9;
            DTMFGrid.Dock = DockStyle.Fill;
            DTMFGrid.EnableHeadersVisualStyles = false;
            DTMFGrid.Location = new Point(2, 2);
            DTMFGrid.Margin = new Padding(0);
            DTMFGrid.MultiSelect = false;
            DTMFGrid.Name = "DTMFGrid";
            DTMFGrid.RowHeadersVisible = false;
            DTMFGrid.RowHeadersWidth = 62;
            DTMFGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DTMFGrid.Size = new Size(1449, 423);
            DTMFGrid.TabIndex = 8;

            dataGridViewTextBoxColumn12.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn12.HeaderText = "#";
            dataGridViewTextBoxColumn12.MinimumWidth = 8;
            dataGridViewTextBoxColumn12.Name = "dataGridViewTextBoxColumn12";
            dataGridViewTextBoxColumn12.ReadOnly = true;
            dataGridViewTextBoxColumn12.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn12.Width = 22;
            dataGridViewTextBoxColumn13.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewTextBoxColumn13.HeaderText = "DTMF Sequence";
            dataGridViewTextBoxColumn13.MinimumWidth = 8;
            dataGridViewTextBoxColumn13.Name = "dataGridViewTextBoxColumn13";
            dataGridViewTextBoxColumn13.Resizable = DataGridViewTriState.True;
            dataGridViewTextBoxColumn13.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn13.Width = 112;
            Column15.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            Column15.HeaderText = "Label";
            Column15.MaxInputLength = 6;
            Column15.MinimumWidth = 8;
            Column15.Name = "Column15";
            Column15.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column15.Width = 50;

            GeneralRCMenu.ImageScalingSize = new Size(24, 24);
            GeneralRCMenu.Items.AddRange(new ToolStripItem[] { InsertGeneralMenu, DeleteGeneralMenu, ExportPresetsCSVMenu });
            GeneralRCMenu.Name = "ScanPresetsMenu";
            GeneralRCMenu.Size = new Size(173, 70);

            InsertGeneralMenu.Name = "InsertGeneralMenu";
            InsertGeneralMenu.Size = new Size(172, 22);
            InsertGeneralMenu.Text = "Insert Above";

            DeleteGeneralMenu.Name = "DeleteGeneralMenu";
            DeleteGeneralMenu.Size = new Size(172, 22);
            DeleteGeneralMenu.Text = "Delete";

            ExportPresetsCSVMenu.Name = "ExportPresetsCSVMenu";
            ExportPresetsCSVMenu.Size = new Size(172, 22);
            ExportPresetsCSVMenu.Text = "Export Presets CSV";

            RemoteTab.BackColor = Color.Black;
            RemoteTab.Controls.Add(tableLayoutPanel2);
            RemoteTab.Location = new Point(4, 29);
            RemoteTab.Margin = new Padding(2);
            RemoteTab.Name = "RemoteTab";
            RemoteTab.Padding = new Padding(2);
            RemoteTab.Size = new Size(1453, 427);
            RemoteTab.TabIndex = 5;
            RemoteTab.Text = " Remote ";
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 6;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
            tableLayoutPanel2.Controls.Add(MenuKey, 1, 0);
            tableLayoutPanel2.Controls.Add(OneKey, 2, 0);
            tableLayoutPanel2.Controls.Add(TwoKey, 3, 0);
            tableLayoutPanel2.Controls.Add(ThreeKey, 4, 0);
            tableLayoutPanel2.Controls.Add(StarKey, 5, 0);
            tableLayoutPanel2.Controls.Add(UpKey, 1, 1);
            tableLayoutPanel2.Controls.Add(FourKey, 2, 1);
            tableLayoutPanel2.Controls.Add(FiveKey, 3, 1);
            tableLayoutPanel2.Controls.Add(SixKEy, 4, 1);
            tableLayoutPanel2.Controls.Add(ZeroKey, 5, 1);
            tableLayoutPanel2.Controls.Add(DownKey, 1, 2);
            tableLayoutPanel2.Controls.Add(SevenKey, 2, 2);
            tableLayoutPanel2.Controls.Add(EightKey, 3, 2);
            tableLayoutPanel2.Controls.Add(NineKey, 4, 2);
            tableLayoutPanel2.Controls.Add(HashKey, 5, 2);
            tableLayoutPanel2.Controls.Add(ExitKey, 1, 3);
            tableLayoutPanel2.Controls.Add(FKey, 3, 3);
            tableLayoutPanel2.Controls.Add(BKey, 4, 3);
            tableLayoutPanel2.Controls.Add(PttKey, 5, 3);
            tableLayoutPanel2.Controls.Add(tableLayoutPanel3, 0, 0);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(2, 2);
            tableLayoutPanel2.Margin = new Padding(2);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 4;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 12F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 12F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 12F));
            tableLayoutPanel2.Size = new Size(1449, 423);
            tableLayoutPanel2.TabIndex = 0;
            // 
            // MenuKey
            // 
            MenuKey.AutoSize = true;
            MenuKey.BackColor = Color.Blue;
            MenuKey.BorderStyle = BorderStyle.Fixed3D;
            MenuKey.Cursor = Cursors.Hand;
            MenuKey.Dock = DockStyle.Fill;
            MenuKey.FlatStyle = FlatStyle.Flat;
            MenuKey.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point);
            MenuKey.Location = new Point(738, 12);
            MenuKey.Margin = new Padding(14, 12, 14, 12);
            MenuKey.Name = "MenuKey";
            MenuKey.Size = new Size(116, 81);
            MenuKey.TabIndex = 2;
            MenuKey.Tag = "10";
            MenuKey.Text = "M";
            MenuKey.TextAlign = ContentAlignment.MiddleCenter;
            MenuKey.MouseDown += RemoteKey_Down;
            MenuKey.MouseUp += RemoteKey_Up;
            // 
            // OneKey
            // 
            OneKey.AutoSize = true;
            OneKey.BackColor = Color.FromArgb(30, 30, 30);
            OneKey.BorderStyle = BorderStyle.Fixed3D;
            OneKey.Cursor = Cursors.Hand;
            OneKey.Dock = DockStyle.Fill;
            OneKey.FlatStyle = FlatStyle.Flat;
            OneKey.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point);
            OneKey.Location = new Point(882, 12);
            OneKey.Margin = new Padding(14, 12, 14, 12);
            OneKey.Name = "OneKey";
            OneKey.Size = new Size(116, 81);
            OneKey.TabIndex = 2;
            OneKey.Tag = "1";
            OneKey.Text = "1";
            OneKey.TextAlign = ContentAlignment.MiddleCenter;
            OneKey.MouseDown += RemoteKey_Down;
            OneKey.MouseUp += RemoteKey_Up;
            // 
            // TwoKey
            // 
            TwoKey.AutoSize = true;
            TwoKey.BackColor = Color.FromArgb(30, 30, 30);
            TwoKey.BorderStyle = BorderStyle.Fixed3D;
            TwoKey.Cursor = Cursors.Hand;
            TwoKey.Dock = DockStyle.Fill;
            TwoKey.FlatStyle = FlatStyle.Flat;
            TwoKey.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point);
            TwoKey.Location = new Point(1026, 12);
            TwoKey.Margin = new Padding(14, 12, 14, 12);
            TwoKey.Name = "TwoKey";
            TwoKey.Size = new Size(116, 81);
            TwoKey.TabIndex = 2;
            TwoKey.Tag = "2";
            TwoKey.Text = "2";
            TwoKey.TextAlign = ContentAlignment.MiddleCenter;
            TwoKey.MouseDown += RemoteKey_Down;
            TwoKey.MouseUp += RemoteKey_Up;
            // 
            // ThreeKey
            // 
            ThreeKey.AutoSize = true;
            ThreeKey.BackColor = Color.FromArgb(30, 30, 30);
            ThreeKey.BorderStyle = BorderStyle.Fixed3D;
            ThreeKey.Cursor = Cursors.Hand;
            ThreeKey.Dock = DockStyle.Fill;
            ThreeKey.FlatStyle = FlatStyle.Flat;
            ThreeKey.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point);
            ThreeKey.Location = new Point(1170, 12);
            ThreeKey.Margin = new Padding(14, 12, 14, 12);
            ThreeKey.Name = "ThreeKey";
            ThreeKey.Size = new Size(116, 81);
            ThreeKey.TabIndex = 2;
            ThreeKey.Tag = "3";
            ThreeKey.Text = "3";
            ThreeKey.TextAlign = ContentAlignment.MiddleCenter;
            ThreeKey.MouseDown += RemoteKey_Down;
            ThreeKey.MouseUp += RemoteKey_Up;
            // 
            // StarKey
            // 
            StarKey.AutoSize = true;
            StarKey.BackColor = Color.FromArgb(30, 30, 30);
            StarKey.BorderStyle = BorderStyle.Fixed3D;
            StarKey.Cursor = Cursors.Hand;
            StarKey.Dock = DockStyle.Fill;
            StarKey.FlatStyle = FlatStyle.Flat;
            StarKey.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point);
            StarKey.Location = new Point(1314, 12);
            StarKey.Margin = new Padding(14, 12, 14, 12);
            StarKey.Name = "StarKey";
            StarKey.Size = new Size(121, 81);
            StarKey.TabIndex = 2;
            StarKey.Tag = "14";
            StarKey.Text = "✶";
            StarKey.TextAlign = ContentAlignment.MiddleCenter;
            StarKey.MouseDown += RemoteKey_Down;
            StarKey.MouseUp += RemoteKey_Up;
            // 
            // UpKey
            // 
            UpKey.AutoSize = true;
            UpKey.BackColor = Color.FromArgb(30, 30, 30);
            UpKey.BorderStyle = BorderStyle.Fixed3D;
            UpKey.Cursor = Cursors.Hand;
            UpKey.Dock = DockStyle.Fill;
            UpKey.FlatStyle = FlatStyle.Flat;
            UpKey.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point);
            UpKey.Location = new Point(738, 117);
            UpKey.Margin = new Padding(14, 12, 14, 12);
            UpKey.Name = "UpKey";
            UpKey.Size = new Size(116, 81);
            UpKey.TabIndex = 2;
            UpKey.Tag = "11";
            UpKey.Text = "🠭";
            UpKey.TextAlign = ContentAlignment.MiddleCenter;
            UpKey.MouseDown += RemoteKey_Down;
            UpKey.MouseUp += RemoteKey_Up;
            // 
            // FourKey
            // 
            FourKey.AutoSize = true;
            FourKey.BackColor = Color.FromArgb(30, 30, 30);
            FourKey.BorderStyle = BorderStyle.Fixed3D;
            FourKey.Cursor = Cursors.Hand;
            FourKey.Dock = DockStyle.Fill;
            FourKey.FlatStyle = FlatStyle.Flat;
            FourKey.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point);
            FourKey.Location = new Point(882, 117);
            FourKey.Margin = new Padding(14, 12, 14, 12);
            FourKey.Name = "FourKey";
            FourKey.Size = new Size(116, 81);
            FourKey.TabIndex = 2;
            FourKey.Tag = "4";
            FourKey.Text = "4";
            FourKey.TextAlign = ContentAlignment.MiddleCenter;
            FourKey.MouseDown += RemoteKey_Down;
            FourKey.MouseUp += RemoteKey_Up;
            // 
            // FiveKey
            // 
            FiveKey.AutoSize = true;
            FiveKey.BackColor = Color.FromArgb(30, 30, 30);
            FiveKey.BorderStyle = BorderStyle.Fixed3D;
            FiveKey.Cursor = Cursors.Hand;
            FiveKey.Dock = DockStyle.Fill;
            FiveKey.FlatStyle = FlatStyle.Flat;
            FiveKey.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point);
            FiveKey.Location = new Point(1026, 117);
            FiveKey.Margin = new Padding(14, 12, 14, 12);
            FiveKey.Name = "FiveKey";
            FiveKey.Size = new Size(116, 81);
            FiveKey.TabIndex = 2;
            FiveKey.Tag = "5";
            FiveKey.Text = "5";
            FiveKey.TextAlign = ContentAlignment.MiddleCenter;
            FiveKey.MouseDown += RemoteKey_Down;
            FiveKey.MouseUp += RemoteKey_Up;
            // 
            // SixKEy
            // 
            SixKEy.AutoSize = true;
            SixKEy.BackColor = Color.FromArgb(30, 30, 30);
            SixKEy.BorderStyle = BorderStyle.Fixed3D;
            SixKEy.Cursor = Cursors.Hand;
            SixKEy.Dock = DockStyle.Fill;
            SixKEy.FlatStyle = FlatStyle.Flat;
            SixKEy.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point);
            SixKEy.Location = new Point(1170, 117);
            SixKEy.Margin = new Padding(14, 12, 14, 12);
            SixKEy.Name = "SixKEy";
            SixKEy.Size = new Size(116, 81);
            SixKEy.TabIndex = 2;
            SixKEy.Tag = "6";
            SixKEy.Text = "6";
            SixKEy.TextAlign = ContentAlignment.MiddleCenter;
            SixKEy.MouseDown += RemoteKey_Down;
            SixKEy.MouseUp += RemoteKey_Up;
            // 
            // ZeroKey
            // 
            ZeroKey.AutoSize = true;
            ZeroKey.BackColor = Color.FromArgb(30, 30, 30);
            ZeroKey.BorderStyle = BorderStyle.Fixed3D;
            ZeroKey.Cursor = Cursors.Hand;
            ZeroKey.Dock = DockStyle.Fill;
            ZeroKey.FlatStyle = FlatStyle.Flat;
            ZeroKey.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point);
            ZeroKey.Location = new Point(1314, 117);
            ZeroKey.Margin = new Padding(14, 12, 14, 12);
            ZeroKey.Name = "ZeroKey";
            ZeroKey.Size = new Size(121, 81);
            ZeroKey.TabIndex = 2;
            ZeroKey.Tag = "0";
            ZeroKey.Text = "0";
            ZeroKey.TextAlign = ContentAlignment.MiddleCenter;
            ZeroKey.MouseDown += RemoteKey_Down;
            ZeroKey.MouseUp += RemoteKey_Up;
            // 
            // DownKey
            // 
            DownKey.AutoSize = true;
            DownKey.BackColor = Color.FromArgb(30, 30, 30);
            DownKey.BorderStyle = BorderStyle.Fixed3D;
            DownKey.Cursor = Cursors.Hand;
            DownKey.Dock = DockStyle.Fill;
            DownKey.FlatStyle = FlatStyle.Flat;
            DownKey.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point);
            DownKey.Location = new Point(738, 222);
            DownKey.Margin = new Padding(14, 12, 14, 12);
            DownKey.Name = "DownKey";
            DownKey.Size = new Size(116, 81);
            DownKey.TabIndex = 2;
            DownKey.Tag = "12";
            DownKey.Text = "🠯";
            DownKey.TextAlign = ContentAlignment.MiddleCenter;
            DownKey.MouseDown += RemoteKey_Down;
            DownKey.MouseUp += RemoteKey_Up;
            // 
            // SevenKey
            // 
            SevenKey.AutoSize = true;
            SevenKey.BackColor = Color.FromArgb(30, 30, 30);
            SevenKey.BorderStyle = BorderStyle.Fixed3D;
            SevenKey.Cursor = Cursors.Hand;
            SevenKey.Dock = DockStyle.Fill;
            SevenKey.FlatStyle = FlatStyle.Flat;
            SevenKey.Font = new Font("Segoe UI", 36F, FontStyle.Bold, GraphicsUnit.Point);
            SevenKey.Location = new Point(882, 222);
            SevenKey.Margin = new Padding(14, 12, 14, 12);
            SevenKey.Name = "SevenKey";
            SevenKey.Size = new Size(116, 81);
            SevenKey.TabIndex = 2;
            SevenKey.Tag = "7";
            SevenKey.Text = "7";
            SevenKey.TextAlign = ContentAlignment.MiddleCenter;
            SevenKey.MouseDown += RemoteKey_Down;
            SevenKey.MouseUp += RemoteKey_Up;
            // 
            // EightKey
            // 
            EightKey.AutoSize = true;
            EightKey.BackColor = Color.FromArgb(30, 30, 30);
            EightKey.BorderStyle = BorderStyle.Fixed3D;
            EightKey.Cursor = Cursors.Hand;
            EightKey.Dock = DockStyle.Fill;
        }

    }
}
