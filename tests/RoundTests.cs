using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Host;
using Xunit;

public class RoundTests
{
    /// <summary>Device n fires for some seconds at the first enemy it shows, then runs the commands given.</summary>
    static string Fire(Driver driver, int n, string seconds, string then)
    {
        Devices.AimAtEnemy(driver, n);
        return driver.Run(n + " mousebutton 0 down\nwait " + seconds + "\n" + n + " mousebutton 0 up\n" + then);
    }

    [Fact]
    public void EachSubmodeSetsItsWeaponsAndModeObjectsTheGoldenGunTriplesDamageAndZonesHurt()
    {
        // Each master's seed picks its room's submode: device 2 vdm, 4 km, 5 gg, 7 dz; device 1's
        // would be km, but it holds K (kh). Device 6 joins device 5's room; device 3 stays idle.
        Driver driver = Devices.Start(7);
        string commands = string.Empty;
        foreach (int n in new[] { 1, 2, 4, 5, 6, 7 })
        {
            commands += Devices.Named(n, "P" + n) + n + " click StartGame\n";
        }
        driver.Run(commands + "wait 2\n5 click CreateRoom\nwait 3\n6 click Room1\n1 key K down\n"
            + "1 click CreateRoom\n2 click CreateRoom\n4 click CreateRoom\n7 click CreateRoom\nwait 3\n1 key K up");
        foreach ((int n, string first, string second) in new[] { (1, "12/72", "999/0"), (2, "12/72", "999/0"), (7, "12/72", "999/0"), (5, "12/72", "12/72"), (4, "999/999", "999/999") })
        {
            string screen = driver.Run(n + " show");
            Assert.Contains("[" + n + "] Ammo: " + first, screen);
            Assert.Contains("[" + n + "] Ammo: " + second, driver.Run(n + " click CycleWeapon\n" + n + " show"));
            Assert.Equal(n == 1, screen.Contains("[1] Hill Hill at (0, 250)"));
            Assert.Equal(n == 7, screen.Contains("[7] DangerZone DangerZone1 at (-300, 0)"));
        }

        // The master holds the golden gun: one pistol hit takes 75. Device 6 kills it and takes the gun.
        Assert.Contains("[6] Health: 25", Fire(driver, 5, "0.1", "wait 0.5\n6 show"));
        Assert.Contains("[6] Kills: 1", Fire(driver, 6, "1.4", "wait 2.5\n6 show"));
        Assert.Contains("[5] Health: 25", Fire(driver, 6, "0.1", "wait 0.5\n5 show"));

        // A zone hurts 10 a second.
        Assert.Contains("[7] Health: 90", Devices.Walk(driver, 7, (-300, 0)));
        Assert.Contains("[7] Health: 70", driver.Run("wait 2\n7 show"));

        // Knife-only rounds spawn no weapons, mines or ammo; golden-gun rounds no weapons or mines.
        string pickups = driver.Run("wait 20\n4 show\n5 show");
        Assert.Equal(4, Regex.Matches(pickups, @"\[4\] Powerup (Health|Armour|Credits)Pickup").Count);
        Assert.Equal(4, Regex.Matches(pickups, @"\[5\] Powerup (Health|Armour|Credits|Ammo)Pickup").Count);
    }

    [Fact]
    public void AtZeroTheMasterEndsTheRoundEverywhereWithCreditsBonusAchievementCareerAndTheNextLevel()
    {
        string data = Devices.NewDataFolder();
        Driver driver = Devices.InRoomAt(data, "Ace", "Bob");
        // Ace takes a credits pickup (50) on a spawner, goes up the hill (king of the hill), takes
        // the pistol again and kills Bob six times.
        Devices.Walk(driver, 1, (-250, 250));
        driver.Run("wait 7");
        Devices.Walk(driver, 1, (0, 250));
        driver.Run("1 click CycleWeapon");
        for (int kill = 0; kill < 6; kill++)
        {
            Fire(driver, 1, "1.8", "wait 2.5");
        }
        string boards = driver.Run("wait 80\n1 show\n2 show");
        // Ace: 6 kills x 10 + best streak 6 x 5 + 10 = 100, and half of 104 s on the hill x 10;
        // Bob: 6 deaths x 5 + 10 = 40. Both boards put Ace first.
        Assert.Contains("[1] Bar1/Name: YOU", boards);
        Assert.Contains("[1] Bar1/Credits: 100 + 520 BONUS!", boards);
        Assert.Contains("[1] Bar2/Name: Bob", boards);
        Assert.Contains("[1] Bar2/Credits: 40", boards);
        Assert.Contains("[2] Bar1/Name: Ace", boards);
        Assert.Contains("[2] Bar2/Name: YOU", boards);
        Assert.Contains("[1] AchievementTitle: Flawless Victory", boards);
        Assert.DoesNotContain("[2] AchievementTitle", boards);
        // The career keeps the pickup too; the achievement adds 1000 experience.
        Dictionary<string, string> ace = Devices.Prefs(data, 1), bob = Devices.Prefs(data, 2);
        Assert.Equal(("i6", "i0", "i670", "i1620", "i1"), (ace["TotalKills"], ace["TotalDeaths"], ace["Credits"], ace["Experience"], ace["flawlessvictoryUnlocked"]));
        Assert.Equal(("i6", "i40", "i40"), (bob["TotalDeaths"], bob["Credits"], bob["Experience"]));

        // The next round is on Level2 (spawners on a diamond), and the master has picked its submode.
        Assert.Contains("[1] PowerupSpawner PickupSpawner2 at (300, 0)", boards);
        Assert.Contains("[2] PowerupSpawner PickupSpawner2 at (300, 0)", boards);
        Assert.Contains("<NEXT MODE: km", Devices.Log(data, 1));
    }

    [Fact]
    public void ReadyMarksShowEverywhereAndTheNextRoundStartsWhenAllAreReadyOrTheCountDownEnds()
    {
        string data = Devices.NewDataFolder();
        Stopwatch sinceStart = Stopwatch.StartNew();
        Driver driver = Devices.InRoomAt(data, "Ace", "Bob");
        Stopwatch sinceInRoom = Stopwatch.StartNew();
        Fire(driver, 1, "1.8", "wait 3");
        // Ace (first on the board) is ready: his bar is marked on both devices; Bob's is not.
        string marked = driver.Run("wait 112\n1 click Ready\nwait 0.1\n1 show\n2 show");
        foreach (int n in new[] { 1, 2 })
        {
            Assert.Matches(@"\[" + n + @"\] Bar1/Name: (YOU|Ace)\n(\[" + n + @"\] Bar1/.*\n)*\[" + n + @"\] ImageReady: Ready\n", marked);
        }

        string next = driver.Run("2 click Ready\nwait 0.1\n1 show\n2 show");
        foreach (int n in new[] { 1, 2 })
        {
            Assert.Contains("[" + n + "] screen: InGameScreen", next);
            Assert.Contains("[" + n + "] Kills: 0", next);
            Assert.Contains("[" + n + "] Deaths: 0", next);
            Assert.Contains("[" + n + "] Time: 1:59", next);
        }

        // Round 2 ends: Bob quits to the title, saving his play time (wall-clock seconds); Ace's
        // count-down starts round 3.
        driver.Run("wait 121.5");
        long least = (long)sinceInRoom.Elapsed.TotalSeconds;
        Assert.Contains("[2] screen: TitleScreen", driver.Run("2 click QuitCurrentGame\nwait 0.1\n2 show"));
        Assert.InRange(long.Parse(Devices.Prefs(data, 2)["TimePlayed"].Substring(1)), least, (long)sinceStart.Elapsed.TotalSeconds);
        Assert.Contains("[1] StartingText: Starting in: 0", driver.Run("wait 12.9\n1 show"));
        string third = driver.Run("wait 1\n1 show");
        Assert.Contains("[1] screen: InGameScreen", third);
        Assert.Contains("[1] Time: 1:59", third);
    }
}
