/*
 * Builds and wires the main window: it fills the channel, band plan and DTMF grids, hooks every
 * menu and grid event, and starts two one-second timers that refresh the port list and activity
 * state. The channel menus edit FwChannel.Data directly, in 32-byte blocks per channel that start
 * after two host slots. After each edit, ApplyChannels brings the grid back in line with those
 * bytes. The EEPROM wipe runs on a worker task over the serial link through Com. Changing tabs
 * enables or disables the file and radio buttons and starts or stops Remote on the chosen port.
 */
using System.ComponentModel;
using System.IO.Ports;
using System.Text;

namespace welvaNor;

public partial class UI : Form
{
    #region Private fields

    private readonly Dictionary<string, string> dev2Com = [];
    /// <summary>
    /// Holds copied channel blocks, 32 bytes each, in ascending row order. CopyMenu_Click replaces
    /// it, and PasteInsertMenu_Click inserts one row per block it holds.
    /// </summary>
    private MemoryStream copyData = new();
    /// <summary>
    /// Slots 0 to 197 are the ordinary channels. Slots 198 and 199 are the host channels built with
    /// ids -2 and -1 in the constructor.
    /// </summary>
    private readonly FwChannel[] channels = new FwChannel[200];
    /// <summary>
    /// Windows Forms timers raise Tick on the UI thread, so their handlers can touch controls
    /// directly.
    /// </summary>
    private readonly System.Windows.Forms.Timer portUpdateTimer = new();
    private readonly System.Windows.Forms.Timer activityUpdateTimer = new();
    private Color sampleColor = Color.Yellow;
    private readonly Brush tabBand = new SolidBrush(Color.FromArgb(70, 70, 70));
    private readonly StringFormat tabFormat = new() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
    private readonly Dictionary<int, DataGridViewRow> dic = [];
    #endregion Private fields

    #region Public constructors (1)

    public UI()
    {
        InitializeComponent();
        // The title gets 8 ASCII bytes of signature, starting at offset 12, followed by the
        // process architecture.
        Text += $" {Encoding.ASCII.GetString(signature, 12, 8)} {System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture}";
        // Under Wine, the key labels are shortened and the Bluetooth option is disabled.
        if (IsRunningUnderWine)
        {
            Text += " (WINE)";
            UpKey.Text = "Up";
            DownKey.Text = "Dn";
            ExitKey.Text = "X";
            StarKey.Text = "*";
            UseBluetooth.Enabled = false;
        }

        Skinning.Init(SkinPreview, SkinningFlowPositions, SkinngFlowColors, SkinningFlowControls);
        DrawSample();
        SetSampleColorMenu.Click += (s, e) =>
        {
            ColorDialog cd = new() { Color = sampleColor };
            using (cd)
            {
                if (cd.ShowDialog() == DialogResult.OK)
                {
                    sampleColor = cd.Color;
                    DrawSample();
                }
            }
        };

        RedrawSampleMenu.Click += (s, e) =>
        {
            DrawSample();
        };

        SaveSampleMenu.Click += (s, e) =>
        {
            SaveFileDialog sfd = new()
            {
                Title = "Save Sample Preview Image",
                Filter = "PNG Files|*.png",
            };
            using (sfd)
            {
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        Skinning.PreviewBitmap.Save(sfd.FileName);
                        SetStatus("Sample image saved");
                    }
                    catch
                    {
                        SetStatus("Error saving sampe image");
                    }
                }
            }
        };

        Presets.Init(ScanPresetGrid);
        // Comments are stored as a JSON string-to-string dictionary. An empty setting, a JSON null
        // or text that fails to parse each leave bandComments as an empty dictionary.
        string? comments = Settings.Default.Comments;
        if (string.IsNullOrEmpty(comments))
        {
            bandComments = [];
        }
        else
        {
            try
            {
                var x = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(comments);
                if (x != null)
                {
                    bandComments = x;
                }
                else
                {
                    bandComments = [];
                }
            }
            catch
            {
                bandComments = [];
            }
        }

        // Adds one grid row per ordinary channel. Each FwChannel keeps the row that Add returned,
        // so the channel and its row stay paired.
        for (int ch = 0; ch < 198; ++ch)
        {
            int index = ChannelGrid.Rows.Add();
            channels[ch] = new(ch, ChannelGrid.Rows[index]);
        }

        // Prepare "host" channels for transmit offset and VFO offset
        {
            int index = ChannelGrid.Rows.Add();
            channels[198] = new(-2, ChannelGrid.Rows[index]);
        }
        {
            int index = ChannelGrid.Rows.Add();
            channels[199] = new(-1, ChannelGrid.Rows[index]);
        }

        Ports.SelectedIndexChanged += Ports_SelectedIndexChanged;
        GetPortNames();

        ChannelGrid.CurrentCellDirtyStateChanged += ChannelGrid_CurrentCellDirtyStateChanged;
        ChannelGrid.CellEndEdit += ChannelGrid_CellEndEdit;
        // Mono ticks a check cell at its content click and raises no dirty-state event; ending the
        // edit there takes the tick at once (on .NET it validates the same value again).
        ChannelGrid.CellContentClick += (s, e) => { if (ChannelGrid.CurrentCell is DataGridViewCheckBoxCell) ChannelGrid.EndEdit(); };
        foreach (object o in Enum.GetValues(typeof(GroupLetter)))
        {
            GroupAddMenu.DropDownItems.Add(o.ToString()!);
            GroupRemoveMenu.DropDownItems.Add(o.ToString()!);
        }

        // CTCSS options are stored in tenths of a hertz, so 885 shows as "88.5" and 0 shows as
        // "Off".
        foreach (uint u in CtcssOptions)
        {
            string ts = u == 0 ? "Off" : $"{u / 10.0:F1}";
            TxCtcssMenu.DropDownItems.Add(ts);
            RxCtcssMenu.DropDownItems.Add(ts);
        }

        foreach (uint u in DcsOptions)
        {
            // DCS codes are shown in octal, padded to three digits. For example, 19 is octal 23,
            // which gives "D023N" or "D023I".
            string ts = u == 0 ? "Off" : "D" + Convert.ToString(u, 8).PadLeft(3, '0') + "N";
            string tis = u == 0 ? "Off" : "D" + Convert.ToString(u, 8).PadLeft(3, '0') + "I";
            // The four DCS menus tag the same code with different high bits (0x8000, 0xa000,
            // 0xc000, 0xe000), so the shared DcsMenu_Click can tell which menu the item came from.
            TxDcsMenuN.DropDownItems.Add(ts).Tag = u | 0x8000;
            RxDcsMenuN.DropDownItems.Add(ts).Tag = u | 0xa000;
            TxDcsMenuI.DropDownItems.Add(tis).Tag = u | 0xc000;
            RxDcsMenuI.DropDownItems.Add(tis).Tag = u | 0xe000;
        }

        // All four grids share one MouseDown handler.
        ChannelGrid.MouseDown += Grid_MouseDown;
        BandPlanGrid.MouseDown += Grid_MouseDown;
        ScanPresetGrid.MouseDown += Grid_MouseDown;
        DTMFGrid.MouseDown += Grid_MouseDown;

        ChannelMenu.Opening += ChannelMenu_Opening;
        // Mono leaves the keyboard with the closed menu's text box; it goes back to the control
        // that had it, as on .NET.
        ChannelMenu.Closed += (s, e) => ActiveControl?.Focus();

        BP_ClearMenu.Click += BP_ClearMenu_Click;
        BP_DeleteMenu.Click += BP_DeleteMenu_Click;
        BP_InsertMenu.Click += BP_InsertMenu_Click;

        TxDcsMenuN.DropDownItemClicked += DcsMenu_Click;
        RxDcsMenuN.DropDownItemClicked += DcsMenu_Click;
        TxDcsMenuI.DropDownItemClicked += DcsMenu_Click;
        RxDcsMenuI.DropDownItemClicked += DcsMenu_Click;

        ActivateChannelMenu.Click += ActivateChannelMenu_Click;
        DeactivateChannelMenu.Click += ActivateChannelMenu_Click;

        RxCtcssMenu.DropDownItemClicked += RxCtcssMenu_DropDownItemClicked;
        TxCtcssMenu.DropDownItemClicked += TxCtcssMenu_DropDownItemClicked;
        GroupAddMenu.DropDownItemClicked += GroupAddMenu_DropDownItemClicked;
        GroupRemoveMenu.DropDownItemClicked += GroupRemoveMenu_DropDownItemClicked;
        BandwidthTopMenu.DropDownItemClicked += BandwidthTopMenu_DropDownItemClicked;
        ModulationTopMenu.DropDownItemClicked += ModulationTopMenu_DropDownItemClicked;
        PttIdTopMenu.DropDownItemClicked += PttIdTopMenu_DropDownItemClicked;
        RxFreqMenuTextBox.KeyDown += MenuTextBox_KeyDown;
        TxFreqMenuTextBox.KeyDown += MenuTextBox_KeyDown;
        TxOffsetPlusTextBox.KeyDown += MenuTextBox_KeyDown;
        TxOffsetMinusTextBox.KeyDown += MenuTextBox_KeyDown;
        TxPowerMenuTextBox.KeyDown += MenuTextBox_KeyDown;
        TxWattsMenuTextBox.KeyDown += MenuTextBox_KeyDown;
        NameMenuTextBox.KeyDown += MenuTextBox_KeyDown;
        StepMenuTextBox.KeyDown += MenuTextBox_KeyDown;
        // These four drop-downs get a PreviewKeyDown handler in addition to the KeyDown handlers
        // on the text boxes above.
        foreach (ToolStripMenuItem menu in new[] { RxFreqTopMenu, TxFreqTopMenu, TxPowerTopMenu, NameTopMenu })
            menu.DropDown.PreviewKeyDown += MenuDropDown_PreviewKeyDown;
        RxFreqMenuTextBox.Leave += MenuTextBox_Leave;
        TxFreqMenuTextBox.Leave += MenuTextBox_Leave;
        TxOffsetPlusTextBox.Leave += MenuTextBox_Leave;
        TxOffsetMinusTextBox.Leave += MenuTextBox_Leave;
        TxPowerMenuTextBox.Leave += MenuTextBox_Leave;
        TxWattsMenuTextBox.Leave += MenuTextBox_Leave;
        NameMenuTextBox.Leave += MenuTextBox_Leave;
        AddNumberMenu.Click += AddNumberMenu_Click;
        NameTopMenu.DropDown.Closing += NameMenu_Closing;

        ClearConfirmMenu.Click += ClearConfirmMenu_Click;
        InsertMenu.Click += InsertMenu_Click;
        DeleteMenu.Click += DeleteMenu_Click;
        ClusterMenu.Click += ClusterMenu_Click;

        SortAscMenu.Click += SortMenu_Click;
        SortDecMenu.Click += SortMenu_Click;

        CopyMenu.Click += CopyMenu_Click;
        PasteMenu.Click += PasteMenu_Click;
        PasteInsertMenu.Click += PasteInsertMenu_Click;

        GMRSPreset_Menu.Click += GMRSPreset_Menu_Click;
        PresetPMR446_Menu.Click += PresetPMR446_Menu_Click;
        PresetNoaa_Menu.Click += PresetNoaa_Menu_Click;

        Tabs.SelectedIndexChanged += Tabs_SelectedIndexChanged;
        Tabs.Selecting += Tabs_Selecting;

        BusyLockOffMenu.Click += BusyLockMenu_Clicked;
        BusyLockOnMenu.Click += BusyLockMenu_Clicked;
        ReversedOffMenu.Click += ReversedMenu_Clicked;
        ReversedOnMenu.Click += ReversedMenu_Clicked;
        ExportPresetsCSVMenu.Click += ExportPresetsCSVMenu_Click;

        EepromWipeConfirmMenu.Click += EepromWipeConfirmMenu_Click;

        // The band plan gets 20 rows numbered from 1 in column 0, with zero frequencies as text,
        // "Ignore" choices, and a Tag of 0 on columns 1 to 7.
        for (int index = 0; index < 20; ++index)
        {
            BandPlanGrid.Rows.Add();
            BandPlanGrid.Rows[index].Cells[0].Value = index + 1;
            BandPlanGrid.Rows[index].Cells[1].Value = "0.00000";
            BandPlanGrid.Rows[index].Cells[2].Value = "0.00000";
            BandPlanGrid.Rows[index].Cells[4].Value = "Ignore";
            BandPlanGrid.Rows[index].Cells[5].Value = "Ignore";
            BandPlanGrid.Rows[index].Cells[7].Value = "Ignore";
            BandPlanGrid.Rows[index].Cells[1].Tag = 0;
            BandPlanGrid.Rows[index].Cells[2].Tag = 0;
            BandPlanGrid.Rows[index].Cells[3].Tag = 0;
            BandPlanGrid.Rows[index].Cells[4].Tag = 0;
            BandPlanGrid.Rows[index].Cells[5].Tag = 0;
            BandPlanGrid.Rows[index].Cells[6].Tag = 0;
            BandPlanGrid.Rows[index].Cells[7].Tag = 0;
        }

        enableCellChange = true;

        // The port list is refreshed every second. PortUpdateTimer_Tick skips the refresh while
        // the list is dropped down.
        portUpdateTimer.Tick += PortUpdateTimer_Tick;
        portUpdateTimer.Interval = 1000;
        portUpdateTimer.Start();

        activityUpdateTimer.Tick += ActivityUpdateTimer_Tick;
        activityUpdateTimer.Interval = 1000;
        activityUpdateTimer.Start();

        BTDeviceRenameMenu.Opening += BTDeviceRenameMenu_Opening;
        BTDeviceRenameMenu.Closing += BTDeviceRenameMenu_Closing;

        // DTMF rows are numbered 0 to 19, and row 19 is labelled "19 (PTT ID)".
        for (int x = 0; x < 20; ++x)
        {
            DTMFGrid.Rows.Add();
            DTMFGrid[0, x].Value = (x == 19) ? x.ToString() + " (PTT ID)" : x;
        }
        DTMF.Init(DTMFGrid);
        DTMF.UpdateGrid();

        InsertGeneralMenu.Click += InsertGeneralMenu_Click;
        DeleteGeneralMenu.Click += DeleteGeneralMenu_Click;
        GroupNames.Init(GroupNameGrid);

        // Whichever button opened the menu decides its items: the ignore options appear only for
        // Read, and the EEPROM wipe only for Write.
        PartExchangeMenu.Opening += (s,e) =>
        {
            PartIgnoresMenu.Visible = PartExchangeMenu.SourceControl == ReadButton;
            EepromWipeMenu.Visible = PartExchangeMenu.SourceControl == WriteButton;
        };

        // This is necessary because duck-typing is terrible
        LoadSettinsOnlyMenu.Click += (s, e) => LoadButton_Click(LoadSettinsOnlyMenu, e);
        // Passes the menu item as the sender so LoadButton_Click can tell which load was asked
        // for.
        LoadTuningOnlyMenu.Click += (s, e) => LoadButton_Click(LoadTuningOnlyMenu, e);
        // This second Selecting handler runs alongside Tabs_Selecting. Either one can cancel, and
        // a tab with any Tag set can never be selected.
        Tabs.Selecting += (s, e) =>
        {
            // e.TabPage can be null
            if (e.TabPage != null && e.TabPage.Tag != null)
            {
                e.Cancel = true;
            }
        };

        Tuning.Init(TuningTabControl, CalChange);
    }
    #endregion Public constructors

    #region Private methods

    /// <summary>
    /// Busy(true) and Busy(false) bracket the whole handler, even when no port is selected. The
    /// port name is read on the UI thread before the worker task starts.
    /// </summary>
    private async void EepromWipeConfirmMenu_Click(object? sender, EventArgs e)
    {
        Busy(true);
        if (Ports.SelectedItem is string portName)
        {
            Task t = Task.Run(() =>
            {
                if (Com.Open(portName, 38400, 1000, true))
                {
                    SetProgress(0);
                    bool ok = true;
                    // Blocks 0x00 through 0xFF are written, which is 256 blocks. Each one gets
                    // 0x10*512 = 8192 bytes of 0xFF.
                    int start = 0x00, end = 0x100, range = end - start;
                    int current = 0;
                    byte[] data = new byte[0x10*512];
                    for (int i = 0; i < 0x10*512; ++i)
                    {
                        data[i] = 0xff;
                    }
                    for (int block = start; block < end; ++block)
                    {
                        // The loop stops at the first block that fails to send. The reboot and
                        // shutdown below still run, but the completion message appears only if
                        // every block was sent.
                        ok = Com.Send(block, data);
                        if (!ok)
                        {
                            SetStatus($"Error Erasing Block {block}");
                            break;
                        }
                        else
                        {
                            SetStatus($"Erasing Block {block}");
                            ++current;
                            // Progress is scaled to 198. For example, after 128 of 256 blocks,
                            // 128/256*198 = 99.
                            SetProgress(current / (float)range * (200 - 2));
                        }
                    }
                    Com.Reboot();
                    Com.Shutdown();
                    SetProgress(0);
                    if (ok) SetStatus("EEPROM Wipe Complete");
                }
                else
                {
                    SetStatus("Error opening serial port.");
                }
            });
            await t;
            t.Dispose();
        }
        Busy(false);
    }

    private void Tabs_Selecting(object? sender, TabControlCancelEventArgs e)
    {
        // Tab changes are refused while the button panel or the activity start button is disabled,
        // or while a sweep timer is running.
        if (!ButtonPanel.Enabled || !ActivityStartButton.Enabled || (sweepTimer?.Enabled ?? false))
        {
            e.Cancel = true;
        }
    }

    private void DeleteGeneralMenu_Click(object? sender, EventArgs e)
    {
        // Removes the single selected row of the last right-clicked grid. Rows below it move up
        // one place, and the last row is blanked. Column 0 holds the fixed row number, so copying
        // starts at column 1. For example, deleting row 3 of 20 moves rows 4 to 19 into rows 3 to
        // 18, then clears row 19.
        if (lastRC != null && lastRC.SelectedRows.Count == 1)
        {
            int i;
            int col;
            for (i = lastRC.SelectedRows[0].Index; i < lastRC.Rows.Count - 1; ++i)
            {
                for (col = 1; col < lastRC.Columns.Count; ++col)
                {
                    lastRC.Rows[i].Cells[col].Value = lastRC.Rows[i + 1].Cells[col].Value;
                }
            }
            for (col = 1; col < lastRC.Columns.Count; ++col)
            {
                lastRC.Rows[^1].Cells[col].Value = string.Empty;
            }
        }
        // Both refreshes run whether or not a row was removed.
        Presets.Grid_CellEndEdit(null, null);
        DTMF.VerifyGrid();
    }

    private void InsertGeneralMenu_Click(object? sender, EventArgs e)
    {
        // Inserts a blank row at the single selected row. The loop runs from the second-to-last
        // row upward, so each row is read before it is overwritten. The bottom row's old contents
        // are lost, and column 0 keeps its numbering.
        if (lastRC != null && lastRC.SelectedRows.Count == 1)
        {
            int col, i;
            for (i = lastRC.Rows.Count - 2; i >= lastRC.SelectedRows[0].Index; --i)
            {
                for (col = 1; col < lastRC.Columns.Count; ++col)
                {
                    lastRC.Rows[i + 1].Cells[col].Value = lastRC.Rows[i].Cells[col].Value;
                }
            }
            for (col = 1; col < lastRC.Columns.Count; ++col)
            {
                lastRC.Rows[lastRC.SelectedRows[0].Index].Cells[col].Value = string.Empty;
            }
        }
        Presets.Grid_CellEndEdit(null, null);
        DTMF.VerifyGrid();
    }

    /// <summary>
    /// A new name is saved only when it differs from the name shown now. It is keyed by the
    /// device's DeviceName. Assigning the item back into the list makes the list show the new text,
    /// and the rename is then committed and saved to settings.
    /// </summary>
    private void BTDeviceRenameMenu_Closing(object? sender, ToolStripDropDownClosingEventArgs e)
    {
        if (BtDevices.SelectedIndex > -1)
        {
            if (BtDevices.SelectedItem is BT item)
            {
                if (!item.ToString().Equals(DeviceNameForRenaming.Text))
                {
                    BT.DeviceNames[item.DeviceName] = DeviceNameForRenaming.Text;
                    BtDevices.Items[BtDevices.SelectedIndex] = item;
                    BT.CommitRenames();
                    Settings.Default.Save();
                }
            }
        }
    }

    /// <summary>
    /// The rename menu opens only when a BT item is selected, and it starts with the item's current
    /// display text.
    /// </summary>
    private void BTDeviceRenameMenu_Opening(object? sender, CancelEventArgs e)
    {
        if (BtDevices.SelectedIndex > -1)
        {
            if (BtDevices.SelectedItem is BT item)
            {
                DeviceNameForRenaming.Text = item.ToString();
            }
            else
            {
                e.Cancel = true;
            }
        }
        else
        {
            e.Cancel = true;
        }
    }

    private void BP_InsertMenu_Click(object? sender, EventArgs e) => InsertBandPlanRow();

    private void BP_DeleteMenu_Click(object? sender, EventArgs e) => DeleteBandPlanRow();

    private void BP_ClearMenu_Click(object? sender, EventArgs e) => ClearSelectedBandPlanRows();

    private void PortUpdateTimer_Tick(object? sender, EventArgs e)
    {
        // The list is left alone while the user has it dropped down.
        if (!Ports.DroppedDown) GetPortNames();
    }

    private void Ports_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // A missing selection is saved as an empty preferred port.
        Settings.Default.PreferredPort = (string?)Ports.SelectedItem ?? string.Empty;
        Settings.Default.Save();
        // While the remote tab (index 6) is showing, choosing another port restarts Remote on that
        // port.
        if (Tabs.SelectedIndex == 6 && Ports.SelectedItem is string port)
        {
            Remote.Start(RemoteView, port, SetStatus, LED_Left, LED_Right);
        }
    }

    /// <summary>
    /// The assignments are chained, so all five buttons and the import control always end up with
    /// the same value.
    /// </summary>
    private void EnableButtons(bool enable)
    {
        Button lb = LoadButton, sb = SaveButton, rb = ReadButton, wb = WriteButton;
        bool e0, e1, e2, e3;
        ImportButton.Enabled = FlashButton.Enabled = e3 = enable;
        wb.Enabled = e2 = e3;
        rb.Enabled = e1 = e2;
        sb.Enabled = e0 = e1;
        lb.Enabled = e0;
    }

    private void Tabs_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // Index 9 is the skinning tab.
        skinningTabActive = Tabs.SelectedIndex == 9;
        if (Tabs.SelectedIndex == 6)
        {
            EnableButtons(false);
            if (Ports.SelectedItem is string port)
            {
                Remote.Start(RemoteView, port, SetStatus, LED_Left, LED_Right);
            }
        }
        else
        {
            EnableButtons(true);
            // The status is set only if Remote was running, but Stop is called either way.
            if (Remote.Active)
            {
                SetStatus("Remote Stopped");
            }
            Remote.Stop();
        }
    }

    private void PresetNoaa_Menu_Click(object? sender, EventArgs e)
    {
        if (ChannelGrid.SelectedRows.Count == 0) return;
        // Like paste, copy and delete, the presets are written from the selected row's own block,
        // past the two host slots.
        int index = (ChannelGrid.SelectedRows[0].Index + 2) * 32;
        // Copying stops at the end of FwChannel.Data, so a preset applied near the last rows is
        // cut short. For example, row 0 starts at byte (0+2)*32 = 64.
        for (int i = 0; i < FwChannel.PresetNoaa.Length && index < FwChannel.Data.Length; ++i, ++index)
        {
            FwChannel.Data[index] = FwChannel.PresetNoaa[i];
        }
        ApplyChannels();
    }

    private void PresetPMR446_Menu_Click(object? sender, EventArgs e)
    {
        if (ChannelGrid.SelectedRows.Count == 0) return;
        int index = (ChannelGrid.SelectedRows[0].Index + 2) * 32;
        for (int i = 0; i < FwChannel.PresetPMR446.Length && index < FwChannel.Data.Length; ++i, ++index)
        {
            FwChannel.Data[index] = FwChannel.PresetPMR446[i];
        }
        ApplyChannels();
    }

    private void GMRSPreset_Menu_Click(object? sender, EventArgs e)
    {
        if (ChannelGrid.SelectedRows.Count == 0) return;
        int index = (ChannelGrid.SelectedRows[0].Index + 2) * 32;
        for (int i = 0; i < FwChannel.PresetGMRS.Length && index < FwChannel.Data.Length; ++i, ++index)
        {
            FwChannel.Data[index] = FwChannel.PresetGMRS[i];
        }
        ApplyChannels();
    }

    private void PasteInsertMenu_Click(object? sender, EventArgs e)
    {
        // Inserts one empty row per copied 32-byte block, then pastes over those rows. For
        // example, 96 copied bytes give three inserts.
        for (int i = 0; i < copyData.Length / 32; ++i)
        {
            InsertMenu_Click(sender, e);
        }
        PasteMenu_Click(sender, e);
    }

    private void PasteMenu_Click(object? sender, EventArgs e)
    {
        if (ChannelGrid.SelectedRows.Count == 0) return;
        int index = (ChannelGrid.SelectedRows[0].Index + 2) * 32;
        // Rewinding lets the same copy be pasted any number of times. Writes stop at the end of
        // FwChannel.Data.
        copyData.Seek(0, SeekOrigin.Begin);
        int b;
        while (index < FwChannel.Data.Length && (b = copyData.ReadByte()) != -1)
        {
            FwChannel.Data[index++] = (byte)b;
        }

        ApplyChannels();
        ChannelGrid.ClearSelection();
    }

    private void CopyMenu_Click(object? sender, EventArgs e)
    {
        if (ChannelGrid.SelectedRows.Count == 0) return;
        // Each copy replaces the previous one. The rows are sorted by index, so the paste order
        // matches the grid order, whatever order they were selected in.
        copyData.Dispose();
        copyData = new();
        foreach (DataGridViewRow? row in from DataGridViewRow o in ChannelGrid.SelectedRows
                                         orderby o.Index ascending
                                         select o)
        {
            if (row != null)
            {
                int index = (row.Index + 2) * 32;
                copyData.Write(FwChannel.Data, index, 32);
            }
        }
    }

    private void DeleteMenu_Click(object? sender, EventArgs e)
    {
        // The deleted rows are copied first, so they can be pasted back afterwards, like a cut.
        CopyMenu_Click(sender, e);
        foreach (DataGridViewRow row in ChannelGrid.SelectedRows.Cast<DataGridViewRow>().OrderByDescending(r => r.Index))
        {
            int index = (row.Index + 2) * 32;
            // Shifts everything after the deleted block down by 32 bytes. Rows are removed one
            // at a time from the highest index down, so a shift never moves a row still to be
            // removed.
            byte[] data = FwChannel.Data[(index + 32)..];
            // The slice is a new array running from the next block to the end of Data, so the copy
            // shifts every later byte down 32 places. The final 32 bytes keep their old contents,
            // and channel 197 is deactivated after each shift.
            SubArray.Copy(data, 0, FwChannel.Data, index, data.Length);
            channels[197].Deactivate();
        }
        ApplyChannels();
        ChannelGrid.ClearSelection();
    }

    /// <summary>
    /// Reads or writes one channel's 32-byte block, which starts at (index+2)*32. With data given,
    /// its first 32 bytes are written into that block and the same array is returned.
    /// </summary>
    private static byte[] ChannelBlock(int index, byte[]? data = null)
    {
        if (data is null)
        {
            // With no data given, this returns a copy of this channel's block.
            return FwChannel.Data[((index + 2) * 32) .. ((index + 3) * 32)];
        }
        else
        {
            // The data array must hold at least 32 bytes. Only the first 32 are written.
            SubArray.Copy(data, 0, FwChannel.Data, (index + 2) * 32, 32);
            return data;
        }
    }
    #endregion Private methods
}
