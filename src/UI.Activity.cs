namespace welvaNor
{
    public partial class UI : Form
    {
        /// <summary>
        /// Detections and the sum of their signal levels for each frequency (10 Hz units), counted
        /// by activityTask and shown by ActivityUpdateTimer_Tick; lock it.
        /// </summary>
        private readonly Dictionary<int, (int Count, long Sum)> activityCounts = [];

        /// <summary>
        /// Set by activityTask when a report arrives, cleared by each timer tick; guarded by
        /// activityCounts.
        /// </summary>
        private bool activityReported;

        private void ActivityStartButton_Click(object? sender, EventArgs e)
        {
            if (!Com.Open(Ports.SelectedItem as string ?? string.Empty, 38400, 1000))
            {
                SetStatus("Cannot start activity scanner: the serial port did not open");
                return;
            }
            Com.WriteData([1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0x4C], 0, 11);
            ActivityStartButton.Enabled = false;
            ActivityStopButton.Enabled = true;
            activityTask = Task.Run(ReadActivity);
            SetStatus("Activity Scanner Started");
        }

        /// <summary>
        /// Counts the radio's reports (0x6A, u32 frequency in 10 Hz units little-endian, u8 signal
        /// level) until the link closes. A -1 from Com.ReadByte is only a quiet moment.
        /// </summary>
        private void ReadActivity()
        {
            int[] record = new int[5];
            while (true)
            {
                int b = Com.ReadByte();
                if (b == -2)
                {
                    return;
                }
                if (b != 0x6A)
                {
                    continue;
                }
                for (int i = 0; i < record.Length; i++)
                {
                    while ((record[i] = Com.ReadByte()) == -1)
                    {
                    }
                    if (record[i] == -2)
                    {
                        return;
                    }
                }
                int frequency = record[0] | record[1] << 8 | record[2] << 16 | record[3] << 24;
                lock (activityCounts)
                {
                    activityCounts.TryGetValue(frequency, out var c);
                    activityCounts[frequency] = (c.Count + 1, c.Sum + record[4]);
                    activityReported = true;
                }
            }
        }

        private void ActivityStopButton_Click(object? sender, EventArgs e)
        {
            Com.WriteData([0x4D], 0, 1);
            // Closing the link ends ReadActivity with -2.
            Com.Shutdown();
            activityTask?.Wait();
            ActivityStopButton.Enabled = false;
            ActivityStartButton.Enabled = true;
            SetStatus("Activity Scanner Stopped");
        }

        /// <summary>
        /// One row per frequency: MHz, detections, rounded average level and a heat bar of up to ten
        /// blocks against the busiest frequency.
        /// </summary>
        private void ActivityUpdateTimer_Tick(object? sender, EventArgs e)
        {
            KeyValuePair<int, (int Count, long Sum)>[] counts;
            lock (activityCounts)
            {
                counts = [.. activityCounts];
                ActivityLED.BackColor = activityReported ? Color.Lime : Color.Black;
                activityReported = false;
            }
            int busiest = counts.Length == 0 ? 1 : counts.Max(c => c.Value.Count);
            foreach (var (frequency, (count, sum)) in counts)
            {
                if (!dic.TryGetValue(frequency, out DataGridViewRow? row))
                {
                    row = ActivityGrid.Rows[ActivityGrid.Rows.Add()];
                    row.Cells[0].Value = $"{frequency / 100000m:F5}";
                    dic[frequency] = row;
                }
                row.Cells[1].Value = count;
                row.Cells[2].Value = (int)Math.Round(sum / (double)count, MidpointRounding.AwayFromZero);
                row.Cells[3].Value = new string('█', (count * 10 + busiest - 1) / busiest);
            }
        }

        private void ActivityClearButton_Click(object? sender, EventArgs e)
        {
            lock (activityCounts)
            {
                activityCounts.Clear();
            }
            dic.Clear();
            ActivityGrid.Rows.Clear();
        }

        /// <summary>
        /// The header and the rows of ActivityGrid, the cells joined by the separator.
        /// </summary>
        private IEnumerable<string> ActivityLines(string separator)
        {
            yield return string.Join(separator, ActivityGrid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText.Replace('\u00A0', ' ')));
            foreach (DataGridViewRow row in ActivityGrid.Rows)
            {
                yield return string.Join(separator, row.Cells.Cast<DataGridViewCell>().Select(c => c.Value));
            }
        }

        private void ActivityCopyButton_Click(object? sender, EventArgs e)
        {
            Clipboard.SetText(string.Join(Environment.NewLine, ActivityLines("\t")));
            SetStatus("Activity copied to the clipboard");
        }

        private void ActivityExportButton_Click(object? sender, EventArgs e)
        {
            if (Util.FileBrowser(true, "Export Activity", "CSV Files|*.csv", out string path))
            {
                try
                {
                    File.WriteAllLines(path, ActivityLines(","));
                    SetStatus("Activity exported");
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    SetStatus("Error exporting activity");
                }
            }
        }
    }
}
