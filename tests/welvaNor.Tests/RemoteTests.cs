/*
 * Runs the Remote tab against the RadioStandIn and checks that mouse and keyboard presses reach
 * the radio, that bytes from it redraw the display, and that the remote lives through timed-out
 * reads and a port restart; the Skinning tab's sample and font settings are tested here too.
 * Drawings are compared by the base64 of their PNG bytes, so any changed pixel counts as a redraw.
 * FromRadio puts bytes straight into Com's read queue behind what the radio sent, so a test can
 * feed a lone symbol or timeouts the radio itself does not send.
 */
using System.Drawing.Imaging;
using welvaNor;
using static welvaNor.Tests.Harness;

namespace welvaNor.Tests;

public class RemoteTests
{
    static string Status(UI ui) => Ui(() => Get<Label>(ui, "Status").Text);

    /// <summary>
    /// The image as PNG bytes, to tell two drawings apart.
    /// </summary>
    static string Png(Image image) => Ui(() =>
    {
        using MemoryStream ms = new();
        image.Save(ms, ImageFormat.Png);
        return Convert.ToBase64String(ms.ToArray());
    });

    /// <summary>
    /// Calls the key label's mouse handler with a left click at 0,0, as a press on the label would.
    /// </summary>
    static void Click(UI ui, string key, string handler) =>
        Call(ui, handler, Get<Label>(ui, key), new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));

    /// <summary>
    /// Opens the Remote tab against the stand-in and waits until its first screen is shown: the
    /// LED byte ends a screen, and the display is copied when nothing is left to draw.
    /// </summary>
    static void StartRemote(UI ui)
    {
        ChoosePort(ui);
        // Index 6 is Remote in the tab order StartTests checks.
        Ui(() => Get<TabControl>(ui, "Tabs").SelectedIndex = 6);
        Assert.True(Pump(() => Status(ui) == "Remote Started"), Status(ui));
        Assert.True(Pump(() => Get<Label>(ui, "LED_Right").BackColor.ToArgb() == Color.Lime.ToArgb() && !Get<bool>(typeof(Remote), "dirty")));
    }

    [Fact]
    public void RemoteTabShowsTheRadioAndSendsItsKeys()
    {
        UI ui = App();
        using RadioStandIn radio = new();
        StartRemote(ui);
        Image display = Ui(() => Get<PictureBox>(ui, "RemoteView").BackgroundImage);
        string before = Png(display);

        // A press and release show on the radio as "Key 5" then "Release", and the radio's answer
        // must change the display.
        Click(ui, "FiveKey", "RemoteKey_Down");
        Click(ui, "FiveKey", "RemoteKey_Up");
        Assert.NotNull(radio.WaitFor(l => l == "Key 5"));
        Assert.NotNull(radio.WaitFor(l => l == "Release"));
        Assert.True(Pump(() => Png(display) != before));

        Label left = Get<Label>(ui, "LED_Left");
        // PTT turns the left LED red only while it is held.
        Click(ui, "PttKey", "RemoteKey_Down");
        Assert.True(Pump(() => left.BackColor.ToArgb() == Color.Red.ToArgb()));
        Click(ui, "PttKey", "RemoteKey_Up");
        Assert.True(Pump(() => left.BackColor.ToArgb() != Color.Red.ToArgb()));

        // Leaving the tab ends remote mode in the window and on the radio, and enables the load
        // button again.
        Ui(() => Get<TabControl>(ui, "Tabs").SelectedIndex = 0);
        Assert.Equal("Remote Stopped", Status(ui));
        Assert.NotNull(radio.WaitFor(l => l == "Remote mode ended"));
        Assert.True(Ui(() => Get<Button>(ui, "LoadButton").Enabled));
    }

    /// <summary>
    /// Bytes as the radio sends them after what it has sent so far; -1 is a read that timed out.
    /// </summary>
    static void FromRadio(params int[] bytes)
    {
        // Com's private readQueue, taken by name; bytes queued here are read after any already
        // waiting, in order.
        var queue = Get<System.Collections.Concurrent.ConcurrentQueue<int>>(typeof(Com), "readQueue");
        foreach (int b in bytes)
        {
            queue.Enqueue(b);
        }
    }

    /// <summary>
    /// Presses and releases the key and waits until the display shows the radio's answer.
    /// </summary>
    static void AssertKeyRedraws(UI ui, Image display, string key)
    {
        string before = Png(display);
        Click(ui, key, "RemoteKey_Down");
        Click(ui, key, "RemoteKey_Up");
        Assert.True(Pump(() => Png(display) != before));
    }

    [Fact]
    public void RemoteDrawsALoneSymbolAndOutlivesATimeoutAndARestart()
    {
        UI ui = App();
        using RadioStandIn radio = new();
        StartRemote(ui);
        Image display = Ui(() => Get<PictureBox>(ui, "RemoteView").BackgroundImage);
        string before = Png(display);
        // No LED byte follows this symbol, so it must still be drawn once nothing is left to draw.
        FromRadio(102, 1, 10, 110, 0xF8, 0x00, 0, 0);
        Assert.True(Pump(() => Png(display) != before), "symbol");

        // The radio falls silent after a symbol's first byte.
        FromRadio(102, -1, -1, -1, -1, -1, -1, -1);
        // After seven timed-out reads the remote must still answer a key with a redraw.
        AssertKeyRedraws(ui, display, "FiveKey");

        // The port is chosen again while the remote waits for the window to draw.
        using ManualResetEventSlim restarted = new();
        // BeginInvoke runs this on the UI thread, so the window cannot draw while it runs; the 300
        // ms sleep lets the remote read the queued screen and wait on the window before the port
        // is chosen again.
        ui.BeginInvoke(new Action(() =>
        {
            FromRadio(101, 0, 0, 10, 10, 0xF8, 0x00);
            Thread.Sleep(300);
            Call(ui, "Ports_SelectedIndexChanged", Get<ComboBox>(ui, "Ports"), EventArgs.Empty);
            restarted.Set();
        }));
        Assert.True(restarted.Wait(5000), "restart");
        // Choosing the port ends the old session on the radio; a key afterwards must still redraw
        // through the new one.
        Assert.NotNull(radio.WaitFor(l => l == "Remote mode ended"));
        AssertKeyRedraws(ui, display, "FourKey");
    }

    [Fact]
    public void KeyboardPressesTheKeypadOnlyOnTheRemoteTab()
    {
        UI ui = App();
        KeyEventArgs onChannels = new(Keys.D5);
        // Before the Remote tab is shown, a digit key is not taken as a keypad press.
        Call(ui, "UI_KeyDown", ui, onChannels);
        Assert.False(onChannels.Handled);

        using RadioStandIn radio = new();
        StartRemote(ui);
        (Keys key, int number)[] keys =
        [
            (Keys.D5, 5), (Keys.NumPad7, 7), (Keys.Shift | Keys.D8, 14), (Keys.Multiply, 14), (Keys.Shift | Keys.D3, 15),
            (Keys.M, 10), (Keys.Up, 11), (Keys.Down, 12), (Keys.Escape, 13), (Keys.Space, 16), (Keys.B, 17), (Keys.F, 18), (Keys.A, -1),
        ];
        // Shift+8 and keypad Multiply both map to key 14, Shift+3 to 15; A has no key (-1) and
        // must be left unhandled.
        foreach ((Keys key, int number) in keys)
        {
            KeyEventArgs down = new(key), up = new(key);
            Call(ui, "UI_KeyDown", ui, down);
            Assert.Equal(number >= 0, down.Handled);
            // A held key is kept as 0x80 | its number, so D5 gives 0x85; an unmapped key leaves
            // 255.
            Assert.Equal(number >= 0 ? 0x80 | number : 255, Get<int>(typeof(Remote), "currentKey"));
            Call(ui, "UI_KeyUp", ui, up);
            Assert.Equal(255, Get<int>(typeof(Remote), "currentKey"));
        }
        // F, the last mapped press, reaches the radio as "Key 18".
        Assert.NotNull(radio.WaitFor(l => l == "Key 18"));
    }

    [Fact]
    public void SkinningSampleIsRedrawnInItsColourAndSaved()
    {
        UI ui = App();
        string before = Png(Skinning.PreviewBitmap);
        Ui(() =>
        {
            // sampleColor is private and is set through reflection before the redraw.
            typeof(UI).GetField("sampleColor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.SetValue(ui, Color.Cyan);
            Get<ToolStripTextBox>(ui, "SmallTextMenu").Text = "Hello";
            Get<ToolStripMenuItem>(ui, "RedrawSampleMenu").PerformClick();
        });
        Assert.NotEqual(before, Png(Skinning.PreviewBitmap));
        // Scans all 65536 pixels of the 256 by 256 preview for one in Cyan.
        Assert.True(Ui(() => Enumerable.Range(0, 256 * 256).Any(i => Skinning.PreviewBitmap.GetPixel(i % 256, i / 256).ToArgb() == Color.Cyan.ToArgb())));
        Assert.True(Ui(() => Get<FlowLayoutPanel>(ui, "SkinngFlowColors").Controls.Cast<Control>().Any(c => c.BackColor.ToArgb() == Color.Cyan.ToArgb())));

        string file = Path.Combine(Path.GetTempPath(), $"welvaNor-sample-{Guid.NewGuid():N}.png");
        // The save goes to the answered path and must be a PNG with the same pixels as the
        // preview.
        AnswerFileDialog(file);
        Ui(() => Get<ToolStripMenuItem>(ui, "SaveSampleMenu").PerformClick());
        Assert.Equal("Sample image saved", Status(ui));
        using (Image saved = Image.FromFile(file))
        {
            Assert.Equal(ImageFormat.Png.Guid, saved.RawFormat.Guid);
            Assert.Equal(Png(Skinning.PreviewBitmap), Png(saved));
        }
        File.Delete(file);
        // Yellow and "Small" are put back and the sample redrawn, so the preview no longer holds
        // this test's drawing.
        Ui(() =>
        {
            typeof(UI).GetField("sampleColor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.SetValue(ui, Color.Yellow);
            Get<ToolStripTextBox>(ui, "SmallTextMenu").Text = "Small";
            ui.DrawSample();
        });
    }

    /// <summary>
    /// Point sizes go to the fonts, X and Y offsets to Xoff and Yoff, each at its text size.
    /// </summary>
    [Theory]
    [InlineData("MedFontP", 20, 1)]
    [InlineData("LrgFontX", 9, 2)]
    [InlineData("SmlFontY", 7, 0)]
    public void SkinningControlKeepsAndAppliesItsSetting(string setting, int value, int size)
    {
        UI ui = App();
        NumericUpDown control = Ui(() => (NumericUpDown)ui.Controls.Find(setting, true).Single());
        decimal old = Ui(() => control.Value);
        string before = Png(Skinning.PreviewBitmap);
        Ui(() => control.Value = value);
        try
        {
            // The value must be in Settings.Default and written to the settings file as a JSON
            // number.
            Assert.Equal(value, Convert.ToInt32(typeof(Settings).GetProperty(setting)!.GetValue(Settings.Default)));
            Assert.Contains($"\"{setting}\":{value}", File.ReadAllText(Get<string>(typeof(Settings), "file")));
            // The last letter picks the target: P a font size, X Xoff, Y Yoff, each at index size;
            // for MedFontP that is Fonts[1] at 20 points.
            Assert.Equal(value, setting.Last() switch
            {
                'P' => (int)Remote.Fonts[size].Size,
                'X' => Remote.Xoff[size],
                _ => Remote.Yoff[size],
            });
            Assert.NotEqual(before, Png(Skinning.PreviewBitmap));
        }
        finally
        {
            // The old value is restored whether or not the checks passed.
            Ui(() => control.Value = old);
        }
    }
}
