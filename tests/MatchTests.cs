using System.IO;
using System.Text.RegularExpressions;
using Host;
using Xunit;

public class MatchTests
{
    static readonly (int, int)[] SquareSpawns = { (-70, -70), (70, -70), (-70, 70), (70, 70) };

    [Fact]
    public void RoundStartsWithColourSlotsTheRoomsLevelAFreshHudAndTheMastersClock()
    {
        string data = Devices.NewDataFolder();
        Driver driver = Devices.Lobby(data, 3, "Ace", "Bob", "Cid");
        string screens = driver.Run("2 click Room1\nwait 8\n1 show\n2 show");
        foreach (int n in new[] { 1, 2 })
        {
            Assert.Contains("[" + n + "] screen: InGameScreen", screens);
            Assert.Contains("[" + n + "] Health: 100", screens);
            Assert.Contains("[" + n + "] Armour: 0", screens);
            Assert.Contains("[" + n + "] Kills: 0", screens);
            Assert.Contains("[" + n + "] Deaths: 0", screens);
            Assert.Contains("[" + n + "] Ammo: 12/72", screens);
            Assert.Contains(Devices.Position(screens, n, "Ally Player(Clone)"), SquareSpawns);
        }
        Assert.Matches(@"\[1\] Line\d: Bob has joined the game. KILL HIM!", screens);
        Assert.Matches(@"\[2\] Line\d: Ace has joined the game. KILL HIM!", screens);
        Assert.Equal(Regex.Match(screens, @"\[1\] Time: (.*)").Groups[1].Value, Regex.Match(screens, @"\[2\] Time: (.*)").Groups[1].Value);
        Assert.Contains("<Player Colour Is Set To: co1>", Devices.Log(data, 2));

        // Cid joins in the second round, on the level the room's "l" names (Level2: spawners on a diamond).
        string late = driver.Run("wait 130\n3 click Room1\nwait 3\n3 show");
        Assert.Contains("[3] PowerupSpawner PickupSpawner2 at (300, 0)", late);
        Assert.Contains("<Player Colour Is Set To: co2>", Devices.Log(data, 3));
    }

    [Fact]
    public void MovingAimingFiringReloadingAndCyclingWeapons()
    {
        Driver driver = Devices.InRoom("Ace", "Bob");
        (int x, int y) = Devices.Position(driver.Run("1 show"), 1, "Ally Player(Clone)");
        string moved = driver.Run("1 axis H1 1\nwait 1\n1 axis H1 0\n1 axis V1 -1\nwait 0.5\n1 axis V1 0\n1 show");
        Assert.Equal((x + 160, y + 80), Devices.Position(moved, 1, "Ally Player(Clone)"));

        // The pistol fires about three shots a second; once the clip is empty it is refilled from the reserve.
        string fired = driver.Run("1 mouse 0 360\n1 mousebutton 0 down\nwait 0.9\n1 show\nwait 4\n1 mousebutton 0 up\n1 show");
        Assert.Contains("[1] Ammo: 9/72", fired);
        Assert.Contains("[1] Ammo: 10/60", fired);

        string cycled = driver.Run("1 click CycleWeapon\n1 show\n1 click CycleWeapon\n1 show");
        Assert.Contains("[1] Ammo: 999/0", cycled);
        Assert.Contains("[1] Ammo: 10/60", cycled.Substring(cycled.IndexOf("999/0")));

        // A picked-up shotgun is disposable: once it is empty, the pistol comes back and the shotgun is gone.
        Assert.Contains("[1] Ammo: 6/29", Devices.Walk(driver, 1, (250, 250)));
        Devices.Walk(driver, 1, (100, 100));
        string emptied = driver.Run("1 mousebutton 0 down\nwait 40\n1 mousebutton 0 up\n1 show\n1 click CycleWeapon\n1 click CycleWeapon\n1 show");
        Assert.Equal(2, Regex.Matches(emptied, @"\[1\] Ammo: \d+/60").Count);
    }

    [Fact]
    public void HitsAreCheckedByTheMasterAndKillsCountInStreaksFeedsAndAchievements()
    {
        string data = Devices.NewDataFolder();
        Driver driver = Devices.InRoomAt(data, "Ace", "Bob");
        Devices.AimAtEnemy(driver, 2);
        string hit = driver.Run("2 mousebutton 0 down\nwait 0.1\n2 mousebutton 0 up\nwait 0.5\n1 show");
        Assert.Contains("[1] Health: 75", hit);

        string kills = string.Empty;
        for (int kill = 0; kill < 2; kill++)
        {
            Devices.AimAtEnemy(driver, 1);
            kills += driver.Run("1 mousebutton 0 down\nwait 1.4\n1 mousebutton 0 up\nwait 3\n1 show\n2 show");
        }
        Assert.Contains("[1] Kills: 2", kills);
        Assert.Contains("[2] Deaths: 2", kills);
        Assert.Matches(@"\[1\] Line\d: AceDOUBLE KILL!!!", kills);
        Assert.Matches(@"\[1\] Line\d: Ace has \w[\w ]* Bob", kills);
        Assert.Matches(@"\[2\] Line\d: Ace has \w[\w ]* Bob", kills);
        Assert.Equal("i2", Devices.Prefs(data, 1)["kill25Progress"]);
    }

    [Fact]
    public void TheKilledPlayerDiesThenRespawnsAtASpawnPointWithFullHealthAndPlaysOn()
    {
        string data = Devices.NewDataFolder();
        Driver driver = Devices.InRoomAt(data, "Ace", "Bob");
        Devices.AimAtEnemy(driver, 1);
        string dead = driver.Run("1 mousebutton 0 down\nwait 1.4\n1 mousebutton 0 up\nwait 0.3\n2 show");
        Assert.Contains("[2] Deaths: 1", dead);
        Assert.DoesNotContain("[2] Ally", dead);

        string respawned = driver.Run("wait 2\n2 show");
        Assert.Contains("[2] Health: 100", respawned);
        Assert.Contains(Devices.Position(respawned, 2, "Ally Player(Clone)"), SquareSpawns);

        Devices.AimAtEnemy(driver, 2);
        Assert.Contains("[1] Health: 75", driver.Run("2 mousebutton 0 down\nwait 0.1\n2 mousebutton 0 up\nwait 0.5\n1 show"));
    }

    [Fact]
    public void PickupsSpawnOnTheLevelApplyOnTouchOnMasterAndNonMasterAndGoEverywhere()
    {
        string data = Devices.NewDataFolder();
        Driver driver = Devices.InRoomAt(data, "Ace", "Bob");
        string spawned = driver.Run("wait 1\n1 show\n2 show");
        foreach (int n in new[] { 1, 2 })
        {
            Assert.Contains("[" + n + "] Powerup ShotgunPickup(Clone) at (250, 250)", spawned);
            Assert.Contains("[" + n + "] Powerup LandMinePickup(Clone) at (250, -250)", spawned);
        }

        // Bob (not the master) takes the shotgun, Ace (the master, holding the knife) the mine; both go on both devices.
        Assert.Contains("[2] Ammo: 6/29", Devices.Walk(driver, 2, (250, 250)));
        driver.Run("1 click CycleWeapon");
        Devices.Walk(driver, 1, (250, -250));
        string taken = driver.Run("wait 0.2\n1 show\n2 show");
        Assert.DoesNotContain("ShotgunPickup", taken);
        Assert.DoesNotContain("LandMinePickup", taken);
        Assert.Contains("[1] Bomb LandMine(Clone)", driver.Run("1 click DropBomb\nwait 0.2\n1 show"));

        // The freed spawner spawns again.
        Devices.Walk(driver, 2, (70, 70));
        Assert.Matches(@"\[2\] Powerup \w+\(Clone\) at \(250, 250\)", driver.Run("wait 10\n2 show"));

        // Ace stays on his spawner: an ammo pickup keeps the knife's full clip and adds to its reserve, a later one raises a picked-up blunderbuss's reserve.
        string knife = driver.Run("wait 29\n1 show");
        Assert.Contains("[Powerup]AmmoPickup", Devices.Log(data, 1));
        Assert.Contains("[1] Ammo: 999/30", knife);
        Assert.Contains("[1] Ammo: 1/40", driver.Run("wait 45\n1 show"));
    }

    [Fact]
    public void AnEnemyTouchingAMineSetsItOffAndTakesDamageFallingOffWithDistance()
    {
        // Ace takes the mine pickup on its spawner and lays the mine away from the spawners.
        Driver driver = Devices.InRoom("Ace", "Bob", "Cid");
        Devices.Walk(driver, 1, (250, -250));
        Devices.Walk(driver, 1, (400, -250));
        driver.Run("1 click DropBomb");
        Devices.Walk(driver, 1, (240, -250));
        Devices.Walk(driver, 3, (550, -390));
        Devices.Walk(driver, 3, (400, -390));

        // Bob walks over the mine and stops 80 below its centre, 60 from it to his edge: (int)(100 / 150 * (150 - 60)) = 59 damage,
        // taken once though the ray towards Cid, behind him, stops at him too.
        Assert.Contains("[2] Bomb LandMine(Clone)", Devices.Walk(driver, 2, (400, -330)));
        string exploded = driver.Run("wait 1.5\n1 show\n2 show\n3 show");
        Assert.Contains("[2] Health: 41", exploded);
        Assert.Contains("[3] Health: 100", exploded);
        Assert.DoesNotContain("Bomb LandMine", exploded);
    }

    [Fact]
    public void AMineKillAfterAReloadCountsForTheMinesOwner()
    {
        Driver driver = Devices.InRoom("Ace", "Bob");
        // Ace hits Bob once (75 left) and reloads, which clears his shot data; Bob then stops 50 below the mine: 80 damage.
        Devices.AimAtEnemy(driver, 1);
        driver.Run("1 mousebutton 0 down\nwait 0.1\n1 mousebutton 0 up\nwait 0.5\n1 click ReloadWeapon");
        Devices.Walk(driver, 1, (250, -250));
        Devices.Walk(driver, 1, (400, -250));
        driver.Run("1 click DropBomb");
        Devices.Walk(driver, 1, (240, -250));
        Devices.Walk(driver, 2, (400, -300));
        string killed = driver.Run("wait 1.5\n1 show\n2 show");
        Assert.Contains("[1] Kills: 1", killed);
        Assert.Contains("[2] Deaths: 1", killed);
    }

    [Fact]
    public void AnEquippedDroneJoinsFollowsItsOwnerFiresAtAnEnemyAndIsShotDown()
    {
        string data = Devices.Seeded(1, "{\"Initialised\":\"sYes\",\"PlayerName\":\"sAce\",\"EquippedDrone\":\"sScoutDrone\",\"ScoutDrone Owned\":\"i1\"}");
        Driver driver = Devices.InRoomAt(data, "Ace", "Bob");
        string moved = Devices.Walk(driver, 1, (-230, 70)) + driver.Run("wait 1\n1 show\n2 show");
        Assert.Equal((-200, 100), Devices.Position(moved.Substring(moved.LastIndexOf("[1] screen")), 1, "Drone ScoutDrone(Clone)"));
        Assert.Contains("[2] Drone ScoutDrone(Clone)", moved);
        Assert.Matches(@"\[2\] Health: [1-9]\d\n", moved);

        Match drone = Regex.Match(moved, @"\[2\] Drone ScoutDrone\(Clone\) at .* screen \((\d+), (\d+)\)");
        string shot = driver.Run("2 mouse " + drone.Groups[1].Value + " " + drone.Groups[2].Value + "\nwait 0.1\n2 mousebutton 0 down\nwait 1\n2 mousebutton 0 up\nwait 0.5\n1 show\n2 show");
        Assert.DoesNotContain("Drone ScoutDrone", shot);
        // Bob's hits on the drone count in his accuracy, saved at the round's end.
        driver.Run("wait 120");
        Assert.Equal("i2", Devices.Prefs(data, 2)["ShotsHit"]);
    }
}
