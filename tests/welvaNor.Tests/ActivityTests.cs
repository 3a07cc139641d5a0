using welvaNor;
using static welvaNor.Tests.Harness;

namespace welvaNor.Tests;

public class ActivityTests : IDisposable
{
    static readonly EventArgs none = EventArgs.Empty;

    static string Status(UI ui) => Ui(() => Get<Label>(ui, "Status").Text);

    static string[][] Rows(UI ui) => Ui(() => Get<DataGridView>(ui, "ActivityGrid").Rows.Cast<DataGridViewRow>()
        .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => $"{c.Value}").ToArray()).ToArray());

    static Color Led(UI ui) => Ui(() => Get<Panel>(ui, "ActivityLED").BackColor);

    /// <summary>
    /// Clears the grid first so rows left by an earlier test cannot be counted.
    /// </summary>
    static UI Open()
    {
        UI ui = App();
        Call(ui, "ActivityClearButton_Click", ui, none);
        Ui(() => Get<TabControl>(ui, "Tabs").SelectedIndex = 7);
        return ui;
    }

    /// <summary>
    /// A failed test leaves no scanner running to hold the tabs.
    /// </summary>
    public void Dispose()
    {
        UI ui = App();
        if (Ui(() => Get<Button>(ui, "ActivityStopButton").Enabled))
        {
            Call(ui, "ActivityStopButton_Click", ui, none);
        }
    }

    [Fact]
    public void ScannerCountsTheRadiosActiveChannels()
    {
        byte[] memory = new byte[8192];
        uint[] rx = [14652000, 44600625, 2700000, 1000000, 0xFFFFFFFF];
        int[] slots = [0, 2, 9, 20, 21];
        for (int i = 0; i < rx.Length; i++)
        {
            BitConverter.GetBytes(rx[i]).CopyTo(memory, slots[i] * 32);
        }
        UI ui = Open();
        using RadioStandIn radio = new(memory);
        ChoosePort(ui);
        Call(ui, "ActivityStartButton_Click", ui, none);

        Assert.True(Pump(() => Rows(ui).Length == 3 && Led(ui) == Color.Lime, 10000), Status(ui));
        // Frequencies in 10 Hz units are shown in MHz, so 2700000 becomes 27.00000; the order is
        // ordinal string order.
        Assert.Equal(new[] { "146.52000", "27.00000", "446.00625" }, Rows(ui).Select(r => r[0]).OrderBy(f => f));
        int seen = Rows(ui).Sum(r => int.Parse(r[1]));
        // Counts must keep rising, so the scan is still running.
        Assert.True(Pump(() => Rows(ui).Sum(r => int.Parse(r[1])) > seen + 3, 10000));
        Ui(() => Get<TabControl>(ui, "Tabs").SelectedIndex = 0);
        // While scanning, a switch to another tab is refused.
        Assert.Equal(7, Ui(() => Get<TabControl>(ui, "Tabs").SelectedIndex));

        Call(ui, "ActivityStopButton_Click", ui, none);
        Assert.NotNull(radio.WaitFor(l => l == "Activity stopped"));
        Assert.True(Ui(() => Get<Button>(ui, "ActivityStartButton").Enabled && !Get<Button>(ui, "ActivityStopButton").Enabled));
        // A last tick so the grid holds the final counts before copying.
        Call(ui, "ActivityUpdateTimer_Tick", ui, none);
        string[] lines = ["Frequency\tDetection Count\tSignal Average\tHeat", .. Rows(ui).Select(r => string.Join("\t", r))];
        Call(ui, "ActivityCopyButton_Click", ui, none);
        Assert.Equal(string.Join(Environment.NewLine, lines), Ui(() => Clipboard.GetText()));
        string csv = Path.Combine(Path.GetTempPath(), $"activity-{Guid.NewGuid():N}.csv");
        AnswerFileDialog(csv);
        Call(ui, "ActivityExportButton_Click", ui, none);
        Assert.Equal(lines.Select(l => l.Replace('\t', ',')), File.ReadAllLines(csv));
        File.Delete(csv);

        Call(ui, "ActivityClearButton_Click", ui, none);
        // After a clear no row comes back, since the scan has stopped.
        Assert.False(Pump(() => Rows(ui).Length > 0, 1500));
        Assert.True(Pump(() => Led(ui) == Color.Black, 2500));
        Ui(() => Get<TabControl>(ui, "Tabs").SelectedIndex = 0);
        Assert.Equal(0, Ui(() => Get<TabControl>(ui, "Tabs").SelectedIndex));
    }

    [Fact]
    public void ReportsAreCountedWithRoundedAverageAndHeat()
    {
        UI ui = Open();
        // A radio with no active channel reports nothing of its own.
        using RadioStandIn radio = new();
        ChoosePort(ui);
        Call(ui, "ActivityStartButton_Click", ui, none);
        // Reports as the link delivers them: a stray byte first, then 146.52 MHz at levels 100 and
        // 51 and 446.00625 MHz at 200.
        Com.BtDataIn([0x55, 0x6A, 0x60, 0x92, 0xDF, 0x00, 100, 0x6A, 0x60, 0x92, 0xDF, 0x00, 51, 0x6A, 0x31, 0x8D, 0xA8, 0x02, 200]);

        Assert.True(Pump(() => Rows(ui).Length == 2, 3000));
        Call(ui, "ActivityStopButton_Click", ui, none);
        Call(ui, "ActivityUpdateTimer_Tick", ui, none);
        // The level average is (100 + 51) / 2 = 75.5, shown as 76; two reports show ten heat
        // blocks, one shows five.
        Assert.Equal(
            new[] { "146.52000 2 76 ██████████", "446.00625 1 200 █████" },
            Rows(ui).Select(r => string.Join(" ", r)).OrderBy(r => r));
    }

    [Fact]
    public void StartWithoutRadioSaysSo()
    {
        UI ui = Open();
        // A serial port that is gone, though the list still shows it.
        string port = Path.Combine(Path.GetTempPath(), $"welvaNor-gone-{Guid.NewGuid():N}");
        // The start handler runs on the UI thread with the gone port selected, so it fails on
        // opening.
        Ui(() =>
        {
            ComboBox ports = Get<ComboBox>(ui, "Ports");
            ports.Items.Add(port);
            ports.SelectedItem = port;
            Call(ui, "ActivityStartButton_Click", ui, none);
        });

        Assert.Equal("Cannot start activity scanner: the serial port did not open", Status(ui));
        Assert.True(Ui(() => Get<Button>(ui, "ActivityStartButton").Enabled && !Get<Button>(ui, "ActivityStopButton").Enabled));
    }
}
