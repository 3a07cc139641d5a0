using System.Globalization;
using System.Text;

namespace welvaNor
{
    /// <summary>
    /// One 32-byte channel slot of the image and the grid row that shows it. Slot layout: +0 u32 RX
    /// and +4 u32 TX in 10 Hz units, +8 u16 RX tone, +10 u16 TX tone, +12 u8 power (PWM), +13 u16
    /// groups (four 4-bit slots, slot 1 lowest, 1-15 = A-O), +15 u8 bits (0 bandwidth, 1-2
    /// modulation, 3 busy lock, 4 reversed, 5-6 PTT ID), +16 four zero bytes, +20 name (12 ASCII
    /// bytes, NUL padded). Setters write the slot and show the change in the row at once.
    /// </summary>
    public class FwChannel
    {
        public static SubArray Data { get; } = new(UI.EEPROM, 0, 200 * 32);

        /// <summary>
        /// A slot is active while its RX lies in 18-1300 MHz (1800000..130000000 in 10 Hz units).
        /// </summary>
        const uint MinRx = 1800000, MaxRx = 130000000;

        /// <summary>
        /// The values an activated empty slot gets: 144 MHz simplex, tones off, full power.
        /// </summary>
        const decimal DefaultFreq = 144m;
        const int DefaultPower = 255;

        readonly int slot;
        readonly DataGridViewRow row;
        readonly string number;

        public FwChannel(int index, DataGridViewRow row)
        {
            // Index -2 and -1 are the two host slots ahead of channel 1 (transmit offset and VFO
            // offset); channel index n is slot n + 2.
            slot = Data.Start + (index + 2) * 32;
            this.row = row;
            number = index switch { -2 => "TX Ofs", -1 => "VFO Ofs", _ => (index + 1).ToString() };
            row.Cells[1].Value = number;
        }

        #region Slot fields

        static byte[] Image => Data.Master;

        uint U32(int at) => Converter.ToUInt32(Image, slot + at);
        void U32(int at, uint value) => Array.Copy(Converter.GetBytes(value), 0, Image, slot + at, 4);
        ushort U16(int at) => Converter.ToUInt16(Image, slot + at);
        void U16(int at, ushort value) => Array.Copy(Converter.GetBytes(value), 0, Image, slot + at, 2);

        bool Bit(int bit) => (Image[slot + 15] & (1 << bit)) != 0;
        int Bits(int shift, int mask) => (Image[slot + 15] >> shift) & mask;
        void Bits(int shift, int mask, int value)
        {
            Image[slot + 15] = (byte)((Image[slot + 15] & ~(mask << shift)) | ((value & mask) << shift));
            Apply();
        }

        static uint ToUnits(decimal mhz) => (uint)Math.Round(mhz * 100000m).Clamp(0m, uint.MaxValue);

        public decimal RX
        {
            get => U32(0) / 100000m;
            set { U32(0, ToUnits(value)); Apply(); }
        }

        public decimal TX
        {
            get => U32(4) / 100000m;
            set { U32(4, ToUnits(value)); Apply(); }
        }

        public decimal RX_Tone
        {
            get => FromToneBits(U16(8));
            set { U16(8, ToToneBits(value)); Apply(); }
        }

        public decimal TX_Tone
        {
            get => FromToneBits(U16(10));
            set { U16(10, ToToneBits(value)); Apply(); }
        }

        public int Power
        {
            get => Image[slot + 12];
            set { Image[slot + 12] = (byte)value.Clamp(0, 255); Apply(); }
        }

        /// <summary>
        /// The name up to its first NUL; a longer name is cut to the 12 bytes of the slot.
        /// </summary>
        public string ChName
        {
            get => Encoding.ASCII.GetString(Image, slot + 20, 12).Split('\0')[0];
            set
            {
                byte[] name = new byte[12];
                byte[] text = Encoding.ASCII.GetBytes(value ?? string.Empty);
                Array.Copy(text, name, Math.Min(12, text.Length));
                Array.Copy(name, 0, Image, slot + 20, 12);
                Apply();
            }
        }

        /// <summary>
        /// The group letters of the four slots in slot order. The setter takes the letters A-O it
        /// is given (case ignored, repeats and other characters dropped) and keeps the first four.
        /// </summary>
        public string GroupString
        {
            get
            {
                ushort groups = U16(13);
                StringBuilder sb = new();
                for (int s = 0; s < 4; s++)
                {
                    int g = (groups >> (s * 4)) & 0xF;
                    if (g != 0)
                        sb.Append((char)('A' + g - 1));
                }
                return sb.ToString();
            }
            set
            {
                var letters = (value ?? string.Empty).ToUpperInvariant().Where(c => c >= 'A' && c <= 'O').Distinct().Take(4).ToArray();
                int groups = 0;
                for (int s = 0; s < letters.Length; s++)
                    groups |= (letters[s] - 'A' + 1) << (s * 4);
                U16(13, (ushort)groups);
                Apply();
            }
        }

        public ChannelBandwidth Bandwidth { get => (ChannelBandwidth)Bits(0, 1); set => Bits(0, 1, (int)value); }
        public RxModulation Modulation { get => (RxModulation)Bits(1, 3); set => Bits(1, 3, (int)value); }
        public bool BusyLock { get => Bit(3); set => Bits(3, 1, value ? 1 : 0); }
        public bool Reverse { get => Bit(4); set => Bits(4, 1, value ? 1 : 0); }
        public PTTIDs PTTID { get => (PTTIDs)Bits(5, 3); set => Bits(5, 3, (int)value); }

        public bool Active
        {
            get { uint rx = U32(0); return rx >= MinRx && rx <= MaxRx; }
            set
            {
                if (value)
                    Activate();
                else
                    Deactivate();
            }
        }

        #endregion

        /// <summary>
        /// An inactive slot gets plain defaults (see DefaultFreq); an active one is left as it is.
        /// </summary>
        public void Activate()
        {
            if (!Active)
            {
                Array.Clear(Image, slot, 32);
                U32(0, ToUnits(DefaultFreq));
                U32(4, ToUnits(DefaultFreq));
                Image[slot + 12] = DefaultPower;
            }
            Apply();
        }

        public void Deactivate()
        {
            SubArray.Fill(Data, 0xFF, slot - Data.Start, 32);
            Apply();
        }

        /// <summary>
        /// Shows the slot in its row; an inactive slot leaves every cell but the number blank.
        /// </summary>
        public void Apply()
        {
            DataGridViewCellCollection c = row.Cells;
            bool active = Active;
            c[0].Value = active;
            c[1].Value = number;
            c[2].Value = active ? ChName : string.Empty;
            c[3].Value = active ? $"{RX:F5}" : string.Empty;
            c[4].Value = active ? $"{TX:F5}" : string.Empty;
            c[5].Value = active ? Tone2String(U16(8)) : string.Empty;
            c[6].Value = active ? Tone2String(U16(10)) : string.Empty;
            c[7].Value = active ? Power.ToString() : string.Empty;
            c[8].Value = active ? PowerTable.PwmToWatts(Power, TX) : string.Empty;
            c[9].Value = active ? GroupString : string.Empty;
            c[10].Value = active ? Bandwidth.ToString() : null;
            c[11].Value = active ? Modulation.ToString() : null;
            c[12].Value = active && BusyLock;
            c[13].Value = active && Reverse;
            c[14].Value = active ? PTTID.ToString() : null;
        }

        /// <summary>
        /// Takes a finished text edit of the row into the slot. Text that does not parse (or an RX
        /// outside 18-1300 MHz) puts the last good value back. An RX typed into an inactive row
        /// activates it on that frequency (simplex); other edits of an inactive row are undone.
        /// Returns whether the grid must refresh.
        /// </summary>
        public bool ValidateEdit(int column)
        {
            if (column == 0 || column >= 10)
                return ValidateControl(column);
            if (column == 1)
                return false;
            string text = row.Cells[column].Value?.ToString()?.Trim() ?? string.Empty;
            if (!Active)
            {
                if (column == 3 && TryMHz(text, out decimal rx) && InRange(rx))
                {
                    Activate();
                    RX = TX = rx;
                }
                Apply();
                return true;
            }
            switch (column)
            {
                case 2:
                    ChName = text;
                    break;
                case 3:
                    if (TryMHz(text, out decimal rx) && InRange(rx))
                        RX = rx;
                    break;
                case 4:
                    if (TryMHz(text, out decimal tx))
                        TX = tx;
                    break;
                case 5:
                case 6:
                    if (TryTone(text, out decimal tone))
                    {
                        if (column == 5)
                            RX_Tone = tone;
                        else
                            TX_Tone = tone;
                    }
                    break;
                case 7:
                    if (int.TryParse(text, out int pwm) && pwm >= 0 && pwm <= 255)
                        Power = pwm;
                    break;
                case 8:
                    // The shown watts are rounded; left as shown, they keep the slot's power.
                    if (decimal.TryParse(text, out decimal watts) && watts >= 0 && text != PowerTable.PwmToWatts(Power, TX))
                        Power = PowerTable.WattsToPwm(watts, TX);
                    break;
                case 9:
                    GroupString = text;
                    break;
            }
            Apply();
            return true;
        }

        /// <summary>
        /// Check and list cells (Active, Bandwidth, Modulation, Busy Lock, Reversed, PTT ID) take
        /// effect as soon as they change; the edit is committed first so the cell holds the new
        /// value. Only Active changes an inactive row. Returns whether the grid must refresh.
        /// </summary>
        public bool ValidateControl(int column)
        {
            if (column != 0 && column < 10)
                return false;
            DataGridView? grid = row.DataGridView;
            if (grid != null && grid.IsCurrentCellDirty && grid.CurrentCell?.RowIndex == row.Index)
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            object? value = row.Cells[column].Value;
            if (column == 0)
            {
                Active = value is true;
                return true;
            }
            if (!Active)
            {
                Apply();
                return true;
            }
            string text = value?.ToString() ?? string.Empty;
            switch (column)
            {
                case 10:
                    if (Enum.TryParse(text, out ChannelBandwidth bw))
                        Bandwidth = bw;
                    break;
                case 11:
                    if (Enum.TryParse(text, out RxModulation mod))
                        Modulation = mod;
                    break;
                case 12:
                    BusyLock = value is true;
                    break;
                case 13:
                    Reverse = value is true;
                    break;
                case 14:
                    if (Enum.TryParse(text, out PTTIDs id))
                        PTTID = id;
                    break;
            }
            Apply();
            return true;
        }

        static bool InRange(decimal mhz) => ToUnits(mhz) is >= MinRx and <= MaxRx;

        static bool TryMHz(string text, out decimal mhz) => decimal.TryParse(text, out mhz) && mhz >= 0;

        #region Tones

        /// <summary>
        /// Tone values as the UI passes them: 0 off, a CTCSS tone in Hz (88.5), or a DCS code as
        /// 0x8000 | code, | 0x4000 when inverted (code is the value of the octal digits, D023 =
        /// 19). CTCSS is stored in tenths (885); a DCS value without a code (the menus' "Off")
        /// is stored as off.
        /// </summary>
        static ushort ToToneBits(decimal tone)
        {
            if (tone >= 0x8000)
            {
                int dcs = (int)Math.Min(tone, 0xFFFF);
                return (dcs & 0x3FFF) == 0 ? (ushort)0 : (ushort)dcs;
            }
            return (ushort)Math.Round(tone * 10m).Clamp(0m, 0x7FFF);
        }

        static decimal FromToneBits(ushort bits) => (bits & 0x8000) != 0 ? bits : bits / 10m;

        /// <summary>
        /// The text the grid shows: "Off", "88.5", "D023N" or "D023I".
        /// </summary>
        static string Tone2String(ushort bits)
        {
            if (bits == 0)
                return "Off";
            if ((bits & 0x8000) == 0)
                return $"{bits / 10m:F1}";
            return "D" + Convert.ToString(bits & 0x3FFF, 8).PadLeft(3, '0') + ((bits & 0x4000) != 0 ? "I" : "N");
        }

        static bool TryTone(string text, out decimal tone)
        {
            tone = 0;
            text = text.Trim().ToUpperInvariant();
            if (text == "OFF" || text.Length == 0)
                return true;
            if (text.Length >= 3 && text[0] == 'D' && (text[^1] == 'N' || text[^1] == 'I'))
            {
                string digits = text[1..^1];
                if (digits.Length == 0 || digits.Length > 4 || digits.Any(ch => ch < '0' || ch > '7'))
                    return false;
                tone = 0x8000 | Convert.ToInt32(digits, 8) | (text[^1] == 'I' ? 0x4000 : 0);
                return true;
            }
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out tone) && tone >= 0 && tone < 0x8000 / 10m;
        }

        /// <summary>
        /// Reads a shown tone text ("Off", "0", "88.5", "D023N", "D023I") back to its tone value;
        /// text that is none of these gives 0 (off).
        /// </summary>
        public static decimal String2Tone(string tone) => TryTone(tone ?? string.Empty, out decimal t) ? t : 0;

        #endregion

        #region Presets

        /// <summary>
        /// Whole slots for consecutive channels: RX = TX, tones off, FM, no groups, named
        /// prefix + number. Built on each read, so the byte order follows Converter.Endian.
        /// </summary>
        static byte[] PresetSlots(string prefix, decimal[] mhz, Func<int, int> power, Func<int, ChannelBandwidth> bandwidth)
        {
            byte[] slots = new byte[mhz.Length * 32];
            for (int i = 0; i < mhz.Length; i++)
            {
                int at = i * 32;
                Array.Copy(Converter.GetBytes(ToUnits(mhz[i])), 0, slots, at, 4);
                Array.Copy(Converter.GetBytes(ToUnits(mhz[i])), 0, slots, at + 4, 4);
                slots[at + 12] = (byte)power(i + 1);
                slots[at + 15] = (byte)((int)bandwidth(i + 1) | ((int)RxModulation.FM << 1));
                byte[] name = Encoding.ASCII.GetBytes($"{prefix}{i + 1}");
                Array.Copy(name, 0, slots, at + 20, Math.Min(12, name.Length));
            }
            return slots;
        }

        /// <summary>
        /// Power for the low-power services: the PWM value the TIDRADIO import uses for "low".
        /// </summary>
        const int LowPower = 35;

        /// <summary>
        /// GMRS 1-22 (simplex): 1-7 and 15-22 wide at full power, 8-14 (the 467 MHz interstitials)
        /// narrow at low power.
        /// </summary>
        public static byte[] PresetGMRS => PresetSlots("GMRS ",
        [
            462.5625m, 462.5875m, 462.6125m, 462.6375m, 462.6625m, 462.6875m, 462.7125m,
            467.5625m, 467.5875m, 467.6125m, 467.6375m, 467.6625m, 467.6875m, 467.7125m,
            462.5500m, 462.5750m, 462.6000m, 462.6250m, 462.6500m, 462.6750m, 462.7000m, 462.7250m,
        ], ch => ch is >= 8 and <= 14 ? LowPower : DefaultPower, ch => ch is >= 8 and <= 14 ? ChannelBandwidth.Narrow : ChannelBandwidth.Wide);

        /// <summary>
        /// PMR446 1-16: 446.00625 MHz in 12.5 kHz steps, narrow at low power.
        /// </summary>
        public static byte[] PresetPMR446 => PresetSlots("PMR ",
            [.. Enumerable.Range(0, 16).Select(i => 446.00625m + i * 0.0125m)],
            _ => LowPower, _ => ChannelBandwidth.Narrow);

        /// <summary>
        /// NOAA weather 1-7, receive only: power 0 with TX = RX, as the CHIRP import marks a
        /// receive-only channel.
        /// </summary>
        public static byte[] PresetNoaa => PresetSlots("NOAA ",
            [162.550m, 162.400m, 162.475m, 162.425m, 162.450m, 162.500m, 162.525m],
            _ => 0, _ => ChannelBandwidth.Wide);

        #endregion
    }
}
