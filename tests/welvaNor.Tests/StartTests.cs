/*
 * Checks the state App starts in and parts of the window that need no exchange with a radio: the
 * default image and tabs, the port list, the debug window and the V25 byte-order switch. The port
 * test keeps a RadioStandIn only while it checks that the port is listed, chosen and saved, then
 * checks the list after the port has gone.
 */
using System.Text.Json;
using welvaNor;
using static welvaNor.Tests.Harness;

namespace welvaNor.Tests;

public class StartTests
{
    [Fact]
    public void StartAppliesDefaultImageWithTabsInOrder()
    {
        UI ui = App();
        Assert.Equal("EEPROM Image Applied", Ui(() => Get<Label>(ui, "Status").Text));
        string[] tabs = Ui(() => Get<TabControl>(ui, "Tabs").TabPages.Cast<TabPage>().Select(p => p.Text.Trim()).ToArray());
        Assert.Equal(new[] { "Channels", "Band Plan", "Scan Presets", "DTMF", "Group Labels", "Settings", "Remote", "Activity Scanner", "Tuning2", "Skinning" }, tabs);
        // The default image fills 200 channel rows.
        Assert.Equal(200, Ui(() => Get<DataGridView>(ui, "ChannelGrid").Rows.Count));
        Assert.True(Ui(() => Get<FlowLayoutPanel>(ui, "SettingsFlow").Controls.Count) > 50);
    }

    [Fact]
    public void PortListFollowsThePortsAndKeepsTheChoice()
    {
        UI ui = App();
        ComboBox ports = Get<ComboBox>(ui, "Ports");
        using (new RadioStandIn())
        {
            Call(ui, "PortUpdateTimer_Tick", ui, EventArgs.Empty);
            Assert.Contains(RadioStandIn.Port, Ui(() => ports.Items.Cast<string>().ToArray()));
            // Clearing the choice first makes choosing the port a change, which user.json below
            // must show.
            Ui(() => ports.SelectedIndex = -1);
            Ui(() => ports.SelectedItem = RadioStandIn.Port);
            // The preference is read from user.json in the welvaNor folder under XDG_CONFIG_HOME.
            string saved = File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME")!, "welvaNor", "user.json"));
            Assert.Equal(RadioStandIn.Port, JsonSerializer.Deserialize<Settings>(saved)!.PreferredPort);
            // Clicking the list must not drop the choice.
            Call(ui, "Ports_Click", ui, EventArgs.Empty);
            Assert.Equal(RadioStandIn.Port, Ui(() => ports.SelectedItem));
        }
        // A port that is gone leaves the list; the choice falls back to the first entry and the
        // preference stays for when it comes back.
        Call(ui, "PortUpdateTimer_Tick", ui, EventArgs.Empty);
        Assert.DoesNotContain(RadioStandIn.Port, Ui(() => ports.Items.Cast<string>().ToArray()));
        Assert.Equal(0, Ui(() => ports.SelectedIndex));
        Assert.Equal(RadioStandIn.Port, Settings.Default.PreferredPort);
    }

    [Fact]
    public void DebugWindowShowsTheLogAsItGrows()
    {
        UI ui = App();
        // Written before the window opens, so the window must show the log so far and then follow
        // it.
        Deb.Outs("before the window");
        Call(ui, "DebugWindowButton_Click", ui, EventArgs.Empty);
        Form window = Ui(() => Application.OpenForms.Cast<Form>().Last(f => f.Text == "Debug"));
        try
        {
            Deb.Outs("after the window");
            Assert.True(Pump(() => window.Controls[0].Text.Contains("before the window") && window.Controls[0].Text.Contains("after the window")));
        }
        finally
        {
            Ui(window.Close);
        }
    }

    [Fact]
    public void HiddenV25SwitchSetsTheByteOrderTheImageIsJudgedBy()
    {
        UI ui = App();
        CheckBox v25 = Get<CheckBox>(ui, "V25Switch");
        try
        {
            // Unchecking V25 switches Converter to big-endian, under which default25.nfw is judged
            // the wrong version.
            Ui(() => v25.Checked = false);
            Assert.Equal(Endianness.Big, Converter.Endian);
            Call(ui, "LoadChannelFile", Path.Combine(Folder, "default25.nfw"), CodePlugLoadAction.All);
            Assert.Equal("EEPROM Image : Wrong Version", Ui(() => Get<Label>(ui, "Status").Text));
        }
        finally
        {
            // Re-checking in finally restores little-endian for the tests that follow.
            Ui(() => v25.Checked = true);
        }
        Assert.Equal(Endianness.Little, Converter.Endian);
    }
}
