// Part of the radio stand-in: activity mode. After 0x4C the radio stops now and then on the RX
// frequency of one of the active channels in its memory and reports it with a signal level, until
// 0x4D or the end of the link.
namespace Radio;

public static class ActivityMode
{
    public static void Run(Link link)
    {
        Console.WriteLine("Activity started");
        bool stop = false;
        Thread reporter = new(() =>
        {
            Random random = new();
            while (!Volatile.Read(ref stop))
            {
                Thread.Sleep(random.Next(100, 300));
                List<uint> active = ActiveFrequencies();
                if (active.Count == 0 || Volatile.Read(ref stop))
                {
                    continue;
                }
                uint f = active[random.Next(active.Count)];
                if (!link.Send(0x6A, (byte)f, (byte)(f >> 8), (byte)(f >> 16), (byte)(f >> 24), (byte)random.Next(256)))
                {
                    return;
                }
            }
        }) { IsBackground = true };
        reporter.Start();
        int b;
        while ((b = link.Read()) >= 0 && b != 0x4D)
        {
        }
        Volatile.Write(ref stop, true);
        reporter.Join();
        Console.WriteLine("Activity stopped");
    }

    /// <summary>
    /// The RX frequencies (u32 at +0 of each 32-byte channel slot, 10 Hz units, little-endian) of
    /// the channels that are active: 1800000 to 130000000.
    /// </summary>
    static List<uint> ActiveFrequencies()
    {
        List<uint> active = [];
        lock (Radio.Memory)
        {
            for (int slot = 0; slot < 200; slot++)
            {
                int at = slot * 32;
                uint rx = Radio.Memory[at] | (uint)Radio.Memory[at + 1] << 8 | (uint)Radio.Memory[at + 2] << 16 | (uint)Radio.Memory[at + 3] << 24;
                if (rx >= 1800000 && rx <= 130000000)
                {
                    active.Add(rx);
                }
            }
        }
        return active;
    }
}
