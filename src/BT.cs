using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;
using System.Text.Json;

namespace welvaNor
{
    /// <summary>
    /// A radio reached over Bluetooth LE through its serial service: what is written to Tx goes to
    /// the radio, and what the radio sends comes back as notifications of the same characteristic,
    /// which are handed to Com.BtDataIn.
    /// </summary>
    public class BT
    {
        static readonly Guid serviceId = Guid.Parse("0000ffe0-0000-1000-8000-00805f9b34fb");
        static readonly Guid characteristicId = Guid.Parse("0000ffe1-0000-1000-8000-00805f9b34fb");
        const int ScanTime = 4000;
        readonly IDevice device;

        BT(IDevice device)
        {
            this.device = device;
            DeviceName = device.Name;
        }

        /// <summary>
        /// The radio's serial characteristic; null until Connect has succeeded.
        /// </summary>
        public ICharacteristic Tx { get; private set; } = null!;
        public string DeviceName { get; }

        /// <summary>
        /// The names the user gave to devices, by the name each device advertises.
        /// </summary>
        public static Dictionary<string, string> DeviceNames { get; } = ReadNames(Settings.Default.BtDeviceNames);

        static Dictionary<string, string> ReadNames(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<Dictionary<string, string>>(json) ?? [];
            }
            catch (JsonException)
            {
                // Also the empty setting of a first start.
                return [];
            }
        }

        /// <summary>
        /// Puts DeviceNames into the settings; the caller saves them.
        /// </summary>
        public static void CommitRenames() => Settings.Default.BtDeviceNames = JsonSerializer.Serialize(DeviceNames);

        /// <summary>
        /// The user's name for the device, or the advertised one when the user gave none or cleared
        /// it.
        /// </summary>
        public override string ToString() => DeviceNames.TryGetValue(DeviceName, out var n) && n.Length > 0 ? n : DeviceName;

        /// <summary>
        /// The named devices found in a scan of ScanTime ms.
        /// </summary>
        public static async Task<List<BT>> Scan()
        {
            IAdapter adapter = CrossBluetoothLE.Current.Adapter;
            List<BT> found = [];
            void Discovered(object? sender, DeviceEventArgs e)
            {
                // Devices that advertise no name can't be told apart in the list.
                if (!string.IsNullOrEmpty(e.Device.Name))
                {
                    lock (found)
                    {
                        found.Add(new BT(e.Device));
                    }
                }
            }
            adapter.DeviceDiscovered += Discovered;
            adapter.ScanTimeout = ScanTime;
            try
            {
                await adapter.StartScanningForDevicesAsync();
            }
            finally
            {
                adapter.DeviceDiscovered -= Discovered;
            }
            return found;
        }

        /// <summary>
        /// Connects to the device and subscribes to its serial characteristic, once; true when Tx
        /// can be used.
        /// </summary>
        public async Task<bool> Connect()
        {
            if (Tx != null)
            {
                return true;
            }
            try
            {
                await CrossBluetoothLE.Current.Adapter.ConnectToDeviceAsync(device);
                IService? service = await device.GetServiceAsync(serviceId);
                ICharacteristic? c = service == null ? null : await service.GetCharacteristicAsync(characteristicId);
                if (c == null)
                {
                    Deb.Outs($"{DeviceName} has no serial service");
                    return false;
                }
                c.ValueUpdated += (s, e) => Com.BtDataIn(e.Characteristic.Value);
                await c.StartUpdatesAsync();
                Tx = c;
                return true;
            }
            catch (DeviceConnectionException e)
            {
                Deb.Outs($"Bluetooth connection to {DeviceName} failed: {e.Message}");
                return false;
            }
        }
    }
}
