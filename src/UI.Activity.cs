namespace welvaNor
{
    public partial class UI : Form
    {
        private void ActivityStartButton_Click(object? sender, EventArgs e) { }
        private void ActivityStopButton_Click(object? sender, EventArgs e) { }
        private void ActivityUpdateTimer_Tick(object? sender, EventArgs e) { }
        private void ActivityClearButton_Click(object? sender, EventArgs e) { }
        private void ActivityCopyButton_Click(object? sender, EventArgs e) { }
        private void ActivityExportButton_Click(object? sender, EventArgs e) { }
    }
}
