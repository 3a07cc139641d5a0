// Stand-in for Plugin.BLE (the Bluetooth LE library, not served): only the members that BT calls.
// Its adapter finds the radio stand-in as one device over loopback TCP, at 127.0.0.1 on the port
// in the environment variable WELVANOR_BT_PORT (no variable: no device; nothing else is
// contacted). The device offers one service (FFE0) with one characteristic (FFE1), as serial
// Bluetooth LE modules do: writes to it go to the socket, and bytes from the socket raise its
// value-updated event, at most 20 bytes at a time as notifications carry them.
using System.Net;
using System.Net.Sockets;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        static readonly Lazy<IBluetoothLE> current = new(() => new BluetoothLE());

        public static IBluetoothLE Current => current.Value;
    }

    sealed class BluetoothLE : IBluetoothLE
    {
        public IAdapter Adapter { get; } = new Adapter();
    }

    sealed class Adapter : IAdapter
    {
        public int ScanTimeout { get; set; } = 10000;

        public event EventHandler<DeviceEventArgs>? DeviceDiscovered;

        /// <summary>
        /// Looks for the radio stand-in once, then scans on until ScanTimeout has passed.
        /// </summary>
        public async Task StartScanningForDevicesAsync()
        {
            // The scan takes no scan filter or cancellation token here, while the library's scan
            // accepts them; it always runs to the end of ScanTimeout.
            Task scan = Task.Delay(ScanTimeout);
            if (int.TryParse(Environment.GetEnvironmentVariable("WELVANOR_BT_PORT"), out int port))
            {
                try
                {
                    using TcpClient probe = new();
                    await probe.ConnectAsync(IPAddress.Loopback, port);
                    DeviceDiscovered?.Invoke(this, new DeviceEventArgs(new Device(port)));
                }
                catch (SocketException)
                {
                }
            }
            await scan;
        }

        public Task ConnectToDeviceAsync(IDevice device) => ((Device)device).ConnectAsync();
    }

    sealed class Device(int port) : IDevice
    {
        static readonly Guid serviceId = Guid.Parse("0000ffe0-0000-1000-8000-00805f9b34fb");
        Service? service;

        public string Name => "Radio stand-in";

        public async Task ConnectAsync()
        {
            TcpClient client = new() { NoDelay = true };
            try
            {
                await client.ConnectAsync(IPAddress.Loopback, port);
            }
            catch (SocketException e)
            {
                client.Dispose();
                throw new DeviceConnectionException(Guid.Empty, Name, e.Message);
            }
            service = new Service(client.GetStream());
        }

        public Task<IService?> GetServiceAsync(Guid id) => Task.FromResult<IService?>(id == serviceId ? service : null);
    }

    sealed class Service(NetworkStream stream) : IService
    {
        static readonly Guid characteristicId = Guid.Parse("0000ffe1-0000-1000-8000-00805f9b34fb");
        readonly Characteristic characteristic = new(stream);

        public Task<ICharacteristic?> GetCharacteristicAsync(Guid id) => Task.FromResult<ICharacteristic?>(id == characteristicId ? characteristic : null);
    }

    sealed class Characteristic(NetworkStream stream) : ICharacteristic
    {
        public byte[] Value { get; private set; } = [];

        public event EventHandler<CharacteristicUpdatedEventArgs>? ValueUpdated;

        public Task StartUpdatesAsync()
        {
            new Thread(() =>
            {
                byte[] buffer = new byte[20];
                int n;
                try
                {
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        Value = buffer.Take(n).ToArray();
                        ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                }
            }) { IsBackground = true }.Start();
            return Task.CompletedTask;
        }

        public Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken = default)
        {
            try
            {
                lock (stream)
                {
                    stream.Write(data, 0, data.Length);
                }
                return Task.FromResult(0);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return Task.FromException<int>(e);
            }
        }
    }
}

namespace Plugin.BLE.Abstractions
{
    public class DeviceEventArgs(IDevice device) : EventArgs
    {
        public IDevice Device { get; } = device;
    }

    public class CharacteristicUpdatedEventArgs(ICharacteristic characteristic) : EventArgs
    {
        public ICharacteristic Characteristic { get; } = characteristic;
    }
}

namespace Plugin.BLE.Abstractions.Exceptions
{
    /// <summary>
    /// The device id and name are dropped and only the message is kept, while the library's
    /// exception exposes them as DeviceId and DeviceName.
    /// </summary>
    public class DeviceConnectionException(Guid deviceId, string deviceName, string errorMessage) : Exception(errorMessage);
}

namespace Plugin.BLE.Abstractions.Contracts
{
    public interface IBluetoothLE
    {
        IAdapter Adapter { get; }
    }

    public interface IAdapter
    {
        int ScanTimeout { get; set; }

        event EventHandler<DeviceEventArgs> DeviceDiscovered;

        Task StartScanningForDevicesAsync();

        Task ConnectToDeviceAsync(IDevice device);
    }

    public interface IDevice
    {
        string Name { get; }

        Task<IService?> GetServiceAsync(Guid id);
    }

    public interface IService
    {
        Task<ICharacteristic?> GetCharacteristicAsync(Guid id);
    }

    public interface ICharacteristic
    {
        byte[] Value { get; }

        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        Task StartUpdatesAsync();

        Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken = default);
    }
}
