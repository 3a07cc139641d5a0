/*
 * Exercises the codeplug outside the channel list through the form: the band plan, scan presets,
 * DTMF codes, group labels, settings and tuning controls, and file load, save and CSV or
 * foreign-file imports. Edits go in as cell values followed by an end-edit, as setting controls,
 * as menu clicks, or by reflection on static fields of the Tuning type. Results are read back from
 * UI.EEPROM, from a saved .nfw file, or from the grids. Any handler that opens a file dialog runs
 * through WithFile, which queues the answerer first. Each test starts from App, which reloads
 * default25.nfw.
 */
using welvaNor;
using static welvaNor.Tests.Harness;

namespace welvaNor.Tests;

public class CodeplugTests
{
    /// <summary>
    /// A LINQ slice, so asking past the end returns fewer bytes rather than throwing.
    /// </summary>
    static byte[] Bytes(byte[] a, int start, int count) => a.Skip(start).Take(count).ToArray();

    /// <summary>
    /// Each call gets a GUID-named path in the temp folder, so no two calls share a file.
    /// </summary>
    static string Tmp(string ext) => Path.Combine(Path.GetTempPath(), $"welvaNor-cp-{Guid.NewGuid():N}{ext}");

    /// <summary>
    /// A user's cell edit: the new value, then the end of the edit.
    /// </summary>
    static void Edit(DataGridView g, int col, int row, object value)
    {
        Ui(() => g[col, row].Value = value);
        // The grid's own OnCellEndEdit raises CellEndEdit, so whatever the form has attached to
        // that event runs as it would for a user's edit.
        Call(g, "OnCellEndEdit", new DataGridViewCellEventArgs(col, row));
    }

    static void Select(DataGridView g, int row) => Ui(() => { g.ClearSelection(); g.Rows[row].Selected = true; });

    /// <summary>
    /// PerformClick goes through the form's own wiring of the item rather than naming a handler.
    /// </summary>
    static void Click(UI ui, string item) => Ui(() => Get<ToolStripMenuItem>(ui, item).PerformClick());

    /// <summary>
    /// Runs a handler that opens a file dialog and answers it with the file.
    /// </summary>
    static void WithFile(UI ui, string handler, string file, object? sender = null)
    {
        // The answerer must be queued before the call, since Call blocks until the handler
        // returns.
        AnswerFileDialog(file);
        // The sender defaults to the form. The load variants pass their own control, which decides
        // what is loaded.
        Call(ui, handler, sender ?? ui, EventArgs.Empty);
    }

    static byte[] Save(UI ui)
    {
        string file = Tmp(".nfw");
        // The image is read back from the file the save wrote, so the asserts see exactly what
        // went to disk.
        WithFile(ui, "SaveButton_Click", file);
        return File.ReadAllBytes(file);
    }

    /// <summary>
    /// Cell 0 is skipped, so index 0 of the result is column 1.
    /// </summary>
    static string[] Row(DataGridView g, int row) => Ui(() => g.Rows[row].Cells.Cast<DataGridViewCell>().Skip(1).Select(c => $"{c.Value}").ToArray());

    static string Status(UI ui) => Ui(() => Get<Label>(ui, "Status").Text);

    /// <summary>
    /// Single throws unless exactly one setting has the title.
    /// </summary>
    static Setting Setting(UI ui, string title) => Ui(() => Get<FlowLayoutPanel>(ui, "SettingsFlow").Controls.OfType<Setting>().Single(s => s.Title == title));

    static void SetSetting(UI ui, string title, string value) => Ui(() =>
    {
        // The value is set through whichever control the setting uses. Any other kind of control
        // is left unchanged without error.
        switch (Get<Control>(Setting(ui, title), "uiElement"))
        {
            case NumericUpDown n: n.Value = decimal.Parse(value); break;
            case CheckBox c: c.Checked = bool.Parse(value); break;
            case ComboBox b: b.SelectedItem = value; break;
        }
    });

    /// <summary>
    /// Passing the Type makes Get read a static field.
    /// </summary>
    static NumericUpDown Nud(string name) => Get<NumericUpDown>(typeof(Tuning), name);

    static List<TrackBar> Sliders => Get<List<TrackBar>>(typeof(Tuning), "vhfTBs");

    static void FillBand(DataGridView g, int row, string start, string end, string comment)
    {
        // Columns 1 to 8 are filled in order: start, end, a tick in 3, FM, Narrow, a tick in 6,
        // power 20 and the comment.
        Edit(g, 1, row, start);
        Edit(g, 2, row, end);
        Edit(g, 3, row, true);
        Edit(g, 4, row, "FM");
        Edit(g, 5, row, "Narrow");
        Edit(g, 6, row, true);
        Edit(g, 7, row, "20");
        Edit(g, 8, row, comment);
    }

    [Fact]
    public void BandPlanEditsRowsAndKeepsCommentsThroughSaveAndLoad()
    {
        UI ui = App();
        DataGridView g = Get<DataGridView>(ui, "BandPlanGrid");
        // The bands go into rows 2, 4 and 6, with empty rows between them.
        FillBand(g, 2, "144", "148", "2m band");
        FillBand(g, 4, "430", "440", "70cm");
        FillBand(g, 6, "50", "54", "6m");
        Select(g, 0);
        // Inserting at row 0 shifts the 2m band to row 3 and leaves row 0 with the blank defaults
        // asserted next.
        Click(ui, "BP_InsertMenu");
        Assert.Equal("144.00000", Row(g, 3)[0]);
        Assert.Equal(new[] { "0.00000", "0.00000", "False", "Ignore", "Ignore", "False", "Ignore", "" }, Row(g, 0));
        Select(g, 1);
        // Deleting row 1 moves the rows back up, so the bands are again at rows 2, 4 and 6.
        Click(ui, "BP_DeleteMenu");
        Assert.Equal(new[] { "144.00000", "430.00000", "50.00000" }, new[] { Row(g, 2)[0], Row(g, 4)[0], Row(g, 6)[0] });
        Select(g, 4);
        // Row 4 is removed with the Delete key and row 6 with the Clear menu, leaving only the 2m
        // band.
        Call(ui, "BandPlanGrid_KeyDown", g, new KeyEventArgs(Keys.Delete));
        Select(g, 6);
        Click(ui, "BP_ClearMenu");

        byte[] image = Save(ui);
        Assert.Equal(new byte[] { 0x6D, 0xA4 }, Bytes(image, 0x1A00, 2));
        // Band records are 10 bytes each from 0x1A02, so row 2 starts at +20. Each record holds
        // start and end in 10 Hz units, then a power byte and a flag byte.
        Assert.Equal(14400000, BitConverter.ToInt32(image, 0x1A02 + 20));
        Assert.Equal(14800000, BitConverter.ToInt32(image, 0x1A02 + 24));
        // power 20; TX, modulation item 1, bandwidth item 2, wrap
        Assert.Equal(new byte[] { 20, 0xA3 }, Bytes(image, 0x1A02 + 28, 2));
        // The 170 bytes after row 2's record, rows 3 to 19, are all zero, so the Delete key and
        // the Clear menu did empty rows 4 and 6.
        Assert.All(Bytes(image, 0x1A02 + 30, 170), b => Assert.Equal(0, b));

        // Reloading the default empties row 2, so what follows can only come from the saved file.
        App();
        Assert.Equal("0.00000", Row(g, 2)[0]);
        string file = Tmp(".nfw");
        File.WriteAllBytes(file, image);
        WithFile(ui, "LoadButton_Click", file, Get<Button>(ui, "LoadButton"));
        Assert.Equal(new[] { "144.00000", "148.00000", "True", "FM", "Narrow", "True", "20", "2m band" }, Row(g, 2));
        // The comments outlive the run in the user's settings.
        Assert.Contains("2m band", ((Settings)Call(typeof(Settings), "Load")!).Comments);
    }

    [Theory]
    [InlineData(2, "140", "144.00000", "145.00000", "145.00000")]
    [InlineData(5, "FM Tuner", "76.00000", "108.00000", "FM Tuner")]
    [InlineData(7, "0", "144.00000", "146.00000", "Ignore")]
    [InlineData(1, "2000", "144.00000", "146.00000", "144.00000")]
    public void BandPlanCellRules(int col, string value, string start, string end, string shown)
    {
        UI ui = App();
        DataGridView g = Get<DataGridView>(ui, "BandPlanGrid");
        Edit(g, 1, 0, "144");
        Edit(g, 2, 0, "146");
        Edit(g, 7, 0, "5");
        // In the cases, an end of 140 below the start shows 145. FM Tuner in column 5 resets the
        // range to 76-108 MHz. Power 0 shows Ignore. A start of 2000 is refused and 144 stays.
        Edit(g, col, 0, value);
        Assert.Equal(new[] { start, end, shown }, new[] { Row(g, 0)[0], Row(g, 0)[1], Row(g, 0)[col - 1] });
        // CommitPlan writes the grid into UI.EEPROM, with row 0's start at 0x1A02 and end at
        // 0x1A06 in 10 Hz units, so 144 gives 14400000.
        Call(ui, "CommitPlan");
        Assert.Equal(decimal.Parse(start) * 100000, BitConverter.ToInt32(UI.EEPROM, 0x1A02));
        Assert.Equal(decimal.Parse(end) * 100000, BitConverter.ToInt32(UI.EEPROM, 0x1A06));
    }

    [Fact]
    public void PresetsDtmfAndGroupLabelsEditTheImage()
    {
        UI ui = App();
        DataGridView sp = Get<DataGridView>(ui, "ScanPresetGrid"), dt = Get<DataGridView>(ui, "DTMFGrid");
        Edit(sp, 1, 0, "145.5");
        Edit(dt, 1, 0, "123A");
        Edit(dt, 2, 0, "Door");
        Edit(Get<DataGridView>(ui, "GroupNameGrid"), 1, 2, "Rptrs1");
        Assert.Equal(14550000, BitConverter.ToInt32(UI.EEPROM, 0x1B00));
        Assert.Equal(("123A", "Door"), (DTMF.GetDTMF(0), DTMF.GetLabel(0)));
        // Row 2's label is read 12 bytes past 0x1C90. Of Rptrs1, only five characters are kept,
        // then a zero byte.
        Assert.Equal("Rptrs\0", System.Text.Encoding.ASCII.GetString(UI.EEPROM, 0x1C90 + 12, 6));

        foreach (DataGridView g in new[] { sp, dt })
        {
            Select(g, 0);
            // Pressing on the grid tells the shared general menu which grid it is acting on.
            Call(ui, "Grid_MouseDown", g, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Click(ui, "InsertGeneralMenu");
        }
        // Inserting at preset 0 moves 145.5 MHz to the next record, 20 bytes on at 0x1B14, and
        // leaves record 0 zero.
        Assert.Equal((0, 14550000), (BitConverter.ToInt32(UI.EEPROM, 0x1B00), BitConverter.ToInt32(UI.EEPROM, 0x1B14)));
        Assert.Equal(("", "123A", "Door"), (DTMF.GetDTMF(0), DTMF.GetDTMF(1), DTMF.GetLabel(1)));
        // The last grid pressed was DTMF, so only that grid is changed by the delete, which undoes
        // its insert.
        Click(ui, "DeleteGeneralMenu");
        Assert.Equal(("123A", ""), (DTMF.GetDTMF(0), DTMF.GetDTMF(1)));
    }

    [Theory]
    [InlineData("Mic Gain", "20", 0x0E, new byte[] { 20 })]
    [InlineData("Step (kHz)", "12.5", 0x06, new byte[] { 0xE2, 0x04 })]
    [InlineData("Dual Watch", "True", 0x03, new byte[] { 1 })]
    [InlineData("PTT Mode", "Hybrid", 0x0C, new byte[] { 2 })]
    public void SettingEditsItsBytes(string title, string value, int address, byte[] bytes)
    {
        UI ui = App();
        // Settings sit at 0x1900 plus the address. As a worked case, a step of 12.5 kHz is stored
        // as 1250 little-endian (E2 04), and Hybrid PTT mode is item 2.
        SetSetting(ui, title, value);
        Assert.Equal(bytes, Bytes(Save(ui), 0x1900 + address, bytes.Length));
    }

    [Fact]
    public void TuningSlidersCapAndXtalEditTheImage()
    {
        UI ui = App();
        Ui(() =>
        {
            Nud("vhfCap").Value = 250;
            Sliders[0].Value = 20;
            Sliders[1].Value = 40;
            // -3 is written as the signed byte 0xFD.
            Nud("xtal671").Value = -3;
        });
        byte[] image = Save(ui);
        Assert.Equal(new byte[] { 250, 0xFD }, new[] { image[0x1DE0 + 31], image[0x1DE0 + 27] });
        // Sliders 0 and 1 land at 0x1E00+10 and +20. The byte halfway between them, +15, holds 30,
        // midway between 20 and 40.
        Assert.Equal(new byte[] { 20, 30, 40 }, new[] { image[0x1E00 + 10], image[0x1E00 + 15], image[0x1E00 + 20] });
    }

    [Theory]
    [InlineData("LoadButton", true, true)]
    [InlineData("LoadSettinsOnlyMenu", true, false)]
    [InlineData("LoadTuningOnlyMenu", false, true)]
    public void LoadTakesItsPartOfTheImage(string sender, bool settings, bool tuning)
    {
        UI ui = App();
        byte[] image = File.ReadAllBytes(Path.Combine(Folder, "default25.nfw"));
        image[0x1900 + 0x0E] = 7;           // Mic Gain
        image[0x1DE0 + 27] = 5;             // XTAL 671
        BitConverter.GetBytes(14500000).CopyTo(image, 64); // first channel's RX
        string file = Tmp(".nfw");
        File.WriteAllBytes(file, image);
        // The sender picks what the load takes. The Load button takes all of it. The settings-only
        // item takes settings and channels. The tuning-only item takes tuning alone.
        WithFile(ui, "LoadButton_Click", file, Get<object>(ui, sender));

        // The default image gives 0 for both controls and -1 at offset 64, so each value shows
        // whether its part was taken.
        Assert.Equal(settings ? 7 : 0, (int)Ui(() => ((NumericUpDown)Get<Control>(Setting(ui, "Mic Gain"), "uiElement")).Value));
        Assert.Equal(tuning ? 5 : 0, (int)Ui(() => Nud("xtal671").Value));
        Assert.Equal(settings ? 14500000 : -1, BitConverter.ToInt32(UI.EEPROM, 64));
    }

    [Fact]
    public void BandPlanCsvExportImportsBack()
    {
        UI ui = App();
        DataGridView g = Get<DataGridView>(ui, "BandPlanGrid");
        // Row 1 holds 430-440 MHz with a comment.
        FillBand(g, 1, "430", "440", "x");
        string file = Tmp(".csv");
        WithFile(ui, "BandplanCVSExportMenu_Click", file);
        // Reloading the default between the export and the import leaves only the CSV to restore
        // row 1.
        App();
        WithFile(ui, "ImportButton_Click", file);
        Assert.Equal("NFW Band Plan CSV imported.", Status(ui));
        Assert.Equal(new[] { "430.00000", "440.00000", "True", "FM", "Narrow", "True", "20" }, Row(g, 1).Take(7));
        Call(ui, "CommitPlan");
        // Row 1's record starts 10 bytes after row 0's, so +18 is its power byte and flag byte.
        // They hold the same 20 and 0xA3 as the 2m band.
        Assert.Equal(new byte[] { 20, 0xA3 }, Bytes(UI.EEPROM, 0x1A02 + 18, 2));
    }

    [Theory]
    [InlineData("ExportPresetsCSVMenu_Click")]
    public void PresetsCsvExportImportsBackIntoTheImage(string handler)
    {
        UI ui = App();
        Edit(Get<DataGridView>(ui, "ScanPresetGrid"), 1, 3, "446.1");
        // A label with a comma checks the CSV quoting.
        Edit(Get<DataGridView>(ui, "ScanPresetGrid"), 8, 3, "PMR,1");
        Edit(Get<DataGridView>(ui, "DTMFGrid"), 1, 2, "555*");
        Edit(Get<DataGridView>(ui, "DTMFGrid"), 2, 2, "Gate");
        string file = Tmp(".csv");
        WithFile(ui, handler, file);
        App();
        WithFile(ui, "ImportButton_Click", file);
        Assert.Equal("Presets CSV imported.", Status(ui));
        // 446.1 MHz in 10 Hz units is 44610000.
        Assert.Equal((44610000, "PMR,1"), (Presets.GetValue(3, 0, 4), Presets.GetName(3)));
        Assert.Equal(("555*", "Gate"), (DTMF.GetDTMF(2), DTMF.GetLabel(2)));
    }

    [Fact]
    public void ImportedDtmfLabelIsCutToSevenBytes()
    {
        UI ui = App();
        // Four tuning bytes are read first, to check that the import does not spill into them.
        byte[] tuning = Bytes(UI.EEPROM, 0x1DE0, 4);
        string file = Tmp(".csv");
        // Preset number 39 of type dtmf lands at DTMF index 19, and its label LongLabel99 is cut
        // to its first seven bytes.
        File.WriteAllText(file, "PresetNumber,Type,StartFreq_Sequence,EndFreq,Step,Resume,Persist,Modulation,Ultrascan,Label\r\n39,dtmf,1,,,,,,,LongLabel99\r\n");
        WithFile(ui, "ImportButton_Click", file);
        Assert.Equal("LongLab", DTMF.GetLabel(19));
        Assert.Equal(tuning, Bytes(UI.EEPROM, 0x1DE0, 4));
    }

    [Fact]
    public void SettingsCsvExportImportsBackWithCommaTitles()
    {
        UI ui = App();
        // Titles with commas inside must survive the CSV round trip as a single field.
        SetSetting(ui, "LCD Timeout (Seconds, 0=Off)", "30");
        SetSetting(ui, "Scan Update (1/10 Seconds, 0=Off)", "7");
        SetSetting(ui, "PTT Mode", "Single");
        string file = Tmp(".csv");
        WithFile(ui, "SettingsExportMenu_Click", file);
        App();
        WithFile(ui, "ImportButton_Click", file);
        Assert.Equal("Settings CSV imported.", Status(ui));
        // The values are 30, 7, and item 1 for Single, each at its own setting address.
        Assert.Equal(new byte[] { 30, 7, 1 }, new[] { UI.EEPROM[0x1900 + 0x1A], UI.EEPROM[0x1900 + 0x59], UI.EEPROM[0x1900 + 0x0C] });
    }

    [Fact]
    public void TuningCsvExportImportsBack()
    {
        UI ui = App();
        Ui(() =>
        {
            Nud("vhfCap").Value = 250;
            Sliders[2].Value = 33;
            Nud("xtal671").Value = 4;
        });
        string file = Tmp(".csv");
        AnswerFileDialog(file);
        // There is no named handler here: the export is the first item of the tuning tab's context
        // menu, so the answerer is queued by hand.
        Ui(() => Get<TabControl>(ui, "TuningTabControl").ContextMenuStrip.Items[0].PerformClick());
        App();
        WithFile(ui, "ImportButton_Click", file);
        Assert.Equal("Tuning2 CSV imported.", Status(ui));
        // Slider 2 lands at 0x1E00+30, following the ten-byte spacing of sliders 0 and 1.
        Assert.Equal(new byte[] { 250, 4, 33 }, new[] { UI.EEPROM[0x1DE0 + 31], UI.EEPROM[0x1DE0 + 27], UI.EEPROM[0x1E00 + 30] });

        // Caps out of range or empty are clamped, as the sliders are.
        File.WriteAllText(file, "TuningEntry,Type,Value\r\n1,VhfCap,300\r\n2,UhfCap,\r\n");
        WithFile(ui, "ImportButton_Click", file);
        Assert.Equal("Tuning2 CSV imported.", Status(ui));
        // 300 is clamped to 255 for the VHF cap, and the empty UHF cap becomes 1.
        Assert.Equal(new byte[] { 255, 1 }, new[] { UI.EEPROM[0x1DE0 + 31], UI.EEPROM[0x1DE0 + 29] });
    }
    /// <summary>
    /// Reads columns 2-7 and 9-11: name, RX, TX, RX tone, TX tone, power byte, groups, bandwidth
    /// and modulation.
    /// </summary>
    static string[] Channel(UI ui, int row) => Ui(() => new[] { 2, 3, 4, 5, 6, 7, 9, 10, 11 }.Select(c => $"{Get<DataGridView>(ui, "ChannelGrid")[c, row].Value}").ToArray());

    [Fact]
    public void TidradioFileImportsChannels()
    {
        UI ui = App();
        // The file is zeros except for what is set below. Channel records are 16 bytes each, from
        // offset 16.
        byte[] tid = new byte[0x1DB0];
        // channel 1: 146.52 MHz BCD, TX tone 88.5 (BCD tenths), RX tone D023 inverted, high power, narrow
        byte[] one = [0x00, 0x20, 0x65, 0x14, 0x00, 0x20, 0x65, 0x14, 0x85, 0x08, 0x23, 0xC0, 0, 0, 0x18];
        one.CopyTo(tid, 16);
        // channel 2: 446.00625 MHz, no tones, low power, wide, not in the active bitmap
        byte[] two = [0x25, 0x06, 0x60, 0x44, 0x25, 0x06, 0x60, 0x44, 0xFF, 0xFF, 0xFF, 0xFF];
        two.CopyTo(tid, 32);
        // Names are 8 bytes each from 0xD30: SIMPLEX1 for the first channel and PMR1 for the
        // second.
        System.Text.Encoding.ASCII.GetBytes("SIMPLEX1PMR1").CopyTo(tid, 0xD30);
        tid[0x1920] = 1;
        string file = Tmp(".txt");
        File.WriteAllBytes(file, tid);
        WithFile(ui, "ImportButton_Click", file);
        // Frequencies are BCD read little-endian, so 00 20 65 14 is 14652000, or 146.52000 MHz.
        // High power gives power byte 255, and the second channel's low power gives 35.
        Assert.Equal(new[] { "SIMPLEX1", "146.52000", "146.52000", "D023I", "88.5", "255", "", "Narrow", "Auto" }, Channel(ui, 0));
        Assert.Equal(new[] { "PMR1", "446.00625", "446.00625", "Off", "Off", "35", "A", "Wide", "Auto" }, Channel(ui, 1));
        // Row 2 has nothing set in the file and stays inactive.
        Assert.False(Get<FwChannel[]>(ui, "channels")[2].Active);
    }

    [Fact]
    public void ChirpCsvImportsChannels()
    {
        UI ui = App();
        string file = Tmp(".csv");
        File.WriteAllText(file, "Location,Name,Frequency,Duplex,Offset,Tone,rToneFreq,cToneFreq,DtcsCode,DtcsPolarity,RxDtcsCode,CrossMode,Mode,TStep,Skip,Power,Comment\r\n" +
            "1,Rpt,147.000000,+,0.600000,Tone,100.0,88.5,023,NN,023,Tone->Tone,FM,5.00,,5.0W,\r\n" +
            "2,Split,446.000000,split,145.000000,DTCS,88.5,88.5,023,RN,025,Tone->Tone,NFM,5.00,S,2.5W,BC\r\n" +
            "3,Off,162.550000,off,0,,88.5,88.5,023,NN,023,Tone->Tone,AM,5.00,,5W,\r\n" +
            "4,Low,5.000000,,0,,88.5,88.5,023,NN,023,Tone->Tone,FM,5.00,,5W,\r\n");
        WithFile(ui, "ImportButton_Click", file);
        Assert.Equal("CHIRP Channel CSV imported.", Status(ui));
        // Duplex + with a 0.6 offset gives TX 147.6. Tone mode uses rToneFreq 100.0 as the TX tone
        // and leaves RX Off. 5.0W maps to 255, and the empty comment gives group A.
        Assert.Equal(new[] { "Rpt", "147.00000", "147.60000", "Off", "100.0", "255", "A", "Wide", "FM" }, Channel(ui, 0));
        // split takes Offset as the TX frequency itself. DTCS gives D023I as the TX tone. NFM
        // shows Narrow, 2.5W gives 128, and the comment BC becomes the groups.
        Assert.Equal(new[] { "Split", "446.00000", "145.00000", "Off", "D023I", "128", "BC", "Narrow", "FM" }, Channel(ui, 1));
        // Duplex off keeps TX equal to RX, with power byte 0 and AM modulation.
        Assert.Equal(new[] { "Off", "162.55000", "162.55000", "Off", "Off", "0", "A", "Narrow", "AM" }, Channel(ui, 2));
        // 5 MHz is below the 18 MHz lowest RX, and the fourth row stays inactive.
        Assert.False(Get<FwChannel[]>(ui, "channels")[3].Active);
    }
}
