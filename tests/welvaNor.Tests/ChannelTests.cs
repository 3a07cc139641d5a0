/*
 * Drives the channel grid and its context menu the way a user does, then checks both the grid
 * cells and the 32-byte slots in FwChannel.Data behind them. Small helpers turn a cell edit, a
 * mouse click, a row selection or a menu choice into the private handler calls the form would get.
 * Each call runs on the UI thread through the harness. Every test first calls App, which reloads
 * default25.nfw, so the slots start the same. The channel in grid row r lives at slot r + 2, so
 * row 0 starts at byte 64.
 */
using welvaNor;
using static welvaNor.Tests.Harness;

namespace welvaNor.Tests;

public class ChannelTests
{
    static DataGridView Grid(UI ui) => Get<DataGridView>(ui, "ChannelGrid");

    /// <summary>
    /// Reads the UI's private channels array, indexed by grid row rather than by slot.
    /// </summary>
    static FwChannel Ch(UI ui, int row) => Get<FwChannel[]>(ui, "channels")[row];

    /// <summary>
    /// The 32 bytes of the channel in grid row r (slot r + 2).
    /// </summary>
    static byte[] Slot(int r) => FwChannel.Data[((r + 2) * 32)..((r + 3) * 32)];

    /// <summary>
    /// Upper-case hex with BitConverter's dashes removed, so 446.5 MHz, stored as 44650000 in 10 Hz
    /// units, reads 104EA902.
    /// </summary>
    static string Hex(byte[] b, int at, int n) => BitConverter.ToString(b, at, n).Replace("-", "");

    /// <summary>
    /// A null cell value reads as an empty string, which is how the blank cells of an inactive
    /// channel are asserted.
    /// </summary>
    static string Cell(UI ui, int col, int row) => Ui(() => Grid(ui)[col, row].Value?.ToString() ?? "");

    /// <summary>
    /// Edits a cell as a user does: makes it current, sets its value, then raises what the grid
    /// raises (a text cell ends its edit; a check or list cell changes at once, or, as Mono
    /// raises it, when the user leaves the cell).
    /// </summary>
    static void Edit(UI ui, int col, int row, object value, bool leave = false)
    {
        DataGridView g = Grid(ui);
        // Both steps run in one UI-thread call, before any handler sees the change.
        Ui(() => { g.CurrentCell = g[col, row]; g[col, row].Value = value; });
        // Typed text in columns 2 to 9 goes through CellEndEdit. Checks and list choices go
        // through the dirty-state handler unless leave is set, so the string "EOT" in column 14
        // and the check in column 13 need leave: true to reach CellEndEdit.
        if (leave || value is string && col is > 1 and < 10)
            Call(ui, "ChannelGrid_CellEndEdit", g, new DataGridViewCellEventArgs(col, row));
        else
            Call(ui, "ChannelGrid_CurrentCellDirtyStateChanged", g, EventArgs.Empty);
    }

    /// <summary>
    /// Clicks the middle of a cell with the mouse, as the grid gets the click: the UI thread works
    /// off what is queued between the press and the release.
    /// </summary>
    static void Click(UI ui, int col, int row, MouseButtons button = MouseButtons.Left)
    {
        DataGridView g = Grid(ui);
        // The rectangle is taken on the UI thread. False asks for the whole cell, not only its
        // visible part, and the click lands at its centre.
        Rectangle r = Ui(() => g.GetCellDisplayRectangle(col, row, false));
        MouseEventArgs e = new(button, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
        // These are three separate Call invocations, so anything the press posts to the message
        // queue runs before the release arrives.
        Call(g, "OnMouseDown", e);
        Call(g, "OnMouseUp", e);
        Call(g, "OnMouseClick", e);
    }

    static void Select(UI ui, params int[] rows) => Ui(() =>
    {
        // Clearing first leaves only the given rows selected, whatever earlier steps left.
        Grid(ui).ClearSelection();
        foreach (int r in rows)
            Grid(ui).Rows[r].Selected = true;
    });

    /// <summary>
    /// The menu item is passed as sender, which is how a shared handler tells apart Activate from
    /// Deactivate, or ascending from descending sort.
    /// </summary>
    static void Menu(UI ui, string handler, string item) => Call(ui, handler, Get<ToolStripMenuItem>(ui, item), EventArgs.Empty);

    /// <summary>
    /// Clicks the drop-down item with the text in the named menu, as the menu's ItemClicked does.
    /// </summary>
    static void DropDown(UI ui, string handler, string menu, string text)
    {
        ToolStripMenuItem m = Get<ToolStripMenuItem>(ui, menu);
        // First throws if no drop-down item carries the text, which fails the test at once.
        ToolStripItem item = Ui(() => m.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == text));
        Call(ui, handler, m, new ToolStripItemClickedEventArgs(item));
    }

    static void TextBox(UI ui, string box, string text)
    {
        ToolStripTextBox t = Get<ToolStripTextBox>(ui, box);
        Ui(() => t.Text = text);
        // Leave is raised by hand after the text is set, as the box would raise it when focus
        // moves away.
        Call(ui, "MenuTextBox_Leave", t, EventArgs.Empty);
    }

    [Fact]
    public void EditingEachKindOfCellWritesTheSlot()
    {
        UI ui = App();
        Edit(ui, 3, 4, "446.5");                 // RX typed into an empty row activates it, simplex
        Edit(ui, 8, 4, Cell(ui, 8, 4));          // Watts left as shown keep the power
        Edit(ui, 0, 7, true);                    // Active check: plain defaults
        // Row 7 was activated with plain defaults, so its RX stays 144 MHz while TX becomes 145.1.
        Edit(ui, 4, 7, "145.1");
        // PowerTable turns two watts at 145.1 MHz into a PWM byte. The test works out the same
        // number below rather than hard-coding it.
        Edit(ui, 8, 7, "2");
        Edit(ui, 10, 7, "Narrow");
        Edit(ui, 11, 7, "USB");
        Edit(ui, 12, 7, true);
        Edit(ui, 13, 7, true, leave: true);
        Edit(ui, 14, 7, "EOT", leave: true);

        // Row 4 sits at slot 6. RX and TX both hold 446.5 MHz, and byte 12, the power byte, stays
        // 255.
        Assert.Equal("104EA902" + "104EA902", Hex(Slot(4), 0, 8));
        Assert.Equal(255, Slot(4)[12]);
        byte[] s = Slot(7);
        Assert.Equal(14400000u, BitConverter.ToUInt32(s, 0));
        Assert.Equal(14510000u, BitConverter.ToUInt32(s, 4));
        int pwm = Ui(() => PowerTable.WattsToPwm(2m, 145.1m));
        Assert.Equal(pwm, s[12]);
        // Byte 15 packs the remaining choices. Bit 0 is set here with Narrow. Bits 1-2 hold the
        // modulation, with USB as 3. Bit 3 comes from column 12 and bit 4 from column 13. Bits 5-6
        // hold the column 14 choice, with EOT as 2.
        Assert.Equal(1 | 3 << 1 | 1 << 3 | 1 << 4 | 2 << 5, s[15]);
        // The watts cell shows PwmToWatts of the stored byte, not the typed 2, so the user sees
        // the value after rounding through the PWM byte.
        Assert.Equal(new[] { "True", "145.10000", $"{pwm}", Ui(() => PowerTable.PwmToWatts(pwm, 145.1m)), "Narrow", "USB", "True", "True", "EOT" },
            new[] { 0, 4, 7, 8, 10, 11, 12, 13, 14 }.Select(c => Cell(ui, c, 7)));

        // Unticking Active wipes the whole 32-byte slot to 0xFF and blanks the RX cell, so none of
        // the earlier edits survive.
        Edit(ui, 0, 7, false);
        Assert.All(Slot(7), b => Assert.Equal(0xFF, b));
        Assert.Equal("", Cell(ui, 3, 7));
    }

    /// <summary>
    /// Types into a text box of the shown channel menu and presses Enter, which Mono hands to the
    /// open drop-down first.
    /// </summary>
    static void TypeAndEnter(UI ui, string menu, string box, string text)
    {
        ContextMenuStrip channelMenu = Get<ContextMenuStrip>(ui, "ChannelMenu");
        ToolStripMenuItem m = Get<ToolStripMenuItem>(ui, menu);
        ToolStripTextBox t = Get<ToolStripTextBox>(ui, box);
        Ui(() =>
        {
            // The grid takes focus before the menu opens, so the test can check afterwards that
            // focus came back to it.
            Grid(ui).Focus();
            // The menu is really shown and its sub-menu dropped down, so Enter takes the same path
            // a user's key press would.
            channelMenu.Show(Grid(ui), new Point(5, 5));
            m.ShowDropDown();
            t.Focus();
            t.Text = text;
        });
        Call(m.DropDown, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Enter));
        // Closing may be posted rather than done at once, so the UI thread is pumped for up to two
        // seconds.
        bool closed = Pump(() => !channelMenu.Visible, 2000);
        bool keysBack = Ui(() => Grid(ui).Focused && !t.Focused);
        // Both results are read before this cleanup close, so the close cannot make the checks
        // pass.
        Ui(() => channelMenu.Close());
        // A text box once shown would lay out its menu when finalized at exit, after GDI+ is gone.
        foreach (ToolStripItem item in m.DropDownItems)
            GC.SuppressFinalize(item);
        // The assertions come after the cleanup, so a failed check does not leave the menu open
        // for later tests.
        Assert.True(closed);
        Assert.True(keysBack);
    }

    [Fact]
    public void TicksClickedOneAfterAnotherAllReachTheImage()
    {
        UI ui = App();
        // Active is ticked in rows 0, 2 and 3, one click after another. Row 1 is left untouched.
        foreach (int r in new[] { 0, 2, 3 })
            Click(ui, 0, r);
        // Column 12 is then ticked on the same rows, and column 13 only on row 2.
        foreach (int r in new[] { 0, 2, 3 })
            Click(ui, 12, r);
        Click(ui, 13, 2);

        // Mask 0x18 keeps bits 3 and 4. Column 12 sets bit 3 and column 13 sets bit 4, so row 2
        // has both and rows 0 and 3 have only bit 3.
        Assert.Equal(new[] { 1 << 3, 1 << 3 | 1 << 4, 1 << 3 }, new[] { 0, 2, 3 }.Select(r => Slot(r)[15] & 0x18));
        // Every click took effect, not only the last: each ticked row is active, and row 1 is not.
        Assert.Equal(new[] { true, false, true, true }, new[] { 0, 1, 2, 3 }.Select(r => Ch(ui, r).Active));
    }

    [Fact]
    public void ChannelMenuSetsEverySelectedChannel()
    {
        UI ui = App();
        Select(ui, 2, 3, 4);
        // Right-clicking a row inside the selection must keep rows 2 to 4 selected, so that the
        // menu acts on all three.
        Click(ui, 1, 3, MouseButtons.Right);
        // Opening is raised by hand, so the menu prepares itself as it does before it shows.
        Call(Get<ContextMenuStrip>(ui, "ChannelMenu"), "OnOpening", new System.ComponentModel.CancelEventArgs());
        Menu(ui, "ActivateChannelMenu_Click", "ActivateChannelMenu");
        // The step of 25 is set without a Leave. It is read when the RX frequency is applied,
        // spacing the rows 25 kHz apart.
        Ui(() => Get<ToolStripTextBox>(ui, "StepMenuTextBox").Text = "25");
        // RX 145.5 goes in through a real Enter press, so the selected rows get 145.5, 145.525 and
        // 145.55.
        TypeAndEnter(ui, "RxFreqTopMenu", "RxFreqMenuTextBox", "145.5");
        // A minus offset of 0.6 puts each TX 60000 units of 10 Hz below its RX.
        TextBox(ui, "TxOffsetMinusTextBox", "0.6");
        TextBox(ui, "TxPowerMenuTextBox", "99");
        // With AddNumberMenu ticked, each name gets the row's place in the selection appended:
        // Rpt1, Rpt2, Rpt3.
        Ui(() => Get<ToolStripMenuItem>(ui, "AddNumberMenu").Checked = true);
        TextBox(ui, "NameMenuTextBox", "Rpt");
        DropDown(ui, "DcsMenu_Click", "RxDcsMenuN", "D754N");
        Assert.Equal("D754N", Cell(ui, 5, 4));
        // Turning the RX DCS Off must zero tone bytes 8 and 9 before the inverted code replaces
        // it.
        DropDown(ui, "DcsMenu_Click", "RxDcsMenuN", "Off");
        Assert.Equal("0000", Hex(Slot(4), 8, 2));
        DropDown(ui, "DcsMenu_Click", "RxDcsMenuI", "D023I");
        DropDown(ui, "TxCtcssMenu_DropDownItemClicked", "TxCtcssMenu", "88.5");
        // Groups B, C and A are added in that order and C is then removed, leaving B followed by
        // A, so the group cell shows BA.
        foreach (string g in new[] { "B", "C", "A" })
            DropDown(ui, "GroupAddMenu_DropDownItemClicked", "GroupAddMenu", g);
        DropDown(ui, "GroupRemoveMenu_DropDownItemClicked", "GroupRemoveMenu", "C");
        DropDown(ui, "BandwidthTopMenu_DropDownItemClicked", "BandwidthTopMenu", "Narrow");
        DropDown(ui, "ModulationTopMenu_DropDownItemClicked", "ModulationTopMenu", "AM");
        DropDown(ui, "PttIdTopMenu_DropDownItemClicked", "PttIdTopMenu", "Both");
        Menu(ui, "BusyLockMenu_Clicked", "BusyLockOnMenu");
        Menu(ui, "ReversedMenu_Clicked", "ReversedOnMenu");

        for (int i = 0; i < 3; i++)
        {
            byte[] s = Slot(2 + i);
            // 2500 units of 10 Hz is the 25 kHz step.
            uint rx = 14550000u + (uint)i * 2500;
            Assert.Equal(rx, BitConverter.ToUInt32(s, 0));
            Assert.Equal(rx - 60000, BitConverter.ToUInt32(s, 4));
            // Bytes 8 to 14 are checked. The RX tone comes first, then TX tone 88.5 as 885
            // little-endian (75 03), then power 99 (0x63). Last come the groups, two to a byte
            // with the first in the low nibble, so B=2 and A=1 give 0x12.
            Assert.Equal("13C0" + "7503" + "63" + "1200", Hex(s, 8, 7));
            // The packing is the same as in the first test, now with AM as 2 in bits 1-2. Bits 3
            // and 4 come from the busy-lock and reverse menus, and Both is 3 in bits 5-6.
            Assert.Equal(1 | 2 << 1 | 1 << 3 | 1 << 4 | 3 << 5, s[15]);
            Assert.Equal($"Rpt{i + 1}", Cell(ui, 2, 2 + i));
            Assert.Equal("D023I 88.5 BA", $"{Cell(ui, 5, 2 + i)} {Cell(ui, 6, 2 + i)} {Cell(ui, 9, 2 + i)}");
        }

        Select(ui, 3);
        // Deactivating only row 3 wipes its slot and leaves row 2 as it was.
        Menu(ui, "ActivateChannelMenu_Click", "DeactivateChannelMenu");
        Assert.All(Slot(3), b => Assert.Equal(0xFF, b));
        Assert.Equal(14550000u, BitConverter.ToUInt32(Slot(2), 0));
    }

    [Fact]
    public void ChannelListSortsClustersInsertsCutsCopiesPastesAndClears()
    {
        UI ui = App();
        FwChannel[] ch = Get<FwChannel[]>(ui, "channels");
        // Inactive rows read as 0, so an empty row shows up in the expected arrays.
        decimal[] Rx(params int[] rows) => [.. rows.Select(r => ch[r].Active ? ch[r].RX : 0)];
        Select(ui, 0, 1, 2, 3);
        Menu(ui, "ActivateChannelMenu_Click", "ActivateChannelMenu");
        // A step of -10 kHz counts down from 146 MHz, 0.01 MHz per row.
        Ui(() => Get<ToolStripTextBox>(ui, "StepMenuTextBox").Text = "-10");
        TextBox(ui, "RxFreqMenuTextBox", "146");
        Assert.Equal(new[] { 146m, 145.99m, 145.98m, 145.97m }, Rx(0, 1, 2, 3));

        Select(ui, 0, 1, 2, 3);
        Menu(ui, "SortMenu_Click", "SortAscMenu");
        Assert.Equal(new[] { 145.97m, 145.98m, 145.99m, 146m }, Rx(0, 1, 2, 3));
        Menu(ui, "SortMenu_Click", "SortDecMenu");
        Assert.Equal(new[] { 146m, 145.99m, 145.98m, 145.97m }, Rx(0, 1, 2, 3));
        // Rows 195 to 197 get 146, 145.99 and 145.98, so sorting is also checked on a selection
        // away from the top.
        Select(ui, 195, 196, 197);
        Menu(ui, "ActivateChannelMenu_Click", "ActivateChannelMenu");
        TextBox(ui, "RxFreqMenuTextBox", "146");
        Menu(ui, "SortMenu_Click", "SortAscMenu");
        Assert.Equal(new[] { 145.98m, 145.99m, 146m }, Rx(195, 196, 197));

        Select(ui, 1);
        // Row 1 is emptied first, so clustering has a gap to close among rows 0 to 3.
        Menu(ui, "ActivateChannelMenu_Click", "DeactivateChannelMenu");
        Select(ui, 0, 1, 2, 3);
        Menu(ui, "ClusterMenu_Click", "ClusterMenu");
        decimal[] kept = Rx(0, 1, 2);
        // Only the set of frequencies is checked, sorted here, because the order clustering leaves
        // is not asserted.
        Assert.Equal(new[] { 145.97m, 145.98m, 146m }, kept.OrderBy(x => x));
        Assert.False(ch[3].Active);

        Select(ui, 1);
        // Insert opens an empty row at 1 and pushes the others down, which the blank RX cell
        // confirms.
        Menu(ui, "InsertMenu_Click", "InsertMenu");
        Assert.Equal(new[] { kept[0], 0, kept[1], kept[2] }, Rx(0, 1, 2, 3));
        Assert.Equal("", Cell(ui, 3, 1));
        Select(ui, 1);
        // Delete pulls the rows below up, so the last of the four becomes empty.
        Menu(ui, "DeleteMenu_Click", "DeleteMenu");
        Assert.Equal(new[] { kept[0], kept[1], kept[2], 0 }, Rx(0, 1, 2, 3));

        Select(ui, 0, 1);
        Menu(ui, "CopyMenu_Click", "CopyMenu");
        Select(ui, 10);
        Menu(ui, "PasteMenu_Click", "PasteMenu");
        // Pasting the two copied rows at row 10 overwrites rows 10 and 11 only, and rows 9 and 12
        // stay empty.
        Assert.Equal(new[] { 0, kept[0], kept[1], 0 }, Rx(9, 10, 11, 12));
        Select(ui, 0);
        Menu(ui, "PasteInsertMenu_Click", "PasteInsertMenu");
        // Paste-insert at row 0 pushes everything down by two rows, so the earlier copy at rows
        // 10-11 moves to rows 12-13.
        Assert.Equal(new[] { kept[0], kept[1], kept[0], kept[1], kept[2], 0 }, Rx(0, 1, 2, 3, 4, 5));
        Assert.Equal(new[] { kept[0], kept[1] }, Rx(12, 13));
        // The rows are selected out of order, 3 then 2. Both are deleted and the originals close
        // up.
        Select(ui, 3, 2);
        Menu(ui, "DeleteMenu_Click", "DeleteMenu");
        Assert.Equal(new[] { kept[0], kept[1], kept[2], 0 }, Rx(0, 1, 2, 3));

        // Clear wipes every byte of the channel data to 0xFF.
        Menu(ui, "ClearConfirmMenu_Click", "ClearConfirmMenu");
        Assert.All((byte[])FwChannel.Data, b => Assert.Equal(0xFF, b));
        Assert.Equal("", Cell(ui, 3, 0));
    }

    [Theory]
    [InlineData("GMRSPreset_Menu_Click", "GMRSPreset_Menu", 5, 22, "462.56250", "462.72500", "GMRS 22", 255)]
    [InlineData("PresetNoaa_Menu_Click", "PresetNoaa_Menu", 195, 3, "162.55000", "162.47500", "NOAA 3", 0)]
    public void PresetsLandAtTheSelectedRow(string handler, string item, int row, int count, string first, string last, string lastName, int power)
    {
        UI ui = App();
        Select(ui, row);
        // A preset goes in from the selected row: 22 GMRS channels from row 5 with power byte 255,
        // or three NOAA channels from row 195 with power byte 0.
        Menu(ui, handler, item);

        FwChannel[] ch = Get<FwChannel[]>(ui, "channels");
        // Of all 200 rows, exactly the preset's run is active and no other row is touched.
        Assert.Equal(Enumerable.Range(0, 200).Select(r => r >= row && r < row + count), ch.Select(c => c.Active));
        // The check covers RX and TX of the first and last rows of the run, and the name of the
        // last row, which carries the channel's number.
        Assert.Equal(new[] { first, first, last, last, lastName }, new[] { Cell(ui, 3, row), Cell(ui, 4, row), Cell(ui, 3, row + count - 1), Cell(ui, 4, row + count - 1), Cell(ui, 2, row + count - 1) });
        Assert.Equal(power, ch[row].Power);
    }

    [Fact]
    public void ExportedChannelCsvImportsBackUnchanged()
    {
        UI ui = App();
        FwChannel[] ch = Get<FwChannel[]>(ui, "channels");
        Select(ui, 20);
        // The GMRS preset at row 20 fills rows 20 to 41 with active channels that can then be
        // varied.
        Menu(ui, "GMRSPreset_Menu_Click", "GMRSPreset_Menu");
        Ui(() =>
        {
            // Each change is one the CSV must carry: a raw RX tone value, a CTCSS tone, a name
            // with a comma and quotes, a group string, flags, PTT ID, modulation, and the first
            // and last group labels.
            ch[20].RX_Tone = 0xC013;
            ch[21].TX_Tone = 88.5m;
            ch[22].ChName = "a,\"b\"";
            ch[23].GroupString = "OB";
            ch[24].BusyLock = ch[25].Reverse = true;
            ch[26].PTTID = PTTIDs.Both;
            ch[27].Modulation = RxModulation.USB;
            GroupNames.SetName(0, "Fire");
            GroupNames.SetName(14, "Last");
        });
        // Both images are read before the export and compared byte for byte after the clear and
        // the import.
        byte[] channels = FwChannel.Data, labels = GroupNames.Data;
        string path = Path.Combine(Path.GetTempPath(), $"welvaNor-channels-{Guid.NewGuid()}.csv");

        // The dialog answerer is started before each handler, because the handler waits in its
        // dialog until it is answered.
        AnswerFileDialog(path);
        Menu(ui, "ExportChannelCSVMenu_Click", "ExportChannelCSVMenu");
        Menu(ui, "ClearConfirmMenu_Click", "ClearConfirmMenu");
        // The group labels are blanked by hand, so their return can only come from the import.
        Ui(() => { GroupNames.SetName(0, ""); GroupNames.SetName(14, ""); });
        AnswerFileDialog(path);
        Call(ui, "ImportButton_Click", Get<Button>(ui, "ImportButton"), EventArgs.Empty);

        Assert.Equal("NFW Channel CSV imported.", Ui(() => Get<Label>(ui, "Status").Text));
        Assert.Equal(channels, (byte[])FwChannel.Data);
        Assert.Equal(labels, (byte[])GroupNames.Data);
        // This checks that the quoted name is also shown in the grid, not only stored.
        Assert.Equal("a,\"b\"", Cell(ui, 2, 22));
        File.Delete(path);
    }

    /// <summary>
    /// What a typed cell leaves in the slot of an active channel (144 MHz defaults): the RX range
    /// 18-1300 MHz, tone texts both ways, the four group slots and the 12-byte name. Text that is
    /// refused shows the last good value again.
    /// </summary>
    [Theory]
    [InlineData(3, "18", "18.00000", 0, "40771B00")]
    [InlineData(3, "17.99999", "144.00000", 0, "00BADB00")]
    [InlineData(5, "88.5", "88.5", 8, "7503")]
    [InlineData(6, "D754I", "D754I", 10, "ECC1")]
    [InlineData(6, "D028N", "Off", 10, "0000")]
    [InlineData(9, "abcde", "ABCD", 13, "2143")]
    [InlineData(2, "ABCDEFGHIJKLMNOP", "ABCDEFGHIJKL", 20, "4142434445464748494A4B4C")]
    [InlineData(2, "Hi", "Hi", 20, "486900000000000000000000")]
    public void TypedCellFollowsTheSlotRules(int col, string typed, string shown, int at, string bytes)
    {
        UI ui = App();
        // Row 30 is made active first, so its slot already holds the 144 MHz defaults.
        Edit(ui, 0, 30, true);
        Edit(ui, col, 30, typed);

        // Refused text leaves the previous value. 17.99999 is under the 18 MHz floor, so the cell
        // shows 144.00000 and the slot keeps 00BADB00, which is 14400000 little-endian. 18 is
        // accepted and stores 1800000 as 40771B00.
        Assert.Equal(shown, Cell(ui, col, 30));
        // bytes is hex, so half its length is the number of bytes compared. Names are cut to 12
        // bytes and padded with zeros. Groups pack two to a byte with A=1 in the low nibble, so
        // ABCD gives 21 43.
        Assert.Equal(bytes, Hex(Slot(30), at, bytes.Length / 2));
        // For the tone columns, the text shown must parse back with String2Tone to the value the
        // channel holds.
        if (col is 5 or 6)
            Assert.Equal(col == 5 ? Ch(ui, 30).RX_Tone : Ch(ui, 30).TX_Tone, FwChannel.String2Tone(shown));
    }
}
