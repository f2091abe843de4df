using System;
using System.IO;
using Host;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartOpensTheNameScreenOnBothDevices()
    {
        Driver driver = new Driver(2, Path.Combine(Path.GetTempPath(), "dm-" + Guid.NewGuid()));
        string screen = driver.Run("1 show\n2 show");
        Assert.Contains("[1] screen: InitialNameScreen", screen);
        Assert.Contains("[2] screen: InitialNameScreen", screen);
    }
}
