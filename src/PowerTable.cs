/*
 * Converts between the transmitter's PWM setting and output power using two 256-byte tables in the
 * EEPROM, picked by whether the frequency is VHF; each table byte holds tenths of a watt.
 */
namespace welvaNor;

public static class PowerTable
{
    public static SubArray VHF { get; } = new(UI.EEPROM, 7680, 256);   // 256 VHF power table entries
    public static SubArray UHF { get; } = new(UI.EEPROM, 7936, 256);   // 256 UHF power table entries

    public static string PwmToWatts(int pwm, decimal freq)
    {
        SubArray table = freq.IsVHF() ? VHF : UHF;
        return (table[pwm.Clamp(1, 255)] * .10m).ToString("F1");
    }

    public static int WattsToPwm(decimal watts, decimal freq)
    {
        int  w = (int)Math.Round(watts * 10m);
        SubArray table = freq.IsVHF() ? VHF : UHF;
        int lastp = -1;
        int lastp0 = -1;
        // Returns the entry just before the first one above the target, so 2.5 W (25) lands on the
        // last PWM not exceeding it; if none exceed it, the first index of the highest entry is
        // returned.
        for(int i = 2; i < 256; i++)
        {
            if (table[i] > lastp)
            {
                lastp = table[i];
                lastp0 = i;
            }
            if (table[i] > w)
                return i - 1;
        }
        return lastp0;
    }
}
