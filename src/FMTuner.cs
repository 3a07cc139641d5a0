using System;
using System.Windows.Forms;

namespace welvaNor
{
    public static class FMTuner
    {
        /// <summary>Raw data block containing the saved FM presets.</summary>
        public static byte[] Data { get; } = new byte[128];

        /// <summary>Grid containing FM Presets, which is tie into a DataGridView object.</summary>
        public static DataGridView Grid { get; private set; } = null;

        /// <summary>
        /// Contains the different radio band options; Display name, freqency range start, frequency range end, and the usual step between stations
        /// </summary>
        private static readonly (string name, int minFreq, int maxFreq, int step)[] bandParams = new (string, int, int, int)[] {
            ("West", 87000, 108000, 100),
            ("Japan", 76000, 91000, 200),
            ("World", 76000, 119000, 50),
            ("Low VHF", 50000, 76000, 25),
            };

        /// <summary>
        /// Connect to the datagridview in the FM Reciever controller.
        /// </summary>
        /// <param name="grid"></param>
        public static void Init(DataGridView grid)
        {
            Grid = grid;
            // Every finished cell edit re-checks all twenty presets.
            Grid.CellEndEdit += Grid_CellEndEdit;
        }

        /// <summary>
        /// When a cell in the grid is changed, verify the freqency and band, then update the grid to match
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            VerifyGrid();
        }

        /// <summary>
        /// Update the contents of the DataGridView containing the FM Presets with the data from this class
        /// </summary>
        public static void UpdateGrid()
        {
            for (int i = 0; i < 20; i++)
            {
                (int freq, int band) = GetPreset(i);

                Grid[1, i].Value = $"{(freq / 1000.0):F3}";

                var cb = (DataGridViewComboBoxCell)Grid[2, i];
                // Assumes the combo box items are listed in the same order as bandParams.
                cb.Value = cb.Items[band];

                // Empty presets (frequency 0) are greyed out.
                Grid.Rows[i].DefaultCellStyle.ForeColor = (freq == 0) ? System.Drawing.Color.Gray : System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// Ensure the presets from the datagridview are valid<br/>
        /// (ie frequency within the selected band's range, and band should be 0-3)
        /// </summary>
        public static void VerifyGrid()
        {
            for (int i = 0; i < 20; i++)
            {
                var cb = (DataGridViewComboBoxCell)Grid[2, i];
                string freqStr = Grid[1, i].Value?.ToString() ?? string.Empty;

                // Get and check band
                int band = cb.Items.IndexOf(cb.Value);
                // IndexOf gives -1 when the cell's value is not one of the items, so the index is
                // clamped before it indexes bandParams.
                band = band.Clamp(0, 3);

                // Get and check frequency
                double.TryParse(freqStr, out double freqD);
                // The grid shows MHz while presets store kHz, so "87.5" becomes 87500. Text that
                // fails to parse leaves 0, which clears the preset.
                int freq = (int)Math.Round(freqD * 1000);
                if (freq < bandParams[band].minFreq || freq > bandParams[band].maxFreq)
                {
                    freq = 0;
                }

                //Set
                SetPreset(i, freq, band);
            }
            // Redraws the grid from the stored bytes so cleared frequencies and normalised text
            // show at once.
            UpdateGrid();
        }

        /// <summary>
        /// Get the specified preset from the byte array
        /// </summary>
        /// <param name="i">Preset number</param>
        /// <returns>(frequency, band)</returns>
        private static (int freq, int band) GetPreset(int i)
        {
            i = i.Clamp(0, 19);
            int freqStart = i * 4;
            // Frequencies fill bytes 0-79 as twenty 4-byte ints and bands fill bytes 80-99 one
            // byte each, so preset 5 reads its frequency from bytes 20-23 and its band from byte
            // 85.
            int bandStart = i + 80;

            // Get and check frequency
            int freq = BitConverter.ToInt32(Data, freqStart);

            // Get and check band
            int band = Data[bandStart];
            if (band < 0 || band > 3)
                band = 0;

            // A stored frequency outside its band's range is shown as 0, which marks an empty
            // preset.
            if (freq < bandParams[band].minFreq || freq > bandParams[band].maxFreq)
                freq = 0;

            return (freq, band);
        }

        /// <summary>
        /// Set the specified preset in the byte array
        /// </summary>
        /// <param name="i">Preset number</param>
        /// <param name="freq">Frequency in kHz, or 0 to clear the station</param>
        /// <param name="band">Band index (West, Japan, World, Low VHF)</param>
        private static void SetPreset(int i, int freq, int band)
        {
            // Out-of-range indexes or bands are ignored rather than written.
            if (i >= 0 && i <= 19 && band >= 0 && band <= 3)
            {
                int freqStart = i * 4;
                int bandStart = i + 80;

                // Verify frequency
                if (freq < bandParams[band].minFreq || freq > bandParams[band].maxFreq)
                    freq = 0;

                // BitConverter uses the machine's byte order, so the block is read back the same
                // way by GetPreset.
                BitConverter.GetBytes(freq).CopyTo(Data, freqStart);
                Data[bandStart] = (byte)band;
            }
        }


    }
}
