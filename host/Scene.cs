/*
 * Creates from code the objects the game scripts look up in scene 0. Build makes the prefabs and
 * levels only on its first call, with Engine.BuildingAssets raised meanwhile, and keeps the levels
 * in a static; on every call it then makes the camera, the managers, MultiplayerManager and
 * DeathmatchManager, and the Interface tree through the Build helpers, which hand script fields
 * their objects and hook buttons to script methods. Prefabs are registered with Engine by name,
 * and levels go to MultiplayerManager. Obj, Ui, Txt, Img and Btn make each named object under its
 * parent, and Set writes private fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds scene 0 as the engine's editor would have saved it, in the plainest form the scripts
    /// need: the managers, the menu screens and the HUD, named as the scripts find them, with their
    /// inspector values; and, once per device, the prefabs and levels. Art is blank.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Layer 2 is the engine's standard Ignore Raycast layer; triggers go there and solid walls
        /// on WallLayer.
        /// </summary>
        const int IgnoreRaycastLayer = 2, PlayerLayer = 8, WallLayer = 9, DroneLayer = 10;
        /// <summary>
        /// Players, walls and drones are bits 8, 9 and 10, so the mask is 256 + 512 + 1024 = 1792;
        /// nothing on layer 2 is ever in it.
        /// </summary>
        const int AttackMask = 1 << PlayerLayer | 1 << WallLayer | 1 << DroneLayer;
        /// <summary>
        /// The order matters: row i of the figures table in BuildPlayer and weaponList[i] both
        /// belong to Weapons[i], and index 0, Pistol, gets the Shaft and Handle sprites.
        /// </summary>
        static readonly string[] Weapons = { "Pistol", "Knife", "BaseballBat", "AK47", "DoublePistols", "Shotgun", "SniperRifle", "Blunderbuss", "Uzi" };
        /// <summary>
        /// One spawn set is made per mode; only "km" and "gg" get their own pickup spawners in
        /// BuildLevel.
        /// </summary>
        static readonly string[] Modes = { "vdm", "gg", "km", "dz", "kh" };
        /// <summary>
        /// Both the store's items and the drone prefabs come from this list, and a drone's index
        /// sets its health and damage.
        /// </summary>
        static readonly string[] Drones = { "ScoutDrone", "HeavyDrone" };
        static readonly string[] Sounds = { "Beep", "GetReady", "Result", "Ready", "AchievementUnlocked", "DoubleKill", "TripleKill", "QuadKill", "SuperKill", "MegaKill", "UltraKill", "OtherKill" };
        /// <summary>
        /// Each group gets one clip named the group plus " 1", and the group lists just that clip,
        /// so Hurt plays Hurt 1.
        /// </summary>
        static readonly string[] SoundGroups = { "Level Music", "Hurt", "Hit Metal", "OhYeah" };

        /// <summary>
        /// Null until the first Build, so it also marks whether the prefabs exist; being static, it
        /// outlives the scene, and later Builds reuse the same prefabs and levels.
        /// </summary>
        static GameObject[] levels;
        /// <summary>
        /// Templates made in BuildPrefabs and read later: the name label by BuildPlayer, the
        /// achievement bar by BuildStats.
        /// </summary>
        static GameObject nameLabel, achievementBar;

        public static void Build(int index)
        {
            // BuildingAssets is true only while the prefabs and levels are made, so it is off
            // again for the scene objects below.
            if (levels == null)
            {
                Engine.BuildingAssets = true;
                BuildPrefabs();
                Engine.BuildingAssets = false;
            }

            GameObject camera = Obj("Main Camera", null, typeof(Camera), typeof(AudioSource));
            // The MainCamera tag keeps the camera out of the world objects that show prints.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -5);
            Obj("AIManager", null, typeof(AIManager));
            Obj("Screenshotter", null, typeof(Screenshotter));
            SoundManager sound = Obj("SoundManager", null).AddComponent<SoundManager>();
            sound.sounds = Sounds.Concat(SoundGroups.Select(g => g + " 1")).Select(s => new SoundManager.SoundAsset { name = s, sound = new AudioClip() }).ToArray();
            sound.soundGroups = SoundGroups.Select(g => new SoundManager.SoundGroup { groupName = g, soundName = new[] { g + " 1" } }).ToArray();
            Obj("XPSystem", null, typeof(XPSystem));
            StoreItemManager store = Obj("StoreItemManager", null).AddComponent<StoreItemManager>();
            // The store knows the drones by the same names the shop boxes and drone prefabs use.
            store.tempShopItems = Drones.Select(d => new ShopItem(d, false, false)).ToArray();
            LocalAchievements achievements = Obj("LocalAchievements", null).AddComponent<LocalAchievements>();
            // Achievement derives the names from the id: kill25 gets updateName kill25Progress and
            // triggerName kill25Unlocked, with 25 updates before the trigger.
            achievements.achievementList = new[]
            {
                Achievement("kill25", "Killer", "Kill 25 players", 25, 250, true),
                Achievement("kill100", "Slayer", "Kill 100 players", 100, 1000, true),
                Achievement("kill250", "Exterminator", "Kill 250 players", 250, 2500, true),
                Achievement("knife5", "Cutthroat", "Make 5 knife kills in one round", 5, 500, true),
                Achievement("snipe5", "Marksman", "Make 5 sniper rifle kills in one round", 5, 500, true),
                Achievement("ultrakill", "Insane", "Make an ultra kill", 1, 1000, false),
                Achievement("flawlessvictory", "Flawless Victory", "More than 5 kills and no death in a round", 1, 1000, false),
            };
            ColourList colours = Obj("ColourList", null).AddComponent<ColourList>();
            colours.deathmatchColours = new[] { Color.red, Color.blue, Color.green, Color.yellow, Color.cyan, Color.magenta };
            colours.teamDeathmatchColours = new[] { Color.red, Color.blue };
            Ui("NameHolder", null);

            // The two PhotonViews take fixed viewIDs 1 and 2, the same in every device's scene, so
            // each device's managers line up with the others' through the shared cloud.
            MultiplayerManager mm = Obj("MultiplayerManager", null, typeof(PhotonView)).AddComponent<MultiplayerManager>();
            mm.GetComponent<PhotonView>().viewID = 1;
            GameObject dmObject = Obj("DeathmatchManager", null, typeof(PhotonView));
            dmObject.GetComponent<PhotonView>().viewID = 2;
            DeathmatchManager dm = dmObject.AddComponent<DeathmatchManager>();
            dm.mpManager = mm;
            dm.colourList = colours;
            // All five submodes live on the DeathmatchManager object, each pointed back at dm; the
            // object is deactivated once they are all on it.
            dm.vanilla = dmObject.AddComponent<VanillaSubMode>();
            dm.vanilla.dmManager = dm;
            dm.goldenGun = dmObject.AddComponent<GoldenGunSubMode>();
            dm.goldenGun.dmManager = dm;
            dm.knifeMode = dmObject.AddComponent<KnifeSubMode>();
            dm.knifeMode.dmManager = dm;
            dm.dangerZoneMode = dmObject.AddComponent<DangerZoneSubMode>();
            dm.dangerZoneMode.dmManager = dm;
            dm.kingOfTheHillMode = dmObject.AddComponent<KingOfTheHillSubMode>();
            dm.kingOfTheHillMode.dmManager = dm;
            dmObject.SetActive(false);

            // maxPlayers and versionNumber are private, so Set writes them; six players matches
            // the six result bars in BuildResults.
            Set(mm, "maxPlayers", 6);
            Set(mm, "versionNumber", "1.0");
            // levels is only filled by BuildPrefabs, which on the first Build ran above.
            mm.levelPrefabs = levels;
            mm.deathMatchManager = dm;
            mm.colourList = colours;
            mm.storeItemManager = store;
            mm.layerMask = AttackMask;

            // Screens are children of Interface, built in this order; LoadingScreen is an empty
            // screen with no script.
            Transform ui = Ui("Interface", null).transform;
            BuildTitle(ui, mm);
            BuildNameScreen(ui, "InitialNameScreen", mm);
            BuildNameScreen(ui, "NameScreen", mm);
            BuildLobby(ui, mm);
            Ui("LoadingScreen", ui);
            BuildHud(ui, mm);
            BuildResults(ui, mm, dm);
            BuildStats(ui, mm);
            BuildShop(ui, mm);

            // The popup box and loader are built and wired while active, then start hidden.
            mm.popupBox = Ui("PopupBox", ui);
            mm.popupText = Txt("PopupText", mm.popupBox.transform);
            Btn("HidePopupMessage", mm.popupBox.transform, mm.HidePopupMessage);
            mm.popupBox.SetActive(false);
            mm.loader = Img("Loader", ui).gameObject;
            mm.loader.SetActive(false);
            // The achievement popup stays active; its Animator, trophy and texts are handed to
            // LocalAchievements.
            GameObject popup = Ui("AchievementPopup", ui);
            achievements.popupAnimator = popup.AddComponent<Animator>();
            achievements.popupTrophy = Img("Trophy", popup.transform);
            achievements.popupTitle = Txt("AchievementTitle", popup.transform);
            achievements.popupXP = Txt("AchievementXP", popup.transform);
        }

        static void BuildTitle(Transform ui, MultiplayerManager mm)
        {
            // The title buttons call TitleScreen directly; the ad purchase popup inside it is
            // built active, filled, then hidden.
            Transform screen = Ui("TitleScreen", ui).transform;
            TitleScreen title = screen.gameObject.AddComponent<TitleScreen>();
            title._mpManager = mm;
            Btn("StartGame", screen, title.StartGame);
            Btn("ViewStats", screen, title.ViewStats);
            Btn("ViewShop", screen, title.ViewShop);
            Btn("MoreGames", screen, title.MoreGames);
            // Named without "Screen": MainMenu takes every such name under Interface for a screen.
            title.adButton = Btn("ShowAdPurchase", screen, title.ShowAdPurchaseScreen).gameObject;
            mm.AIToggle = Ui("AIToggle", screen).AddComponent<Toggle>();
            // The listener ignores the new value, so SetToAIMode runs on every change, on or off.
            mm.AIToggle.onValueChanged.AddListener(on => mm.SetToAIMode());
            title.purchaseScreen = Ui("AdPurchasePopup", screen);
            title.purchaseScreenText = Txt("AdPurchaseText", title.purchaseScreen.transform);
            Btn("DisableAdPurchase", title.purchaseScreen.transform, mm.DisableAdPurchase);
            Btn("CloseAdPurchase", title.purchaseScreen.transform, title.CloseAdPurchaseScreen);
            title.purchaseScreen.SetActive(false);
            Img("Advert", screen).gameObject.AddComponent<LoadAdvert>();
        }

        /// <summary>
        /// Called for InitialNameScreen and NameScreen alike, so both hold children named
        /// NameInput, SaveName and MoreGames; only NameScreen gets BackToMenu.
        /// </summary>
        static void BuildNameScreen(Transform ui, string name, MultiplayerManager mm)
        {
            Transform screen = Ui(name, ui).transform;
            NameScreen nameScreen = screen.gameObject.AddComponent<NameScreen>();
            nameScreen._mpManager = mm;
            Text input = Txt("NameInput", screen);
            // SaveName is handed the NameInput text, which the type command can fill before a
            // click on SaveName; the sign-in button below passes the name of its own screen.
            Btn("SaveName", screen, () => nameScreen.SaveName(input));
            Btn("GooglePlusSignIn", screen, () => nameScreen.GooglePlusSignIn(name));
            Btn("MoreGames", screen, nameScreen.MoreGames);
            if (name == "NameScreen")
            {
                Btn("BackToMenu", screen, nameScreen.BackToMenu);
            }
        }

        static void BuildLobby(Transform ui, MultiplayerManager mm)
        {
            Transform screen = Ui("RoomScreen", ui).transform;
            LobbyScreen lobby = screen.gameObject.AddComponent<LobbyScreen>();
            // Named texts with no field set here; they start empty, so show prints none of them
            // until their text is set.
            foreach (string text in new[] { "Connected", "PlayerName", "PlayerCredits", "PlayersOnline", "versionText", "ServerLoc" })
            {
                Txt(text, screen);
            }
            lobby.rank = Txt("Rank", screen);
            lobby.xpToGo = Txt("XpToGo", screen);
            lobby.buttons = new GameObject[4];
            // Four room buttons, each with RoomName and Players texts; roomName is a new variable
            // in each pass, so the Room3 button hands RoomClicked the RoomName under Room3.
            for (int i = 0; i < 4; i++)
            {
                // No action yet, since the listener needs the RoomName text made just after.
                Button room = Btn("Room" + (i + 1), screen, null);
                Text roomName = Txt("RoomName", room.transform);
                Txt("Players", room.transform);
                room.onClick.AddListener(() => lobby.RoomClicked(roomName));
                lobby.buttons[i] = room.gameObject;
            }
            lobby.hostButton = Btn("CreateRoom", screen, lobby.CreateRoom);
            Btn("JoinRandomGame", screen, lobby.JoinRandomGame);
            Btn("NextPage", screen, lobby.NextPage);
            Btn("PreviousPage", screen, lobby.PreviousPage);
            Btn("ChangeName", screen, lobby.ChangeName);
            Btn("GoToMainMenu", screen, lobby.GoToMainMenu);
            lobby.backGround = Img("Background", screen);
            lobby.icon = Img("Avatar", screen);
            // LoginText is the lobby's only text with a starting value, Not signed in.
            lobby.loginText = Txt("LoginText", screen, "Not signed in").gameObject;
        }

        static void BuildHud(Transform ui, MultiplayerManager mm)
        {
            Transform screen = Ui("InGameScreen", ui).transform;
            screen.gameObject.AddComponent<InGame>();
            // InGame and IngameUI both sit on InGameScreen, and the manager also holds the HUD as
            // inGameUI.
            IngameUI hud = mm.inGameUI = screen.gameObject.AddComponent<IngameUI>();
            hud.health = Txt("Health", screen);
            hud.armour = Txt("Armour", screen);
            hud.kills = Txt("Kills", screen);
            hud.deaths = Txt("Deaths", screen);
            hud.time = Txt("Time", screen);
            hud.ammo = Txt("Ammo", screen);
            MessageBox feed = mm.messageBox = screen.gameObject.AddComponent<MessageBox>();
            feed.lines = Enumerable.Range(1, 5).Select(i => Txt("Line" + i, screen)).ToArray();
            // WeaponSlot1 is an image inside the CycleWeapon button, and slot is that image, not
            // the button; the weapon images below go into it.
            Transform slot = Img("WeaponSlot1", Btn("CycleWeapon", screen, () => mm.CycleWeapon()).transform).transform;
            Transform stick = Img("RightStick", screen).transform;
            stick.gameObject.AddComponent<Joystick>();
            // Each weapon name gets an image under both the slot and the right stick, so every
            // such name is found twice.
            foreach (string weapon in Weapons)
            {
                Img(weapon, slot);
                Img(weapon, stick);
            }
            Img("Arrow", stick);
            // Both sticks carry a Joystick; only RightStick also holds the weapon images and the
            // Arrow.
            Img("LeftStick", screen).gameObject.AddComponent<Joystick>();
            Transform reload = Btn("ReloadWeapon", screen, mm.ReloadWeapon).transform;
            Img("Reload", reload);
            Img("ReloadIcon", reload);
            Img("LandMineButton", Btn("DropBomb", screen, mm.DropBomb).transform);
            Img("WeaponSlot2", screen);
        }

        static void BuildResults(Transform ui, MultiplayerManager mm, DeathmatchManager dm)
        {
            Transform screen = Ui("DeathmatchResultsScreen", ui).transform;
            DeathmatchEndScreen end = screen.gameObject.AddComponent<DeathmatchEndScreen>();
            end.startingText = Txt("StartingText", screen);
            Transform table = Ui("PlayerTable", screen).transform;
            ResultsScreen results = table.gameObject.AddComponent<ResultsScreen>();
            results.resultBars = new List<GameObject>();
            // Six bars, one per possible player, go into dm.resultsBars and results.resultBars in
            // the same order.
            dm.resultsBars = new ResultsBar[6];
            for (int i = 0; i < 6; i++)
            {
                ResultsBar bar = dm.resultsBars[i] = Ui("Bar" + (i + 1), table).AddComponent<ResultsBar>();
                bar.playerBg = Img("Background", bar.transform);
                bar.name = Txt("Name", bar.transform);
                bar.aim = Txt("Aim", bar.transform);
                bar.killStreak = Txt("KillStreak", bar.transform);
                bar.kills = Txt("Kills", bar.transform);
                bar.deaths = Txt("Deaths", bar.transform);
                bar.credits = Txt("Credits", bar.transform);
                bar.xp = Txt("Xp", bar.transform);
                // Every bar's Ready button calls the same OnClickedReady; as all are named Ready,
                // show labels them by bar, as Bar1/Ready, and that label can be clicked.
                bar.ready = Btn("Ready", bar.transform, end.OnClickedReady);
                // The ready mark reads "Ready" (art is blank), so that `show` prints it.
                bar.imageReady = Txt("ImageReady", bar.transform, "Ready").gameObject;
                bar.imageReady.SetActive(false);
                results.resultBars.Add(bar.gameObject);
            }
            end.nextLevelButton = Btn("QuitCurrentGame", screen, end.QuitCurrentGame);
            Btn("MoreGames", screen, end.MoreGames);
            end.moreCoins = Btn("RewardVideo", screen, mm.RewardVideo);
        }

        static void BuildStats(Transform ui, MultiplayerManager mm)
        {
            Transform screen = Ui("StatsScreen", ui).transform;
            StatsScreen stats = screen.gameObject.AddComponent<StatsScreen>();
            stats.mpManager = mm;
            stats.animator = screen.gameObject.AddComponent<Animator>();
            stats.name = Txt("Name", screen);
            stats.aim = Txt("Aim", screen);
            stats.killStreak = Txt("KillStreak", screen);
            stats.kills = Txt("Kills", screen);
            stats.deaths = Txt("Deaths", screen);
            stats.credits = Txt("Credits", screen);
            stats.xp = Txt("Xp", screen);
            // The template from BuildPrefabs, one reason the prefabs are made before any screen.
            stats.achievementBarRef = achievementBar;
            stats.contentContainer = Ui("Content", screen).transform;
            Btn("Quit", screen, stats.Quit);
            Btn("ToAchievements", screen, stats.ToAchievements);
            Btn("ToStats", screen, stats.ToStats);
        }

        static void BuildShop(Transform ui, MultiplayerManager mm)
        {
            Transform screen = Ui("ShopScreen", ui).transform;
            ShopScreen shop = screen.gameObject.AddComponent<ShopScreen>();
            shop.mpManager = mm;
            shop.currentMoney = Txt("CurrentMoney", screen);
            shop.container = Ui("Container", screen).transform;
            // Two drones priced in credits and three credit packs bought with money, in the order
            // of shopBoxList.
            shop.shopBoxList = new[]
            {
                ShopItem(shop, mm, "ScoutDrone", 500, null),
                ShopItem(shop, mm, "HeavyDrone", 2000, null),
                ShopItem(shop, mm, "Credits2000", 0, "com.fog.2000credits"),
                ShopItem(shop, mm, "Credits5000", 0, "com.fog.5000credits"),
                ShopItem(shop, mm, "Credits15000", 0, "com.fog.15000credits"),
            };
            shop.buyWindow = Ui("BuyWindow", screen);
            shop.purchaseText = Txt("PurchaseText", shop.buyWindow.transform);
            Btn("PurhcaseItem", shop.buyWindow.transform, shop.PurhcaseItem);
            Btn("HidePurchaseWindow", shop.buyWindow.transform, shop.HidePurchaseWindow);
            shop.buyWithMoneyWindow = Ui("BuyWithMoneyWindow", screen);
            shop.purchaseWithMoneyText = Txt("PurchaseWithMoneyText", shop.buyWithMoneyWindow.transform);
            Btn("PurchaseItemWithMoney", shop.buyWithMoneyWindow.transform, shop.PurchaseItemWithMoney);
            Btn("HideMoneyPurchaseWindow", shop.buyWithMoneyWindow.transform, shop.HideMoneyPurchaseWindow);
            shop.equipPopup = Ui("EquipPopup", screen);
            shop.equipText = Txt("EquipText", shop.equipPopup.transform);
            Btn("EquipItem", shop.equipPopup.transform, shop.EquipItem);
            Btn("HideEquipWindow", shop.equipPopup.transform, shop.HideEquipWindow);
            // The three purchase windows are built active and wired, then hidden.
            foreach (GameObject window in new[] { shop.buyWindow, shop.buyWithMoneyWindow, shop.equipPopup })
            {
                window.SetActive(false);
            }
            Btn("RetrievePurchase", screen, shop.RetrievePurchase);
            Btn("PurchaseAdDisable", screen, shop.PurchaseAdDisable);
            Btn("Quit", screen, shop.Quit);
        }

        /// <summary>A drone bought with credits, or (with a store id) credits bought with money.</summary>
        static ShopBox ShopItem(ShopScreen shop, MultiplayerManager mm, string itemName, int price, string storeName)
        {
            // buyWithMoney follows from storeName alone: with a store id the box is a credits
            // item, not equippable, with an empty price text; without one it is an equippable
            // drone showing its price, so HeavyDrone shows 2000.
            ShopBox box = Ui(itemName, shop.container).AddComponent<ShopBox>();
            Set(box, "mpManager", mm);
            box.itemName = itemName;
            box.price = price;
            box.buyWithMoney = storeName != null;
            box.storeName = storeName ?? string.Empty;
            box.itemType = box.buyWithMoney ? "credits" : "drone";
            box.equippable = !box.buyWithMoney;
            box.priceBox = Txt("Price", box.transform, box.buyWithMoney ? string.Empty : price.ToString());
            // The Button sits on the box's own object, so "click ScoutDrone" opens the popup that
            // matches how the item is bought.
            box.ShopButton = box.gameObject.AddComponent<Button>();
            box.ShopButton.onClick.AddListener(() =>
            {
                if (box.buyWithMoney)
                {
                    shop.ShowMoneyPurchasePopUp(box);
                }
                else
                {
                    shop.ShowPurchasePopUp(box);
                }
            });
            return box;
        }

        static LocalAchievementListStruct Achievement(string id, string title, string description, int goal, int xp, bool displayProgress)
        {
            return new LocalAchievementListStruct
            {
                ID = id,
                achievement = new LocalAchievement
                {
                    title = title,
                    description = description,
                    xpForAchievement = xp,
                    updateName = id + "Progress",
                    triggerName = id + "Unlocked",
                    updatesBeforeTrigger = goal,
                    displayProgress = displayProgress,
                },
            };
        }

        /// <summary>
        /// Templates come first because BuildPlayer reads nameLabel; then the Player, death and
        /// respawn prefabs, one pickup per PickupType, the land mine, the drones and the two
        /// levels.
        /// </summary>
        static void BuildPrefabs()
        {
            nameLabel = Ui("PlayerNameLabel", null);
            nameLabel.AddComponent<Text>();
            nameLabel.AddComponent<FollowPlayer>();

            achievementBar = Ui("AchievementBar", null);
            AchievementBar bar = achievementBar.AddComponent<AchievementBar>();
            bar.icon = Img("Icon", achievementBar.transform);
            bar.achievementName = Txt("AchievementName", achievementBar.transform);
            bar.achievementXP = Txt("AchievementXP", achievementBar.transform);
            bar.achievementInfo = Txt("AchievementInfo", achievementBar.transform);

            Engine.RegisterPrefab("Player", BuildPlayer());

            GameObject death = Obj("Player Death", null);
            GameObject deathBody = Obj("PlayerBody", death.transform, typeof(SpriteRenderer));
            // The death body has one clip of length 1 whose endMessages are FinishAnimationIfMine
            // and FinishedAnimationFull.
            deathBody.AddComponent<Animator>().clips.Add(new Animator.Clip { length = 1f, endMessages = new[] { "FinishAnimationIfMine", "FinishedAnimationFull" } });
            deathBody.AddComponent<PlayerDeathAnimation>();
            Engine.RegisterPrefab("Player Death", death);
            Engine.RegisterPrefab("RespawnAnim", Obj("RespawnAnim", null, typeof(SpriteRenderer)));

            // One prefab per PickupType value, registered under the value's name, with a 30 by 30
            // trigger on the Ignore Raycast layer.
            foreach (PickupType type in Enum.GetValues(typeof(PickupType)))
            {
                GameObject pickup = Obj(type.ToString(), null, typeof(PhotonView), typeof(SpriteRenderer));
                pickup.tag = "Powerup";
                pickup.layer = IgnoreRaycastLayer;
                BoxCollider2D box = pickup.AddComponent<BoxCollider2D>();
                box.isTrigger = true;
                box.size = new Vector2(30, 30);
                Powerup powerup = pickup.AddComponent<Powerup>();
                powerup.debugMSG = type.ToString();
                // The type name without Pickup names the content: LandMinePickup carries bombName
                // LandMine, and every value not listed in the switch becomes a weapon pickup named
                // this way.
                string content = type.ToString().Replace("Pickup", string.Empty);
                switch (type)
                {
                    case PickupType.HealthPickup: powerup.health = 25; break;
                    case PickupType.ArmourPickup: powerup.armour = 50; break;
                    case PickupType.CreditsPickup: powerup.credits = 50; break;
                    case PickupType.AmmoPickup: powerup.ammo = 30; break;
                    case PickupType.LandMinePickup: powerup.bombName = content; break;
                    default: powerup.weaponName = content; break;
                }
                Engine.RegisterPrefab(type.ToString(), pickup);
            }

            // The mine has a trigger of radius 20, an explosionTimer of 1 and up to 100 damage;
            // its explosionMask is players and walls, 256 + 512 = 768, so unlike AttackMask it
            // leaves out drones.
            GameObject mine = Obj("LandMine", null, typeof(PhotonView), typeof(SpriteRenderer));
            mine.tag = "Bomb";
            mine.layer = IgnoreRaycastLayer;
            CircleCollider2D trigger = mine.AddComponent<CircleCollider2D>();
            trigger.isTrigger = true;
            trigger.radius = 20;
            CarExplode explode = mine.AddComponent<CarExplode>();
            explode.photonView = mine.GetComponent<PhotonView>();
            explode.explosionTimer = 1f;
            explode.maxDamage = 100;
            explode.explosionMask = 1 << PlayerLayer | 1 << WallLayer;
            explode.animator = mine.AddComponent<Animator>();
            // The Explode clip lasts 0.5 and names DestroyMine as its end message.
            explode.animator.clips.Add(new Animator.Clip { parameter = "Explode", length = 0.5f, endMessages = new[] { "DestroyMine" } });
            mine.AddComponent<PhotonDestroyer>();
            Engine.RegisterPrefab("Bombs/LandMine", mine);

            for (int i = 0; i < Drones.Length; i++)
            {
                GameObject drone = Obj(Drones[i], null, typeof(PhotonView), typeof(PhotonTransformView), typeof(SpriteRenderer), typeof(AudioSource));
                drone.tag = "Drone";
                drone.layer = DroneLayer;
                drone.AddComponent<CircleCollider2D>().radius = 15;
                Drone figures = drone.AddComponent<Drone>();
                // Health 50 + 100i and damage 5 + 5i: ScoutDrone gets 50 and 5, HeavyDrone 150 and
                // 10; each is registered as Drones/ plus its name.
                figures.health = 50 + 100 * i;
                figures.damage = 5 + 5 * i;
                Engine.RegisterPrefab("Drones/" + Drones[i], drone);
            }

            // Level1 uses the square's corners, spawns at (±70, ±70) and spawners at (±250, ±250);
            // Level2 uses the diamond's points on the axes, spawns at distance 100 and spawners at
            // 300.
            Vector2[] square = { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(-1, 1), new Vector2(1, 1) };
            Vector2[] diamond = { new Vector2(0, -1), new Vector2(1, 0), new Vector2(0, 1), new Vector2(-1, 0) };
            // Level1 is levels[0] and Level2 levels[1].
            levels = new[]
            {
                BuildLevel("Level1", square.Select(v => v * 70).ToArray(), square.Select(v => v * 250).ToArray(),
                    new[] { new Vector2(-300, 0), new Vector2(300, 0) }, new Vector2(0, 250)),
                BuildLevel("Level2", diamond.Select(v => v * 100).ToArray(), diamond.Select(v => v * 300).ToArray(),
                    new[] { new Vector2(-300, -300), new Vector2(300, 300) }, new Vector2(0, -200)),
            };
        }

        static GameObject BuildPlayer()
        {
            GameObject root = Obj("Player", null, typeof(PhotonView), typeof(PhotonTransformView));
            // Tagged Enemy on PlayerLayer, so players are inside AttackMask.
            root.tag = "Enemy";
            root.layer = PlayerLayer;
            Player player = root.AddComponent<Player>();
            WeaponManager weapons = player.weaponManager = root.AddComponent<WeaponManager>();
            root.AddComponent<Rigidbody2D>();
            root.AddComponent<CircleCollider2D>().radius = 20;
            player.audioSource = root.AddComponent<AudioSource>();
            // The navigation agent is added disabled, with maxSpeed 160.
            PolyNavAgent agent = root.AddComponent<PolyNavAgent>();
            agent.maxSpeed = 160;
            agent.enabled = false;
            player.transformView = root.GetComponent<PhotonTransformView>();
            player.attackLayerMask = AttackMask;
            player.text = nameLabel;

            GameObject body = Obj("PlayerBody", root.transform, typeof(SpriteRenderer));
            // One Animator on PlayerBody serves as both body and animationController, and
            // PlayerAnimationManager gets the same one.
            player.body = player.animationController = body.AddComponent<Animator>();
            PlayerAnimationManager animations = body.AddComponent<PlayerAnimationManager>();
            animations.player = root.transform;
            animations.body = player.body;
            player.legs = Obj("PlayerLegs", root.transform).AddComponent<Animator>();
            player.ring = Obj("Ring", root.transform, typeof(SpriteRenderer));
            player.healthRing = Obj("HealthRing", root.transform, typeof(SpriteRenderer), typeof(HealthBar));
            player.shieldRing = Obj("ShieldRing", root.transform, typeof(SpriteRenderer));
            player.positionHighlight = Obj("PositionHighlight", root.transform, typeof(SpriteRenderer));
            player.highlight = player.positionHighlight.GetComponent<SpriteRenderer>();
            player.floorGlow = Obj("FloorGlow", root.transform, typeof(SpriteRenderer));
            player.arrowGlow = Obj("ArrowGlow", root.transform).AddComponent<SpriteRenderer>();
            player.head = Obj("Head", root.transform).AddComponent<SpriteRenderer>();

            // Clip, reserve, damage, shots a second, range.
            int[,] figures =
            {
                { 12, 60, 25, 3, 400 }, { 999, 0, 50, 2, 40 }, { 999, 0, 40, 1, 50 },
                { 30, 90, 15, 10, 500 }, { 24, 72, 20, 6, 400 }, { 6, 24, 60, 1, 200 },
                { 5, 15, 90, 1, 1000 }, { 1, 10, 80, 1, 200 }, { 40, 120, 10, 15, 350 },
            };
            // Weapon i takes row i: Shotgun, index 5, gets a clip of 6, 24 in reserve, 60 damage,
            // 1 shot a second and range 200; the Knife and BaseballBat rows have a 999 clip and no
            // reserve.
            weapons.weaponList = new GameObject[Weapons.Length];
            for (int i = 0; i < Weapons.Length; i++)
            {
                GameObject weapon = weapons.weaponList[i] = Obj(Weapons[i], body.transform, typeof(SpriteRenderer));
                // Every weapon uses the AK47 component; only its figures and animation names
                // differ.
                AK47 gun = weapon.AddComponent<AK47>();
                gun.attackAnim = Weapons[i] + "Attack";
                gun.walkAnim = Weapons[i] + "Walk";
                gun.reloadAnim = Weapons[i] + "Reload";
                // Each weapon starts full: currentClip equals clipCapacity and currentAmmo equals
                // maxAmmo.
                gun.clipCapacity = gun.currentClip = figures[i, 0];
                gun.maxAmmo = gun.currentAmmo = figures[i, 1];
                gun.roundDamage = figures[i, 2];
                gun.fireRate = figures[i, 3];
                gun.weaponRange = figures[i, 4];
                // weaponRange and shotRange take the same figure.
                gun.shotRange = figures[i, 4];
                gun.reloadTime = 1;
                gun.attackLayerMask = AttackMask;
                gun.photonView = root.GetComponent<PhotonView>();
                gun.lineOfSight = Obj("LineOfSight", weapon.transform);
                gun.secondLineOfSight = Obj("SecondLineOfSight", weapon.transform);
                gun.gunMuzzle = Obj("Muzzle", weapon.transform).transform;
                // The muzzle sits 25 units along the weapon's local y.
                gun.gunMuzzle.localPosition = new Vector3(0, 25, 0);
            }
            // Shaft and Handle hang under weaponList[0], the Pistol.
            player.pistolShaft = Obj("Shaft", weapons.weaponList[0].transform).AddComponent<SpriteRenderer>();
            player.pistolHandle = Obj("Handle", weapons.weaponList[0].transform).AddComponent<SpriteRenderer>();
            weapons.animationBase = body.transform;
            return root;
        }

        /// <summary>A walled arena with spawn points for every submode, pickup spawners, danger zones and a hill.</summary>
        static GameObject BuildLevel(string name, Vector2[] spawnPoints, Vector2[] spawnerPoints, Vector2[] zones, Vector2 hill)
        {
            GameObject root = Obj(name, null);
            LevelSettings settings = root.AddComponent<LevelSettings>();
            PlayerSpawnHandler spawns = settings.playerSpawns = root.AddComponent<PlayerSpawnHandler>();
            ItemSpawnHandler items = settings.itemSpawns = root.AddComponent<ItemSpawnHandler>();
            // Bounds are a 1400 by 1400 trigger centred on the level; each wall is 100 thick with
            // its centre at 650, so it spans 600 to 700 and its outer edge meets the bounds at
            // 700.
            Box(root, "LevelBounds", "LevelBounds", Vector2.zero, new Vector2(1400, 1400), true);
            Box(root, "WallNorth", "Untagged", new Vector2(0, 650), new Vector2(1400, 100), false);
            Box(root, "WallSouth", "Untagged", new Vector2(0, -650), new Vector2(1400, 100), false);
            Box(root, "WallEast", "Untagged", new Vector2(650, 0), new Vector2(100, 1400), false);
            Box(root, "WallWest", "Untagged", new Vector2(-650, 0), new Vector2(100, 1400), false);
            // Spawn objects are named Spawn1 onward and positioned after creation; the same points
            // array serves every mode's spawn set.
            Transform[] points = spawnPoints.Select((p, i) => Obj("Spawn" + (i + 1), root.transform).transform).ToArray();
            for (int i = 0; i < points.Length; i++)
            {
                points[i].localPosition = spawnPoints[i];
            }
            // Knife-only rounds spawn no weapons, mines or ammo; golden-gun rounds no weapons or mines.
            PickupSpawner[] spawners = Spawners(root, "", spawnerPoints, PickupType.LandMinePickup);
            PickupSpawner[] knifeSpawners = Spawners(root, "Knife", spawnerPoints, PickupType.CreditsPickup);
            PickupSpawner[] goldenGunSpawners = Spawners(root, "GoldenGun", spawnerPoints, PickupType.AmmoPickup);
            // playerSpawnSets and itemSpawnSets are private, hence Set.
            Set(spawns, "playerSpawnSets", Modes.Select(m => new PlayerSpawnSet { mode = m, positions = points }).ToArray());
            // km takes the Knife spawners, gg the GoldenGun ones, every other mode the full set;
            // all three sets stand on the same points, so each point holds three spawners.
            Set(items, "itemSpawnSets", Modes.Select(m => new ItemSpawnSet { mode = m, spawners = m == "km" ? knifeSpawners : m == "gg" ? goldenGunSpawners : spawners }).ToArray());
            // Danger zones and the hill are 150 by 150 triggers, built active and then hidden.
            settings.dangerZones = zones.Select((z, i) => Box(root, "DangerZone" + (i + 1), "DangerZone", z, new Vector2(150, 150), true)).ToArray();
            settings.hill = Box(root, "Hill", "Hill", hill, new Vector2(150, 150), true);
            foreach (GameObject modeObject in settings.dangerZones.Concat(new[] { settings.hill }))
            {
                modeObject.SetActive(false);
            }
            return root;
        }

        /// <summary>A spawner on each point, holding the pickup types up to the last one given.</summary>
        static PickupSpawner[] Spawners(GameObject level, string prefix, Vector2[] spawnerPoints, PickupType last)
        {
            PickupSpawner[] spawners = new PickupSpawner[spawnerPoints.Length];
            for (int i = 0; i < spawners.Length; i++)
            {
                // Named prefix, PickupSpawner and a number from 1, such as KnifePickupSpawner2,
                // and tagged PowerupSpawner.
                GameObject spawner = Obj(prefix + "PickupSpawner" + (i + 1), level.transform);
                spawner.tag = "PowerupSpawner";
                spawner.transform.localPosition = spawnerPoints[i];
                spawners[i] = spawner.AddComponent<PickupSpawner>();
                // Types follow their declared order in PickupType, each value up to and including
                // last; those up to AmmoPickup get a distribution ratio of 3, later ones 1.
                spawners[i].pickups = ((PickupType[])Enum.GetValues(typeof(PickupType))).Where(t => t <= last)
                    .Select(t => new PickupSpawner.Pickup { pickupType = t, distributionRatio = t <= PickupType.AmmoPickup ? 3 : 1 }).ToArray();
            }
            return spawners;
        }

        static GameObject Box(GameObject level, string name, string tag, Vector2 position, Vector2 size, bool trigger)
        {
            GameObject go = Obj(name, level.transform, typeof(SpriteRenderer));
            go.tag = tag;
            // Triggers go on the Ignore Raycast layer and solid boxes on WallLayer, so walls are
            // inside AttackMask and triggers never are.
            go.layer = trigger ? IgnoreRaycastLayer : WallLayer;
            go.transform.localPosition = position;
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            box.isTrigger = trigger;
            return go;
        }

        static GameObject Obj(string name, Transform parent, params Type[] components)
        {
            // Components are given to the constructor and the parent is set afterwards; a null
            // parent leaves the object at the root.
            GameObject go = new GameObject(name, components);
            go.transform.parent = parent;
            return go;
        }

        /// <summary>
        /// A RectTransform marks a UI object; Device.Show leaves out every object with one when it
        /// lists world objects.
        /// </summary>
        static GameObject Ui(string name, Transform parent) { return Obj(name, parent, typeof(RectTransform)); }

        static Text Txt(string name, Transform parent, string text = "")
        {
            Text t = Ui(name, parent).AddComponent<Text>();
            // Text defaults to empty, which show skips.
            t.text = text;
            return t;
        }

        static Image Img(string name, Transform parent) { return Ui(name, parent).AddComponent<Image>(); }

        static Button Btn(string name, Transform parent, UnityAction action)
        {
            Button button = Ui(name, parent).AddComponent<Button>();
            // With a null action no listener is added, so the caller can add its own, as the lobby
            // rooms do.
            if (action != null)
            {
                button.onClick.AddListener(action);
            }
            return button;
        }

        /// <summary>An inspector value the script keeps private.</summary>
        static void Set(object target, string field, object value)
        {
            // Finds only a non-public instance field declared on the target's runtime type itself;
            // a name not found there, or a field on a base class, makes GetField return null and
            // SetValue throw.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
