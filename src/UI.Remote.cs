namespace welvaNor
{
    public partial class UI : Form
    {
        private void RemoteKey_Down(object? sender, MouseEventArgs e) { }
        private void RemoteKey_Up(object? sender, MouseEventArgs e) { }
        private void UI_KeyDown(object? sender, KeyEventArgs e) { }
        private void UI_KeyUp(object? sender, KeyEventArgs e) { }
        private void EditFontMenu_Click(object? sender, EventArgs e) { }
    }
}
