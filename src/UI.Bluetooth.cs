/*
 * Chooses whether the radio link is the serial port or a Bluetooth device, and keeps the Bluetooth
 * controls in step with that choice. The checkbox, the scan button and the device list each end up
 * in SetLink, which hands Com the device or drops it. When the Remote tab is open, SetLink also
 * restarts the remote session. ignoreBTCheck lets other code change the checkbox without any of
 * this happening.
 */
namespace welvaNor
{
    public partial class UI : Form
    {
        private void UseBluetooth_CheckedChanged(object? sender, EventArgs e)
        {
            if (ignoreBTCheck)
            {
                return;
            }
            // The device list and the scan button work only while Bluetooth is chosen.
            BtDevices.Enabled = BluetoothScan.Enabled = UseBluetooth.Checked;
            if (UseBluetooth.Checked)
            {
                // A device chosen before the box was cleared is still connected.
                if (BtDevices.SelectedItem is BT bt && bt.Tx != null)
                {
                    SetLink(bt);
                    SetStatus($"Using Bluetooth device {bt}");
                }
                else
                {
                    SetStatus("Scan for Bluetooth devices and choose one");
                }
            }
            else
            {
                SetLink(null);
                SetStatus($"Using serial port {Ports.SelectedItem}");
            }
        }

        private async void BluetoothScan_Clicked(object? sender, EventArgs e)
        {
            // Disabled during the await, so a second scan cannot start before the first one ends.
            BluetoothScan.Enabled = false;
            // The chosen device goes with the old list.
            SetLink(null);
            BtDevices.Items.Clear();
            SetStatus("Scanning for Bluetooth devices");
            List<BT> found = await BT.Scan();
            BtDevices.Items.AddRange(found.ToArray());
            SetStatus(found.Count == 0 ? "No Bluetooth devices found" : $"Bluetooth devices found: {found.Count}");
            // Enabled again only if Bluetooth is still chosen when the scan ends.
            BluetoothScan.Enabled = UseBluetooth.Checked;
        }

        private async void BtDevices_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (BtDevices.SelectedItem is not BT bt)
            {
                return;
            }
            SetStatus($"Connecting to {bt}");
            // A failed connection falls back to the serial port rather than keeping the old link.
            if (await bt.Connect())
            {
                SetLink(bt);
                SetStatus($"Connected to {bt}");
            }
            else
            {
                SetLink(null);
                SetStatus($"Could not connect to {bt}");
            }
        }

        /// <summary>
        /// Makes the device the link, or the serial port when null. A remote session on the Remote
        /// tab is ended on the old link and started again on the new one.
        /// </summary>
        private void SetLink(BT? bt)
        {
            if (Com.Bt == bt)
            {
                // An unchanged link leaves a running Remote session alone.
                return;
            }
            bool remote = Tabs.SelectedIndex == 6;
            if (remote)
            {
                Remote.Stop();
            }
            if (bt == null)
            {
                Com.DestroyBT();
            }
            else
            {
                Com.Bt = bt;
            }
            // The session restarts only when a serial port is selected, even if the new link is
            // Bluetooth. Otherwise it stays stopped.
            if (remote && Ports.SelectedItem is string port)
            {
                Remote.Start(RemoteView, port, SetStatus, LED_Left, LED_Right);
            }
        }
    }
}
