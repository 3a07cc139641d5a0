using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Media;
using System.ComponentModel;

using System.IO.Hashing;

using System.IO.Ports;
using System.Linq.Expressions;
using static welvaNor.UI;
using static System.Windows.Forms.AxHost;
using ComboBox = System.Windows.Forms.ComboBox;
using ListViewItem = System.Windows.Forms.ListViewItem;


using System.Diagnostics;

using Button = System.Windows.Forms.Button;
using ScrollBar = System.Windows.Forms.ScrollBar;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;

using Plugin.BLE;
using Plugin.BLE.Abstractions.Exceptions;
using System.Security.Cryptography.X509Certificates;

using System.Windows.Forms.Design;
using Microsoft.Win32;




namespace welvaNor
{
    public partial class UI : Form
    {

        /// <summary>
        ///  part 4 of big init, really just so i can sort vertically and not break the designer preview
        /// </summary>
        private void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UI));
            SkinControlsLayoutPanel.Dock = DockStyle.Fill;
            SkinControlsLayoutPanel.Location = new System.Drawing.Point(509, 2);
            SkinControlsLayoutPanel.Margin = new Padding(2);
            SkinControlsLayoutPanel.Name = "SkinControlsLayoutPanel";
            SkinControlsLayoutPanel.RowCount = 3;
            SkinControlsLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20.71585F));
            SkinControlsLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 39.642075F));
            SkinControlsLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 39.642075F));
            SkinControlsLayoutPanel.Size = new System.Drawing.Size(938, 419);
            SkinControlsLayoutPanel.TabIndex = 2;
            // 
            // SkinningFlowPositions
            // 
            SkinningFlowPositions.AutoScroll = true;
            SkinningFlowPositions.Dock = DockStyle.Fill;
            SkinningFlowPositions.FlowDirection = FlowDirection.TopDown;
            SkinningFlowPositions.Location = new System.Drawing.Point(2, 88);
            SkinningFlowPositions.Margin = new Padding(2);
            SkinningFlowPositions.Name = "SkinningFlowPositions";
            SkinningFlowPositions.Size = new System.Drawing.Size(934, 162);
            SkinningFlowPositions.TabIndex = 1;
            // 
            // SkinningFlowControls
            // 
            SkinningFlowControls.AutoScroll = true;
            SkinningFlowControls.Dock = DockStyle.Fill;
            SkinningFlowControls.Location = new System.Drawing.Point(2, 2);
            SkinningFlowControls.Margin = new Padding(2);
            SkinningFlowControls.Name = "SkinningFlowControls";
            SkinningFlowControls.Size = new System.Drawing.Size(934, 82);
            SkinningFlowControls.TabIndex = 1;
            // 
            // SkinngFlowColors
            // 
            SkinngFlowColors.AutoScroll = true;
            SkinngFlowColors.Dock = DockStyle.Fill;
            SkinngFlowColors.FlowDirection = FlowDirection.TopDown;
            SkinngFlowColors.Location = new System.Drawing.Point(2, 254);
            SkinngFlowColors.Margin = new Padding(2);
            SkinngFlowColors.Name = "SkinngFlowColors";
            SkinngFlowColors.Size = new System.Drawing.Size(934, 163);
            SkinngFlowColors.TabIndex = 1;
            //
            //  final main window layout
            //
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(Chans, 0, 1);
            tableLayoutPanel1.Controls.Add(panel1, 0, 2);
            tableLayoutPanel1.Controls.Add(ButtonPanel, 0, 3);
            tableLayoutPanel1.Controls.Add(StatusLayoutPanel, 0, 4);
            tableLayoutPanel1.Controls.Add(Defocusser, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 6;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 4F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
            tableLayoutPanel1.Size = new System.Drawing.Size(1461, 566);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(2, 468);
            panel1.Margin = new Padding(2);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(1457, 1);
            panel1.TabIndex = 2;
            //
            //  button panel
            //
            ButtonPanel.BackColor = System.Drawing.Color.Black;
            ButtonPanel.ColumnCount = 11;
            ButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10.313111F));
            ButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10.313107F));
            ButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10.313107F));
            ButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10.313107F));
            ButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10.313107F));
            ButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10.313107F));
            ButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10.313107F));
            ButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10.313107F));
            ButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 6.169297F));
            ButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 6.169297F));
            ButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 5.1565533F));
            ButtonPanel.Controls.Add(LoadButton, 0, 0);
            ButtonPanel.Controls.Add(SaveButton, 1, 0);
            ButtonPanel.Controls.Add(ReadButton, 2, 0);
            ButtonPanel.Controls.Add(WriteButton, 3, 0);
            ButtonPanel.Controls.Add(ImportButton, 4, 0);
            ButtonPanel.Controls.Add(FlashButton, 5, 0);
            ButtonPanel.Controls.Add(UseBluetooth, 8, 0);
            ButtonPanel.Controls.Add(BtDevices, 7, 0);
            ButtonPanel.Controls.Add(BluetoothScan, 10, 0);
            ButtonPanel.Controls.Add(Ports, 6, 0);
            ButtonPanel.Controls.Add(DebugWindowButton, 9, 0);
            ButtonPanel.Dock = DockStyle.Fill;
            ButtonPanel.Location = new System.Drawing.Point(2, 472);
            ButtonPanel.Margin = new Padding(2);
            ButtonPanel.Name = "ButtonPanel";
            ButtonPanel.RowCount = 1;
            ButtonPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            ButtonPanel.Size = new System.Drawing.Size(1457, 56);
            ButtonPanel.TabIndex = 3;
            LoadButton.BackColor = System.Drawing.Color.FromArgb(40, 40, 60);
            LoadButton.ContextMenuStrip = LoadButtonMenu;
            LoadButton.Dock = DockStyle.Fill;
            LoadButton.FlatAppearance.BorderSize = 0;
            LoadButton.FlatStyle = FlatStyle.Flat;
            LoadButton.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            LoadButton.Location = new System.Drawing.Point(7, 6);
            LoadButton.Margin = new Padding(7, 6, 7, 6);
            LoadButton.Name = "LoadButton";
            LoadButton.Size = new System.Drawing.Size(136, 44);
            LoadButton.TabIndex = 0;
            LoadButton.Text = "Load 📁";
            LoadButton.UseVisualStyleBackColor = false;
            LoadButton.Click += LoadButton_Click;

            LoadButtonMenu.ImageScalingSize = new Size(24, 24);
            LoadButtonMenu.Items.AddRange(new ToolStripItem[] { this.LoadSettinsOnlyMenu, this.LoadTuningOnlyMenu });
            LoadButtonMenu.Name = "LoadButtonMenu";
            LoadButtonMenu.Size = new Size(145, 48);
            LoadSettinsOnlyMenu.Name = "LoadSettinsOnlyMenu";
            LoadSettinsOnlyMenu.Size = new Size(144, 22);
            LoadSettinsOnlyMenu.Text = "Settings Only";
            LoadTuningOnlyMenu.Name = "LoadTuningOnlyMenu";
            LoadTuningOnlyMenu.Size = new Size(144, 22);
            LoadTuningOnlyMenu.Text = "Tuning Only";
            SaveButton.BackColor = System.Drawing.Color.FromArgb(40, 40, 60);
            SaveButton.Dock = DockStyle.Fill;
            SaveButton.FlatAppearance.BorderSize = 0;
            SaveButton.FlatStyle = FlatStyle.Flat;
            SaveButton.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            SaveButton.Location = new System.Drawing.Point(157, 6);
            SaveButton.Margin = new Padding(7, 6, 7, 6);
            SaveButton.Name = "SaveButton";
            SaveButton.Size = new System.Drawing.Size(136, 44);
            SaveButton.TabIndex = 0;
            SaveButton.Text = "Save 💾";
            SaveButton.UseVisualStyleBackColor = false;
            SaveButton.Click += SaveButton_Click;
            ReadButton.BackColor = System.Drawing.Color.FromArgb(40, 40, 60);
            ReadButton.ContextMenuStrip = PartExchangeMenu;
            ReadButton.Dock = DockStyle.Fill;
            ReadButton.FlatAppearance.BorderSize = 0;
            ReadButton.FlatStyle = FlatStyle.Flat;
            ReadButton.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            ReadButton.Location = new System.Drawing.Point(307, 6);
            ReadButton.Margin = new Padding(7, 6, 7, 6);
            ReadButton.Name = "ReadButton";
            ReadButton.Size = new System.Drawing.Size(136, 44);
            ReadButton.TabIndex = 0;
            ReadButton.Text = "Read 📖";
            ReadButton.UseVisualStyleBackColor = false;
            ReadButton.Click += ReadWriteButton_Click;
            ReadButton.MouseDown += ReadWrite_MouseDown;
            PartExchangeMenu.ImageScalingSize = new Size(24, 24);
            PartExchangeMenu.Items.AddRange(new ToolStripItem[] { this.PartSettingsMenu, this.PartTuningMenu, this.PartIgnoresMenu, this.toolStripSeparator8, this.EepromWipeMenu });
            PartExchangeMenu.Name = "PartExchangeMenu";
            PartExchangeMenu.Size = new Size(165, 98);
            PartExchangeMenu.ItemClicked += PartExchangeMenu_ItemClicked;
            PartSettingsMenu.Name = "PartSettingsMenu";
            PartSettingsMenu.Size = new Size(164, 22);
            PartSettingsMenu.Text = "Settings Memory";
            PartTuningMenu.Name = "PartTuningMenu";
            PartTuningMenu.Size = new Size(164, 22);
            PartTuningMenu.Text = "Tuning Memory";
            PartIgnoresMenu.Name = "PartIgnoresMenu";
            PartIgnoresMenu.Size = new Size(164, 22);
            PartIgnoresMenu.Text = "Scan Ignores";
            toolStripSeparator8.Name = "toolStripSeparator8";
            toolStripSeparator8.Size = new System.Drawing.Size(161, 6);
            EepromWipeMenu.DropDownItems.AddRange(new ToolStripItem[] { this.areYouSureToolStripMenuItem });
            EepromWipeMenu.Name = "EepromWipeMenu";
            EepromWipeMenu.Size = new Size(164, 22);
            EepromWipeMenu.Text = "EEPROM Wipe";
            areYouSureToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.reallyToolStripMenuItem });
            areYouSureToolStripMenuItem.Name = "areYouSureToolStripMenuItem";
            areYouSureToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            areYouSureToolStripMenuItem.Text = "Are you sure?";
            reallyToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.EepromWipeConfirmMenu });
            reallyToolStripMenuItem.Name = "reallyToolStripMenuItem";
            reallyToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            reallyToolStripMenuItem.Text = "Really?";
            EepromWipeConfirmMenu.Name = "EepromWipeConfirmMenu";
            EepromWipeConfirmMenu.Size = new Size(128, 22);
            EepromWipeConfirmMenu.Text = "Okay then";
            WriteButton.BackColor = System.Drawing.Color.FromArgb(40, 40, 60);
            WriteButton.ContextMenuStrip = PartExchangeMenu;
            WriteButton.Dock = DockStyle.Fill;
            WriteButton.FlatAppearance.BorderSize = 0;
            WriteButton.FlatStyle = FlatStyle.Flat;
            WriteButton.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            WriteButton.Location = new System.Drawing.Point(457, 6);
            WriteButton.Margin = new Padding(7, 6, 7, 6);
            WriteButton.Name = "WriteButton";
            WriteButton.Size = new System.Drawing.Size(136, 44);
            WriteButton.TabIndex = 0;
            WriteButton.Text = "Write 🔥";
            WriteButton.UseVisualStyleBackColor = false;
            WriteButton.Click += ReadWriteButton_Click;
            WriteButton.MouseDown += ReadWrite_MouseDown;
            ImportButton.BackColor = System.Drawing.Color.FromArgb(40, 40, 60);
            ImportButton.Dock = DockStyle.Fill;
            ImportButton.FlatAppearance.BorderSize = 0;
            ImportButton.FlatStyle = FlatStyle.Flat;
            ImportButton.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            ImportButton.Location = new System.Drawing.Point(607, 6);
            ImportButton.Margin = new Padding(7, 6, 7, 6);
            ImportButton.Name = "ImportButton";
            ImportButton.Size = new System.Drawing.Size(136, 44);
            ImportButton.TabIndex = 0;
            ImportButton.Text = "Import ⇓";
            ImportButton.UseVisualStyleBackColor = false;
            ImportButton.Click += ImportButton_Click;
            FlashButton.BackColor = System.Drawing.Color.FromArgb(40, 40, 60);
            FlashButton.ContextMenuStrip = FirmwarePreLoadMenu;
            FlashButton.Dock = DockStyle.Fill;
            FlashButton.FlatAppearance.BorderSize = 0;
            FlashButton.FlatStyle = FlatStyle.Flat;
            FlashButton.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            FlashButton.Location = new System.Drawing.Point(757, 6);
            FlashButton.Margin = new Padding(7, 6, 7, 6);
            FlashButton.Name = "FlashButton";
            FlashButton.Size = new System.Drawing.Size(136, 44);
            FlashButton.TabIndex = 0;
            FlashButton.Text = "Flash ⚡";
            FlashButton.UseVisualStyleBackColor = false;
            FlashButton.Click += FlashButton_Click;


            this.FirmwarePreLoadMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.FirmwarePreLoadMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LoadPreBin});
            this.FirmwarePreLoadMenu.Name = "FirmwarePreLoadMenu";
            this.FirmwarePreLoadMenu.Size = new System.Drawing.Size(194, 26);
            // 
            // LoadPreBin
            // 
            this.LoadPreBin.Name = "LoadPreBin";
            this.LoadPreBin.Size = new System.Drawing.Size(193, 22);
            this.LoadPreBin.Text = "Select Firmware Image";
            this.LoadPreBin.Click += new System.EventHandler(this.LoadPreBin_Click);

            UseBluetooth.AccessibleName = "Enable Bluetooth";
            UseBluetooth.Anchor = AnchorStyles.None;
            UseBluetooth.AutoSize = true;
            UseBluetooth.FlatAppearance.BorderSize = 0;
            UseBluetooth.FlatAppearance.CheckedBackColor = System.Drawing.Color.Black;
            UseBluetooth.Font = new Font("Segoe UI Black", 24F, FontStyle.Bold, GraphicsUnit.Point);
            UseBluetooth.ForeColor = System.Drawing.Color.FromArgb(64, 128, 255);
            UseBluetooth.Location = new System.Drawing.Point(1216, 3);
            UseBluetooth.Margin = new Padding(2);
            UseBluetooth.Name = "UseBluetooth";
            UseBluetooth.Size = new System.Drawing.Size(57, 49);
            UseBluetooth.TabIndex = 2;
            UseBluetooth.Text = "ᛒ";
            UseBluetooth.UseVisualStyleBackColor = true;
            UseBluetooth.CheckedChanged += UseBluetooth_CheckedChanged;
            BtDevices.AccessibleName = "Available Bluetooth Devices";
            BtDevices.Anchor = AnchorStyles.None;
            BtDevices.BackColor = System.Drawing.Color.FromArgb(20, 20, 40);
            BtDevices.ContextMenuStrip = BTDeviceRenameMenu;
            BtDevices.DropDownStyle = ComboBoxStyle.DropDownList;
            BtDevices.DropDownWidth = 400;
            BtDevices.Enabled = false;
            BtDevices.FlatStyle = FlatStyle.Flat;
            BtDevices.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            BtDevices.ForeColor = System.Drawing.Color.White;
            BtDevices.FormattingEnabled = true;
            BtDevices.Location = new System.Drawing.Point(1052, 16);
            BtDevices.Margin = new Padding(2, 6, 7, 2);
            BtDevices.Name = "BtDevices";
            BtDevices.Size = new System.Drawing.Size(141, 28);
            BtDevices.TabIndex = 1;
            BtDevices.SelectedIndexChanged += BtDevices_SelectedIndexChanged;
            this.BTDeviceRenameMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.BTDeviceRenameMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
    this.renameToolStripMenuItem, this.DeviceNameForRenaming});
            this.BTDeviceRenameMenu.Name = "BTDeviceRenameMenu";
            this.BTDeviceRenameMenu.Size = new System.Drawing.Size(361, 51);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Enabled = false;
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(360, 22);
            this.renameToolStripMenuItem.Text = "Rename";
            // 
            // DeviceNameForRenaming
            // 
            this.DeviceNameForRenaming.BorderStyle = BorderStyle.FixedSingle;
            this.DeviceNameForRenaming.Name = "DeviceNameForRenaming";
            this.DeviceNameForRenaming.Size = new System.Drawing.Size(300, 23);
            BluetoothScan.AccessibleDescription = "";
            BluetoothScan.AccessibleName = "Bluetooth Scan";
            BluetoothScan.Anchor = AnchorStyles.None;
            BluetoothScan.AutoSize = true;
            BluetoothScan.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BluetoothScan.BackColor = System.Drawing.Color.FromArgb(20, 20, 140);
            BluetoothScan.Enabled = false;
            BluetoothScan.FlatAppearance.BorderSize = 0;
            BluetoothScan.FlatStyle = FlatStyle.Flat;
            BluetoothScan.Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point);
            BluetoothScan.Location = new System.Drawing.Point(1394, 8);
            BluetoothScan.Margin = new Padding(2);
            BluetoothScan.Name = "BluetoothScan";
            BluetoothScan.Size = new System.Drawing.Size(46, 40);
            BluetoothScan.TabIndex = 3;
            BluetoothScan.Text = "🗘";
            BluetoothScan.UseVisualStyleBackColor = false;
            BluetoothScan.Click += BluetoothScan_Clicked;
            Ports.AccessibleName = "Available Serial Ports";
            Ports.Anchor = AnchorStyles.None;
            Ports.BackColor = System.Drawing.Color.FromArgb(20, 20, 40);
            Ports.DropDownStyle = ComboBoxStyle.DropDownList;
            Ports.DropDownWidth = 250;
            Ports.FlatStyle = FlatStyle.Flat;
            Ports.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            Ports.ForeColor = System.Drawing.Color.White;
            Ports.FormattingEnabled = true;
            Ports.Location = new System.Drawing.Point(902, 16);
            Ports.Margin = new Padding(2, 6, 7, 2);
            Ports.Name = "Ports";
            Ports.Size = new System.Drawing.Size(141, 28);
            Ports.TabIndex = 1;
            Ports.Click += Ports_Click;

            DebugWindowButton.Anchor = AnchorStyles.None;
            DebugWindowButton.AutoSize = true;
            DebugWindowButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            DebugWindowButton.BackColor = System.Drawing.Color.FromArgb(40, 20, 20);
            DebugWindowButton.FlatStyle = FlatStyle.Flat;
            DebugWindowButton.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            DebugWindowButton.Location = new System.Drawing.Point(1305, 14);
            DebugWindowButton.Name = "DebugWindowButton";
            DebugWindowButton.Size = new System.Drawing.Size(56, 27);
            DebugWindowButton.TabIndex = 4;
            DebugWindowButton.Text = "Debug";
            DebugWindowButton.UseVisualStyleBackColor = false;
            DebugWindowButton.Click += DebugWindowButton_Click;
            //
            // StatusLayoutPanel
            //
            StatusLayoutPanel.BackColor = System.Drawing.Color.Black;
            StatusLayoutPanel.ColumnCount = 6;
            StatusLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 7F));
            StatusLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            StatusLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            StatusLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            StatusLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 35F));
            StatusLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            StatusLayoutPanel.Controls.Add(ProgressBorderPanel, 1, 0);
            StatusLayoutPanel.Controls.Add(Status, 2, 0);
            StatusLayoutPanel.Controls.Add(AbortButton, 4, 0);
            StatusLayoutPanel.Controls.Add(V25Switch, 3, 0);
            StatusLayoutPanel.Dock = DockStyle.Fill;
            StatusLayoutPanel.Location = new System.Drawing.Point(0, 530);
            StatusLayoutPanel.Margin = new Padding(0);
            StatusLayoutPanel.Name = "StatusLayoutPanel";
            StatusLayoutPanel.RowCount = 1;
            StatusLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            StatusLayoutPanel.Size = new System.Drawing.Size(1461, 30);
            StatusLayoutPanel.TabIndex = 4;
            //
            // ProgressBorderPanel
            //
            ProgressBorderPanel.BackColor = System.Drawing.Color.Black;
            ProgressBorderPanel.Controls.Add(ProgressB);
            ProgressBorderPanel.Dock = DockStyle.Fill;
            ProgressBorderPanel.ForeColor = System.Drawing.Color.Black;
            ProgressBorderPanel.Location = new System.Drawing.Point(7, 0);
            ProgressBorderPanel.Margin = new Padding(0);
            ProgressBorderPanel.Name = "ProgressBorderPanel";
            ProgressBorderPanel.Padding = new Padding(2);
            ProgressBorderPanel.Size = new System.Drawing.Size(786, 30);
            ProgressBorderPanel.TabIndex = 2;
            //
            // ProgressB
            //
            ProgressB.BackColor = System.Drawing.Color.FromArgb(30, 10, 10);
            ProgressB.ColumnCount = 2;
            ProgressB.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 0F));
            ProgressB.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            ProgressB.Dock = DockStyle.Fill;
            ProgressB.Location = new System.Drawing.Point(2, 2);
            ProgressB.Margin = new Padding(2);
            ProgressB.Max = 197F;
            ProgressB.Name = "ProgressB";
            ProgressB.RowCount = 1;
            ProgressB.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            ProgressB.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            ProgressB.Size = new System.Drawing.Size(782, 26);
            ProgressB.TabIndex = 0;
            ProgressB.Value = 0F;
            //
            // Status
            //
            Status.AutoSize = true;
            Status.BackColor = System.Drawing.Color.Black;
            Status.Dock = DockStyle.Fill;
            Status.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            Status.Location = new System.Drawing.Point(795, 0);
            Status.Margin = new Padding(2, 0, 2, 0);
            Status.Name = "Status";
            Status.Size = new System.Drawing.Size(520, 30);
            Status.TabIndex = 0;
            Status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //            
            // AbortButton
            //
            AbortButton.AccessibleName = "Abort Read or Write";
            AbortButton.BackColor = System.Drawing.Color.FromArgb(50, 20, 20);
            AbortButton.Dock = DockStyle.Fill;
            AbortButton.FlatStyle = FlatStyle.Flat;
            AbortButton.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            AbortButton.ForeColor = System.Drawing.Color.Red;
            AbortButton.Location = new System.Drawing.Point(1417, 0);
            AbortButton.Margin = new Padding(0);
            AbortButton.Name = "AbortButton";
            AbortButton.Size = new System.Drawing.Size(35, 30);
            AbortButton.TabIndex = 3;
            AbortButton.Text = "X";
            AbortButton.UseVisualStyleBackColor = false;
            AbortButton.Visible = false;
            AbortButton.Click += AbortButton_Click;
            //
            // V25Switch
            //
            V25Switch.Anchor = AnchorStyles.None;
            V25Switch.AutoSize = true;
            V25Switch.Checked = true;
            V25Switch.CheckState = CheckState.Checked;
            V25Switch.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point);
            V25Switch.Location = new System.Drawing.Point(1334, 3);
            V25Switch.Name = "V25Switch";
            V25Switch.Size = new System.Drawing.Size(66, 23);
            V25Switch.TabIndex = 4;
            V25Switch.Text = "V2.5X";
            V25Switch.UseVisualStyleBackColor = true;
            V25Switch.Visible = false;
            V25Switch.CheckedChanged += V25Switch_CheckedChanged;

            this.Defocusser.Location = new System.Drawing.Point(2, 2);
            this.Defocusser.Margin = new System.Windows.Forms.Padding(2);
            this.Defocusser.Name = "Defocusser";
            this.Defocusser.Size = new System.Drawing.Size(0, 0);
            this.Defocusser.TabIndex = 2;
            this.Defocusser.Text = "button1";
            this.Defocusser.UseVisualStyleBackColor = true;
            //
            //  main window
            //
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(0, 0, 0);
            ClientSize = new System.Drawing.Size(1461, 566);
            Controls.Add(tableLayoutPanel1);
            ForeColor = System.Drawing.Color.White;
            Icon = (Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            Margin = new Padding(2);
            MaximumSize = new Size(3505, 3016);
            Name = "UI";
            Text = "dorteRa Programmer";

            FormClosing += UI_FormClosing;
            Shown += UI_Shown;
            this.KeyDown += new KeyEventHandler(UI_KeyDown);
            this.KeyUp += new KeyEventHandler(UI_KeyUp);
            Chans.ResumeLayout(false);
            Tabs.ResumeLayout(false);
            ChannelTab.ResumeLayout(false);
            ((ISupportInitialize)ChannelGrid).EndInit();
            ChannelMenu.ResumeLayout(false);
            BandPlanTab.ResumeLayout(false);
            ((ISupportInitialize)BandPlanGrid).EndInit();
            BandPlanMenu.ResumeLayout(false);
            SettingsMenu.ResumeLayout(false);
            TuningTab.ResumeLayout(false);
            TuningTabControl.ResumeLayout(false);
            SettingsTab.ResumeLayout(false);
            GroupNamesTab.ResumeLayout(false);
            ((ISupportInitialize)GroupNameGrid).EndInit();
            DTMFTab.ResumeLayout(false);
            ((ISupportInitialize)DTMFGrid).EndInit();
            GeneralRCMenu.ResumeLayout(false);
            RemoteTab.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            ((ISupportInitialize)RemoteView).EndInit();
            RemoteFontMenu.ResumeLayout(false);
            ScanPresetsTab.ResumeLayout(false);
            tableLayoutPanel10.ResumeLayout(false);
            tableLayoutPanel10.PerformLayout();
            ((ISupportInitialize)ScanPresetGrid).EndInit();
            ((ISupportInitialize)ExcludedScanGrid).EndInit();
            ActivityTab.ResumeLayout(false);
            tableLayoutPanel6.ResumeLayout(false);
            tableLayoutPanel6.PerformLayout();
            ((ISupportInitialize)ActivityGrid).EndInit();
            SkinningTab.ResumeLayout(false);
            SkinningLayoutPanel.ResumeLayout(false);
            ((ISupportInitialize)SkinPreview).EndInit();
            SkinSampleMenu.ResumeLayout(false);
            SkinSampleMenu.PerformLayout();
            SkinControlsLayoutPanel.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            ButtonPanel.ResumeLayout(false);
            ButtonPanel.PerformLayout();
            LoadButtonMenu.ResumeLayout(false);
            PartExchangeMenu.ResumeLayout(false);
            FirmwarePreLoadMenu.ResumeLayout(false);
            BTDeviceRenameMenu.ResumeLayout(false);
            BTDeviceRenameMenu.PerformLayout();
            StatusLayoutPanel.ResumeLayout(false);
            StatusLayoutPanel.PerformLayout();
            ProgressBorderPanel.ResumeLayout(false);
            ResumeLayout(false);
        }


    }
}
