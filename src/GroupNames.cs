using System.Text;

namespace welvaNor;

// Names are stored in the EEPROM from 7312
// 15 Groups
// Names are in ASCII and 5 charcters each, padded with nulls, followed by a null.
// Unused bytes may read 0xFF.

public static class GroupNames
{
    /// <summary>
    /// Covers 15 slots of 6 bytes (5 name characters plus a terminating null), so 90 of the 96
    /// bytes hold names.
    /// </summary>
    public static SubArray Data { get; } = new(UI.EEPROM, 7312, 96);  // 7312 - 7407 is the storage for channel group names

    public static DataGridView Grid { get; set; } = null!;
    static bool noEvents = false;

    public static void Init(DataGridView grid)
    {
        Grid = grid;

        // Rows are labelled A to O, so row index i maps directly to name slot i.
        for (char c = 'A'; c <= 'O'; c++)
        {
            int i = Grid.Rows.Add();
            Grid[0, i].Value = c.ToString();
        }
        Grid.CellEndEdit += Grid_CellEndEdit;
    }

    private static void Grid_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
    {
        // noEvents stops a recursive write while this handler or GetName is itself setting cell
        // values.
        if (!noEvents)
        {
            noEvents = true;
            string s = Grid[1, e.RowIndex].Value?.ToString() ?? string.Empty;
            SetName(e.RowIndex, s);
            noEvents = false;
        }
    }

    public static string GetName(int i)
    {
        if (i < 0 || i > 14)
            return string.Empty;
        // Reads only the 5 name bytes of slot i; nulls become spaces so padding trims away.
        string s = Encoding.ASCII.GetString((byte[])Data, i * 6, 5).Replace('\0', ' ').Trim();
        noEvents = true;
        Grid[1, i].Value = s;
        noEvents = false;
        return s;
    }

    public static void SetName(int i, string s)
    {
        // Always produces exactly 6 bytes: longer names are cut to 5, shorter ones are
        // null-padded. For example "AB" becomes "AB\0\0\0\0".
        s = s.Trim().PadRight(5, '\0').Substring(0, 5) + "\0";
        Encoding.ASCII.GetBytes(s).CopyToSA(Data, i * 6);
        Grid[1, i].Value = s.Trim('\0');
    }

    public static void Refresh()
    {
        // Erased 0xFF bytes are zeroed before decoding so they read as padding rather than
        // non-ASCII characters.
        for (int i = 0; i < Data.Length; i++)
            if (Data[i] == 255)
                Data[i] = 0;
        for (int i = 0; i < 15; i++)
            _ = GetName(i);
    }



}
