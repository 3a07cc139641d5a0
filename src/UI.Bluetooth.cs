namespace welvaNor
{
    public partial class UI : Form
    {
        private void UseBluetooth_CheckedChanged(object? sender, EventArgs e) { }
        private void BluetoothScan_Clicked(object? sender, EventArgs e) { }
        private void BtDevices_SelectedIndexChanged(object? sender, EventArgs e) { }
    }
}
