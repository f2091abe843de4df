using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Xunit;

public class LeavingAndBotTests
{
    [Fact]
    public void ALeaverFreesItsSlotAndLabelAndTheNewMasterKeepsTheGameGoing()
    {
        string data = Devices.NewDataFolder();
        Driver driver = Devices.Start(3, data);
        driver.Run(Devices.Named(1, "Ace") + Devices.Named(2, "Bob") + Devices.Named(3, "Cid") + "1 click StartGame\n2 click StartGame\n3 click StartGame\nwait 2\n1 click CreateRoom\nwait 3");
        // In round one (knife only) Ace walks up to Bob and knifes him once.
        driver.Run("2 click Room1\nwait 3");
        (int x, int y) = Devices.Position(driver.Run("2 show"), 2, "Ally Player(Clone)");
        Devices.Walk(driver, 1, (x - 35, y));
        Devices.AimAtEnemy(driver, 1);
        driver.Run("1 mousebutton 0 down\nwait 1.4\n1 mousebutton 0 up\nwait 0.5");
        Assert.Equal("i1", Devices.Prefs(data, 1)["knife5Progress"]);
        // Round one is over, Ace holding K (king of the hill next); Cid joins and plays while Ace, the master, quits from the results screen.
        string left = driver.Run("1 key K down\nwait 122\n1 key K up\n3 click Room1\nwait 3\n1 click QuitCurrentGame\nwait 0.5\n1 show\n3 show");
        Assert.Contains("[1] screen: TitleScreen", left);
        Assert.Matches(@"\[3\] Line\d: Ace has left the game. COWARD!", left);
        Assert.Contains("[3] PlayerNameLabel(Clone): Bob", left);
        Assert.DoesNotContain("PlayerNameLabel(Clone): Ace", left);

        // Bob, the new master, plays round two in the room's mode with its pickups and its clock; Ace comes back into the freed slot co0.
        string back = driver.Run("wait 12\n1 click StartGame\nwait 2\n1 click Room1\nwait 3\n1 show\n2 show\n3 show");
        Assert.Contains("[3] screen: InGameScreen", back);
        Assert.Contains("[2] Hill Hill", back);
        Assert.Contains("[3] Hill Hill", back);
        Assert.Contains("[3] Powerup ", back);
        Assert.Equal(Regex.Match(back, @"\[2\] Time: (.*)").Groups[1].Value, Regex.Match(back, @"\[1\] Time: (.*)").Groups[1].Value);
        Assert.Contains("<Player Colour Is Set To: co0>", Devices.Log(data, 1));
        // Ace's first round back counts knife kills afresh.
        Assert.Equal("i0", Devices.Prefs(data, 1)["knife5Progress"]);
    }

    [Fact]
    public void TheBotStartsByItselfHuntsAndShootsTheNearEnemyAndReadiesOnTheResults()
    {
        Driver driver = Devices.Lobby(Devices.NewDataFolder(), 2, "Ace");
        driver.Run(Devices.Named(2, "Bob") + "2 click AIToggle");
        // Ten seconds on the title, then five in the lobby, then into Ace's room.
        string menus = driver.Run("wait 9.9\n2 show\nwait 0.2\n2 show\nwait 4.8\n2 show\nwait 0.2\n2 show");
        Assert.Equal("TitleScreen RoomScreen RoomScreen InGameScreen", string.Join(" ", Regex.Matches(menus, @"screen: (\w+)").Select(m => m.Groups[1].Value)));

        // Ace walks off; the bot holds its fire while Ace is farther than 250, walks toward Ace, then shoots.
        string far = driver.Run("1 axis V1 -1\nwait 2.5\n1 axis V1 0\nwait 4.2\n2 show");
        Assert.True(Devices.Position(far, 2, "Ally Player(Clone)").Item2 > 100);
        Assert.Contains("[2] Ammo: 12/72", far);
        Assert.DoesNotContain("[1] Deaths: 0", driver.Run("wait 4\n1 show"));

        // Ace readies early; the round starts once the bot readies itself at 10 s left, not at 0.
        driver.Run("wait 90");
        for (int i = 0; i < 300 && !driver.Run("wait 0.1\n1 show").Contains("Starting in: 12"); i++)
        {
        }
        Assert.Contains("[2] screen: DeathmatchResultsScreen", driver.Run("1 click Ready\nwait 2.8\n2 show"));
        string next = driver.Run("wait 0.4\n1 show\n2 show");
        Assert.Contains("[1] screen: InGameScreen", next);
        Assert.Contains("[2] screen: InGameScreen", next);
    }
}
