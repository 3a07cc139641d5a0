/*
 * Shows the 20 program presets held in the EEPROM as rows of a grid, decoding each 20-byte record
 * into display text and encoding edited text back into bytes. A finished cell edit writes every
 * row back with RefreshToData and then re-reads all of them with RefreshFromData, so the grid
 * always shows the clamped values that were actually stored. Numeric fields go through GetValue
 * and SetValue, and the 8-character name goes through GetName and SetName. A record whose receive
 * frequency is out of range is reset to defaults, and its row is locked and blanked.
 */
using System.Text;

namespace welvaNor;

/// <summary>
/// Represents the 20 program presets stored at 6912 - 7311.
/// Each preset is 20 bytes.
/// </summary>

public static class Presets
{
    /// <summary>
    /// Row i of the grid is cached as rows[i], so Init must run before either refresh method
    /// indexes it.
    /// </summary>
    static readonly DataGridViewRow[] rows = new DataGridViewRow[20];

    /// <summary>
    /// 20 presets of 20 bytes each gives 400 bytes.
    /// </summary>
    public static SubArray Data { get; set; } = new(UI.EEPROM, 6912, 20 * 20);

    public static DataGridView Grid { get; set; } = null!;


    public static void Init(DataGridView grid)
    {
        Grid = grid;

        for (int i = 0; i < 20; i++)
        {
            grid.Rows.Add();
            // The row is taken as grid.Rows[i], which matches the index Rows.Add returned only if
            // the grid had no rows before Init.
            rows[i] = grid.Rows[i];
            {
                rows[i].Cells[0].Value = i;
            }
        }
        RefreshFromData();
        Grid.CellEndEdit += Grid_CellEndEdit;
    }

    public static void Grid_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
    {
        // All 20 rows are written, not just the edited one, and then read back, so out-of-range
        // input is shown in its stored form.
        RefreshToData();
        RefreshFromData();
    }

    public static void RefreshFromData()            // 20 bytes, per preset stored at 6912
    {
        //  Offset  Bytes       Description   
        //  0       4	        RX Freq (x10 Hz)   
        //  4       2	        Band Width (x10 kHz) 
        //  6       2	        CTCSS Frequency (x0.01 Hz)
        //  8       1           Tx Power
        //  9       1           Tx Boost (x0.1 Watts)
        //  10      1           BFDS Mode & Power Level 
        //  11      8           Name (ASCII, Null terminated)

        for (int i = 0; i < 20; i++)
        {
            // The frequency is in units of 10 Hz, so the cap of 130000000 is 1300 MHz and anything
            // below 1800000 (18 MHz) counts as an empty preset; for example, 14.5 MHz stored as
            // 1450000 becomes 0.
            int rxFreq = GetValue(i, 0, 4).Clamp(0, 130000000);
            if (rxFreq < 1800000)
                rxFreq = 0;
            if (rxFreq == 0)
            {
                // An empty preset gets these defaults written back; SetValue with 8 bytes zeroes
                // the name bytes 11 to 18.
                SetValue(i, 4, 2, 100);             // 1.00 MHz
                SetValue(i, 6, 2, 1250);            // 12.5 Hz
                SetValue(i, 8, 1, 0);
                SetValue(i, 9, 1, 0);
                SetValue(i, 10, 1, 0);
                SetValue(i, 11, 8, 0);
                SetValue(i, 19, 1, 0);
            }
            int bw = GetValue(i, 4, 2).Clamp(1, 60000);
            // The stored bandwidth is an offset in 10 kHz steps, so receive 14500000 (145 MHz)
            // with bandwidth 60 gives 14560000, shown as 145.60000.
            int freq2 = rxFreq + (bw * 1000);

            rows[i].Cells[1].Value = ((decimal)rxFreq / 100000).ToString("0.00000");   // RX Freq (x10 Hz)
            rows[i].Cells[2].Value = ((decimal)freq2 / 100000).ToString("0.00000");    // Tx Freq (x10 Hz)
            rows[i].Cells[3].Value = (GetValue(i, 6, 2).Clamp(1, 50000) / 100.0).ToString("0.00");     // CTCSS Freq (x0.01 Hz)
            rows[i].Cells[4].Value = GetValue(i, 8, 1).Clamp(0, 250).ToString();   // TX Power (x1)
            rows[i].Cells[5].Value = (GetValue(i, 9, 1).Clamp(0, 200) / 10.0).ToString("0.0");    // TX Boost Power (x0.1 Watts)

            // The low two bits choose the combo item and bits 2 to 7 are the power level; for
            // example, byte 0x29 gives mode 1 and level 10.
            rows[i].Cells[6].Value = (rows[i].Cells[6] as DataGridViewComboBoxCell)!.Items[(GetValue(i, 10, 1) & 0x3).Clamp(0, 2)];                // BFDS Mode 0,1,2
            rows[i].Cells[7].Value = ((GetValue(i, 10, 1) & 0xFC) >> 2).Clamp(0, 20);                        // TX Power Level: 0..20
 
            rows[i].Cells[8].Value = GetName(i);                       // Name (ASCII, Null terminated)

            // Column 1 stays editable so that a frequency can be entered; in empty rows, black
            // text on black hides the other columns.
            for (int j = 2; j < 9; j++)
            {
                // Hack to turn off preset lines if the RX frequency is 0 because entering a zero value results in garbage
                rows[i].Cells[j].ReadOnly = (rxFreq == 0);
                rows[i].Cells[j].Style.ForeColor = (rxFreq == 0) ? Color.Black : Color.White;
                rows[i].Cells[j].Style.BackColor = Color.Black; 
                rows[i].Cells[j].Style.SelectionForeColor = (rxFreq == 0) ? Color.Black : Color.White;
                rows[i].Cells[j].Style.SelectionBackColor = (rxFreq == 0) ? Color.Black : Color.Maroon;
            }
        }
    }

    /// <summary>
    /// Each cell is parsed back; a failed parse becomes 0, except the tone, which becomes 12.5 Hz.
    /// </summary>
    public static void RefreshToData()
    {
        for (int i = 0; i < rows.Length; i++)
        {
            decimal d;
            d = decimal.TryParse(rows[i].Cells[1].Value.ToString(), out d) ? d : 0;
            // MHz text becomes units of 10 Hz, so 145.6 is stored as 14560000.
            int rxFreq = (int)Math.Round(d.Clamp(0m, 1300m) * 100000);

            d = decimal.TryParse(rows[i].Cells[2].Value.ToString(), out d) ? d : 0;
            int freq2 = (int)Math.Round(d.Clamp(0m, 1300m) * 100000);

            d = decimal.TryParse(rows[i].Cells[3].Value.ToString(), out d) ? d : 12.5m;
            int CTCSS = (int)Math.Round(d.Clamp(0m, 500m) * 100);

            int.TryParse(rows[i].Cells[4].Value.ToString(), out int n);
            int pwr = n.Clamp(0, 250);

            d = decimal.TryParse(rows[i].Cells[5].Value.ToString(), out d) ? d.Clamp(0, 20) : 0;
            int boost = (int)Math.Round(d * 10);

            int mode = (rows[i].Cells[6] as DataGridViewComboBoxCell)!.Items.IndexOf(rows[i].Cells[6].Value);

            int.TryParse(rows[i].Cells[7].Value.ToString(), out n);
            int level = n.Clamp(0, 20);

            string name = rows[i].Cells[8].Value.ToString() ?? string.Empty;

            SetValue(i, 0, 4, rxFreq);
            // The transmit frequency is turned back into an offset. With receive 14500000 and
            // transmit 14560000, the offset is 60000, stored as 60. A non-positive offset becomes
            // 100000 (stored as 100), and the division truncates.
            int bw = freq2 - rxFreq;
            if (bw <= 0) bw = 1000 * 100;
            if (bw > 60000000) bw = 60000000;
            bw /= 1000;
            SetValue(i, 4, 2, bw);              // BW x 1000

            SetValue(i, 6, 2, CTCSS);
            SetValue(i, 8, 1, pwr);
            SetValue(i, 9, 1, boost);
            // Packs the mode into bits 0 and 1 and the level into bits 2 to 7, the layout that
            // RefreshFromData decodes.
            SetValue(i, 10, 1, mode | (level << 2));

            SetName(i, name);
        }
    }

    /// <summary>
    /// The name is padded or cut to 8 characters in bytes 11 to 18, and byte 19 is set to zero;
    /// non-ASCII characters are written as '?' by the ASCII encoding.
    /// </summary>
    public static void SetName(int index, string name)
    {
        int offset = (index * 20) + 11;

        name = name.PadRight(8, ' ').Substring(0, 8);
        SubArray.Copy(Encoding.ASCII.GetBytes(name), 0, Data, offset, 8);

        Data[offset + 8] = 0;     // null terminate
    }

    /// <summary>
    /// Null bytes become spaces before trimming, so a zeroed name reads as an empty string.
    /// </summary>
    public static string GetName(int index)
    {
        int offset = (index * 20) + 11;

        return Encoding.ASCII.GetString((byte[])Data, offset, 8)
            .Replace('\0', ' ').PadRight(8, ' ').Substring(0, 8).Trim();
    }

    /// <summary>
    /// The record is found at index × 20 + offset; widths 1, 2 and 4 use Converter, and any other
    /// width is summed least-significant byte first.
    /// </summary>
    public static int GetValue(int index, int offset, int bytes)
    {
        int p = (index * 20) + offset;
        long i = 0;

        switch (bytes)
        {
            case 1:
                return Data[p];
            case 2:
                return Converter.ToUInt16((byte[])Data, p);
            case 4:
                return Converter.ToInt32((byte[])Data, p);
            default:
                for (int x = 0; x < bytes; x++)
                    i += Data[p++] * (long)Math.Pow(256, x);
                return (int)i;

        }
    }

    /// <summary>
    /// Casting to the field width drops the higher bits, so only the low bytes of the value are
    /// stored.
    /// </summary>
    private static void SetValue(int index, int offset, int bytes, long value)
    {
        int p = (index * 20) + offset;
        // little endian

        switch (bytes)
        {
            case 1:
                Data[p] = (byte)value;
                break;
            case 2:
                Converter.GetBytes((ushort)value).CopyToSA(Data, p);
                break;
            case 4:
                Converter.GetBytes((uint)value).CopyToSA(Data, p);
                break;
            default:
                for (int i = 0; i < bytes; i++)
                {
                    Data[p++] = (byte)(value & 0xFF);
                    value >>= 8;
                }
                break;
        }
    }
}
