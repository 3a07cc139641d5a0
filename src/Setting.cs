/*
 * Each Setting is a two-column panel row that ties one label and one input control to bytes in the
 * shared Data array over UI.EEPROM. A constructor records the kind of setting (on/off, options,
 * number, signed number or text) and calls Construct. Construct registers the row by title, builds
 * the control and calls UpdateValue, which loads the control from the bytes and repairs
 * out-of-range bytes in place. Change handlers then write every edit straight back to Data. Static
 * helpers export and import the title registry as CSV and pack or unpack a disabled-menu list into
 * a bitfield at offsets 62 to 70, marked valid by 0xAB at offset 71.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace welvaNor {
    public class Setting : TableLayoutPanel {
        static readonly Color cBG = Color.FromArgb(30, 30, 30), lFG = Color.FromArgb(255, 255, 180);
        /// <summary>
        /// Set in Construct for the setting titled "TX Filter Trans (MHz)" and read by IsVHF; if
        /// that title is built more than once, the last control built wins.
        /// </summary>
        static NumericUpDown? txTrans = null;
        public static SubArray Data { get; } = new SubArray(UI.EEPROM, 6400, 128);
        /// <summary>
        /// The stored integer equals the displayed value times mag, so with decimals 2 a shown 1.25
        /// is stored as 125.
        /// </summary>
        int decimals, mag = 1;
        Control? uiElement = null;
        /// <summary>
        /// Keyed by title, so a later setting with the same title replaces the earlier one here,
        /// and only the later one is exported or imported.
        /// </summary>
        static readonly Dictionary<string, Setting> allSettings = [];
        private readonly ColumnStyle leftCol = new(SizeType.Absolute, 300F);
        private readonly ColumnStyle rightCol = new(SizeType.Absolute, 200F);
        public string Title { get; private set; } = string.Empty;
        public int Min { get; private set; }
        public int Max { get; private set; } = 1;
        public int Address { get; private set; }
        public string[] Options { get; private set; } = [];
        public bool Word { get; private set; }
        public int Decimals {
            get => decimals;
            private set {
                decimals = value;
                // For example, decimals 0 gives mag 1 and decimals 3 gives mag 1000; Construct
                // reads mag, so Decimals must be set first.
                mag = (int)Math.Pow(10d, decimals); // config magnitude
            }
        }
        public SettingType SType { get; private set; }
        /// <summary>
        /// These casts assume SType matches the control built in Construct; the wrong accessor
        /// throws InvalidCastException.
        /// </summary>
        private NumericUpDown UiNUD => (NumericUpDown)uiElement!;
        private CheckBox UiCheck => (CheckBox)uiElement!;
        private ComboBox UiCombo => (ComboBox)uiElement!;
        private TextBox UiTextBox => (TextBox)uiElement!;
        static Setting() {
            // A static constructor runs once, before any Setting is built or any static member is
            // used, so the marker is written before settings are read.
            SubArray.Copy(Converter.GetBytes((UInt16)55343), 0, Data, 0, 2); // magic number at EEPROM[0] for EEPROM set defaults
        }
        // options settings
        public static string[] AfFiltersOptions { get; } = ["All", "Hi-Pass + Lo-Pass", "Hi-Pass + De-emf", "Hi-Pass Only", "Lo-Pass + De-emf", "Lo-Pass Only", "De-emphasis Only", "None", "FSK Mode"];
        public static string[] IfOptions { get; } = ["8.46", "7.25", "6.35", "5.64", "5.08", "4.62", "4.23"];
        public static string[] SBarStyleOptions { get; } = ["Segment", "Stepped", "Solid"];
        public static string[] PttOptions { get; } = ["Dual", "Single", "Hybrid"];
        public static string[] PinOptions { get; } = ["Off", "Unlock", "Power On"];
        public static string[] WakeOptions { get; } = ["Keys + RX", "Keys Only", "Dimmer"];
        public static string[] ToneOptions { get; } = ["Off", "On"];
        public static string[] KeytoneOptions { get; } = ["Off", "On", "Differential", "Voice"];
        public static string[] BattOptions { get; } = ["Off", "Icon", "Percent", "Voltage"];
        public static string[] ExpandOptions { get; } = ["Off", "1:2", "1:3", "1:4"];
        public static string[] SteOptions { get; } = ["Off", "RX", "TX", "Both"];
        public static string[] BandwidthOptions { get; } = ["Wide", "Narrow"];
        public static string[] AllStarOptions { get; } = ["Off", "COS", "USB", "Inverted COS"];
        public static string[] VfoDisableOptions { get; } = ["Enabled", "Disabled", "RX Only"];

        /// <summary>
        /// Uses the TX Filter Trans control's current value as the cutoff, or 280 while that
        /// control has not been built.
        /// </summary>
        public static bool IsVHF(decimal freq) => freq < (txTrans?.Value ?? 280);

        /// <summary>
        /// Loads the control from Data, first forcing any stored value the control cannot show back
        /// into range and writing that corrected value to Data.
        /// </summary>
        public void UpdateValue() {
            switch (SType) {
            case SettingType.Text:
                // Reads exactly Max bytes and trims NUL padding from both ends.
                UiTextBox.Text = Encoding.ASCII.GetString(Data, Address, Max).Trim('\0');
                break;
            case SettingType.OnOff:
                if (Data[Address] > 1)
                    Data[Address] = 0; // fix invalid value
                UiCheck.Checked = Data[Address] == 1;
                break;
            case SettingType.Options:
                if (Data[Address] >= Options.Length)
                    Data[Address] = 0; // fix invalid value
                UiCombo.SelectedIndex = Data[Address];
                break;
            default:
                int val;
                if (!Word)
                    val = SType == SettingType.Number ? Data[Address] : (sbyte)Data[Address];
                else
                    val = Converter.ToUInt16(Data, Address);
                // For example, with Min 0 and Max 10, a stored byte of 200 is clamped to 10 and 10
                // is written back, so Data and the control agree.
                if (val < Min || val > Max) {
                    val = val.Clamp(Min, Max);
                    if (Word)
                        SubArray.Copy(Converter.GetBytes((UInt16)(val & 0xFFFF)), 0, Data, Address, 2);
                    else
                        Data[Address] = (byte)(val & 0xFF);
                }
                // Dividing by mag turns the stored integer into the shown value, e.g. 125 with mag
                // 100 shows 1.25.
                UiNUD.Value = (decimal)val / mag;
                break;
            }
        }
        /// <summary>
        /// Matches CSV rows to settings by their title field and sets the control; the control's
        /// change handler then writes Data. Rows with unknown titles are skipped, and a parse error
        /// or a number outside the control's range throws and is swallowed, leaving that setting
        /// unchanged.
        /// </summary>
        public static void Import(Dictionary<int, CsvData> csv) {
            foreach (var setting in csv.Values) {
                string title = setting.Get("title", string.Empty);
                if (allSettings.TryGetValue(title, out Setting? s)) {
                    string val = setting.Get("value", string.Empty);
                    try {
                        switch (s.SType) {
                        case SettingType.Options:
                            ((ComboBox)s.uiElement!).SelectedItem = val;
                            break;
                        case SettingType.Number:
                        case SettingType.SNumber:
                            ((NumericUpDown)s.uiElement!).Value = decimal.Parse(val);
                            break;
                        case SettingType.Text:
                            ((TextBox)s.uiElement!).Text = val;
                            break;
                        case SettingType.OnOff:
                            ((CheckBox)s.uiElement!).Checked = bool.Parse(val);
                            break;
                        }
                    } catch {
                        // ignore
                    }
                }
            }
        }
        /// <summary>
        /// Each row is the running count, the quoted title, the SType name and the control's value.
        /// OnOff values are written as True or False, which bool.Parse in Import reads back.
        /// </summary>
        public static void Export() {
            string csv = "SettingNumber,Title,Type,Value\r\n";
            int num = 0;
            foreach (var setting in allSettings.Values) {
                // Titles are quoted, since some hold a comma. Text values are written without
                // quoting, so a comma in one moves later fields into extra columns.
                csv += $"{num++},\"{setting.Title}\",{setting.SType},";
                switch (setting.SType) {
                case SettingType.Options:
                    csv += $"{((ComboBox)setting.uiElement!).SelectedItem}";
                    break;
                case SettingType.Number:
                case SettingType.SNumber:
                    decimal val = ((NumericUpDown)setting.uiElement!).Value;
                    // Numbers are always written with two decimals, for example 5 becomes 5.00.
                    csv += $"{val:F2}";
                    break;
                case SettingType.Text:
                    csv += ((TextBox)setting.uiElement!).Text;
                    break;
                case SettingType.OnOff:
                    csv += $"{((CheckBox)setting.uiElement!).Checked}";
                    break;
                default:
                    break;
                }
                csv += "\r\n";
            }

            using SaveFileDialog sfd = new() {
                Title = "Export Settings CSV File",
                Filter = "CSV Files|*.csv"
            };
            // Nothing is written if the dialog is cancelled; a failed write only shows a message.
            if (sfd.ShowDialog() == DialogResult.OK) {
                try {
                    File.WriteAllText(sfd.FileName, csv);
                } catch {
                    MessageBox.Show("Error saving settings CSV");
                }
            }
        }
        /// <summary>
        /// Every constructor sets its fields before calling Construct, because Construct reads
        /// Title, SType, Max and the number bounds.
        /// </summary>
        public Setting(string title, int address) {
            SType = SettingType.OnOff;
            Address = address;
            Title = title;
            Construct();
        }
        public Setting(string title, int address, string[] options) {
            Address = address;
            SType = SettingType.Options;
            Options = options;
            Title = title;
            Construct();
        }
        public Setting(string title, int address, int min, int max, int decimals = 0, bool word = false) {
            Word = word;
            Address = address;
            // A negative minimum is the only thing that makes a setting signed, which changes how
            // UpdateValue reads the byte.
            SType = min < 0 ? SettingType.SNumber : SettingType.Number;
            Min = min;
            Max = max;
            Decimals = decimals;
            Title = title;
            Construct();
        }
        public Setting(string title, int address, string initvalue, int stringlength) {
            SType = SettingType.Text;
            Address = address;
            Title = title;
            Max = stringlength;
            // Building a text setting resets its bytes and copies initvalue in, cut to
            // stringlength, so whatever text was stored is replaced at construction; each char
            // keeps only its low 8 bits.
            SubArray.Fill(Data, 0, address, stringlength);
            for (int x = 0; x < initvalue.Length && x < stringlength; x++) {
                Data[address + x] = (byte)initvalue[x];
            }
            Construct();
        }
        private void Construct() {
            // Registration comes first, but Import and Export use uiElement, so they rely on
            // Construct having finished.
            allSettings[Title] = this;
            RowCount = 1;
            ColumnCount = 2;
            ColumnStyles.Add(leftCol);
            ColumnStyles.Add(rightCol);
            RowStyles.Add(new RowStyle(SizeType.AutoSize));
            AutoSize = true;
            Label label = new() {
                AutoSize = true,
                ForeColor = lFG,
                Text = Title
            };
            Controls.Add(label);
            SetColumn(label, 0);
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleRight;
            // UI
            switch (SType) {
            case SettingType.Text:
                uiElement = new TextBox() {
                    BackColor = cBG,
                    ForeColor = Color.White,
                    MaxLength = Max,
                    Text = Encoding.ASCII.GetString(Data, Address, Max).Trim('\0'),
                    Dock = DockStyle.Fill
                };
                // The handler is attached only after this first load, so filling the control does
                // not trigger a write back to Data.
                UpdateValue();
                UiTextBox.TextChanged += UiTextBox_TextChanged;
                break;
            case SettingType.OnOff:
                uiElement = new CheckBox() { 
                    AccessibleName = Title
                };
                UpdateValue();
                UiCheck.Checked = Data[Address] == 1;
                UiCheck.CheckedChanged += UiCheck_CheckedChanged;
                break;
            case SettingType.Options:
                uiElement = new ComboBox() {
                    AccessibleName = Title,
                    DropDownStyle = ComboBoxStyle.DropDownList,
                    Width = 200,
                    FlatStyle = FlatStyle.Flat,
                    BackColor = cBG,
                    ForeColor = Color.White
                };
                // Items are added in array order, so a combo index equals the stored byte value.
                foreach (string option in Options) {
                    UiCombo.Items.Add(option);
                }
                UpdateValue();
                UiCombo.SelectedIndexChanged += UiCombo_SelectedIndexChanged;
                break;
            default:
                // Value starts at the scaled Min so it lies within Minimum and Maximum before
                // UpdateValue sets the real value.
                uiElement = new NumericUpDown() {
                    AccessibleName = Title,
                    DecimalPlaces = decimals,
                    Minimum = (decimal)Min / mag,
                    Maximum = (decimal)Max / mag,
                    Value = (decimal)Min / mag,
                    TextAlign = HorizontalAlignment.Left,
                    BackColor = cBG,
                    ForeColor = Color.White,
                    Width = 200
                };
                if (Title.Equals("TX Filter Trans (MHz)")) {
                    txTrans = (NumericUpDown)uiElement;
                }
                UpdateValue();
                UiNUD.ValueChanged += UiNUD_ValueChanged;
                break;
            }
            Controls.Add(uiElement);
            SetColumn(uiElement, 1);
        }
        private void UiTextBox_TextChanged(object? sender, EventArgs e) {
            // Clears the whole field before copying, so shortening the text leaves no old bytes
            // behind; characters outside ASCII are encoded as '?'.
            SubArray.Fill(Data, 0, Address, Max);
            Encoding.ASCII.GetBytes(UiTextBox.Text).CopyToSA(Data, Address);
        }

        private void UiNUD_ValueChanged(object? sender, EventArgs e) {
            // Rounds back to the stored integer, e.g. 1.25 × 100 = 125. A one-byte value keeps
            // only its low 8 bits, so an SNumber of -1 is stored as 0xFF, and UpdateValue reads
            // that back as -1.
            int val = (int)Math.Round(UiNUD.Value * mag);
            if (Word)
                SubArray.Copy(Converter.GetBytes((UInt16)val), 0, Data, Address, 2);
            else
                Data[Address] = (byte)(val & 0xFF);
        }

        private void UiCheck_CheckedChanged(object? sender, EventArgs e) => Data[Address] = (byte)(UiCheck.Checked ? 1 : 0);

        /// <summary>
        /// A cleared selection (index -1) would be stored as 255, which UpdateValue later resets to
        /// 0.
        /// </summary>
        private void UiCombo_SelectedIndexChanged(object? sender, EventArgs e) => Data[Address] = (byte)UiCombo.SelectedIndex;

        /// <summary>
        /// Returns the disabled menu numbers as a space-separated list, or an empty string when the
        /// 0xAB marker is absent. Bits are read low to high, so menu number = (byte offset − 62) ×
        /// 8 + bit; for example, byte 63 holding 0x05 yields menus 8 and 10.
        /// </summary>
        public static string GetMenusDisabled() {
            int idx = 0;
            string menusDisabled = string.Empty;
            if (Data[71] == 0xAB) {
                for (int x = 62; x < 71; x++) { // 9, 0x3E...46
                    int val = Data[x];
                    for (int mask = 1; mask <= 128; mask <<= 1) { // 8 bits
                        if ((val & mask) != 0)
                            menusDisabled += $"{idx} ";
                        idx += 1;
                    }
                }
            }
            return menusDisabled.Trim();
        }
        /// <summary>
        /// Accepts numbers separated by commas, periods, semicolons or spaces. It always clears all
        /// nine bytes and sets the marker, so an empty or fully invalid string stores an empty
        /// list. Non-numbers and values outside 0 to 71 are skipped, and repeated numbers set the
        /// same bit again.
        /// </summary>
        public static void SetMenusDisabled(string csv) {
            csv = csv.Replace(',', ' ').Replace('.', ' ').Replace(';', ' ');
            while (csv.Contains("  ")) {
                csv = csv.Replace("  ", " ");
            }
            string[] numbers = csv.Trim().Split(' ');
            for (int x = 62; x < 71; x++) { // 9, 0x3E...0x46
                Data[x] = 0;
            }
            Data[71] = 0xAB;
            for (int y = 0; y < numbers.Length; y++) {
                if (int.TryParse(numbers[y], out int val)) {  // menu numbers valid
                    if (val >= 0 && val < 72) {
                        // Here mask holds the byte offset and idx the bit value; for example, 10
                        // gives byte 63 and idx 4.
                        int mask = val / 8 + 62;    // (>>3)  
                        int idx = (int)Math.Pow(2d, val % 8); // (% 8 idx);
                        Data[mask] = (byte)(Data[mask] | idx);
                    }
                }
            }
        }
    }
}
