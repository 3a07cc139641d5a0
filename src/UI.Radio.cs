namespace welvaNor
{
    public partial class UI : Form
    {
        void RadioExchange(string portName, bool read, bool settings, bool tuning, bool ignores) { }
        private void PartExchangeMenu_ItemClicked(object? sender, ToolStripItemClickedEventArgs e) { }
        private void ReadWrite_MouseDown(object? sender, MouseEventArgs e) { }
    }
}
