// Stand-in for Plugin.BLE (not served): only the members that BT calls.
namespace Plugin.BLE
{
    public static class CrossBluetoothLE { }
}
namespace Plugin.BLE.Abstractions { public class Placeholder { } }
namespace Plugin.BLE.Abstractions.Exceptions { public class DeviceConnectionException : Exception { } }
namespace Plugin.BLE.Abstractions.Contracts
{
    public interface ICharacteristic
    {
        Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken = default);
    }
}
