// Part of the radio stand-in: remote mode, which stands in for the radio's own screen, LEDs and
// keypad. It draws a plain screen of its state with the display commands 100-105 and the LED bytes
// 0x70-0x7F, takes key presses (0x80 | key), the release and heartbeat (255) and ends at 0x4B.
namespace Radio;

public static class RemoteMode
{
    // Colours as the radio sends them: RGB565, high byte first.
    const int Black = 0x0000, White = 0xFFFF, Yellow = 0xFFE0, Blue = 0x001F, Green = 0x07E0, Red = 0xF800, Grey = 0x8410;

    const int Ptt = 16;

    /// <summary>
    /// The keypad keys by number, as the screen names them.
    /// </summary>
    static readonly string[] keyNames = ["0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "Menu", "Up", "Down", "Exit", "*", "#", "PTT", "B", "F"];

    /// <summary>
    /// Up and down step the frequency by 25 kHz.
    /// </summary>
    const int Step = 2500;

    public static void Run(Link link)
    {
        Console.WriteLine("Remote mode");
        int frequency = 14652000; // in 10 Hz units
        string entry = string.Empty;
        string lastKey = string.Empty;
        int held = -1;
        Draw(link, frequency, entry, false, lastKey);
        int b;
        while ((b = link.Read()) >= 0 && b != 0x4B)
        {
            int key = b == 255 ? -1 : b & 0x7F;
            // A heartbeat repeats the held key, or 255 when none is held; neither changes anything.
            if (b < 0x80 || key == held)
            {
                continue;
            }
            held = key;
            if (key < 0)
            {
                Console.WriteLine("Release");
            }
            else if (key < keyNames.Length)
            {
                Console.WriteLine($"Key {key}");
                lastKey = keyNames[key];
                if (key <= 9)
                {
                    // Eight digits are a whole frequency in 10 Hz units.
                    entry += (char)('0' + key);
                    if (entry.Length == 8)
                    {
                        frequency = int.Parse(entry);
                        entry = string.Empty;
                    }
                }
                else if (lastKey == "Up")
                {
                    frequency += Step;
                }
                else if (lastKey == "Down")
                {
                    frequency = Math.Max(0, frequency - Step);
                }
                else if (lastKey == "Exit")
                {
                    entry = string.Empty;
                }
            }
            Draw(link, frequency, entry, held == Ptt, lastKey);
        }
        Console.WriteLine("Remote mode ended");
    }

    /// <summary>
    /// Sends the whole screen at once. Coordinates are in the radio's units of two pixels.
    /// </summary>
    static void Draw(Link link, int frequency, string entry, bool tx, string lastKey)
    {
        List<byte> s = [];
        Fill(s, 0, 0, 128, 128, Black);
        Fill(s, 0, 0, 128, 14, Blue);
        Text(s, 0, 3, 1, "REMOTE VFO", White, Blue);
        Symbol(s, 12, 2, 28, Yellow);
        Text(s, 129, 12, 18, $"{frequency / 100000,3}.{frequency % 100000:D5}", Yellow, Black);
        Text(s, 2, 3, 46, tx ? "TX" : "RX", tx ? Red : Green, Black);
        Text(s, 1, 30, 46, "FM 25K", White, Black);
        Symbol(s, tx ? 1 : 2, 110, 46, tx ? Red : Green);
        Text(s, 0, 3, 64, "Entry " + entry.PadRight(8, '-'), White, Black);
        Text(s, 0, 3, 78, "Key " + lastKey, Grey, Black);
        // The bars stand at pixel row 200; receiving shows a level that follows the frequency.
        int step = frequency / Step;
        s.AddRange([105, 100]);
        s.AddRange([103, (byte)(tx ? 60 : step % 60 + 4), (byte)(tx ? 1 : 0)]);
        s.AddRange([104, (byte)(tx ? 0 : step * 7 % 100), 0]);
        // LEDs: bits 0-1 the left one, 2-3 the right one; 1 green, 2 red. The right one shows the
        // link, the left one lights red while transmitting.
        s.Add((byte)(0x70 | (tx ? 2 : 0) | (1 << 2)));
        link.Send([.. s]);
    }

    static void Fill(List<byte> s, int x, int y, int w, int h, int colour) =>
        s.AddRange([101, (byte)x, (byte)y, (byte)w, (byte)h, (byte)(colour >> 8), (byte)colour]);

    static void Symbol(List<byte> s, int n, int x, int y, int colour) =>
        s.AddRange([102, (byte)n, (byte)x, (byte)y, (byte)(colour >> 8), (byte)colour, 0, 0]);

    /// <summary>
    /// Size 0-2, or 129 for the double size; '@' stands for a space, and a 0 ends the text.
    /// </summary>
    static void Text(List<byte> s, int size, int x, int y, string text, int colour, int background)
    {
        s.AddRange([100, (byte)size, (byte)x, (byte)y, (byte)(colour >> 8), (byte)colour, (byte)(background >> 8), (byte)background]);
        s.AddRange(text.Replace(' ', '@').Select(c => (byte)c));
        s.Add(0);
    }
}
