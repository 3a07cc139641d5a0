using System.Text;

namespace welvaNor
{
    public partial class UI : Form
    {
        /// <summary>
        /// Writes the channel CSV that ProcessChannelImport reads: a channel_num 0 row whose active
        /// is "grouplabels" and whose name holds the 15 group labels, 5 characters each, then one
        /// row per active channel (1-198) with the tones as the grid shows them.
        /// </summary>
        private void ExportChannelCSVMenu_Click(object? sender, EventArgs e)
        {
            if (!Util.FileBrowser(true, "Export Channels CSV", "CSV Files|*.csv", out string path))
                return;

            // Quotes a field that holds a comma or a quote, as CsvSplit reads it back.
            static string Q(string s) => s.IndexOfAny([',', '"']) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\"";

            StringBuilder csv = new("channel_num,active,name,rx,tx,tx_power,bandwidth,modulation,busylock,reversed,slot1,slot2,slot3,slot4,pttid,rx_tone,tx_tone\r\n");
            string labels = string.Concat(Enumerable.Range(0, 15).Select(i => GroupNames.GetName(i).PadRight(5)[..5]));
            csv.Append($"0,grouplabels,{Q(labels)},,,,,,,,,,,,,,\r\n");
            for (int ix = 0; ix < 198; ix++)
            {
                FwChannel ch = channels[ix];
                if (!ch.Active)
                    continue;
                string[] slots = [.. ch.GroupString.Select(c => c.ToString()).Concat(Enumerable.Repeat(string.Empty, 4)).Take(4)];
                string[] row = [$"{ix + 1}", "True", ch.ChName, $"{ch.RX:F5}", $"{ch.TX:F5}", $"{ch.Power}", $"{ch.Bandwidth}", $"{ch.Modulation}",
                    $"{ch.BusyLock}", $"{ch.Reverse}", .. slots, $"{ch.PTTID}", $"{ChannelGrid[5, ix].Value}", $"{ChannelGrid[6, ix].Value}"];
                csv.Append(string.Join(",", row.Select(Q))).Append("\r\n");
            }

            try
            {
                File.WriteAllText(path, csv.ToString());
                SetStatus("Channel CSV exported.");
            }
            catch
            {
                MessageBox.Show("Unable to save " + path);
            }
        }
    }
}
