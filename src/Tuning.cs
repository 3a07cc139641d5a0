/*
 * Tuning builds the tuning tabs and keeps two 256-byte power tables and a 32-byte settings block
 * inside UI.EEPROM in step with the controls. Init creates the controls and must run before
 * Import, Export or RecalcCurve, which use the control fields it fills. Each band has 25 sliders,
 * one for every tenth table entry, and RecalcCurve reloads the controls from Settings, limits and
 * interpolates both tables, and hides sliders beyond each cap. A user edit writes the EEPROM,
 * calls RecalcCurve and then the CalChange callback. The supressChangeEvent flag stops
 * RecalcCurve's own control updates from re-entering those handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace welvaNor
{
    public static class Tuning
    {
        static TableLayoutPanel vhfgrid = null, uhfgrid = null;
        static NumericUpDown vhfCap = null, uhfCap = null, xtal671 = null;
        /// <summary>
        /// Supplied by Init and called after each user edit to a cap or a slider.
        /// </summary>
        static Action? CalChange = null;
        /// <summary>
        /// Fixed windows into UI.EEPROM: VHF table at 0x1E00–0x1EFF and UHF at 0x1F00–0x1FFF.
        /// Settings covers the 32 bytes just before them, where byte 31 is the VHF cap, 30 the VHF
        /// last value, 29 the UHF cap, 28 the UHF last value and 27 the signed crystal value.
        /// </summary>
        public static SubArray VhfTable { get; } = new SubArray(UI.EEPROM, 0x1E00, 256);
        public static SubArray UhfTable { get; } = new SubArray(UI.EEPROM, 0x1F00, 256);
        public static SubArray Settings { get; } = new SubArray(UI.EEPROM, 0x1DE0, 32);
        /// <summary>
        /// Slider j of a band drives table entry (j + 1) * 10, so entries 10 through 250.
        /// </summary>
        static readonly List<TrackBar> vhfTBs = new List<TrackBar>(), uhfTBs = new List<TrackBar>();
        /// <summary>
        /// True only while RecalcCurve updates controls, so their ValueChanged handlers skip
        /// writing and recalculating.
        /// </summary>
        static bool supressChangeEvent = false;
        /// <summary>
        /// Rows with an unknown type are ignored, and values that fail to parse become 0. Cap and
        /// crystal values are clamped to their controls' ranges, like the slider values. The
        /// sliders are assigned while change events are still active, so each slider handler writes
        /// its table and recalculates on its own.
        /// </summary>
        public static void Import(Dictionary<int, CsvData> csv)
        {
            foreach (var row in csv.Values)
            {
                string type = row.Get("type", string.Empty);
                var avalue = row.Get("value", string.Empty);
                decimal value = decimal.TryParse(avalue, out decimal result) ? result : 0;
                if (type == "VhfCap")
                    vhfCap.SafeSet(value);
                else if (type == "UhfCap")
                    uhfCap.SafeSet(value);
                else if (type == "Xtal671")
                    xtal671.SafeSet(value);
                else if (type == "VhfTable" || type == "UhfTable")
                {
                    var tbs = type == "VhfTable" ? vhfTBs : uhfTBs;
                    for (int i = 0; i < 25; i++)
                    {
                        // Column names are the set numbers: i = 0 reads column "10", and i = 24
                        // reads column "250".
                        int set = (i + 1) * 10;
                        var row_str = row.Get($"{set}", "0");
                        var row_val = int.TryParse(row_str, out int row_result) ? row_result : 0;
                        tbs[i].Value = row_val.Clamp(0, 99);
                    }
                }
            }
            // A final pass after all rows, so the tables end up consistent with any caps set here.
            RecalcCurve();
        }
        public static void Export()
        {
            using (var sfd = new SaveFileDialog())
            {
                sfd.Title = "Save Tuning Data CSV";
                sfd.Filter = "CSV Files|*.csv";
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // The header has 28 columns. Table rows leave Value empty because each slider
                    // value is written with a leading comma, which places the 25 values under the
                    // 10 to 250 headers that Import reads.
                    string str = "TuningEntry,Type,Value,10,20,30,40,50,60,70,80,90,100,110,120,130,140,150,160,170,180,190,200,210,220,230,240,250\r\n";
                    str += $"1,VhfCap,{vhfCap.Value:F0},,,,,,,,,,,,,,,,,,,,,,,,,\r\n";
                    str += $"2,UhfCap,{uhfCap.Value:F0},,,,,,,,,,,,,,,,,,,,,,,,,\r\n";
                    str += $"3,Xtal671,{xtal671.Value:F0},,,,,,,,,,,,,,,,,,,,,,,,,\r\n";
                    str += $"4,VhfTable,";
                    for (int i = 0; i < 25; i++)
                        str += $",{vhfTBs[i].Value}";
                    str += "\r\n5,UhfTable,";
                    for (int i = 0; i < 25; i++)
                        str += $",{uhfTBs[i].Value}";
                    str += "\r\n";
                    try
                    {
                        System.IO.File.WriteAllText(sfd.FileName, str);
                    }
                    catch
                    {
                        // Any exception from the write is reduced to this message.
                        MessageBox.Show("Error saving CSV file");
                    }
                }
            }
        }
        public static void RecalcCurve()
        {
            // Loads the controls from Settings, then writes back whatever values they hold. A
            // stored value outside a control's range is therefore replaced by the clamped value.
            supressChangeEvent = true;
            vhfCap.SafeSet(Settings[31]);
            uhfCap.SafeSet(Settings[29]);
            // The crystal byte is read as signed, so 0xFF shows as -1, and it is stored back the
            // same way.
            xtal671.SafeSet((sbyte)Settings[27]);
            Settings[31] = (byte)vhfCap.Value;
            Settings[29] = (byte)uhfCap.Value;
            Settings[27] = (byte)(sbyte)xtal671.Value;
            for (int i = 0; i < 2; i++)
            {
                var table = i == 0 ? VhfTable : UhfTable;
                List<TrackBar> tbs = i == 0 ? vhfTBs : uhfTBs;
                int last_val = 0;
                int tcap = Settings[i == 0 ? 31 : 29];
                // vhfTBs.Count bounds both bands; both lists hold 25 sliders.
                for (int j = 0; j < vhfTBs.Count; j++)
                {
                    int set = (j + 1) * 10;
                    int value = table[set];
                    // Anchors above 99 (0x63) are cut to 99, the slider maximum.
                    if (value > 0x63)
                        value = 0x63;
                    // The cap is rounded up to a multiple of ten. With a cap of 95, sets 10–100
                    // stay visible, and sets 110–250 are hidden and copy the last visible value.
                    bool visible = set <= Math.Ceiling(tcap / 10.0) * 10;
                    if (!visible)
                        value = last_val;
                    table[set] = (byte)value;

                    tbs[j].Visible = visible;
                    tbs[j].Value = visible ? value : last_val;
                    // Fills the nine entries between the previous anchor and this one by linear
                    // steps, truncated. With anchors 20 and 30, entries 21–29 become 21…29. For
                    // set 10 the start is 0, so entries 1–9 ramp up from zero.
                    var table_before = j == 0 ? 0 : table[set - 0xa];
                    var table_val_diff = (table[set] - table_before) / 10.0;
                    for (int set_index = 1; set_index < 10; set_index++)
                    {
                        var delta = (int)(table_before + (table_val_diff * set_index));
                        table[set - 10 + set_index] = (byte)delta.Clamp(0, 0x63);
                    }
                    last_val = value;
                }
                // Entries 251–255 lie past the last anchor and take its value, which is also kept
                // in Settings byte 30 or 28.
                table[0xfb] = table[0xfc] = table[0xfd] = table[0xfe] = table[0xff] = (byte)last_val;
                Settings[i == 0 ? 30 : 28] = (byte)last_val;
            }
            supressChangeEvent = false;
            // Entry 0 of each table is set to a fixed byte after interpolation, so it never keeps
            // a ramp value.
            VhfTable[0] = 0x57;
            UhfTable[0] = 0xd1;
        }
        /// <summary>
        /// Builds a ramp rising by peakW/peakS per entry up to entry peakS, bent by a sine offset:
        /// 0.8 times sin(π..2π) over the first half and 0.5 times sin(0..π) over the second. After
        /// that the value stays flat. Each entry is clamped to 0..peakW and stored in tenths. With
        /// peakW 5 and peakS 100, entry 25 gives 1.3 − 0.8 = 0.5, stored as 5, and entry 50 gives
        /// 2.55, stored as 25.
        /// </summary>
        private static void StandardCurve(decimal peakW, decimal peakS, SubArray table)
        {
            decimal pwPs = peakW / peakS;
            decimal delta = 0, lastPower = 0;
            var v2 = (double)peakS / 2;
            var v1 = (double)peakS;
            for (int i = 0; i < 0x100; i++)
            {
                decimal offset = 0;
                if (i < peakS)
                {
                    double arg;
                    if (i < v2)
                        arg = (i / v2) * Math.PI + Math.PI;
                    else
                        arg = ((i - v2) / (v1 - v2)) * Math.PI;
                    offset = (decimal)(Math.Sin(arg) * (i > v2 ? .5 : .8));
                    delta += pwPs;
                }
                else
                    delta = lastPower;
                var pwr = delta + offset;
                lastPower = pwr;
                if (pwr < 0)
                    pwr = 0;
                if (pwr > peakW)
                    pwr = peakW;
                table[i] = (byte)(pwr * 10);
            }
        }
        /// <summary>
        /// Tab pages 0, 1 and 2 receive the VHF grid, the UHF grid and the cap/crystal panel.
        /// </summary>
        public static void Init(TabControl tabControl, Action calChange)
        {
            CalChange = calChange;

            var ts = new ContextMenuStrip();
            ts.Items.Add("Export CSV").Click += (s, e) =>
            {
                Export();
            };
            tabControl.ContextMenuStrip = ts;

            var cms = new ContextMenuStrip();
            var cmsi = cms.Items.Add("Standard Curve");
            cmsi.Click += (s, e) =>
            {
                // A slider's Tag is true for VHF. The curve peaks at the 250 slider's watts and at
                // the band's cap, and RecalcCurve then refits the sliders to the new table.
                var obj = cms.SourceControl as TrackBar;
                if (obj != null && obj.Tag is bool b)
                {
                    decimal pw = (b ? vhfTBs : uhfTBs)[24].Value / 10.0m;
                    decimal ps = (b ? vhfCap : uhfCap).Value;
                    StandardCurve(pw, ps, b ? VhfTable : UhfTable);
                    RecalcCurve();
                }
            };
            var flp = new FlowLayoutPanel() { FlowDirection = FlowDirection.LeftToRight, Dock = DockStyle.Fill };
            var label = new Label() { AutoSize = true, ForeColor = Color.LimeGreen, Text = "VHF Power Setting Cap", Anchor = AnchorStyles.None, TextAlign = ContentAlignment.MiddleCenter };
            flp.SetFlowBreak(label, true);
            vhfCap = new NumericUpDown() { Minimum = 1, Maximum = 255, TextAlign = HorizontalAlignment.Right };
            vhfCap.ValueChanged += (s, e) =>
            {
                if (!supressChangeEvent)
                {
                    Settings[31] = (byte)vhfCap.Value;
                    RecalcCurve();
                    CalChange();
                }
            };
            flp.Controls.Add(vhfCap);
            flp.Controls.Add(label);
            label = new Label() { AutoSize = true, ForeColor = Color.Orange, Text = "UHF Power Setting Cap", Anchor = AnchorStyles.None, TextAlign = ContentAlignment.MiddleCenter };
            flp.SetFlowBreak(label, true);
            uhfCap = new NumericUpDown() { Minimum = 1, Maximum = 255, TextAlign = HorizontalAlignment.Right };
            uhfCap.ValueChanged += (s, e) =>
            {
                if (!supressChangeEvent)
                {
                    Settings[29] = (byte)uhfCap.Value;
                    RecalcCurve();
                    CalChange();
                }
            };
            flp.Controls.Add(uhfCap);
            flp.Controls.Add(label);
            label = new Label() { AutoSize = true, ForeColor = Color.Yellow, Text = "XTAL 671", Anchor = AnchorStyles.None, TextAlign = ContentAlignment.MiddleCenter };
            flp.SetFlowBreak(label, true);
            xtal671 = new NumericUpDown() { Minimum = -128, Maximum = 127, TextAlign = HorizontalAlignment.Right };
            // Unlike the caps, the crystal value is only stored: no recalculation and no CalChange
            // call.
            xtal671.ValueChanged += (s, e) =>
            {
                Settings[27] = (byte)(sbyte)xtal671.Value;
            };
            flp.Controls.Add(xtal671);
            flp.Controls.Add(label);
            tabControl.TabPages[2].Controls.Add(flp);

            // Each grid has 25 columns in three rows: power label on top, slider in the middle,
            // set number below.
            vhfgrid = new TableLayoutPanel() { ColumnCount = 25, RowCount = 3, Dock = DockStyle.Fill };
            uhfgrid = new TableLayoutPanel() { ColumnCount = 25, RowCount = 3, Dock = DockStyle.Fill };
            tabControl.TabPages[0].Controls.Add(vhfgrid);
            tabControl.TabPages[1].Controls.Add(uhfgrid);
            for (int i = 0; i < 2; i++)
            {
                var tlp = i == 0 ? vhfgrid : uhfgrid;
                tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 50));
                tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 1));
                tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 50));
                var table = i == 0 ? VhfTable : UhfTable;
                List<TrackBar> tbs = i == 0 ? vhfTBs : uhfTBs;
                for (int j = 0; j < 25; j++)
                {
                    tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 1));
                    int set = (j + 1) * 10;
                    var tb = new TrackBar() { Orientation = Orientation.Vertical, Anchor = AnchorStyles.Top | AnchorStyles.Bottom, TickStyle = TickStyle.Both, Maximum = 99, Minimum = 0, TickFrequency = 10, AutoSize = true, ContextMenuStrip = cms, SmallChange = 1, LargeChange = 1, Tag = i == 0 };
                    tb.MouseWheel += Tb_MouseWheel;
                    tbs.Add(tb);
                    var setlabel = new Label() { ForeColor = Color.LimeGreen, Text = $"{set}", Anchor = AnchorStyles.None, TextAlign = ContentAlignment.MiddleCenter };
                    var powerlabel = new Label() { ForeColor = Color.Yellow, Text = "0.0W", Anchor = AnchorStyles.None, TextAlign = ContentAlignment.MiddleCenter };
                    tlp.SetColumn(tb, j);
                    tlp.SetRow(tb, 1);
                    tlp.Controls.Add(tb);
                    tlp.SetColumn(setlabel, j);
                    tlp.SetRow(setlabel, 2);
                    tlp.Controls.Add(setlabel);
                    tlp.SetColumn(powerlabel, j);
                    tlp.SetRow(powerlabel, 0);
                    tlp.Controls.Add(powerlabel);

                    // The watt label updates even during RecalcCurve (37 shows as "3.7W"), but the
                    // table is only written for user changes.
                    tb.ValueChanged += (s, e) =>
                    {
                        powerlabel.Text = $"{tb.Value / 10.0:F1}W";
                        if (!supressChangeEvent)
                        {
                            table[set] = (byte)tb.Value;
                            RecalcCurve();
                            CalChange();
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Moves one step per wheel event whatever the Delta size, and marks the event handled so
        /// the TrackBar's own wheel scrolling does not also apply.
        /// </summary>
        private static void Tb_MouseWheel(object? sender, MouseEventArgs e)
        {
            if (sender is TrackBar tb)
            {
                if (e.Delta > 0)
                {
                    if (tb.Value < tb.Maximum)
                        tb.Value += 1;
                }
                else if (tb.Value > tb.Minimum)
                    tb.Value -= 1;
                ((HandledMouseEventArgs)e).Handled = true;
            }
        }
    }
}
