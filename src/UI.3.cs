/*
 * Context-menu, grid and settings handlers for the channel-editing form. Grid-menu actions read
 * channel blocks through ChannelBlock or edit the shared FwChannel.Data bytes directly, write them
 * back, and then call ApplyChannels. Channel-menu actions instead set properties on
 * channels[rowIndex] for every selected grid row. On a right-click, Grid_MouseDown saves the
 * selection in keptRows, and ChannelMenu_Opening restores it before enabling items according to
 * what is selected. The cell-edit callbacks and RefreshChannels share the preventRecursion flag so
 * that grid events raised during a refresh are ignored. The rest of the file builds the settings
 * list when the form is shown, saves the codeplug bytes in EEPROM to disk, and checks a header
 * word in them.
 */
namespace welvaNor;

using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

public partial class UI : Form
{
    #region Grid Context Menu

    private void SortMenu_Click(object sender, EventArgs e)
    {
        // Keys are RX frequencies, so SortedDictionary yields the selected channels' blocks in
        // frequency order.
        SortedDictionary<decimal, byte[]> sorted = [];
        // Ends as the lowest selected row index, provided that index is under 1000; the sorted
        // blocks are written to consecutive rows starting there.
        int dest = 1000;
        // Each key gets a further 0.00000001 added so equal frequencies don't overwrite each
        // other. Two channels at 146.52 become 146.52000001 and 146.52000002 and keep their
        // visiting order.
        decimal offset = 0.00000001M;
        
        foreach(var v in ChannelGrid.SelectedRows)
        {
            if (v is not DataGridViewRow dgv)
                continue;

            var index = dgv.Index;
            FwChannel ch = channels[index];
            // Called with null, ChannelBlock hands back the channel's bytes; called with an array
            // (below), it writes them.
            sorted[ch.RX + offset] = ChannelBlock(index, null);
            offset += 0.00000001M;

            if (index < dest)
                dest = index;
        }

        // The same handler serves both directions; any sender other than SortAscMenu gives
        // descending order.
        var cpy = (sender == SortAscMenu) ? sorted.Values : sorted.Values.Reverse();
        foreach (var v in cpy)
            ChannelBlock(dest++, v);

        ApplyChannels();
    }

    private void ClusterMenu_Click(object sender, EventArgs e)
    {
        // Keys place active channels before inactive ones in one sorted pass.
        SortedDictionary<int, byte[]> sorted = [];
        // Active keys count down from 1000 and inactive keys from 2000, so every active key sorts
        // below every inactive one. Within each group, later-visited rows come first. Example:
        // active A then B, inactive C give keys 1000, 999, 2000, written as B, A, C.
        var activeDest = 1000;
        var deactiveDest = 2000;
        var dest = 1000;

        foreach (var v in ChannelGrid.SelectedRows)
        {
            if (v is not DataGridViewRow dgv)
                continue;

            var index = dgv.Index;
            if (channels[index].Active)
                sorted[activeDest--] = ChannelBlock(index, null);
            else
                sorted[deactiveDest--] = ChannelBlock(index, null);

            if (index < dest)
                dest = index;
        }

        // Writes the clustered blocks to consecutive rows beginning at the lowest selected index.
        foreach(var v in sorted.Values)
            ChannelBlock(dest++, v);

        ApplyChannels();
    }

    private void InsertMenu_Click(object sender, EventArgs e)
    {
        // Only the first entry of SelectedRows is used.
        int index = ChannelGrid.SelectedRows[0].Index;
        // Channel data is handled in 32-byte blocks. For row 0, src is 64, and the bytes from 64
        // up to the final 32 are copied one block higher, to 96.
        int src = (index + 2) * 32;
        var data = FwChannel.Data[new Range(src, ^32)];
        // Shifting by one block pushes the last 32 bytes of Data off the end; the block at src is
        // left unchanged.
        SubArray.Copy(data, 0, FwChannel.Data, src + 32, data.Length);
        // The row at index is then deactivated, giving an empty slot before ApplyChannels rereads
        // the data.
        channels[index].Deactivate();
        ApplyChannels();
    }

    private void DcsMenu_Click(object? sender, ToolStripItemClickedEventArgs e)
    {
        // Each DCS menu item carries its code as a uint Tag; items with any other Tag are ignored.
        if (e.ClickedItem?.Tag is not uint dcs)
            return;

        // Bit 0x2000 of the tag chooses the target field. With the bit clear, the value goes to
        // TX_Tone; with it set, to RX_Tone.
        bool rx = ((dcs & 0x2000) == 0);
        // Setting and then toggling bit 0x2000 always clears it, so the stored code never carries
        // the flag. For example, 0x2023 is stored as 0x0023.
        dcs |= 0x2000;
        dcs ^= 0x2000;
        foreach (var v in ChannelGrid.SelectedRows)
        {
            if (v is not DataGridViewRow dgv)
                continue;
            var ch = channels[dgv.Index];
            if (rx)
                ch.TX_Tone = dcs;
            else
                ch.RX_Tone = dcs;
        }
    }

    private void ClearConfirmMenu_Click(object sender, EventArgs e)
    {
        // Every byte of the channel data becomes 255, and ApplyChannels then rebuilds the grid
        // from that.
        SubArray.Fill(FwChannel.Data, 255, 0, FwChannel.Data.Length);
        ApplyChannels();
    }

    #endregion

    #region Channel Context Menu

    private void NameMenu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
    {
        // prevent clicks on Textbox from closing up the menu, keeping it open in case the user changes hit Escape key
        if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
            e.Cancel = true;
    }
    /// <summary>
    /// Toggles the check by hand so the item acts as a switch read by the Name textbox handler.
    /// </summary>
    private void AddNumberMenu_Click(object sender, EventArgs e) => AddNumberMenu.Checked = !AddNumberMenu.Checked;

    private void MenuTextBox_Leave(object? sender, EventArgs e)
    {
        if (sender == StepMenuTextBox)  // don't leave this textbox unless the user hits Enter
            return;

        // Sorting by row index makes numbering and frequency stepping run from the top of the grid
        // downward, whatever order SelectedRows returns.
        SortedList<int, DataGridViewRow> selected = [];

        foreach (var v in ChannelGrid.SelectedRows)
        {
            if (v is not DataGridViewRow dgv)
                continue;
            selected.Add(dgv.Index, dgv);
        }

        if (sender is not ToolStripTextBox dirtyTextbox)
            return;

        int count = 1;
        if (sender == NameMenuTextBox)  // Name
        {
            foreach (var v in selected.Values)
            {
                var ch = channels[v.Index];
                // Numbers start at 1 in row order. Text "Rpt" over three rows gives Rpt1, Rpt2 and
                // Rpt3.
                if (AddNumberMenu.Checked)
                    ch.ChName = $"{dirtyTextbox.Text}{count++}";
                else
                    ch.ChName = dirtyTextbox.Text;
            }

            ChannelMenu.Close();
            return;
        }

        // Text that fails to parse counts as 0. The same parsed value serves as frequency, offset,
        // PWM or watts depending on which textbox sent it.
        decimal freq = decimal.TryParse(dirtyTextbox.Text, out var dec) ? dec : 0;
        // The step box's value is divided by 1000 before use. A step of 12.5 adds 0.0125 to each
        // following channel.
        decimal step = (decimal.TryParse((StepMenuTextBox as ToolStripTextBox)?.Text, out dec) ? dec : 0) / 1000;

        foreach (var v in selected.Values)
        {
            var ch = channels[v.Index];
            // Only the RX frequency advances by step. Starting at 146.52 with step 12.5, the RX
            // values are 146.52, 146.5325, 146.545 and so on.
            if (sender == RxFreqMenuTextBox)  // RX Freq
            { ch.RX = freq; freq += step; }
            else if (sender == TxFreqMenuTextBox)  // TX Freq
                ch.TX = freq;
            else if (sender == TxOffsetPlusTextBox)  // TX Offset Plus
                ch.TX = ch.RX + freq;
            else if (sender == TxOffsetMinusTextBox)  // TX Offset Minus
                ch.TX = ch.RX - freq;
            else if (sender == TxPowerMenuTextBox)  // PWM Power
                ch.Power = (int)freq;
            else if (sender == TxWattsMenuTextBox)  // Watts Power
            {
                // Each channel's own TX frequency is passed, so the same watts value can give a
                // different PWM per channel.
                int pwm = PowerTable.WattsToPwm(freq, ch.TX);
                ch.Power = pwm;
            }
        }

        ChannelMenu.Close();
    }

    private void MenuTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;  // eat this Enter key so Windows doesn't beep at us
            // Enter in the step box is sent on as if from the RX frequency box. The step is
            // applied together with the RX value there, because the Leave handler ignores the step
            // box itself.
            MenuTextBox_Leave((sender == StepMenuTextBox) ? RxFreqMenuTextBox : sender, e);
        }
    }

    /// <summary>
    /// Mono gives a key to the open drop-down before its focused text box, and the drop-down
    /// takes Enter for itself and closes; the text box's Enter is handled once it has.
    /// </summary>
    private void MenuDropDown_PreviewKeyDown(object? sender, PreviewKeyDownEventArgs e)
    {
        // Only a text box that has focus in the drop-down receives the replayed key. BeginInvoke
        // holds the replay until the drop-down has finished its own Enter handling.
        if (e.KeyCode == Keys.Enter && sender is ToolStripDropDown dropDown && dropDown.Items.OfType<ToolStripTextBox>().FirstOrDefault(t => t.Focused) is ToolStripTextBox box)
            BeginInvoke(new Action(() => MenuTextBox_KeyDown(box, new KeyEventArgs(e.KeyData))));
    }

    private void BusyLockMenu_Clicked(object sender, EventArgs e)
    {
        // Any sender other than BusyLockOnMenu turns the lock off.
        bool busyLock = sender == BusyLockOnMenu;
        foreach (var v in ChannelGrid.SelectedRows)
        {
            if (v is not DataGridViewRow dgv)
                continue;
            channels[dgv.Index].BusyLock = busyLock;
        }
    }

    private void ReversedMenu_Clicked(object sender, EventArgs e)
    {
        bool rev = sender == ReversedOnMenu;
        foreach (var v in ChannelGrid.SelectedRows)
        {
            if (v is not DataGridViewRow dgv)
                continue;
            channels[dgv.Index].Reverse = rev;
        }
    }

    private void PttIdTopMenu_DropDownItemClicked(object? sender, ToolStripItemClickedEventArgs e)
    {
        // The clicked item's text must match a PTTIDs member name exactly; otherwise nothing
        // changes. The modulation, bandwidth and group menus follow the same rule with their own
        // enums.
        if (e.ClickedItem?.Text is string val && Enum.TryParse(typeof(PTTIDs), val, out var type) && type is PTTIDs pttid)
        {
            foreach (var v in ChannelGrid.SelectedRows)
            {
                if (v is not DataGridViewRow dgv)
                    continue;
                channels[dgv.Index].PTTID = pttid;
            }
        }
    }

    private void ModulationTopMenu_DropDownItemClicked(object? sender, ToolStripItemClickedEventArgs e)
    {
        if (e.ClickedItem?.Text is string val && Enum.TryParse(typeof(RxModulation), val, out var type) && type is RxModulation modulation)
        {
            foreach (var v in ChannelGrid.SelectedRows)
            {
                if (v is not DataGridViewRow dgv)
                    continue;
                channels[dgv.Index].Modulation = modulation;
            }
        }
    }

    private void BandwidthTopMenu_DropDownItemClicked(object? sender, ToolStripItemClickedEventArgs e)
    {
        if (e.ClickedItem?.Text is string val && Enum.TryParse(typeof(ChannelBandwidth), val, out var type) && type is ChannelBandwidth bandwidth)
        {
            foreach (var v in ChannelGrid.SelectedRows)
            {
                if (v is not DataGridViewRow dgv)
                    continue;
                channels[dgv.Index].Bandwidth = bandwidth;
            }
        }
    }

    /// <summary>
    /// The add and remove menus share one handler that differs only in the add flag.
    /// </summary>
    private void GroupAddMenu_DropDownItemClicked(object? sender, ToolStripItemClickedEventArgs e) => Group_DropDownItemClicked(true, e);
    private void GroupRemoveMenu_DropDownItemClicked(object? sender, ToolStripItemClickedEventArgs e) => Group_DropDownItemClicked(false, e);
    private void Group_DropDownItemClicked(bool add, ToolStripItemClickedEventArgs e)
    {
            if (e.ClickedItem?.Text is string val && Enum.TryParse(typeof(GroupLetter), val, out var type) && type is GroupLetter groupletter)
        {
            foreach (var v in ChannelGrid.SelectedRows)
            {
                if (v is not DataGridViewRow dgv)
                    continue;
                var ch = channels[dgv.Index];
                // Adding appends the letter without checking whether it is already there. Removing
                // uses Replace, so every copy of the letter goes.
                if (add)
                    ch.GroupString += groupletter.ToString();
                else
                    ch.GroupString = ch.GroupString.Replace(groupletter.ToString(), string.Empty);
            }
        }
    }

    /// <summary>
    /// These wrappers pass the menu itself as sender, which the shared handler compares to pick the
    /// RX or TX field.
    /// </summary>
    private void RxCtcssMenu_DropDownItemClicked(object? sender, ToolStripItemClickedEventArgs e) => CtcssMenu_DropDownItemClicked(RxCtcssMenu, e);
    private void TxCtcssMenu_DropDownItemClicked(object? sender, ToolStripItemClickedEventArgs e) => CtcssMenu_DropDownItemClicked(TxCtcssMenu, e);
    private void CtcssMenu_DropDownItemClicked(object? sender, ToolStripItemClickedEventArgs e)
    {
        if (e.ClickedItem?.Text is string val)
        {
            // Item text that is not a number sets the tone to 0.
            decimal tone = decimal.TryParse(val, out var dec) ? dec : 0;
            foreach (var v in ChannelGrid.SelectedRows)
            {
                if (v is not DataGridViewRow dgv)
                    continue;
                var ch = channels[dgv.Index];
                if (sender == RxCtcssMenu)
                    ch.RX_Tone = tone;
                else
                    ch.TX_Tone = tone;
            }
        }
    }

    private void ActivateChannelMenu_Click(object? sender, EventArgs e)
    {
        bool active = (sender == ActivateChannelMenu);
        foreach (var v in ChannelGrid.SelectedRows)
        {
            if (v is not DataGridViewRow dgv)
                continue;
            var ch = channels[dgv.Index];
            // The property is assigned only when the state actually changes.
            if (ch.Active != active)
                ch.Active = active;
        }
    }

    private void ChannelMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // Grid_MouseDown may record rows of another grid, so only ChannelGrid rows are reselected.
        // The list is emptied right away so a later opening doesn't restore stale rows.
        foreach (DataGridViewRow row in keptRows.Where(r => r.DataGridView == ChannelGrid))
            row.Selected = true;
        keptRows = [];
        // With nothing selected, the menu doesn't open at all.
        if (ChannelGrid.SelectedRows.Count <= 0)
        {
            e.Cancel = true;
            return;
        }

        int active = 0, deactive = 0, index = -1;
        foreach (var v in ChannelGrid.SelectedRows)
        {
            if (v is not DataGridViewRow dgv)
                continue;

            if (channels[dgv.Index].Active)
                active++;
            else
                deactive++;

            // This is the 1-based number of the last row visited, and it is shown in the title
            // only when one channel is selected.
            index = dgv.Index + 1;
        }

        MenuTitle.Text = (active + deactive > 1) ? "Mulltiple Channels" : $"Channel {index}";
        ActivateChannelMenu.Enabled = (deactive > 0);
        DeactivateChannelMenu.Enabled = (active > 0);

        RxFreqMenuTextBox.Text = string.Empty;
        TxFreqMenuTextBox.Text = string.Empty;
        TxOffsetPlusTextBox.Text = string.Empty;
        TxOffsetMinusTextBox.Text = string.Empty;
        TxPowerMenuTextBox.Text = string.Empty;
        TxWattsMenuTextBox.Text = string.Empty;

        // Per-channel edits are enabled only when every selected channel is active. A mixed
        // selection, or one that is all inactive, turns them off.
        var channelMenus = (active > 0 && deactive == 0);

        PttIdTopMenu.Enabled = ModulationTopMenu.Enabled =
            NameTopMenu.Enabled = RxFreqTopMenu.Enabled = TxFreqTopMenu.Enabled = RxToneTopMenu.Enabled = TxToneTopMenu.Enabled = TxPowerTopMenu.Enabled = GroupsTopMenu.Enabled = BandwidthTopMenu.Enabled = BusyLockMenu.Enabled = ReversedMenu.Enabled =
            channelMenus;

        DeleteMenu.Enabled = InsertMenu.Enabled = CopyMenu.Enabled = PresetsMenu.Enabled = (ChannelGrid.SelectedRows.Count > 0);

        // Paste items need data from an earlier copy.
        PasteMenu.Enabled = (copyData.Length > 0);
        PasteInsertMenu.Enabled = (copyData.Length > 0);

        if(ChannelGrid.SelectedRows.Count == 1)
        {
            ClusterMenu.Enabled = false;
            SortMenu.Enabled = false;
        }
        else
        {
            // Cluster is offered only if some selected channel is inactive, and Sort only if none
            // is. With a single row, neither is offered.
            ClusterMenu.Enabled = (deactive > 0);
            SortMenu.Enabled = (deactive == 0);
        }
    }

    /// <summary>
    /// The rows that Grid_MouseDown keeps for the menu; Mono's grid selects the right-clicked row
    /// alone after that handler.
    /// </summary>
    DataGridViewRow[] keptRows = [];

    private void Grid_MouseDown(object? sender, MouseEventArgs e)
    {
        if (sender is not DataGridView grid)
            return;
        // The last right-clicked or clicked grid is recorded on every mouse-down, whatever the
        // button.
        lastRC = grid;
        if (e.Button == MouseButtons.Right)
        {
            // HitTest gives RowIndex -1 over headers or empty space, and such clicks leave the
            // selection as it is.
            var info = grid.HitTest(e.X, e.Y);
            if (info.RowIndex >= 0)
            {
                // Right-clicking an unselected row replaces the selection with that row alone.
                // Right-clicking a row already selected keeps the multi-row selection for the
                // menu.
                if (!grid.Rows[info.RowIndex].Selected)
                    grid.ClearSelection();
                grid.Rows[info.RowIndex].Selected = true;
                keptRows = [.. grid.SelectedRows.Cast<DataGridViewRow>()];
            }
        }
    }
    #endregion

    #region Callbacks

    private void ChannelGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
        // While the flag is set, edit events raised by the validation or by a pending refresh are
        // ignored.
        if (!preventRecursion)
        {
            preventRecursion = true;    // prevent things like MenuClick handlers calling into ChannelGrid_CurrentCellDirtyStateChanged
            var ch = channels[e.RowIndex];
            // ValidateEdit returns true when the grid must be redrawn to show the changed values.
            if (ch.ValidateEdit(e.ColumnIndex))
                RefreshChannels();
            preventRecursion = false;
        }
    }

    private void ChannelGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
        if (!preventRecursion)
        {
            preventRecursion = true;    // prevent things like MenuClick handlers calling into ChannelGrid_CurrentCellDirtyStateChanged
            var ch = channels[ChannelGrid.CurrentCell.RowIndex];
            // This handles in-place controls such as checkboxes as soon as they change, without
            // waiting for the cell edit to end.
            if (ch.ValidateControl(ChannelGrid.CurrentCell.ColumnIndex))
                RefreshChannels();
            preventRecursion = false;
        }
    }

    private void RefreshChannels()
    {
        // BeginInvoke defers the work until after the current grid event has returned. Moving
        // focus to Defocusser ends cell editing, so the refresh shows the committed values. An
        // edit begun meanwhile is ended and taken first, while its CellEndEdit is still handled.
        BeginInvoke(new Action(() =>   // force an update cycle on the Grid
        {
            ChannelGrid.EndEdit();
            // The flag stays set until the refresh work ends, so events fired by EndEdit, the
            // focus move or Refresh don't start another validation.
            preventRecursion = true;    // prevent things like MenuClick handlers calling into ChannelGrid_CurrentCellDirtyStateChanged
            if (ActiveControl is not null)
                Defocusser.TabIndex = ActiveControl.TabIndex;
            Defocusser.Focus();
            ChannelGrid.AutoResizeColumns();    // Mono sizes AllCells columns again only after a user edit
            ChannelGrid.Refresh();
            preventRecursion = false;
        }));
    }

    private void Tabs_DrawItem(object? sender, DrawItemEventArgs e)
    {
        if (sender is not TabControl tab)
            return;
        // The whole tab strip is cleared and every tab is redrawn on each call. The tab whose
        // index the event carries is drawn in black, and the others are drawn with tabBand.
        e.Graphics.Clear(Color.Black);
        for (int i = 0; i < tab.TabPages.Count; i++)
        {
            var rect = tab.GetTabRect(i);
            e.Graphics.FillRectangle(i == e.Index ? Brushes.Black : tabBand, rect);
            e.Graphics.DrawRectangle(Pens.DarkGray, rect);
            string title = tab.TabPages[i].Text;
            e.Graphics.DrawString(title, e.Font ?? Font, Brushes.White, rect, tabFormat);
        }
    }
    #endregion

    #region Settings

    private void UI_Shown(object? sender, EventArgs e)
    {
        // The curve is recalculated once before the default codeplug loads and again after all
        // settings controls exist.
        Tuning.RecalcCurve();
        LoadChannelFile("default25.nfw", CodePlugLoadAction.All);
        ProgressB.Value = 0;
        Height--;   // force the Form to redraw
        SettingsFlow.FlowDirection = FlowDirection.TopDown;

        // Settings appear top-down in the order they are added. The second argument is a hex
        // position and the ones after it give the allowed range or a list of options.
        SettingsFlow.Controls.Add(new Setting("Squelch (0=Off)", 0x02, 0, 9));
        SettingsFlow.Controls.Add(new Setting("Squelch Noise Level", 0x4D, 15, 55));
        SettingsFlow.Controls.Add(new Setting("SquelchTail Elim", 0x4A, Setting.SteOptions));

        SettingsFlow.Controls.Add(new Setting("Step (kHz)", 0x06, 1, 50000, 2, true));

        SettingsFlow.Controls.Add(new Setting("Mic Gain", 0x0E, 0, 31));

        SettingsFlow.Controls.Add(new Setting("LCD Brightness", 0x19, 0, 35));
        SettingsFlow.Controls.Add(new Setting("LCD Timeout (Seconds, 0=Off)", 0x1A, 0, 250));
        SettingsFlow.Controls.Add(new Setting("Breathe (Seconds, 0=Off)", 0x1B, 0, 30));
        SettingsFlow.Controls.Add(new Setting("LCD Dim (0=Off)", 0x56, 0, 14));
        SettingsFlow.Controls.Add(new Setting("LCD Gamma", 0x1D, 0, 3));
        SettingsFlow.Controls.Add(new Setting("LCD Inverted", 0x5F));

        SettingsFlow.Controls.Add(new Setting("S-Bar Style", 0x4C, Setting.SBarStyleOptions));

        SettingsFlow.Controls.Add(new Setting("Key Tones", 0x49, Setting.KeytoneOptions));

        SettingsFlow.Controls.Add(new Setting("RX Filter Trans (MHz)", 0x08, 1500, 4000, 1, true));
        SettingsFlow.Controls.Add(new Setting("TX Filter Trans (MHz)", 0x0A, 1500, 4000, 1, true));

        SettingsFlow.Controls.Add(new Setting("TX Mod Meter", 0x0D));
        SettingsFlow.Controls.Add(new Setting("TX Timeout (Seconds, 0=Off)", 0x55, 0, 250));
        SettingsFlow.Controls.Add(new Setting("TX Deviation", 0x0F, 0, 99));

        SettingsFlow.Controls.Add(new Setting("PTT Mode", 0x0C, Setting.PttOptions));

        SettingsFlow.Controls.Add(new Setting("Tone Monitor", 0x18, Setting.ToneOptions));
        SettingsFlow.Controls.Add(new Setting("Repeater Tone (Hz)", 0x1E, 100, 4000, 0, true));

        SettingsFlow.Controls.Add(new Setting("Battery Style", 0x11, Setting.BattOptions));

        SettingsFlow.Controls.Add(new Setting("Dual Watch", 0x03));
        SettingsFlow.Controls.Add(new Setting("Scan Resume (Seconds)", 0x16, 0, 250));
        SettingsFlow.Controls.Add(new Setting("Scan Range (MHz)", 0x12, 1, 60000, 2, true));
        SettingsFlow.Controls.Add(new Setting("Scan Persist (Seconds)", 0x14, 0, 200, 1, true));
        SettingsFlow.Controls.Add(new Setting("Scan Update (1/10 Seconds, 0=Off)", 0x59, 0, 50));
        SettingsFlow.Controls.Add(new Setting("Ultrascan (0=Off)", 0x17, 0, 20));

        SettingsFlow.Controls.Add(new Setting("VOX Level (0=Off)", 0x52, 0, 15));
        SettingsFlow.Controls.Add(new Setting("VOX Tail (Seconds)", 0x53, 5, 50, 1, true));

        SettingsFlow.Controls.Add(new Setting("RF Gain (0=AGC)", 0x4B, 0, 41));

        SettingsFlow.Controls.Add(new Setting("Bluetooth Enabled", 0x47));
        SettingsFlow.Controls.Add(new Setting("Power Save (0=Off)", 0x48, 0, 20));

        SettingsFlow.Controls.Add(new Setting("Squelch Tone Deviation", 0x66, 0, 127));

        SettingsFlow.Controls.Add(new Setting("DTMF Deviation", 0x1C, 0, 127));

        SettingsFlow.Controls.Add(new Setting("DTMF Speed", 0x57, 0, 20));
        SettingsFlow.Controls.Add(new Setting("Noise Gate", 0x58));

        SettingsFlow.Controls.Add(new Setting("AllStarLink Support", 0x5A, Setting.AllStarOptions));
        SettingsFlow.Controls.Add(new Setting("Disable FM Tuner", 0x5B));
        SettingsFlow.Controls.Add(new Setting("PIN", 0x5C, 1000, 9999, 0, true));
        SettingsFlow.Controls.Add(new Setting("PIN Action", 0x5E, Setting.PinOptions));
        SettingsFlow.Controls.Add(new Setting("AF Filters", 0x60, Setting.AfFiltersOptions));

        SettingsFlow.Controls.Add(new Setting("IF (kHz)", 0x61, Setting.IfOptions));

        SettingsFlow.Controls.Add(new Setting("Persistent S-Bar", 0x62));
        SettingsFlow.Controls.Add(new Setting("DualWatch VFO Lock", 0x64));
        SettingsFlow.Controls.Add(new Setting("DualWatch Start Delay (seconds)", 0x65, 1, 30, 0));
        SettingsFlow.Controls.Add(new Setting("Show Xmit Current", 0x67));
        SettingsFlow.Controls.Add(new Setting("AGC Table 0", 0x68, 1, 42));
        SettingsFlow.Controls.Add(new Setting("AGC Table 1", 0x69, 1, 42));
        SettingsFlow.Controls.Add(new Setting("AGC Table 2", 0x6A, 1, 42));
        SettingsFlow.Controls.Add(new Setting("AGC Table 3", 0x6B, 1, 42));
        SettingsFlow.Controls.Add(new Setting("RFi Compensation (0=Off)", 0x6C, 0, 30));

        Tuning.RecalcCurve();
    }

    #endregion

    #region Codeplug R/W

    private void SaveChannels()
    {
        if (Util.FileBrowser(true, "Save dorteRa CodePlug", "dorteRa CodePlug Files|*.nfw", out var path))
        {
            try
            {
                // CommitPlan runs before the bytes are written, so its changes are part of the
                // saved image.
                CommitPlan();
                // A null path becomes an empty string, which makes WriteAllBytes throw; the catch
                // then shows the message.
                File.WriteAllBytes(path ?? string.Empty, EEPROM);
            }
            catch
            {
                MessageBox.Show("Unable to save " + path);
            }
            // The grid is rebuilt from the data whether or not the write succeeded.
            ApplyChannels();
        }
    }

    private bool CheckVersionEndian()
    {
        // BitConverter reads the word in the host's byte order. The two accepted values are byte
        // swaps of each other, and the one that matches shows which byte order the image uses.
        UInt16 v = BitConverter.ToUInt16(EEPROM, 0x1A00);
        // This value passes unless Converter.Endian is Big; the swapped value below passes unless
        // it is Little.
        if(v == 0xA46D)
        {
            if (Converter.Endian == Endianness.Big)
            {
                SetStatus("EEPROM Image : Wrong Version");
                return false;
            }
            return true;
        }
        if(v == 0x6DA4)
        {
            if (Converter.Endian == Endianness.Little)
            {
                SetStatus("EEPROM Image : Wrong Version");
                return false;
            }
            return true;
        }
        // Any other word at 0x1A00 is reported as a bad image.
        SetStatus("EEPROM Image : Bad");
        return false;
    }
    #endregion
}
