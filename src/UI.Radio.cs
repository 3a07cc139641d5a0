namespace welvaNor
{
    public partial class UI : Form
    {
        /// <summary>
        /// Reads or writes the parts asked for, block by block, on a worker thread: Settings are
        /// blocks 0-238, Tuning 239-255 and Scan Ignores 204-207. A read goes into a copy of the
        /// image, which reaches EEPROM only when every block came. The exchange stops at the first
        /// failed block, and Com.Close re-enables the radio.
        /// </summary>
        void RadioExchange(string portName, bool read, bool settings, bool tuning, bool ignores)
        {
            SortedSet<int> blocks = new();
            if (settings)
            {
                blocks.UnionWith(Enumerable.Range(0, 239));
            }
            if (tuning)
            {
                blocks.UnionWith(Enumerable.Range(239, 17));
            }
            if (ignores)
            {
                blocks.UnionWith(Enumerable.Range(204, 4));
            }
            if (!read)
            {
                Invoke(new Action(CommitPlan));
            }
            if (!Com.Open(portName, 38400, 1000, true))
            {
                SetStatus("Error opening serial port.");
                return;
            }
            SetProgress(0);
            string verb = read ? "Reading" : "Writing";
            byte[] data = (byte[])EEPROM.Clone();
            bool ok = true;
            int current = 0;
            foreach (int block in blocks)
            {
                ok = read ? Com.Get(block, data) : Com.Send(block, EEPROM);
                if (!ok)
                {
                    SetStatus($"Error {verb} Block {block}");
                    break;
                }
                SetStatus($"{verb} Block {block}");
                ++current;
                // Scaled to 0..198 as the EEPROM wipe does.
                SetProgress(current / (float)blocks.Count * (200 - 2));
            }
            Com.Close();
            SetProgress(0);
            if (!ok)
            {
                return;
            }
            SetStatus(read ? "Radio Read Complete" : "Radio Write Complete");
            if (!read)
            {
                return;
            }
            foreach (int block in blocks)
            {
                Array.Copy(data, block * 32, EEPROM, block * 32, 32);
            }
            Invoke(new Action(() =>
            {
                if (ignores)
                {
                    // 32 frequencies in 10 Hz units; 0 and 0xFFFFFFFF are empty entries.
                    ExcludedScanGrid.Rows.Clear();
                    for (int i = 0; i < 32; i++)
                    {
                        uint f = Converter.ToUInt32(EEPROM, 0x1980 + i * 4);
                        if (f != 0 && f != 0xFFFFFFFF)
                        {
                            ExcludedScanGrid.Rows.Add(i + 1, $"{f / 100000m:F5}");
                        }
                    }
                }
                if (settings)
                {
                    if (CheckVersionEndian())
                    {
                        ApplyImage();
                    }
                }
                else if (tuning)
                {
                    ApplyImage();
                }
            }));
        }

        /// <summary>
        /// The Read or Write button last pressed (ReadWrite_MouseDown), whose right-click opens
        /// PartExchangeMenu.
        /// </summary>
        Button? partExchangeButton;

        /// <summary>
        /// Reads or writes the clicked part, as the button that opened the menu says. The EEPROM
        /// wipe items have their own handler.
        /// </summary>
        private async void PartExchangeMenu_ItemClicked(object? sender, ToolStripItemClickedEventArgs e)
        {
            bool settings = e.ClickedItem == PartSettingsMenu;
            bool tuning = e.ClickedItem == PartTuningMenu;
            bool ignores = e.ClickedItem == PartIgnoresMenu;
            if ((settings || tuning || ignores) && Ports.SelectedItem is string portName)
            {
                bool read = partExchangeButton == ReadButton;
                Busy(true);
                ProgressB.Value = 0f;
                await Task.Run(() => RadioExchange(portName, read, settings, tuning, ignores));
                Busy(false);
            }
        }

        private void ReadWrite_MouseDown(object? sender, MouseEventArgs e)
        {
            partExchangeButton = sender as Button;
        }
    }
}
