namespace welvaNor
{
    public partial class UI : Form
    {
        private void ExportChannelCSVMenu_Click(object? sender, EventArgs e) { }
    }
}
