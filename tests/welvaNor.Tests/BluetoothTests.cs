using welvaNor;
using static welvaNor.Tests.Harness;

namespace welvaNor.Tests;

/// <summary>
/// Bluetooth through the UI's own handlers, with the radio stand-in serving the link on a loopback
/// TCP port that the Plugin.BLE stand-in finds.
/// </summary>
public class BluetoothTests
{
    const string BtPort = "47815";

    static string Status(UI ui) => Ui(() => Get<Label>(ui, "Status").Text);

    static void Tick(UI ui, bool on) => Ui(() => Get<CheckBox>(ui, "UseBluetooth").Checked = on);

    /// <summary>
    /// Ticks Bluetooth and scans as a user does; returns the list.
    /// </summary>
    static ComboBox Scan(UI ui)
    {
        Tick(ui, true);
        Ui(() => Get<Button>(ui, "BluetoothScan").PerformClick());
        Assert.True(Pump(() => Get<Button>(ui, "BluetoothScan").Enabled, 10000), Status(ui));
        return Get<ComboBox>(ui, "BtDevices");
    }

    /// <summary>
    /// Scans with the stand-in's port given, and chooses the one device found.
    /// </summary>
    static BT ScanAndChoose(UI ui)
    {
        Environment.SetEnvironmentVariable("WELVANOR_BT_PORT", BtPort);
        ComboBox list = Scan(ui);
        BT bt = Ui(() => Assert.IsType<BT>(Assert.Single(list.Items.Cast<object>())));
        Assert.Equal("Radio stand-in", bt.DeviceName);
        Ui(() => list.SelectedIndex = 0);
        Assert.True(Pump(() => Com.Bt == bt), Status(ui));
        return bt;
    }

    static byte[] ReadBlock7()
    {
        byte[] data = new byte[8192];
        Assert.True(Com.Open(RadioStandIn.Port, 38400, 1000, true));
        Assert.True(Com.Get(7, data));
        Com.Close();
        return data.Skip(7 * 32).Take(32).ToArray();
    }

    [Fact]
    public void ReadWriteAndRemoteOverBluetooth()
    {
        UI ui = App();
        byte[] memory = (byte[])UI.EEPROM.Clone();
        // A scan preset of 144 MHz and the first bytes of the tuning block differ from the image.
        BitConverter.GetBytes(14400000u).CopyTo(memory, 0x1B00);
        new byte[] { 1, 2, 3, 4 }.CopyTo(memory, 0x1DE0);
        using RadioStandIn radio = new(memory, "--tcp", BtPort);
        ChoosePort(ui);
        try
        {
            BT bt = ScanAndChoose(ui);
            Assert.Equal("Connected to " + bt, Status(ui));
            Call(ui, "ReadWriteButton_Click", Get<Button>(ui, "ReadButton"), EventArgs.Empty);
            Assert.True(Pump(() => Status(ui) == "Radio Read Complete" && Get<TableLayoutPanel>(ui, "ButtonPanel").Enabled, 30000), Status(ui));
            Assert.Equal(memory, UI.EEPROM);

            Call(ui, "EepromWipeConfirmMenu_Click", ui, EventArgs.Empty);
            Assert.True(Pump(() => Status(ui) == "EEPROM Wipe Complete", 30000), Status(ui));
            Assert.All(radio.Memory, b => Assert.Equal(0xFF, b));

            Ui(() => Get<TabControl>(ui, "Tabs").SelectedIndex = 6);
            Assert.True(Pump(() => Status(ui) == "Remote Started", 10000), Status(ui));
            Assert.Same(bt, Com.Bt);
        }
        finally
        {
            Ui(() => Get<TabControl>(ui, "Tabs").SelectedIndex = 0);
            Tick(ui, false);
        }
    }

    [Theory]
    [InlineData("Base radio", "Base radio")]
    [InlineData("", "Radio stand-in")]
    public void RenameIsShownKeptAndReadBack(string typed, string shown)
    {
        UI ui = App();
        using RadioStandIn radio = new(null, "--tcp", BtPort);
        try
        {
            BT bt = ScanAndChoose(ui);
            // The rename menu's own opening and closing handlers; showing the menu under Mono
            // leaves a text box whose finalizer can break the test run's exit.
            ToolStripTextBox box = Get<ToolStripTextBox>(ui, "DeviceNameForRenaming");
            Call(ui, "BTDeviceRenameMenu_Opening", ui, new System.ComponentModel.CancelEventArgs());
            Assert.Equal(bt.ToString(), Ui(() => box.Text));
            Ui(() => box.Text = typed);
            Call(ui, "BTDeviceRenameMenu_Closing", ui, new ToolStripDropDownClosingEventArgs(ToolStripDropDownCloseReason.ItemClicked));

            Assert.Equal(shown, bt.ToString());
            Assert.Equal(shown, Ui(() => Get<ComboBox>(ui, "BtDevices").Text));
            // As at the next start: the settings file read back, and the names read from it.
            Settings saved = (Settings)Call(typeof(Settings), "Load")!;
            var names = (Dictionary<string, string>)Call(typeof(BT), "ReadNames", saved.BtDeviceNames)!;
            Assert.Equal(typed, names[bt.DeviceName]);
        }
        finally
        {
            Tick(ui, false);
        }
    }

    [Fact]
    public void UntickReturnsToSerialPortAndTickUsesTheChosenDeviceAgain()
    {
        UI ui = App();
        byte[] memory = new byte[8192];
        new Random(9).NextBytes(memory);
        using RadioStandIn radio = new(memory, "--tcp", BtPort);
        ChoosePort(ui);
        BT bt = ScanAndChoose(ui);

        Tick(ui, false);
        Assert.Null(Com.Bt);
        Assert.False(Ui(() => Get<ComboBox>(ui, "BtDevices").Enabled || Get<Button>(ui, "BluetoothScan").Enabled));
        Assert.Equal(memory.Skip(7 * 32).Take(32), ReadBlock7());

        Tick(ui, true);
        Assert.Same(bt, Com.Bt);
        Tick(ui, false);
    }

    [Fact]
    public void ScanWithoutRadioAndUnreachableDeviceKeepTheSerialPort()
    {
        UI ui = App();
        try
        {
            Environment.SetEnvironmentVariable("WELVANOR_BT_PORT", null);
            ComboBox list = Scan(ui);
            Assert.Equal(0, Ui(() => list.Items.Count));
            Assert.Equal("No Bluetooth devices found", Status(ui));

            Environment.SetEnvironmentVariable("WELVANOR_BT_PORT", BtPort);
            using (new RadioStandIn(null, "--tcp", BtPort))
            {
                Scan(ui);
            }
            Ui(() => Get<ComboBox>(ui, "BtDevices").SelectedIndex = 0);
            Assert.True(Pump(() => Status(ui).StartsWith("Could not connect to ")), Status(ui));
            Assert.Null(Com.Bt);
        }
        finally
        {
            Tick(ui, false);
        }
    }
}
