/*
 * Builds game components straight onto new GameObjects, sets their fields by hand and checks the
 * numbers the game's rules produce. NewPlayer links a Player to a MultiplayerManager, as its local
 * player, and to a HUD; the damage and golden-gun tests use that. Some state outlives a single
 * call, such as XPSystem's statics and PlayerPrefs, so some assertions depend on the calls made
 * just before them.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's rules, through its own classes in the default load context (one engine, so one collection).</summary>
[Collection("Engine statics")]
public class RuleTests
{
    [Fact]
    public void ArmourTakesHalfTheDamageAndHealthAndArmourStopAt100()
    {
        Player player = NewPlayer(1);
        player._health = 100;
        player._armour = 50;
        // The 25 damage is expected to cost 12 health and 12 armour.
        player.TakeDamage(25);
        Assert.Equal((88, 38), (player._health, player._armour));

        player._health = 100;
        player._armour = 10;
        // Armour holds only 10 here, so it absorbs just those 10 and health takes the other 30 of
        // the 40.
        player.TakeDamage(40);
        Assert.Equal((70, 0), (player._health, player._armour));

        player._health = 90;
        player.GiveHealth(25);
        Assert.Equal(100, player._health);
        player._armour = 90;
        player.GiveArmour(25);
        Assert.Equal(100, player._armour);
    }

    [Fact]
    public void ReloadMovesOnlyWhatTheClipLacksAndASmallReserveGoesIntoTheClip()
    {
        AK47 gun = new GameObject("AK47").AddComponent<AK47>();
        gun.clipCapacity = 30;
        gun.currentClip = 12;
        gun.currentAmmo = 50;
        // The clip lacks 18, so only 18 leave the 50 in reserve, leaving 32.
        gun.Reload();
        Assert.Equal((30, 32), (gun.currentClip, gun.currentAmmo));

        gun.currentClip = 12;
        gun.currentAmmo = 10;
        // The reserve of 10 is smaller than the 18 needed, so all of it goes into the clip.
        gun.Reload();
        Assert.Equal((22, 0), (gun.currentClip, gun.currentAmmo));

        gun.currentClip = 5;
        gun.currentAmmo = 0;
        // With an empty reserve the refill goes straight into the clip; with a reserve it goes to
        // the reserve and leaves the clip alone.
        gun.AmmoRefill(20);
        Assert.Equal((25, 0), (gun.currentClip, gun.currentAmmo));

        gun.currentClip = 5;
        gun.currentAmmo = 20;
        gun.AmmoRefill(20);
        Assert.Equal((5, 40), (gun.currentClip, gun.currentAmmo));
    }

    [Fact]
    public void TheSwearFilterKeepsCleanNamesAndReplacesBannedAndEmptyOnes()
    {
        Assert.Equal("Ace", BannedWords.checkSwearing("Ace"));
        // A rejected name comes back as some entry of NiceNames, not a fixed one, so the test
        // checks membership.
        Assert.Contains(BannedWords.checkSwearing("Scrapper"), BannedWords.NiceNames);
        Assert.Contains(BannedWords.checkSwearing(string.Empty), BannedWords.NewNames);
    }

    [Fact]
    public void ExperienceGivesLevelsAndLevelsGiveRanks()
    {
        new GameObject("XPSystem").AddComponent<XPSystem>().SetupLevelThresholds();
        // The steps between thresholds grow by 200: 1000, 1200, 1400.
        Assert.Equal(new[] { 800, 1800, 3000, 4400 }, XPSystem.levelXPValues[0..4]);

        Assert.Equal(0, XPSystem.CalculateLevel(800));
        Assert.Equal(3, XPSystem.CalculateLevel(2000));
        // GetCurrentRank takes no argument, so each rank check comes right after the
        // CalculateLevel call whose state it reads.
        Assert.Equal("2nd Class Legionnaire", XPSystem.GetCurrentRank());
        Assert.Equal(15, XPSystem.CalculateLevel(30000));
        Assert.Equal("1st Class Legionnaire", XPSystem.GetCurrentRank());
        Assert.Equal(101, XPSystem.CalculateLevel(2000000));
        Assert.Equal("Mystery Agent", XPSystem.GetCurrentRank());
    }

    [Fact]
    public void KillsRaiseTheStreakDeathsEndItAndAccuracyIsAWholePercent()
    {
        PlayerStats stats = new PlayerStats();
        Assert.Equal(0, stats.Accuracy);
        stats.Kills = 2;
        // Kills raise both streaks by the same amount until a death resets the current one; 3
        // kills after a death adds 1.
        Assert.Equal((2, 2), (stats.CurrentKillStreak, stats.HighestKillStreak));
        stats.Death = 1;
        stats.Kills = 3;
        Assert.Equal((1, 2), (stats.CurrentKillStreak, stats.HighestKillStreak));

        stats.ShotsFired = 3;
        stats.ShotsHit = 2;
        // A hit rate of 2/3 gives 66, so the percentage is cut down, not rounded. With no shots at
        // all the accuracy is 0.
        Assert.Equal(66, stats.Accuracy);
    }

    [Fact]
    public void CareerFiguresSurviveSaveAndLoadAndARoundAddsInWithoutRaisingTheCareerStreak()
    {
        GameObject shop = new GameObject("StoreItemManager");
        // Unity runs Awake when a component is added to an active object, so the object is kept
        // inactive until tempShopItems is set. Awake then runs at SetActive(true).
        shop.SetActive(false);
        StoreItemManager store = shop.AddComponent<StoreItemManager>();
        store.tempShopItems = new[] { new ShopItem("Drone", false, false) };
        shop.SetActive(true);

        PlayerStats career = new PlayerStats { storeManager = store, equippedDrone = "Drone" };
        career.Kills = 5;
        career.Death = 2;
        career.ShotsFired = 10;
        career.ShotsHit = 4;
        career.EarnedCash = 300;
        career.Experience = 900;
        career.PlayerTimeInSeconds = 60;
        store.shopItems["Drone"] = new ShopItem("Drone", true, false);
        career.SavePlayerStats();

        // The purchase is reset, so the check after loading shows that the saved flag restores it.
        store.shopItems["Drone"] = new ShopItem("Drone", false, false);
        PlayerStats loaded = new PlayerStats { storeManager = store };
        loaded.LoadPlayerStats();
        Assert.Equal((5, 2, 5, 10, 4), (loaded.Kills, loaded.Death, loaded.HighestKillStreak, loaded.ShotsFired, loaded.ShotsHit));
        Assert.Equal((300, 900, 60, "Drone"), (loaded.EarnedCash, loaded.Experience, loaded.PlayerTimeInSeconds, loaded.equippedDrone));
        Assert.True(store.shopItems["Drone"].itemBought);

        PlayerStats round = new PlayerStats();
        round.Kills = 4;
        round.Death = 1;
        round.Kills = 6;
        // This round's best streak is 4, which is below the career's 5, so only the kill and death
        // totals add up.
        loaded.AddNewStats(round);
        Assert.Equal((11, 3, 5), (loaded.Kills, loaded.Death, loaded.HighestKillStreak));
        Assert.Equal(11, PlayerPrefs.GetInt("TotalKills"));
    }

    [Fact]
    public void PickupWeightsBecomeSortedCumulativeBounds()
    {
        PickupSpawner spawner = new GameObject("PickupSpawner").AddComponent<PickupSpawner>();
        spawner.pickups = new[]
        {
            new PickupSpawner.Pickup { pickupType = PickupType.AK47Pickup, distributionRatio = 3 },
            new PickupSpawner.Pickup { pickupType = PickupType.HealthPickup, distributionRatio = 1 },
        };
        // Weights 3 and 1 sum to 4. Once sorted, Health's bound is 1/4 = 0.25 and AK47's is 0.25 +
        // 3/4 = 1.0.
        Engine.SendMessage(spawner, "Start");
        Assert.Equal(PickupType.HealthPickup, spawner.pickups[0].pickupType);
        Assert.Equal(0.25f, spawner.pickups[0].distributionRatio, 5);
        Assert.Equal(1.0f, spawner.pickups[1].distributionRatio, 5);
    }

    [Fact]
    public void SubmodeBonusesAndWhoeverKillsTheGoldenGunHolderTakesIt()
    {
        Player player = NewPlayer(7);
        DeathmatchManager dm = new GameObject("DeathmatchManager").AddComponent<DeathmatchManager>();
        // The submodes look up the local player through this manager.
        dm.mpManager = player.mpManager;
        Assert.Equal(0, dm.gameObject.AddComponent<VanillaSubMode>().CalculateBonus());
        Assert.Equal(0, dm.gameObject.AddComponent<KnifeSubMode>().CalculateBonus());
        Assert.Equal(0, dm.gameObject.AddComponent<DangerZoneSubMode>().CalculateBonus());
        KingOfTheHillSubMode hill = dm.gameObject.AddComponent<KingOfTheHillSubMode>();
        hill.dmManager = dm;
        player.timeInHill = 2.9f;
        // 2.9 seconds in the hill is expected to give 20.
        Assert.Equal(20, hill.CalculateBonus());

        GoldenGunSubMode gg = dm.gameObject.AddComponent<GoldenGunSubMode>();
        gg.dmManager = dm;
        // The third argument matches the local player's view ID 7. The mod is taken over only when
        // the death carries "gg".
        gg.PlayerDeath(2, string.Empty, 7);
        Assert.Equal(string.Empty, player.playerMod);
        gg.PlayerDeath(3, "gg", 7);
        Assert.Equal("gg", player.playerMod);
        Assert.Equal(0, gg.CalculateBonus());
        gg.PlayerDeath(2, string.Empty, 7);
        gg.PlayerDeath(2, string.Empty, 9);
        // After two more deaths, one of them with view 7 again, the holder's bonus becomes 100.
        Assert.Equal(100, gg.CalculateBonus());
    }

    /// <summary>A player (with a PhotonView) whose manager has it as the local player and a HUD with the texts it updates.</summary>
    private static Player NewPlayer(int viewID)
    {
        GameObject body = new GameObject("Player");
        // The view ID lets submode callbacks pick this player out by ID.
        body.AddComponent<PhotonView>().viewID = viewID;
        Player player = body.AddComponent<Player>();
        player.mpManager = new GameObject("MultiplayerManager").AddComponent<MultiplayerManager>();
        player.mpManager.localPlayer = body;
        player.mpManager.inGameUI = new GameObject("IngameUI").AddComponent<IngameUI>();
        // TakeDamage and the Give methods write to these texts, so they must exist.
        player.mpManager.inGameUI.health = new GameObject("Health").AddComponent<Text>();
        player.mpManager.inGameUI.armour = new GameObject("Armour").AddComponent<Text>();
        return player;
    }
}
