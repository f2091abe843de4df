/*
 * Runs the game's menus end to end through the host's Driver. Each test starts one or more devices
 * on its own data folder, either fresh or seeded with PlayerPrefs JSON, then feeds them text
 * commands (type, click, wait, show, mousebutton). It checks the printed screens, the saved
 * PlayerPrefs and Player.log. Every screen line carries its device number in brackets, so "[1]
 * screen: TitleScreen" is about device 1. Saved values carry a type letter, "s" for strings and
 * "i" for ints. A second Devices.Start on the same folder acts as a restart that reads back what
 * was saved.
 */
using System.IO;
using Host;
using Xunit;

public class MenuTests
{
    [Fact]
    public void FirstStartFiltersTheNameAndARestartOpensTheTitle()
    {
        string data = Devices.NewDataFolder();
        Driver driver = Devices.Start(1, data);
        // Clicking SaveName with nothing typed keeps the device on the name screen and saves no
        // Initialised key, so an empty name is refused.
        Assert.Contains("[1] screen: InitialNameScreen", driver.Run("1 click SaveName\n1 show"));
        Assert.False(Devices.Prefs(data, 1).ContainsKey("Initialised"));

        Assert.Contains("[1] screen: TitleScreen", driver.Run(Devices.Named(1, "Scrapper") + "1 show"));
        // The test expects the typed "Scrapper" to be saved as a name from BannedWords.NiceNames.
        // LoadWords has to run first to fill that list, and Substring(1) drops the "s" type letter
        // from the saved value.
        BannedWords.LoadWords();
        Assert.Contains(Devices.Prefs(data, 1)["PlayerName"].Substring(1), BannedWords.NiceNames);

        // ChangeName in the lobby opens NameScreen, and naming again returns to the RoomScreen
        // lobby after the wait.
        Assert.Contains("[1] screen: NameScreen", driver.Run("1 click StartGame\nwait 2\n1 click ChangeName\n1 show"));
        string lobby = driver.Run(Devices.Named(1, "Ace") + "wait 2\n1 show");
        Assert.Contains("[1] screen: RoomScreen", lobby);
        Assert.Contains("[1] PlayerName: Ace", lobby);
        Assert.Equal("sAce", Devices.Prefs(data, 1)["PlayerName"]);

        // A new Driver on the same folder is a restart: Initialised is now saved, so it opens on
        // TitleScreen rather than InitialNameScreen.
        Assert.Contains("[1] screen: TitleScreen", Devices.Start(1, data).Run("1 show"));
    }

    [Fact]
    public void LobbyShowsThePlayerAndPagesTheRoomsFourAtATime()
    {
        // Device 1 is a returning player seeded with 1234 credits and 20000 experience, and the
        // lobby lines below expect these to show as its credits, rank and xp to the next level.
        string data = Devices.Seeded(1, "{\"Initialised\":\"sYes\",\"PlayerName\":\"sAce\",\"Credits\":\"i1234\",\"Experience\":\"i20000\"}");
        Driver driver = Devices.Start(7, data);
        string commands = "1 click StartGame\n";
        for (int n = 2; n <= 7; n++)
        {
            commands += Devices.Named(n, "P" + n) + n + " click StartGame\n";
        }
        commands += "wait 2\n";
        // Devices 2 to 6 each create a room named after their player, giving five rooms P2 to P6.
        // Device 7 only enters the lobby but still counts in PlayersOnline: 7.
        for (int n = 2; n <= 6; n++)
        {
            commands += n + " click CreateRoom\n";
        }
        driver.Run(commands + "wait 3");

        string lobby = driver.Run("1 show");
        foreach (string line in new[] { "screen: RoomScreen", "Connected: Yes", "PlayerName: Ace", "PlayerCredits: 1234", "PlayersOnline: 7", "versionText: 1.0",
            "ServerLoc: eu", "Rank: 1st Class Legionnaire", "XpToGo: 9400xp to level 14", "Room1/RoomName: P2", "Room4/RoomName: P5" })
        {
            // The trailing newline keeps a value from matching as the prefix of a longer one, such
            // as "PlayersOnline: 7" inside "PlayersOnline: 70".
            Assert.Contains("[1] " + line + "\n", lobby);
        }
        // A page holds four rooms, so the fifth, P6, is absent from page one and only appears
        // after NextPage.
        Assert.DoesNotContain("P6", lobby);

        string next = driver.Run("1 click NextPage\n1 show");
        Assert.Contains("[1] RoomName: P6", next);
        Assert.DoesNotContain("P2", next);
        Assert.Contains("[1] Room1/RoomName: P2", driver.Run("1 click PreviousPage\n1 show"));

        // Once device 1 leaves for the title, device 7 counts one player fewer, and leaving the
        // lobby has saved TimePlayed.
        string title = driver.Run("1 click GoToMainMenu\nwait 4\n1 show\n7 show");
        Assert.Contains("[1] screen: TitleScreen", title);
        Assert.Contains("[7] PlayersOnline: 6", title);
        Assert.True(Devices.Prefs(data, 1).ContainsKey("TimePlayed"));
    }

    [Fact]
    public void RoomsAreCreatedListedJoinedAndRefusedWhenFull()
    {
        Driver driver = Devices.Start(8);
        // Devices 1 and 2 share the name Ace, and the Room2 assertion expects the second room to
        // become "Ace(1)".
        string[] names = { "Ace", "Ace", "Bob", "Cat", "Dan", "Eve", "Fay", "Gus" };
        string commands = string.Empty;
        for (int n = 1; n <= 8; n++)
        {
            commands += Devices.Named(n, names[n - 1]) + n + " click StartGame\n";
        }
        // Device 1 joins a random game while no room exists, device 3 then joins a random game,
        // and device 2 creates a room. The list below expects Ace's room with 2/6 players and
        // Ace(1) with 1/6.
        driver.Run(commands + "wait 2\n1 click JoinRandomGame\nwait 3\n3 click JoinRandomGame\nwait 3\n2 click CreateRoom\nwait 3");

        string list = driver.Run("4 show");
        Assert.Contains("[4] Room1/RoomName: Ace\n[4] Room1/Players: 2/6", list);
        Assert.Contains("[4] Room2/RoomName: Ace(1)\n[4] Room2/Players: 1/6", list);

        // Devices 4 to 7 bring Room1 to six players, and the join of Fay (device 6) is expected on
        // feed line Line5.
        string game = driver.Run("4 click Room1\n5 click Room1\n6 click Room1\n7 click Room1\nwait 3\n1 show\n2 show\n3 show");
        Assert.Contains("[1] screen: InGameScreen", game);
        Assert.Contains("[1] Time: 1:", game);
        Assert.Contains("[1] Line5: Fay has joined the game. KILL HIM!", game);
        Assert.Contains("[2] screen: InGameScreen", game);
        Assert.Contains("[3] screen: InGameScreen", game);

        Assert.Contains("[8] Room1/Players: 6/6", driver.Run("8 show"));
        // Room1 is full at 6/6, so device 8's click on it leaves it on RoomScreen.
        Assert.Contains("[8] screen: RoomScreen", driver.Run("8 click Room1\nwait 1\n8 show"));
    }

    [Fact]
    public void StatsShowTheSavedTotalsAndAchievements()
    {
        // Worked values: 50 hits of 200 shots give Aim 25%. A kill25Progress of 42 shows as Killer
        // (25/25), capped at its target, and an achievement with no saved keys shows as
        // Exterminator (0/250).
        string data = Devices.Seeded(1, "{\"Initialised\":\"sYes\",\"PlayerName\":\"sAce\",\"TotalKills\":\"i42\",\"TotalDeaths\":\"i17\",\"BestKillStreak\":\"i6\",\"ShotsFired\":\"i200\","
            + "\"ShotsHit\":\"i50\",\"Credits\":\"i1234\",\"Experience\":\"i2000\",\"kill25Unlocked\":\"i1\",\"kill25Progress\":\"i42\",\"kill100Unlocked\":\"i0\",\"kill100Progress\":\"i42\"}");
        Driver driver = Devices.Start(1, data);
        string stats = driver.Run("1 click ViewStats\n1 show");
        foreach (string line in new[] { "Name: Ace's Stats", "Aim: 25%", "KillStreak: 6", "Kills: 42", "Deaths: 17", "Credits: $1234", "Xp: 2000 XP (Lvl 4 2nd Class Legionnaire)",
            "AchievementName: Killer (25/25)", "AchievementName: Slayer (42/100)", "AchievementName: Exterminator (0/250)", "AchievementName: Insane" })
        {
            Assert.Contains(line + "\n", stats);
        }
        // Eight parts after the split means exactly seven achievement entries are listed.
        Assert.Equal(8, stats.Split("/AchievementName: ").Length);
        Assert.Contains("[1] screen: TitleScreen", driver.Run("1 click Quit\nwait 1\n1 show"));
    }

    [Fact]
    public void ShopSellsForCreditsAndAnEquippedDroneJoinsTheMatch()
    {
        string data = Devices.Seeded(1, "{\"Initialised\":\"sYes\",\"PlayerName\":\"sAce\",\"Credits\":\"i600\"}");
        Driver driver = Devices.Start(1, data);
        // With 600 credits the 500 scout is affordable but the 2000 heavy drone is not, so just
        // selecting HeavyDrone shows the not-enough popup.
        string shop = driver.Run("1 click ViewShop\nwait 1\n1 show\n1 click HeavyDrone\n1 show");
        Assert.Contains("[1] CurrentMoney: CURRENT CREDITS: 600", shop);
        Assert.Contains("[1] ScoutDrone/Price: 500", shop);
        Assert.Contains("[1] HeavyDrone/Price: 2000", shop);
        Assert.Contains("[1] PopupText: Sorry, you don't have enough for this item!", shop);

        // Buying the scout takes 500 of the 600 credits, leaving 100, and equips it at once.
        string bought = driver.Run("1 click HidePopupMessage\n1 click ScoutDrone\n1 click PurhcaseItem\n1 show");
        Assert.Contains("[1] PopupText: ScoutDrone purchased!", bought);
        Assert.Contains("[1] CurrentMoney: CURRENT CREDITS: 100", bought);
        Assert.Contains("[1] ScoutDrone/Price: Equipped", bought);

        // The restart shows that both the purchase and the new balance were saved.
        driver = Devices.Start(1, data);
        string owned = driver.Run("1 click ViewShop\nwait 1\n1 show");
        Assert.Contains("[1] CurrentMoney: CURRENT CREDITS: 100", owned);
        Assert.Contains("[1] ScoutDrone/Price: Equipped", owned);
        Assert.Contains("[1] Drone ScoutDrone(Clone)", driver.Run("1 click Quit\nwait 1\n1 click StartGame\nwait 2\n1 click CreateRoom\nwait 3\n1 show"));

        // With the scout equipped, a player buys the heavy drone, which takes its place; the scout can be equipped again.
        driver = Devices.Start(1, Devices.Seeded(1, "{\"Initialised\":\"sYes\",\"PlayerName\":\"sAce\",\"Credits\":\"i2000\",\"EquippedDrone\":\"sScoutDrone\",\"ScoutDrone Owned\":\"i1\"}"));
        // Buying the heavy drone equips it in the scout's place, and EquipItem on the owned scout
        // then equips the scout again.
        string swapped = driver.Run("1 click ViewShop\nwait 1\n1 click HeavyDrone\n1 click PurhcaseItem\n1 click HidePopupMessage\n1 show\n1 click ScoutDrone\n1 click EquipItem\n1 show");
        Assert.Contains("[1] HeavyDrone/Price: Equipped", swapped);
        Assert.Contains("[1] ScoutDrone/Price: Equipped", swapped.Substring(swapped.IndexOf("HeavyDrone/Price: Equipped")));
    }

    [Fact]
    public void PaidServicesNeverPayAndSignInFails()
    {
        string data = Devices.NewDataFolder();
        Driver driver = Devices.Start(2, data);
        // The expected text holds a literal backslash and n, not a line break, as the escaped
        // "\\n" shows.
        Assert.Contains("[1] PopupText: Sorry!\\nSign in failed.", driver.Run("1 click GooglePlusSignIn\n1 show"));

        string title = driver.Run("1 click HidePopupMessage\n" + Devices.Named(1, "Ace") + Devices.Named(2, "Bob") + "wait 3\n1 click MoreGames\n1 click ShowAdPurchase\n1 show");
        Assert.Contains("[1] button ShowAdPurchase", title);
        Assert.Contains("[1] AdPurchaseText: Tired of adverts between matches?  Disable them for only $0.99", title);
        Assert.Contains("[Analytics] More Games / ButtonClicked / Title Screen", Devices.Log(data, 1));

        string shop = driver.Run("1 click CloseAdPurchase\n1 click ViewShop\nwait 1\n1 click Credits2000\n1 show\n1 click PurchaseItemWithMoney\n1 show");
        Assert.Contains("[1] Credits2000/Price: $0.99", shop);
        Assert.Contains("[1] PurchaseWithMoneyText: Purchase Credits2000 for $0.99", shop);
        Assert.Contains("[1] PopupText: Purchase failed.", shop);
        Assert.Contains("[1] PopupText: Purchase failed.", driver.Run("1 click HidePopupMessage\n1 click PurchaseAdDisable\n1 show"));
        string restored = driver.Run("1 click HidePopupMessage\n1 click RetrievePurchase\n1 show");
        Assert.Contains("[1] PopupText: You have successfully restored your purchases (If you had any!)", restored);
        Assert.Contains("[1] CurrentMoney: CURRENT CREDITS: 0", restored);

        // The long wait outlasts the round, so device 2 is on the results screen when it clicks
        // RewardVideo, which must leave its saved credits unchanged.
        driver.Run("1 click Quit\nwait 1\n1 click StartGame\n2 click StartGame\nwait 2\n1 click CreateRoom\nwait 3\n2 click Room1\nwait 123");
        string credits = Devices.Prefs(data, 2)["Credits"];
        string results = driver.Run("2 click RewardVideo\nwait 1\n2 show");
        Assert.Contains("[2] screen: DeathmatchResultsScreen", results);
        Assert.DoesNotContain("FREE CREDITS", results);
        Assert.Equal(credits, Devices.Prefs(data, 2)["Credits"]);
        Assert.Contains("[Analytics] Fyber Advert / AdShown / DeathmatchResultsScreen", Devices.Log(data, 2));
    }

    [Fact]
    public void RightClickSavesNumberedScreenshots()
    {
        string data = Devices.NewDataFolder();
        // Two separate right-button presses, each held for 0.1 s, should save exactly two
        // screenshots.
        Devices.Start(1, data).Run("1 mousebutton 1 down\nwait 0.1\n1 mousebutton 1 up\nwait 0.1\n1 mousebutton 1 down\nwait 0.1\n1 mousebutton 1 up");
        for (int i = 0; i < 2; i++)
        {
            // Screenshots are numbered from 0 inside a nested Screenshots folder, and each must
            // begin with the PNG signature bytes.
            byte[] png = File.ReadAllBytes(Path.Combine(data, "1", "Screenshots", "Screenshots", "Deathmatch" + i + ".png"));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
        }
        Assert.False(File.Exists(Path.Combine(data, "1", "Screenshots", "Screenshots", "Deathmatch2.png")));
    }
}
