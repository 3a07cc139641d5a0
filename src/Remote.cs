/*
 * Mirrors a radio's screen and indicator LEDs over a serial link and sends key presses back to the
 * radio. Start ends any earlier session, wires three WinForms timers and runs Tick on a worker
 * task. Tick opens the port, completes a handshake using bytes 75 and 74, and then decodes a
 * stream of drawing and LED commands. It draws into an off-screen buffer through view.Invoke, and
 * the 10 ms timer copies that buffer to the shown bitmap. The shared abort flag ends the read loop
 * and stops key, release and heartbeat writes; Stop sets it and shuts down Com.
 */
using System.Drawing.Drawing2D;

namespace welvaNor;

public static class Remote
{
    /// <summary>
    /// Every drawing call sets skipRefresh and dirty. Timer_Tick clears skipRefresh to detect a
    /// pause in drawing, and clears dirty once the buffer has been copied to display.
    /// </summary>
    static PictureBox view = null!;
    static Bitmap display = null!;
    static Bitmap buffer = null!;
    /// <summary>
    /// Starts out true, so Active is false until Tick has run.
    /// </summary>
    static bool abort = true;
    static Task? tick = null;
    static bool skipRefresh = false;
    static bool dirty = true;

    /// <summary>
    /// The position is in device units and is doubled when drawing; the default gives y 400,
    /// outside the 256-pixel bitmap, until command 105 sets a position.
    /// </summary>
    static int sigBarVPos = 200;

    /// <summary>
    /// Index 0 to 3 is the text size, and it pairs with fwidth and fheight.
    /// </summary>
    public static Font[] Fonts { get; set; } = [];
    public static int[] Xoff { get; set; } = null!;
    public static int[] Yoff { get; set; } = null!;

    /// <summary>
    /// The fonts and offsets come from the settings before the first session or sample drawing.
    /// </summary>
    static Remote()
    {
        InitFonts();
        InitXoff();
        InitYoff();
    }

    // Build-in character fonts

    static readonly ushort[] blankSymbol = new ushort[16]
    {
        0x0000,
        0x0000,
        0x0000,
        0x0000,
        0x0000,
        0x0000,
        0x0000,
        0x0000,
        0x0000,
        0x0000,
        0x0000,
        0x0000,
        0x0000,
        0x0000,
        0x0000,
        0x0000,
    };

    /// <summary>
    /// Each glyph is 16 × 16 pixels: one ushort per row from top to bottom, with bit 0 as the
    /// leftmost pixel, as RenderCharacter reads them.
    /// </summary>
    static readonly ushort[] upArrow = new ushort[16]
    {
        0x3C00,
        0x7E00,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0x3C03,
        0x0003,
        0x0003,
        0x0003,
    };

    static readonly ushort[] downArrow = new ushort[16]
    {
        0x0003,
        0x0003,
        0x0003,
        0x3C03,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0xFF03,
        0x7E00,
        0x3C00,
        0x0000,
    };

    static readonly ushort[] AB = new ushort[16]
    {
        0x07F8,
        0x0FFC,
        0x1F9E,
        0x1F0F,
        0x1F0F,
        0x1F0F,
        0x1F0F,
        0x1F0F,
        0x1F0F,
        0x1F0F,
        0x1F3E,
        0x1F7C,
        0x1F7C,
        0x1F7C,
        0x1F3E,
        0x1FFC,
    };

    static readonly ushort[] stopHand = new ushort[16]
    {
        0x0FF8,
        0x0FFC,
        0x06DE,
        0x0000,
        0x05F2,
        0x0000,
        0x05DE,
        0x0000,
        0x05FF,
        0x0041,
        0x03FE,
        0x03FE,
        0x03FC,
        0x03FC,
        0x03F8,
        0x0000,
    };

    static readonly ushort[] musicNote = new ushort[16]
    {
        0x03C0,
        0x07E0,
        0x0630,
        0x0618,
        0xF018,
        0xF81F,
        0x780F,
        0x3E07,
        0x3F07,
        0x1F03,
        0x1F03,
        0x07E3,
        0x03F3,
        0x00F0,
        0x0000,
        0x0000,
    };

    static readonly ushort[] speechBubble = new ushort[16]
    {
        0x0000,
        0x07C0,
        0x0C30,
        0x1008,
        0x201C,
        0x2008,
        0x200E,
        0x202A,
        0x202A,
        0x200E,
        0x2008,
        0x0C10,
        0x07E0,
        0x0000,
        0x0000,
        0x0000,
    };

    static readonly ushort[] scanSymbol = new ushort[16]
    {
        0xF81F,
        0xF81F,
        0x7C3F,
        0x7C0F,
        0x401F,
        0x4001,
        0x1008,
        0x1008,
        0x1008,
        0x1008,
        0x4001,
        0x401F,
        0x780F,
        0x7C0F,
        0x7C1F,
        0x7C1F,
    };

    static readonly ushort[] keySymbol = new ushort[16]
    {
        0x0000,
        0x0000,
        0x0FC0,
        0x1B30,
        0x1830,
        0x0FC0,
        0x0300,
        0x0360,
        0x0360,
        0x0330,
        0x0330,
        0x0360,
        0x0360,
        0x0300,
        0x0000,
        0x0000,
    };

    static readonly ushort[] pauseSymbol = new ushort[16]
    {
        0x0000,
        0x0000,
        0x0C30,
        0x1E78,
        0x1E78,
        0x1E78,
        0x1E78,
        0x1E78,
        0x1E78,
        0x1E78,
        0x1E78,
        0x1E78,
        0x1E78,
        0x0C30,
        0x0000,
        0x0000,
    };

    static readonly ushort[] rightArrowSymbol = new ushort[16]
    {
        0x2000,
        0x3000,
        0x7C1F,
        0x7E1F,
        0x7F1F,
        0x7F9F,
        0x7FDF,
        0x7FFF,
        0x7FFF,
        0x7FDF,
        0x7F9F,
        0x7F1F,
        0x7E1F,
        0x7C1F,
        0x3000,
        0x2000,
    };

    static readonly ushort[] btsymbol = new ushort[16]
    {
        0x003E,
        0x003E,
        0x080E,
        0x0C0E,
        0x1FFE,
        0x1E28,
        0x1F68,
        0x0FF0,
        0x0FF0,
        0x1F68,
        0x1E28,
        0x1FFE,
        0x0C0E,
        0x080E,
        0x001E,
        0x001E,
    };

    static readonly ushort[] noSymbol = new ushort[16]
    {
        0x0FF0,
        0x1818,
        0x3C3C,
        0x3424,
        0x3242,
        0x3081,
        0x6180,
        0x6660,
        0x6660,
        0x6180,
        0x3081,
        0x3242,
        0x3424,
        0x3C3C,
        0x1818,
        0x0FF0,
    };

    static readonly ushort[] aaSymbol = new ushort[16]
    {
        0x0F03,
        0x1F03,
        0x1800,
        0x1806,
        0x3806,
        0x3006,
        0x7006,
        0x7E2F,
        0x6020,
        0x6080,
        0xE080,
        0xE1E3,
        0xC1A3,
        0xC1E3,
        0x8063,
        0x8007,
    };

    static readonly ushort[] shiftSymbol = new ushort[16]
    {
        0x01E0,
        0x03E0,
        0x0380,
        0x0300,
        0x0608,
        0x0E0C,
        0x1C08,
        0x700E,
        0xF00F,
        0xF00C,
        0xF008,
        0xF000,
        0xF000,
        0xF000,
        0x0000,
        0x0000,
    };

    static readonly ushort[] dpSymbol = new ushort[16]
    {
        0x7009,
        0x7009,
        0x700F,
        0x700F,
        0x7000,
        0x7000,
        0xF000,
        0xF000,
        0xF000,
        0xF000,
        0xF00E,
        0xF00E,
        0xB806,
        0xB806,
        0x8000,
        0x8000
    };

    static readonly ushort[] spSymbol = new ushort[16]
    {
        0x0000,
        0x0000,
        0x5CE0,
        0x5C60,
        0x7C30,
        0x4418,
        0x7818,
        0x7818,
        0x4418,
        0x7C30,
        0x5C60,
        0x5CE0,
        0x4000,
        0x4000,
        0x0000,
        0x0000,
    };

    /// <summary>
    /// The list position is the symbol number N in command 102; slots 0, 6 and 8 are blank, and N
    /// from 0 to 18 is valid.
    /// </summary>
    static readonly List<ushort[]> customSymbols = new List<ushort[]>
    {
        blankSymbol,
        upArrow,
        downArrow,
        AB,
        stopHand,    // 4
        musicNote,
        blankSymbol,
        speechBubble,
        blankSymbol,
        scanSymbol,  // 9
        keySymbol,   // 10
        pauseSymbol, // 11
        rightArrowSymbol, // 12
        btsymbol,    // 13
        noSymbol,    // 14
        aaSymbol,    // 15
        shiftSymbol, // 16
        dpSymbol,    // 17
        spSymbol,    // 18
    };

    /// <summary>
    /// The cell size per text size; PrintString moves x on by the width after each character.
    /// </summary>
    static readonly int[] fwidth = new int[] { 14, 21, 22, 22 };
    static readonly int[] fheight = new int[] { 26, 26, 28, 46 };

    static readonly SolidBrush dimGrey = new SolidBrush(Color.FromArgb(0x3c, 0x3c, 0x3c));
    static readonly SolidBrush niceBlue = new SolidBrush(Color.FromArgb(0x00, 0x95, 0xFF));

    /// <summary>
    /// These are WinForms timers, so their ticks run on the UI thread, where they can touch the
    /// bitmaps and the view.
    /// </summary>
    static readonly System.Windows.Forms.Timer timer = new();
    static readonly System.Windows.Forms.Timer hbtimer = new();
    static readonly System.Windows.Forms.Timer releaseDelayTimer = new();

    static Action<string> SetStatus = null!;

    static readonly Color ledOff = Color.FromArgb(0xFF, 0x2b, 0x2b, 0x2b);
    static readonly Color ledGreen = Color.FromArgb(0xFF, 0x00, 0xff, 0x00);
    static readonly Color ledRed = Color.FromArgb(0xFF, 0xff, 0x00, 0x00);
    static readonly Color ledYellow = Color.FromArgb(0xFF, 0xff, 0xff, 0x00);

    static Label ledLeft = null!;
    static Label ledRight = null!;
    static int ledLeftState = 0;
    static int ledRightState = 0;

    static string comport = null!;

    /// <summary>
    /// The Graphics over the buffer is created once and reused across sessions; it is used only
    /// inside view.Invoke or timer ticks.
    /// </summary>
    static Graphics g = null!;
    static int skipCount = 0;
    /// <summary>
    /// The value 255 is the release code that SendKey and the release timer send; the heartbeat
    /// resends whichever value is current.
    /// </summary>
    static int currentKey = 255;

    public static void InitFonts()
    {
        // The old fonts are disposed before being replaced.
        foreach (Font f in Fonts)
            using (f) { }

        // Size 3 is the bold medium font at 2.2 times the point size; its offsets in InitXoff and
        // InitYoff are double the medium ones.
        Fonts = new Font[]{
            new(Settings.Default.RemoteFont, Settings.Default.SmlFontP, FontStyle.Regular),
            new(Settings.Default.RemoteFont, Settings.Default.MedFontP, FontStyle.Regular),
            new(Settings.Default.RemoteFont, Settings.Default.LrgFontP, FontStyle.Bold),
            new(Settings.Default.RemoteFont, Settings.Default.MedFontP * 2.2f, FontStyle.Bold),
        };
    }

    public static void InitXoff()
    {
        Xoff = [ Settings.Default.SmlFontX, Settings.Default.MedFontX, Settings.Default.LrgFontX, Settings.Default.MedFontX * 2];
    }

    public static void InitYoff()
    {
        Yoff = [Settings.Default.SmlFontY, Settings.Default.MedFontY, Settings.Default.LrgFontY, Settings.Default.MedFontY * 2];
    }

    /// <summary>
    /// Runs on the UI thread and sets buffer pixels directly rather than through g, skipping any
    /// pixel outside the bitmap. Each row is drawn at y and then moves down by one.
    /// </summary>
    private static void RenderCharacter(ushort[] data, int x, int y, int col1, int col2, int bgcol1, int bgcol2)
    {
        view.Invoke(() =>
        {
            skipRefresh = dirty = true;
            Color fg = Util.FromC1C2(col1, col2);
            Color bg = Util.FromC1C2(bgcol1, bgcol2);


            foreach (var line in data)
            {
                int xx = x;
                // The ushort shift goes 1, 2, up to 32768 and then wraps to 0, which ends the loop
                // after 16 columns.
                for (ushort bitP = 1; bitP > 0; bitP <<= 1)
                {
                    if (xx >= 0 && y >= 0 && xx < buffer.Width && y < buffer.Height)
                        buffer.SetPixel(xx, y, (line & bitP) != 0 ? fg : bg);

                    xx++;
                }
                y++;
            }
        });
    }

    public static bool Active => !abort;


    // =============================================================================================

    public static void Start(PictureBox v, string port, Action<string> status, Label leftLED, Label rightLED)
    {
        // Ends any earlier session first: it stops the timers, tells the radio with byte 75,
        // closes Com and sets abort so the old loop exits.
        Stop();

        comport = port;
        ledLeft = leftLED;
        ledRight = rightLED;

        SetStatus = status;
        view = v;

        // The bitmaps and Graphics are created once and reused; display is the image the
        // PictureBox shows.
        if (display == null)
        {
            display = new Bitmap(256, 256);
            view.BackgroundImage = display;
        }

        if (buffer == null)
            buffer = new Bitmap(256, 256);

        if (g == null)
            g = Graphics.FromImage(buffer);

        // Removing before adding keeps one handler per timer however many times Start is called.
        timer.Tick -= Timer_Tick;
        timer.Tick += Timer_Tick;
        timer.Interval = 10;

        hbtimer.Tick -= HBTimer_Tick;
        hbtimer.Tick += HBTimer_Tick;
        hbtimer.Interval = 5000;

        releaseDelayTimer.Tick -= ReleaseDelayTimer_Tick;
        releaseDelayTimer.Tick += ReleaseDelayTimer_Tick;
        releaseDelayTimer.Interval = 200; // ms

        try
        {
            // Waiting for the old reader task ensures only one loop ever reads the port. Messages
            // are handled meanwhile, as the old loop may be waiting in view.Invoke.
            while (tick?.Wait(10) == false)
                Application.DoEvents();
        }
        catch
        {

        }

        // Disposes the finished earlier task; a null task is allowed in a using statement.
        using (tick)
        {

        }

        tick = Task.Run(Tick);
        Console.WriteLine("Remote Initialized");
    }

    /// <summary>
    /// While a session runs, the current key state is resent every 5 seconds.
    /// </summary>
    private static void HBTimer_Tick(object? sender, EventArgs e)
    {
        if (Com.ComActive && !abort)
            Com.WriteData([(byte)currentKey], 0, 1);
    }

    /// <summary>
    /// While drawing keeps arriving, each tick finds skipRefresh set, counts it and clears it. The
    /// copy waits for a tick with no new drawing, or is forced once the count passes 10, on about
    /// every twelfth tick.
    /// </summary>
    static void Timer_Tick(object? sender, EventArgs e)
    {
        if (!skipRefresh || skipCount > 10)
        {
            skipCount = 0;
            if (dirty)
            {
                // Completes pending drawing on the buffer before it is copied.
                g.Flush(FlushIntention.Sync);
                using (var dg = Graphics.FromImage(display))
                    dg.DrawImage(buffer, Point.Empty);
                view.Refresh();
                dirty = false;
            }
        }
        else
        {
            skipCount++;
            skipRefresh = false;
        }
    }

    /// <summary>
    /// Byte 75 is sent only while a session is live, but Com.Shutdown runs every time; setting
    /// abort makes the read loop leave at its next check.
    /// </summary>
    public static void Stop()
    {
        timer.Stop();
        hbtimer.Stop();
        if (Com.ComActive && !abort)
            Com.WriteData([75], 0, 1);
        Com.Shutdown();
        abort = true;
    }

    private static void PrintString(int x, int y, int size, string txt, int col1, int col2, int bgcol1, int bgcol2)
    {
        // Size 129 selects the large double font, and any other value keeps only its low two bits,
        // so 6 becomes size 2.
        if (size == 129)
            size = 3;
        else
            size &= 3;

        view.Invoke(() =>
        {
            using (var bf = new SolidBrush(Util.FromC1C2(col1, col2)))
                using (var bb = new SolidBrush(Util.FromC1C2(bgcol1, bgcol2)))
                {
                    skipRefresh = dirty = true;
                    foreach (char c in txt)
                    {
                        // Each character gets its own fixed cell: the background is filled,
                        // drawing is clipped to the cell, and the glyph is shifted left and up by
                        // the per-size offsets.
                        Rectangle rect = new Rectangle(x, y, fwidth[size], fheight[size]);

                        g.FillRectangle(bb, rect);
                        g.SetClip(rect);
                        g.DrawString(c.ToString(), Fonts[size], bf, x - Xoff[size], y - Yoff[size]);
                        g.ResetClip();

                        x += fwidth[size];

                    }
                }
        });
    }

    private static void FillArea(int x, int y, int w, int h, int col1, int col2)
    {
        view.Invoke(() =>
        {
            using (var b = new SolidBrush(Util.FromC1C2(col1, col2)))
            {
                skipRefresh = dirty = true;
                g.FillRectangle(b, x, y, w, h);
            }
        });
    }

    private static void Tick()
    {
        abort = false;
        Console.WriteLine("Remote Tick");
        // If the port fails to open, the method returns without calling Stop, leaving abort true.
        if (!Com.Open(comport, 38400, 500))
        {
            SetStatus("Cannot start remote");
            abort = true;
            return;
        }

        Console.WriteLine("Remote COM Opened");
        // Ten 1 bytes and then 75 are sent, and the loop waits for 75 to come back; any negative
        // read during this wait stops the session.
        Com.WriteData([1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 75], 0, 11);

        while (!abort)
        {
            int recd = Com.ReadByte();
            if (recd < 0)
                abort = true;
            if (recd == 75)
                break;
        }

        if (!abort)
        {
            Console.WriteLine("Remote Radio Found");

            // The radio must echo 74; the timers are started through view.Invoke because they
            // belong to the UI thread.
            Com.WriteData([74], 0, 1);

            if (Com.ReadByte() != 74)
            {
                SetStatus("No Remote Connection to Radio");
                abort = true;
            }
            else
            {
                abort = false;

                view.Invoke(timer.Start);
                view.Invoke(hbtimer.Start);

                SetStatus("Remote Started");
            }
        }

        while (!abort)
        {
            int recv = Com.ReadByte();

            // Checking abort after the blocking read lets Stop end the loop without acting on a
            // late byte.
            if (abort)
                break;

            // Unlike during the handshake, a -1 read here is skipped and reading carries on.
            if (recv == -1)
                continue;

            switch (recv)
            {
                case 0: // Do nothing
                    continue;

                case 100: // Write String with null termination
                {
                    int Size;
                    int X;
                    int Y;
                    int Col1;
                    int Col2;
                    int BgCol1;
                    int BgCol2;

                    Size = Com.ReadByte();

                    // Coordinates arrive at half resolution and are doubled, so byte 60 becomes
                    // pixel 120.
                    X = (Com.ReadByte() * 2);
                    Y = (Com.ReadByte() * 2);

                    Col1 = Com.ReadByte();
                    Col2 = Com.ReadByte();
                    BgCol1 = Com.ReadByte();
                    BgCol2 = Com.ReadByte();

                    string s = string.Empty;

                    // The text ends at a zero byte or a failed read, and '@' is drawn as a space.
                    while ((recv = Com.ReadByte()) > 0)
                    {
                        if (recv == '@')
                            recv = ' ';

                        s += (char)recv;
                    }

                    PrintString(X, Y, Size, s, Col1, Col2, BgCol1, BgCol2);
                    continue;
                }

                case 101: // Fill Area
                {
                    int X;
                    int Y;
                    int W;
                    int H;
                    int Col1;
                    int Col2;

                    // The position and the size are all doubled, just as in command 100.
                    X = (Com.ReadByte() * 2);
                    Y = (Com.ReadByte() * 2);
                    W = (Com.ReadByte() * 2);
                    H = (Com.ReadByte() * 2);

                    Col1 = Com.ReadByte();
                    Col2 = Com.ReadByte();
                    FillArea(X, Y, W, H, Col1, Col2);
                    continue;
                }

                case 102: // Draw Symbol at Pixel XxY 0..239
                {
                    int N;
                    int X;
                    int Y;
                    int Col1;
                    int Col2;
                    int BgCol1;
                    int BgCol2;


                    N = Com.ReadByte();
                    X = (Com.ReadByte() * 2);
                    Y = (Com.ReadByte() * 2);

                    Col1 = Com.ReadByte();
                    Col2 = Com.ReadByte();
                    BgCol1 = Com.ReadByte();
                    BgCol2 = Com.ReadByte();

                    // Unknown symbol numbers, and a timeout (-1), are ignored after their bytes
                    // are consumed, so the stream stays in sync.
                    if (N < 0 || N >= customSymbols.Count)
                        continue;

                    RenderCharacter(customSymbols[N], X, Y, Col1, Col2, BgCol1, BgCol2);
                    continue;
                }

                case 103: // Draw Signal Bar 0..120 = 0 .. 60
                {
                    int level;
                    int mode;

                    // The level and mode bytes are passed on unchanged; DrawSignalBar scales the
                    // level.
                    level = Com.ReadByte();
                    mode = Com.ReadByte();

                    DrawSignalBar(level, mode);
                    continue;
                }

                case 104: // Noise Bar
                {
                    int level;
                    int mode;
                    level = Com.ReadByte();
                    mode = Com.ReadByte();
                    DrawNoiseBar(level, mode);
                    continue;
                }

                case 105: // Set Signal Level Vertical Position
                {
                    // This stores the raw byte; both bar methods double it when drawing.
                    sigBarVPos = Com.ReadByte();
                    continue;
                }

            }

            // Only bytes that no case handled reach this test; 0x70 to 0x7F carry LED states, and
            // any other byte is ignored. For example, 0x76 makes the left LED red (2) and the
            // right LED green (1).
            if (recv >= 0x70 && recv <= 0x7f)
            {
                ledLeftState = recv & 3;
                ledRightState = (recv >> 2) & 3;
                LED_State();
            }
        }

        // Every way out of the loop, including a failed handshake, tears the session down here.
        Stop();
    }


    private static void DrawSignalBar(int level, int mode)
    {
        // The level is scaled by 108/64 and capped at 120; level 32 gives 54, which lights the 27
        // segments with i from 0 to 52.
        int sig = (level * 108 / 64).Clamp(0, 120);
        Brush col = (mode == 0) ? Brushes.LimeGreen : Brushes.Orange;

        view.Invoke(() =>
        {
            skipRefresh = dirty = true;

            for (int i = 0; i < 120; i += 2)
            {
                // Segments are 2 pixels wide and 4 pixels apart, starting at x 8, in a
                // 12-pixel-high row at twice sigBarVPos.
                int x = (i * 2) + 8;
                g.FillRectangle(i >= sig ? dimGrey : col, x, sigBarVPos * 2, 2, 12);
            }
        });
    }

    private static void DrawNoiseBar(int level, int mode)
    {
        // The level is capped at 120 and turned into an x position of 8 plus twice the level;
        // level 50 gives 108.
        level = level.Clamp(0, 120);
        level *= 2;
        level += 8;

        view.Invoke(() =>
        {
            skipRefresh = dirty = true;
            // A 2-pixel line just below the signal bar: the coloured part is chosen by mode, and
            // black fills from the computed position up to x 248.
            g.FillRectangle(mode == 0 ? niceBlue : Brushes.LimeGreen, 8, sigBarVPos * 2 + 12, level, 2);
            g.FillRectangle(Brushes.Black, level, sigBarVPos * 2 + 12, 248 - level, 2);
        });
    }

    /// <summary>
    /// The two-bit states map to off, green, red and yellow, for values 0 to 3.
    /// </summary>
    static void LED_State()
    {
        view.Invoke(() =>
        {
            switch (ledLeftState)
            {
                case 0: ledLeft.BackColor = ledOff; break;
                case 1: ledLeft.BackColor = ledGreen; break;
                case 2: ledLeft.BackColor = ledRed; break;
                case 3: ledLeft.BackColor = ledYellow; break;
            }
            switch (ledRightState)
            {
                case 0: ledRight.BackColor = ledOff; break;
                case 1: ledRight.BackColor = ledGreen; break;
                case 2: ledRight.BackColor = ledRed; break;
                case 3: ledRight.BackColor = ledYellow; break;
            }
        });
    }

    public static void SendKey(int key)
    {
        if (!abort)
        {
            // Setting the top bit means key 5 is sent as 133; key 0x7F gives 255, the release
            // code.
            currentKey = 0x80 | key;

            if (currentKey != 255)
            {
                // A new press cancels any pending release and is sent at once.
                releaseDelayTimer.Stop();

                Com.WriteData([(byte)currentKey], 0, 1);
            }
            else        // Release, wait before notifying 
            {
                // The release is sent only after 200 ms, by ReleaseDelayTimer_Tick.
                releaseDelayTimer.Start();
            }
        }
    }

    private static void ReleaseDelayTimer_Tick(object? sender, EventArgs e)
    {
        if (!abort)
            Com.WriteData([(byte)255], 0, 1);

        // Stopping the timer makes the release go out once rather than repeating.
        releaseDelayTimer.Stop();
    }
}
