using welvaNor;
using static welvaNor.Tests.Harness;

namespace welvaNor.Tests;

public class StartTests
{
    [Fact]
    public void StartAppliesDefaultImageWithTabsInOrder()
    {
        UI ui = App();
        {
            Assert.Equal("EEPROM Image Applied", Ui(() => Get<Label>(ui, "Status").Text));
            string[] tabs = Ui(() => Get<TabControl>(ui, "Tabs").TabPages.Cast<TabPage>().Select(p => p.Text.Trim()).ToArray());
            Assert.Equal(new[] { "Channels", "Band Plan", "Scan Presets", "DTMF", "Group Labels", "Settings", "Remote", "Activity Scanner", "Tuning2", "Skinning" }, tabs);
            Assert.Equal(200, Ui(() => Get<DataGridView>(ui, "ChannelGrid").Rows.Count));
        }
    }
}
