/*
 * Starts two simulated devices, checks that both open on the name screen, and checks that entering
 * a name on each takes them to the title.
 */
using Host;
using Xunit;

public class StartTests
{
    [Fact]
    public void TwoDevicesStartOnTheNameScreenAndReachTheTitle()
    {
        Driver driver = Devices.Start(2);
        string first = driver.Run("1 show\n2 show");
        Assert.Contains("[1] screen: InitialNameScreen", first);
        Assert.Contains("[2] screen: InitialNameScreen", first);

        // Devices.Named returns command text, so it is joined to the show commands into a single
        // run.
        string named = driver.Run(Devices.Named(1, "Ace") + Devices.Named(2, "Bob") + "1 show\n2 show");
        Assert.Contains("[1] screen: TitleScreen", named);
        Assert.Contains("[2] screen: TitleScreen", named);
    }
}
