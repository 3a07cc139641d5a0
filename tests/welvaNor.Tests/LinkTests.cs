using welvaNor;
using static welvaNor.Tests.Harness;

namespace welvaNor.Tests;

public class LinkTests
{
    [Fact]
    public void EepromWipeClearsTheRadio()
    {
        UI ui = App();
        byte[] memory = new byte[8192];
        new Random(1).NextBytes(memory);
        using RadioStandIn radio = new(memory);
        ChoosePort(ui);
        Call(ui, "EepromWipeConfirmMenu_Click", ui, EventArgs.Empty);

        Assert.True(Pump(() => Get<Label>(ui, "Status").Text == "EEPROM Wipe Complete", 30000), Ui(() => Get<Label>(ui, "Status").Text));
        Assert.All(radio.Memory, b => Assert.Equal(0xFF, b));
    }
}
