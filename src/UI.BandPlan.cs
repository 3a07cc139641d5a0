/*
 * Moves the radio's band plan between its EEPROM bytes and BandPlanGrid, and exports the band plan
 * and the presets as CSV. ParsePlanData decodes each of the 20 entries into a row through
 * SetBandPlanRow, which puts the display text in the cells and the raw numbers in their Tags.
 * CommitPlan packs those Tags back into the same bytes, so the Tags, not the shown text, are what
 * gets written. The insert, delete and clear helpers move or blank rows with enableCellChange off,
 * so these bulk changes are not treated as user edits.
 */
namespace welvaNor
{
    public partial class UI : Form
    {
        /// <summary>
        /// The band plan: a u16 marker at 0x1A00, then 20 entries of 10 bytes: u32 start, u32 end
        /// (10 Hz units), u8 max power (0 = Ignore), u8 bits (0 TX allowed, 1-3 modulation item,
        /// 4-6 bandwidth item, 7 wrap).
        /// </summary>
        static SubArray BandPlanData => new(EEPROM, 0x1A00, 2 + 20 * 10);

        void ParsePlanData()
        {
            // The writes below are not edits, so CellValueChanged must not validate them.
            enableCellChange = false;
            for (int row = 0; row < 20; row++)
            {
                int pos = 2 + row * 10;
                // Bit layout example: bits 0xA5 gives TX 1, modulation (0xA5 >> 1) & 7 = 2,
                // bandwidth (0xA5 >> 4) & 7 = 2 and wrap 1.
                byte bits = BandPlanData[pos + 9];
                // Erased or out-of-range frequencies and item indexes come in as 0.
                SetBandPlanRow(row, PlanFrequency(pos), PlanFrequency(pos + 4), bits & 1, (bits >> 1) & 7, (bits >> 4) & 7, bits >> 7, BandPlanData[pos + 8], null);
                BandComment(row, null);
            }
            enableCellChange = true;
        }

        int PlanFrequency(int pos)
        {
            uint f = Converter.ToUInt32(EEPROM, BandPlanData.Start + pos);
            // 130000000 in 10 Hz units is 1300 MHz; anything above it, such as an erased
            // 0xFFFFFFFF, becomes 0.
            return f > 130000000 ? 0 : (int)f;
        }

        /// <summary>
        /// RadioExchange calls this on the UI thread before writing to the radio. It writes the
        /// marker, then every row from its Tags. Power is clamped to 0-255 and the item indexes to
        /// 0-7, while TX and wrap keep only their low bit. Example: TX 1, modulation 2, bandwidth 3
        /// and wrap 0 pack to 1 | 4 | 48 = 0x35. Start and end are written unchecked.
        /// </summary>
        void CommitPlan()
        {
            Converter.GetBytes((ushort)0xA46D).CopyToSA(BandPlanData, 0);
            for (int row = 0; row < 20; row++)
            {
                int pos = 2 + row * 10;
                Converter.GetBytes(PlanTag(row, 1)).CopyToSA(BandPlanData, pos);
                Converter.GetBytes(PlanTag(row, 2)).CopyToSA(BandPlanData, pos + 4);
                BandPlanData[pos + 8] = (byte)PlanTag(row, 7).Clamp(0, 255);
                BandPlanData[pos + 9] = (byte)((PlanTag(row, 3) & 1) | (PlanTag(row, 4).Clamp(0, 7) << 1) | (PlanTag(row, 5).Clamp(0, 7) << 4) | ((PlanTag(row, 6) & 1) << 7));
            }
        }

        /// <summary>
        /// A Tag that is null or not an int counts as 0, so a cell that was never set packs as
        /// zero.
        /// </summary>
        int PlanTag(int row, int col) => BandPlanGrid[col, row].Tag is int i ? i : 0;

        /// <summary>
        /// Shows one entry in a row and keeps its values in the cells' Tags; a max power of 0
        /// shows as "Ignore", and so do item indexes past the combo's list.
        /// </summary>
        void SetBandPlanRow(int row, int start, int end, int tx, int modulation, int bandwidth, int wrap, int power, object? comment)
        {
            DataGridViewRow r = BandPlanGrid.Rows[row];
            var mod = (DataGridViewComboBoxCell)r.Cells[4];
            var bw = (DataGridViewComboBoxCell)r.Cells[5];
            // The fallback index, not the stored one, goes into the Tag, so an index the combo
            // lacks is committed back as 0.
            modulation = modulation < mod.Items.Count ? modulation : 0;
            bandwidth = bandwidth < bw.Items.Count ? bandwidth : 0;
            // Example: a start of 14400000 shows as "144.00000".
            r.Cells[1].Value = $"{start / 100000m:F5}";
            r.Cells[2].Value = $"{end / 100000m:F5}";
            r.Cells[3].Value = tx != 0;
            r.Cells[4].Value = mod.Items[modulation];
            r.Cells[5].Value = bw.Items[bandwidth];
            r.Cells[6].Value = wrap != 0;
            // The Tag keeps 0, so CommitPlan writes 0 for a row shown as "Ignore".
            r.Cells[7].Value = power == 0 ? "Ignore" : $"{power}";
            r.Cells[8].Value = comment;
            r.Cells[1].Tag = start;
            r.Cells[2].Tag = end;
            r.Cells[3].Tag = tx;
            r.Cells[4].Tag = modulation;
            r.Cells[5].Tag = bandwidth;
            r.Cells[6].Tag = wrap;
            r.Cells[7].Tag = power;
        }

        /// <summary>
        /// Copies values and Tags of columns 1-8 (not the row number) from one row to another.
        /// </summary>
        void CopyBandPlanRow(int from, int to)
        {
            for (int col = 1; col < BandPlanGrid.Columns.Count; col++)
            {
                // The Tag must move with the value, because CommitPlan and the CSV export read the
                // Tags.
                BandPlanGrid[col, to].Value = BandPlanGrid[col, from].Value;
                BandPlanGrid[col, to].Tag = BandPlanGrid[col, from].Tag;
            }
        }

        void InsertBandPlanRow()
        {
            // With no selected row, or with several, nothing happens.
            if (BandPlanGrid.SelectedRows.Count == 1)
            {
                enableCellChange = false;
                int index = BandPlanGrid.SelectedRows[0].Index;
                // From the bottom up; the last row drops off.
                for (int row = BandPlanGrid.Rows.Count - 2; row >= index; row--)
                {
                    // Going upward reads each row before it is overwritten; going downward would
                    // copy the selected row into every row below it. Example: with row 5 selected,
                    // 18 goes to 19 and so on down to 5 going to 6, and then row 5 is blanked.
                    CopyBandPlanRow(row, row + 1);
                }
                SetBandPlanRow(index, 0, 0, 0, 0, 0, 0, 0, null);
                enableCellChange = true;
            }
        }

        void DeleteBandPlanRow()
        {
            if (BandPlanGrid.SelectedRows.Count == 1)
            {
                enableCellChange = false;
                // Going downward pulls each lower row up one place before that lower row is itself
                // overwritten.
                for (int row = BandPlanGrid.SelectedRows[0].Index; row < BandPlanGrid.Rows.Count - 1; row++)
                {
                    CopyBandPlanRow(row + 1, row);
                }
                SetBandPlanRow(BandPlanGrid.Rows.Count - 1, 0, 0, 0, 0, 0, 0, 0, null);
                enableCellChange = true;
            }
        }

        void ClearSelectedBandPlanRows()
        {
            enableCellChange = false;
            // Unlike DeleteBandPlanRow, this blanks each selected row where it stands and shifts
            // nothing.
            foreach (DataGridViewRow row in BandPlanGrid.SelectedRows)
            {
                SetBandPlanRow(row.Index, 0, 0, 0, 0, 0, 0, 0, null);
            }
            enableCellChange = true;
        }

        private void BandPlanGrid_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                ClearSelectedBandPlanRows();
                // Handled stops the grid from acting on Delete itself as well.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Quotes a text field for CsvSplit, doubling any quote inside it.
        /// </summary>
        static string CsvQuote(object? value) => $"\"{value?.ToString()?.Replace("\"", "\"\"")}\"";

        static void WriteCsv(string title, string csv)
        {
            // Cancelling the dialog writes nothing. Any exception while writing shows a message.
            if (Util.FileBrowser(true, title, "CSV Files|*.csv", out string path))
            {
                try
                {
                    File.WriteAllText(path, csv);
                }
                catch
                {
                    MessageBox.Show("Error saving CSV file");
                }
            }
        }

        private void BandplanCVSExportMenu_Click(object? sender, EventArgs e)
        {
            string csv = "band_num,start,end,tx,modulation,bandwidth,wrap,max_power\r\n";
            for (int row = 0; row < 20; row++)
            {
                DataGridViewCellCollection c = BandPlanGrid.Rows[row].Cells;
                // band_num counts from 1. The frequencies, flags and power come from the Tags, so
                // a power of 0 is written as 0, not as "Ignore". Modulation and bandwidth are the
                // combo texts as shown.
                csv += $"{row + 1},{PlanTag(row, 1) / 100000m:F5},{PlanTag(row, 2) / 100000m:F5},{PlanTag(row, 3) != 0},{c[4].Value},{c[5].Value},{PlanTag(row, 6) != 0},{PlanTag(row, 7)}\r\n";
            }
            WriteCsv("Export Band Plan CSV", csv);
        }

        /// <summary>
        /// Scan presets are numbered 0-19 and DTMF entries 20-39, as ProcessPresetsImport reads
        /// them back.
        /// </summary>
        private void ExportPresetsCSVMenu_Click(object? sender, EventArgs e)
        {
            string csv = "PresetNumber,Type,StartFreq_Sequence,EndFreq,Step,Resume,Persist,Modulation,Ultrascan,Label\r\n";
            for (int row = 0; row < 20; row++)
            {
                DataGridViewCellCollection c = ScanPresetGrid.Rows[row].Cells;
                csv += $"{row},scan,{c[1].Value},{c[2].Value},{c[3].Value},{c[4].Value},{c[5].Value},{c[6].Value},{c[7].Value},{CsvQuote(c[8].Value)}\r\n";
            }
            for (int row = 0; row < 20; row++)
            {
                // The seven commas leave the six scan-only fields empty, so the Label stays in the
                // tenth column under its header.
                csv += $"{row + 20},dtmf,{DTMFGrid[1, row].Value},,,,,,,{CsvQuote(DTMFGrid[2, row].Value)}\r\n";
            }
            WriteCsv("Export Presets CSV", csv);
        }

        /// <summary>
        /// The button reuses the menu's export.
        /// </summary>
        private void ExportSPCSVButton_Click(object? sender, EventArgs e) => ExportPresetsCSVMenu_Click(sender, e);

        private void SettingsExportMenu_Click(object? sender, EventArgs e) => Setting.Export();
    }
}
