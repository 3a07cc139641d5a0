using Plugin.BLE.Abstractions.Contracts;

namespace welvaNor
{
    public class BT
    {
        public ICharacteristic Tx { get; private set; } = null!;
        public string DeviceName { get; private set; } = string.Empty;
        public static Dictionary<string, string> DeviceNames { get; } = [];
        public static void CommitRenames() { }
        public override string ToString() => DeviceNames.TryGetValue(DeviceName, out var n) ? n : DeviceName;
    }
}
