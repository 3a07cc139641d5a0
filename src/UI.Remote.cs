namespace welvaNor
{
    public partial class UI : Form
    {
        /// <summary>
        /// The keypad label's Tag holds the radio's key number.
        /// </summary>
        private void RemoteKey_Down(object? sender, MouseEventArgs e)
        {
            if (sender is Control key && key.Tag is string number)
            {
                Remote.SendKey(int.Parse(number));
            }
        }

        /// <summary>
        /// Key 0x7F is the release, which SendKey turns into 255.
        /// </summary>
        private void RemoteKey_Up(object? sender, MouseEventArgs e) => Remote.SendKey(0x7F);

        /// <summary>
        /// The keypad key a keyboard key stands for on the Remote tab, or -1: digits, * and #
        /// (shifted 8 and 3 or the keypad's *), the arrows, Escape for Exit, M, F, B and the space
        /// bar for PTT.
        /// </summary>
        private int RemoteKeyOf(KeyEventArgs e)
        {
            if (Tabs.SelectedIndex != 6)
            {
                return -1;
            }
            switch (e.KeyCode)
            {
                case Keys.D8 when e.Shift:
                case Keys.Multiply:
                    return 14;
                case Keys.D3 when e.Shift:
                    return 15;
                case >= Keys.D0 and <= Keys.D9:
                    return e.KeyCode - Keys.D0;
                case >= Keys.NumPad0 and <= Keys.NumPad9:
                    return e.KeyCode - Keys.NumPad0;
                case Keys.M: return 10;
                case Keys.Up: return 11;
                case Keys.Down: return 12;
                case Keys.Escape: return 13;
                case Keys.Space: return 16;
                case Keys.B: return 17;
                case Keys.F: return 18;
                default: return -1;
            }
        }

        private void UI_KeyDown(object? sender, KeyEventArgs e)
        {
            int key = RemoteKeyOf(e);
            if (key >= 0)
            {
                // Handled keeps the focused control from also taking the key, such as the tabs
                // moving on an arrow.
                e.Handled = e.SuppressKeyPress = true;
                Remote.SendKey(key);
            }
        }

        private void UI_KeyUp(object? sender, KeyEventArgs e)
        {
            if (RemoteKeyOf(e) >= 0)
            {
                e.Handled = true;
                Remote.SendKey(0x7F);
            }
        }

        /// <summary>
        /// Only the chosen family is kept; the sizes come from the skinning controls.
        /// </summary>
        private void EditFontMenu_Click(object? sender, EventArgs e)
        {
            using FontDialog fd = new() { Font = Remote.Fonts[1] };
            if (fd.ShowDialog() == DialogResult.OK)
            {
                Settings.Default.RemoteFont = fd.Font.FontFamily.Name;
                Settings.Default.Save();
                Remote.InitFonts();
                DrawSample();
            }
        }
    }
}
