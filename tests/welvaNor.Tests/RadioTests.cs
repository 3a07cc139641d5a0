/*
 * Drives the window's full read and write, partial exchanges, EEPROM wipe and firmware flash
 * against a RadioStandIn on the serial port, then compares UI.EEPROM, the grids and the status
 * with the memory and output the radio keeps. Each test builds the window with App, starts the
 * radio with a known image and chooses the port before it starts an exchange; AssertEnds then
 * waits for the final status and for the buttons to come back. RadioImage and the three offsets
 * let a test see which 32-byte blocks a partial exchange moved.
 */
using System.Diagnostics;
using System.IO.Hashing;
using welvaNor;
using static welvaNor.Tests.Harness;

namespace welvaNor.Tests;

public class RadioTests
{
    /// <summary>
    /// Where the parts differ from the program's image: a scan preset (Settings), the scan ignore
    /// list and the first bytes of the tuning block.
    /// </summary>
    const int PresetAt = 0x1B00, IgnoresAt = 0x1980, TuningAt = 0x1DE0;

    /// <summary>
    /// Also serves as the message of failed waits, so a timeout reports what the status read
    /// instead.
    /// </summary>
    static string StatusText(UI ui) => Ui(() => Get<Label>(ui, "Status").Text);

    /// <summary>
    /// Waits until the status reads text and the buttons are back.
    /// </summary>
    static void AssertEnds(UI ui, string text) =>
        Assert.True(Pump(() => Get<Label>(ui, "Status").Text == text && Get<TableLayoutPanel>(ui, "ButtonPanel").Enabled, 30000), StatusText(ui));

    /// <summary>
    /// The program's image with the three parts changed, as a radio might hold it.
    /// </summary>
    static byte[] RadioImage()
    {
        // The copy leaves UI.EEPROM untouched, so only the three parts written below differ from
        // the program's image.
        byte[] m = (byte[])UI.EEPROM.Clone();
        BitConverter.GetBytes(14400000u).CopyTo(m, PresetAt);
        // A zero and an all-ones entry sit between two frequencies; the read test expects only the
        // first and third as rows 1 and 3.
        uint[] ignores = [14400000, 0, 43392000, 0xFFFFFFFF];
        // The list is 32 entries of 4 bytes, 128 bytes from IgnoresAt; entries past the fourth are
        // zeroed so no old value can show as a row.
        for (int i = 0; i < 32; i++)
        {
            BitConverter.GetBytes(i < ignores.Length ? ignores[i] : 0).CopyTo(m, IgnoresAt + i * 4);
        }
        // TuningAt is 239 * 32 = 0x1DE0, the first byte of block 239, where the tuning part starts
        // in the write-part test.
        new byte[] { 1, 2, 3, 4 }.CopyTo(m, TuningAt);
        return m;
    }

    static bool Same(byte[] a, byte[] b, int at, int count) => a.Skip(at).Take(count).SequenceEqual(b.Skip(at).Take(count));

    /// <summary>
    /// One string per excluded-scan row, its first two cells joined by a space, such as "3
    /// 433.92000".
    /// </summary>
    static string[] Excluded(UI ui) => Ui(() => Get<DataGridView>(ui, "ExcludedScanGrid").Rows.Cast<DataGridViewRow>().Select(r => $"{r.Cells[0].Value} {r.Cells[1].Value}").ToArray());

    /// <summary>
    /// Right-clicks the button and clicks the item of the menu it opens.
    /// </summary>
    static void ClickPart(UI ui, string button, string item)
    {
        Button b = Get<Button>(ui, button);
        ContextMenuStrip menu = Get<ContextMenuStrip>(ui, "PartExchangeMenu");
        // The right-button MouseDown comes before the menu is shown and its item clicked, the same
        // order a real right-click gives.
        Call(ui, "ReadWrite_MouseDown", b, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
        Ui(() => menu.Show(b, new Point(5, 5)));
        Call(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(Get<ToolStripMenuItem>(ui, item)));
        Ui(() => menu.Close());
    }

    [Fact]
    public void ReadFillsTheImageAndViewsFromTheRadio()
    {
        UI ui = App();
        byte[] memory = RadioImage();
        using RadioStandIn radio = new(memory);
        ChoosePort(ui);
        // The handler returns while the exchange is still running, so the checks below wait on the
        // status.
        Call(ui, "ReadWriteButton_Click", Get<Button>(ui, "ReadButton"), EventArgs.Empty);
        // The window is busy for longer than the link's timeout, and the read waits for it
        // between two blocks.
        Ui(() => Thread.Sleep(1500));

        AssertEnds(ui, "Radio Read Complete");
        Assert.Equal(memory, UI.EEPROM);
        // Row 0, column 1 of the preset grid shows the 14400000 stored at PresetAt as MHz with
        // five decimals.
        Assert.Equal("144.00000", Ui(() => Get<DataGridView>(ui, "ScanPresetGrid")[1, 0].Value));
        Assert.Equal(new[] { "1 144.00000", "3 433.92000" }, Excluded(ui));
    }

    [Fact]
    public void WriteSendsAnEditToTheRadio()
    {
        UI ui = App();
        using RadioStandIn radio = new();
        ChoosePort(ui);
        DataGridView presets = Get<DataGridView>(ui, "ScanPresetGrid");
        Ui(() =>
        {
            // Setting the cell does not reach the image by itself; the CellEndEdit handler is
            // called as the grid would call it after an edit.
            presets[1, 0].Value = "145.50000";
            Presets.Grid_CellEndEdit(presets, new DataGridViewCellEventArgs(1, 0));
        });
        Call(ui, "ReadWriteButton_Click", Get<Button>(ui, "WriteButton"), EventArgs.Empty);

        AssertEnds(ui, "Radio Write Complete");
        // 145.50000 in the grid arrives as 14550000 at PresetAt in the radio's memory.
        Assert.Equal(14550000u, BitConverter.ToUInt32(radio.Memory, PresetAt));
        Assert.Equal(UI.EEPROM, radio.Memory);
    }

    [Theory]
    [InlineData("PartSettingsMenu", true, true, false)]
    [InlineData("PartTuningMenu", false, false, true)]
    [InlineData("PartIgnoresMenu", false, true, false)]
    public void ReadPartTakesOnlyItsBlocks(string item, bool preset, bool ignores, bool tuning)
    {
        UI ui = App();
        // Channel 0 is put at 145 MHz, so its power column reads from the VHF table that differs
        // between the radio and the program.
        Ui(() => { FwChannel c = Get<FwChannel[]>(ui, "channels")[0]; c.RX = c.TX = 145m; });
        byte[] before = (byte[])UI.EEPROM.Clone();
        byte[] memory = RadioImage();
        // The radio's VHF power table gives 4.0 W at every setting; the program's gives 0.0 W.
        Enumerable.Repeat((byte)40, 256).ToArray().CopyTo(memory, 0x1E00);
        using RadioStandIn radio = new(memory);
        ChoosePort(ui);
        // The excluded grid is emptied so that any rows afterwards can only come from a read of
        // the ignore list.
        Ui(() => Get<DataGridView>(ui, "ExcludedScanGrid").Rows.Clear());
        ClickPart(ui, "ReadButton", item);

        AssertEnds(ui, "Radio Read Complete");
        // Settings brings the preset and the ignores, Tuning only the tuning bytes, Ignores only
        // the ignore list; every part not taken must still match the image from before.
        Assert.True(Same(preset ? memory : before, UI.EEPROM, PresetAt, 4), "preset");
        Assert.True(Same(ignores ? memory : before, UI.EEPROM, IgnoresAt, 128), "ignores");
        Assert.True(Same(tuning ? memory : before, UI.EEPROM, TuningAt, 4), "tuning");
        Assert.Equal(item == "PartIgnoresMenu" ? 2 : 0, Excluded(ui).Length);
        // The table of 40s at 0x1E00 = 7680 = 240 * 32 lies in the tuning blocks, so only a tuning
        // read shows 4.0.
        Assert.Equal(tuning ? "4.0" : "0.0", Ui(() => Get<DataGridView>(ui, "ChannelGrid")[8, 0].Value));
    }

    [Theory]
    [InlineData("PartSettingsMenu", 0, 239)]
    [InlineData("PartTuningMenu", 239, 17)]
    public void WritePartSendsOnlyItsBlocks(string item, int first, int count)
    {
        UI ui = App();
        // 0x5A in every byte marks the blocks the write leaves alone.
        byte[] memory = Enumerable.Repeat((byte)0x5A, 8192).ToArray();
        using RadioStandIn radio = new(memory);
        ChoosePort(ui);
        ClickPart(ui, "WriteButton", item);

        AssertEnds(ui, "Radio Write Complete");
        byte[] written = radio.Memory;
        // Each of the 256 blocks of 32 bytes must hold the image when it lies in [first, first +
        // count) and 0x5A otherwise; Settings covers blocks 0 to 238, Tuning 239 to 255.
        for (int block = 0; block < 256; block++)
        {
            bool inPart = block >= first && block < first + count;
            Assert.True(Same(inPart ? UI.EEPROM : memory, written, block * 32, 32), $"block {block}");
        }
    }

    [Theory]
    [InlineData(true, null, "Error opening serial port.")]
    [InlineData(true, "--fault 7", "Error Reading Block 7")]
    [InlineData(false, "--fault 7", "Error Writing Block 7")]
    public void LinkFaultStopsTheExchange(bool read, string? fault, string status)
    {
        UI ui = App();
        byte[] before = (byte[])UI.EEPROM.Clone();
        byte[] memory = RadioImage();
        using RadioStandIn radio = fault == null ? new(memory) : new(memory, fault);
        // With no fault the radio process is killed before the port is chosen; otherwise --fault 7
        // makes the exchange fail at block 7.
        if (fault == null)
        {
            // The radio stops answering; the serial line stays.
            Get<Process>(radio, "radio").Kill();
        }
        ChoosePort(ui);
        Call(ui, "ReadWriteButton_Click", Get<Button>(ui, read ? "ReadButton" : "WriteButton"), EventArgs.Empty);

        AssertEnds(ui, status);
        Assert.Equal(0f, Ui(() => Get<ExProgressBar>(ui, "ProgressB").Value));
        // A failed read leaves the image as it was; a failed write stops at the failed block.
        Assert.Equal(before, UI.EEPROM);
        // From block 7 on (offset 224) the radio's memory is still the start image in every case.
        Assert.True(Same(memory, radio.Memory, 7 * 32, 8192 - 7 * 32));
    }

    [Fact]
    public void EepromWipeClearsTheRadio()
    {
        UI ui = App();
        byte[] memory = new byte[8192];
        new Random(1).NextBytes(memory);
        using RadioStandIn radio = new(memory);
        ChoosePort(ui);
        Call(ui, "EepromWipeConfirmMenu_Click", ui, EventArgs.Empty);

        Assert.True(Pump(() => Get<Label>(ui, "Status").Text == "EEPROM Wipe Complete", 30000), Ui(() => Get<Label>(ui, "Status").Text));
        // A wipe leaves every byte 0xFF.
        Assert.All(radio.Memory, b => Assert.Equal(0xFF, b));
    }

    /// <summary>
    /// A firmware file whose length is not a multiple of 32; the program pads it with zeros.
    /// </summary>
    static string FirmwareFile(byte[] padded)
    {
        new Random(2).NextBytes(padded);
        // Bytes from 1000 on are zeroed, so padded is the file plus the padding the program should
        // add: 1000 bytes become 1024, 32 blocks of 32.
        Array.Clear(padded, 1000, padded.Length - 1000);
        string path = Path.Combine(Path.GetTempPath(), $"welvaNor-fw-{Guid.NewGuid():N}.bin");
        File.WriteAllBytes(path, padded.Take(1000).ToArray());
        return path;
    }

    [Fact]
    public void FlashSendsTheSelectedFileWithTheShownCrc()
    {
        UI ui = App();
        byte[] padded = new byte[1024];
        string path = FirmwareFile(padded);
        using RadioStandIn radio = new(null, "--boot");
        ChoosePort(ui);
        try
        {
            AnswerFileDialog(path);
            Call(ui, "LoadPreBin_Click", ui, EventArgs.Empty);
            Assert.Equal($"Loaded Firmware Image File: {Path.GetFileName(path)}", StatusText(ui));
            Call(ui, "FlashButton_Click", Get<Button>(ui, "FlashButton"), EventArgs.Empty);

            // The CRC is taken over the padded 1024 bytes and written as eight upper-case hex
            // digits.
            string crc = $"CRC:{Crc32.HashToUInt32(padded):X8}";
            Assert.True(Pump(() => Get<Label>(ui, "Status").Text.StartsWith(crc)), StatusText(ui));
            AssertEnds(ui, "Firmware flash complete");
            Assert.NotNull(radio.WaitFor(line => line == $"Firmware received: 1024 bytes, {crc}"));
            Assert.Equal(padded, File.ReadAllBytes(radio.FirmwareFile));
        }
        finally
        {
            // Runs even when an assertion fails, so this file never stays loaded for later tests.
            Firmware.Clear();
            File.Delete(path);
        }
    }

    [Fact]
    public void AbortStopsAFlashWaitingForTheRadio()
    {
        UI ui = App();
        string path = FirmwareFile(new byte[1024]);
        using RadioStandIn radio = new();
        ChoosePort(ui);
        // With no firmware loaded, the flash takes its file from the dialog answered on the next
        // line.
        Firmware.Clear();
        AnswerFileDialog(path);
        Call(ui, "FlashButton_Click", Get<Button>(ui, "FlashButton"), EventArgs.Empty);
        // The CRC status and the visible Abort button show the file is loaded and the flash is
        // waiting on a radio that was started without --boot.
        Assert.True(Pump(() => Get<Label>(ui, "Status").Text.StartsWith("CRC:") && Get<Button>(ui, "AbortButton").Visible), StatusText(ui));
        Call(ui, "AbortButton_Click", ui, EventArgs.Empty);

        AssertEnds(ui, "Firmware flash aborted");
        Assert.False(Ui(() => Get<Button>(ui, "AbortButton").Visible));
        // Aborting also drops the loaded firmware.
        Assert.Empty(Firmware.Binary);
        File.Delete(path);
    }
}
