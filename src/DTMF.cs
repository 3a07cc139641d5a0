/*
 * Edits 20 DTMF entries stored in a 240-byte window of the EEPROM image at 0x1CF0, 12 bytes per
 * entry. Bytes 0 to 4 of an entry hold a digit count and up to nine packed digit nibbles, and
 * bytes 5 to 11 hold a seven-byte ASCII label. Init must be called first to attach the grid. After
 * each cell edit, VerifyGrid writes all rows back to the bytes and UpdateGrid reloads them, so the
 * grid shows what was actually stored.
 */
using System.Text;

namespace welvaNor
{
    public static class DTMF
    {
        public static SubArray Data { get; } = new SubArray(UI.EEPROM, 0x1CF0, 240);
        public static DataGridView Grid { get; private set; } = null!;
        public static void Init(DataGridView grid)
        {
            Grid = grid;
            Grid.CellEndEdit += Grid_CellEndEdit;
        }

        static void Grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            VerifyGrid();
            UpdateGrid();
        }

        public static void UpdateGrid()
        {
            for (int row = 0; row < 20; row++)
            {
                string dtmfString = GetDTMF(row);
                if (dtmfString.Equals("#########"))
                {
                    dtmfString = string.Empty; // Apparently blank EEPROM is FF ? Who would have thought.
                }
                // Column 1 holds the digits and column 2 the label, and row n maps to entry n.
                Grid[1, row].Value = dtmfString;
                Grid[2, row].Value = GetLabel(row);
            }
        }

        public static void VerifyGrid()
        {
            for (int row = 0; row < 20; row++)
            {
                SetDTMF(row, Grid[1, row].Value?.ToString() ?? string.Empty);
                SetLabel(row, Grid[2, row].Value?.ToString() ?? string.Empty);
            }
        }

        private static void AddDigit(int digit, ref string s)
        {
            s += digit switch
            {
                0 => '0',
                1 => '1',
                2 => '2',
                3 => '3',
                4 => '4',
                5 => '5',
                6 => '6',
                7 => '7',
                8 => '8',
                9 => '9',
                10 => 'A',
                11 => 'B',
                12 => 'C',
                13 => 'D',
                14 => '*',
                15 => '#',
                _ => throw new ArgumentOutOfRangeException($"{digit}", "Invalid DTMF Digit"),
            };
        }

        public static void SetLabel(int i, string s)
        {
            int pos = (i * 12) + 5;
            // Pads with NULs and cuts to 7 bytes, since CopyToSA copies the whole array and a
            // longer label would overwrite the next record's digits. Non-ASCII characters become '?'.
            Encoding.ASCII.GetBytes(s.PadRight(7, '\0').Substring(0, 7)).CopyToSA(Data, pos);
        }

        public static string GetLabel(int i)
        {
            int pos = (i * 12) + 5;
            return Encoding.ASCII.GetString(Data, pos, 7).Replace("\0", string.Empty).Replace("\u00A0", string.Empty).Trim(); // Replace nulls and nbsp (Ugh!)
        }

        public static string GetDTMF(int i)
        {
            string ret = string.Empty;
            int pos = i * 12;
            // Byte 0 holds the count in its low nibble and the first digit in its high nibble.
            // Each later byte gives one digit from its low nibble, then one from its high nibble.
            int count = Data[pos] & 0xf;
            if (count == 0 || count > 9) // Only 9 digits allowed
            {
                return string.Empty;
            }
            // Example: bytes 13 32 decode as count 3 and first digit 1, then 2 and 3, giving
            // "123". A count of 0 or above 9, as in an FF byte, gives an empty string.
            count--; // Treat 0 as a digit, since programmed as first digit
            AddDigit((Data[pos] & 0xf0) >> 4, ref ret);
            pos++;
            while (true)
            {
                if (count == 0)
                {
                    break;
                }
                AddDigit((Data[pos] & 0xf), ref ret);
                count--;
                if (count == 0)
                {
                    break;
                }
                AddDigit((Data[pos] & 0xf0) >> 4, ref ret);
                count--;
                pos++;
            }
            return ret;
        }

        public static int CharToNibble(char c)
        {
            // 'a' minus 'W' and 'A' minus '7' both come to 10, so A to D map to 10 to 13 in either
            // case. Any other character gives -1 and is skipped by SetDTMF.
            return c switch
            {
                '0' or '1' or '2' or '3' or '4' or '5' or '6' or '7' or '8' or '9' => c - '0',
                'a' or 'b' or 'c' or 'd' => c - 'W',
                'A' or 'B' or 'C' or 'D' => c - '7',
                '*' => 14,
                '#' => 15,
                _ => -1,
            };
        }

        public static void SetDTMF(int i, string dtmf)
        {
            int count = 0;
            int pos = i * 12;
            bool oddEven = true;
            for (int x = 0; x < 5; x++)
            {
                // The five digit bytes are zeroed first because later nibbles are ORed in. The
                // label bytes are left alone.
                Data[pos + x] = 0; // clear buff
            }
            foreach (var nibi in dtmf)
            {
                int nibble = CharToNibble(nibi);
                if (nibble != -1)
                {
                    if (oddEven == true)
                    {
                        // Odd-numbered digits go to the high nibble and advance pos, and
                        // even-numbered ones set the low nibble of the byte at pos. For example,
                        // "123" gives 10 in byte 0, then 02 and then 32 in byte 1.
                        Data[pos++] |= (byte)(nibble << 4);
                    }
                    else
                    {
                        Data[pos] = (byte)nibble;
                    }
                    oddEven = !oddEven;
                    count++;
                    if (count == 9)
                    {
                        break;
                    }
                }
            }
            // The count is ORed into the low nibble of byte 0, which the packing left clear.
            // Digits past the ninth were ignored.
            Data[i * 12] |= (byte)count;
        }
    }
}
