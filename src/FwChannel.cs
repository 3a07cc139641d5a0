namespace welvaNor
{
    public class FwChannel
    {
        public static SubArray Data { get; } = new(UI.EEPROM, 0, 200 * 32);
        public static byte[] PresetGMRS { get; } = [];
        public static byte[] PresetPMR446 { get; } = [];
        public static byte[] PresetNoaa { get; } = [];
        public FwChannel(int index, DataGridViewRow row) { }
        public decimal RX { get; set; }
        public decimal TX { get; set; }
        public decimal RX_Tone { get; set; }
        public decimal TX_Tone { get; set; }
        public int Power { get; set; }
        public string ChName { get; set; } = string.Empty;
        public string GroupString { get; set; } = string.Empty;
        public ChannelBandwidth Bandwidth { get; set; }
        public RxModulation Modulation { get; set; }
        public bool BusyLock { get; set; }
        public bool Reverse { get; set; }
        public PTTIDs PTTID { get; set; }
        public bool Active { get; set; }
        public void Activate() { }
        public void Deactivate() { }
        public void Apply() { }
        public bool ValidateEdit(int column) => false;
        public bool ValidateControl(int column) => false;
        public static decimal String2Tone(string tone) => 0;
    }
}
