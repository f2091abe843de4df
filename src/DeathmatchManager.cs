/*
 * Runs a networked deathmatch round cycle over Photon: on joining a room the master client picks a
 * sub-mode, reserves colour slots in room properties and loads the level, while other clients wait
 * for a room-properties update naming their colour slot before loading. Each client spawns its own
 * player, counts the match timer down in Update, and hands per-frame and death logic to the
 * current ISubMode. The master ends the match by RPC; every client then writes its scores into its
 * player properties, and a second later ranks everyone from those properties on results bars. When
 * all bars show ready, the master starts the next match by RPC.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DeathmatchManager : Photon.MonoBehaviour, IGameMode
{
    public MultiplayerManager mpManager;
    public ColourList colourList;
    public LayerMask nonEnemyMask;

    [SerializeField]
    int baseScore = 100;
    [SerializeField]
    int bonusScore = 500;
    /// <summary>
    /// Flat amount added to each player's end-of-match credits and XP, so a player with no kills
    /// still gets it.
    /// </summary>
    [SerializeField]
    int startScore = 10;

    GameObject currentLevel;
    
    public LevelSettings currentLevelSettings;
    public int matchLengthInSeconds = 120;

    bool playerInstantiated;
    bool matchInPlay;


    /// <summary>
    /// Seconds left in the match; counts down locally every frame, and the master publishes it as
    /// room property "t" so other clients can take its value.
    /// </summary>
    public float matchTimer;
    float pickupSpawnTimer;
    /// <summary>
    /// Seconds between item spawns, measured by pickupSpawnTimer on the master only.
    /// </summary>
    public float pickupSpawnFrequency = 2;

    //These are for setting up colours per player
    ExitGames.Client.Photon.Hashtable _customRoomProperties = new ExitGames.Client.Photon.Hashtable();
    /// <summary>
    /// This client's own player properties; keys are added once in OnJoinedRoom and later
    /// overwritten, and the whole table is sent on each SetPlayerCustomProperties call.
    /// </summary>
    ExitGames.Client.Photon.Hashtable _customPlayerProperties = new ExitGames.Client.Photon.Hashtable();
    /// <summary>
    /// Set once a non-master client has found its ID in a colour slot, so later room-property
    /// updates do not claim a second slot or reload the level.
    /// </summary>
    bool playerColourInitialised;

    Player playerClass;

    public string currentSubmode = string.Empty;

    /// <summary>
    /// Active sub-mode, one of the five fields below, chosen by SelectNextMode on the master and by
    /// GetSubmode from room property "sm" elsewhere.
    /// </summary>
    public ISubMode subMode;
    public VanillaSubMode vanilla;
    public GoldenGunSubMode goldenGun;
    public KnifeSubMode knifeMode;
    public DangerZoneSubMode dangerZoneMode;
    public KingOfTheHillSubMode kingOfTheHillMode;

    public RectTransform secondaryButton;
    public PlayerStats playerStats;
    public ResultsBar[] resultsBars;
    
    /// <summary>
    /// Photon callback when this client enters a room. It must run once per instance, because
    /// Hashtable.Add throws when a key is already present.
    /// </summary>
    private void OnJoinedRoom()
    {
        Debug.Log("Current room name: " + PhotonNetwork.room.name);
        if (PhotonNetwork.isMasterClient)
        {
            // The master seeds the timer and room keys; "sm" is set to "gg" here, but
            // SelectNextMode immediately overwrites it with a random pick and sends the table.
            matchTimer = matchLengthInSeconds;
            _customRoomProperties.Add("mt", "dm");
            _customRoomProperties.Add("sm", "gg");
            SelectNextMode();
        }

        // Every client starts with zeroed stats, so results code can cast these keys to int; "co"
        // is added later, once a colour slot is known.
        _customPlayerProperties.Add("k", 0);
        _customPlayerProperties.Add("ks",0);
        _customPlayerProperties.Add("d", 0);
        _customPlayerProperties.Add("a", 0);
        _customPlayerProperties.Add("m", 0);
        _customPlayerProperties.Add("r", false);
        _customPlayerProperties.Add("b", 0);
        _customPlayerProperties.Add("sc", 0);
        _customPlayerProperties.Add("xp", 0);

        AssignColour();
    }

    /// <summary>
    /// Only the master acts here. Each colour index gets a slot "co{i}" holding -5 when free or a
    /// player ID when taken; the master takes slot 0 and records index 0 in its own "co".
    /// </summary>
    void AssignColour()
    {
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("Master is assigning a colour");
            for (int i = 0; i < colourList.deathmatchColours.Length; i++)
            {
                _customRoomProperties.Add("co" + i.ToString(), -5);
            }

            _customRoomProperties["co0"] = PhotonNetwork.player.ID;
            _customPlayerProperties.Add("co", 0);
            PhotonNetwork.SetPlayerCustomProperties(_customPlayerProperties);
            PhotonNetwork.room.SetCustomProperties(_customRoomProperties);
                // The master does not wait for any callback; it loads its level and creates its
                // player straight away.
                LoadNextLevel(currentLevelIndex);
        }
    }


    /// <summary>
    /// Photon callback on every client when room properties change. Non-masters copy the level
    /// index "l" and timer "t" when present; the master skips this because it is the source of
    /// both.
    /// </summary>
    public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        Debug.Log("Now for the other room properties!");
        if (!PhotonNetwork.isMasterClient)
        {
            if (propertiesThatChanged.ContainsKey("l"))
            {
                currentLevelIndex = (int)propertiesThatChanged["l"];
            }
            if (propertiesThatChanged.ContainsKey("t"))
            {
                matchTimer= (float)propertiesThatChanged["t"];
            }
        }
        
        // A non-master checks the slots on each update until the master writes its ID into one;
        // the first matching index becomes its colour, and only then does it load the level and
        // create its player. Example: co0=1, co1=3, co2=-5 with this player's ID 3 gives "co"=1.
        if (!playerColourInitialised && !PhotonNetwork.isMasterClient)
        {
            for (int i = 0; i < colourList.deathmatchColours.Length; i++)
            {
                
                if ((int)PhotonNetwork.room.customProperties["co" + i.ToString()] == PhotonNetwork.player.ID)
                {
                    Debug.Log("<Setting MY Player Colour>");
                    playerColourInitialised = true;
                    _customPlayerProperties.Add("co", i);
                    PhotonNetwork.SetPlayerCustomProperties(_customPlayerProperties);
                    Debug.Log("<Player Colour Is Set To: co" + i+">");
                    
                    LoadNextLevel(mpManager.currentLevelIndex);
                    
                    return;
                }
            }
        }
      
    }

    /// <summary>
    /// Photon callback on every client when someone joins. After a one-second delay each client
    /// resends its current weapon so the newcomer can show it.
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log("Someone else joined the game");
        StartCoroutine("WeaponDelay");
        
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("<Setting OTHER Player Colour>");
            // The master gives the newcomer the lowest free slot, the one holding -5; if every
            // slot is taken, no slot is written for that player.
            for (int i = 0; i < colourList.deathmatchColours.Length; i++)
            {
                
                if ((int)PhotonNetwork.room.customProperties["co" + i.ToString()] == -5)
                {
                    _customRoomProperties["co" + i.ToString()] = player.ID;
                    PhotonNetwork.room.SetCustomProperties(_customRoomProperties);
                    Debug.Log("<Player Colour Is Set To: co" + i + ">");
                  
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Photon callback on every client when someone leaves. The master re-checks the golden gun
    /// holder in Golden Gun mode, republishes the timer and frees the leaver's colour slot.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (subMode == goldenGun)
            {
                Debug.Log("This Is Golden Gun Mode!");   
                  StartCoroutine("CheckForGoldenGun");
            }
            Debug.Log("YOU ARE NOW THE MASTER");
            Debug.Log("Disconnected player colour: " + player.customProperties["co"]);
            _customRoomProperties = PhotonNetwork.room.customProperties;
            _customRoomProperties["t"] = matchTimer;
            // Example: a leaver whose "co" was 2 sets slot "co2" back to -5, so the next joiner
            // can receive it.
            _customRoomProperties["co" + (player.customProperties["co"])] = -5;
            PhotonNetwork.room.SetCustomProperties(_customRoomProperties);
        }
        // The leave message is shown only during play, tinted with the leaver's colour.
        if (matchInPlay && mpManager.GetMainMenu.gameState == GameState.InGameScreen)
        {
            mpManager.messageBox.AddMessage(player.name, " has left the game. COWARD!", colourList.deathmatchColours[(int)player.customProperties["co"]]);
        }
        mpManager.removePlayerNames();

    }

    /// <summary>
    /// Waits a second, then looks for a "gg" playerMod on every player tagged Enemy and on the
    /// local player; if nobody has it, the local player, the master on this call path, takes it.
    /// </summary>
    public IEnumerator CheckForGoldenGun()
    {
        yield return new WaitForSeconds(1f);

        bool goldenGunFound = false;

        GameObject[] players = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].GetComponent<Player>().playerMod == "gg")
            {
                Debug.Log("FOUND THE GOLDEN GUN");
                goldenGunFound = true;
            }
        }

        if (mpManager.localPlayer.GetComponent<Player>().playerMod == "gg")
        {
            goldenGunFound = true; 
        }
        if (!goldenGunFound)
        {
            mpManager.localPlayer.GetComponent<Player>().playerMod = "gg";
        }
        StopCoroutine("CheckForGoldenGun");
    }
    /// <summary>
    /// Advances the level index with wrap-around and publishes it as "l". Example: with 3 level
    /// prefabs, index 2 becomes 3, which is out of range, so it wraps to 0.
    /// </summary>
    public void DecideNextLevel()
    {
        currentLevelIndex++;
        if (currentLevelIndex >= mpManager.levelPrefabs.Length)
        {
            currentLevelIndex = 0;
        }

        UpdateLevelNumber(currentLevelIndex);
    }

    /// <summary>
    /// Only the master writes "l"; other clients receive it in OnPhotonCustomRoomPropertiesChanged.
    /// </summary>
    public void UpdateLevelNumber(int level)
    {
        if (PhotonNetwork.isMasterClient)
        {
            _customRoomProperties["l"] = currentLevelIndex;
            PhotonNetwork.room.SetCustomProperties(_customRoomProperties);
        }
    }

    /// <summary>
    /// Replaces the level object with a fresh instance of the prefab at currentLevelIndex, caches
    /// its LevelSettings for spawn points and item spawns, clears objects left from the previous
    /// level, and creates the player only on the first load.
    /// </summary>
    public void LoadNextLevel(int levelNumber)
    {
        Destroy(currentLevel);
        currentLevel = (GameObject)Instantiate(mpManager.levelPrefabs[currentLevelIndex], Vector2.zero, Quaternion.identity);
        currentLevelSettings = currentLevel.GetComponent<LevelSettings>();
        ClearLeftoverObjects();

        if (!playerInstantiated)
        {
            SetupPlayer();
        }
    }
   
    /// <summary>
    /// Creates this client's networked player once per room and attaches either AI or human
    /// control.
    /// </summary>
    public void SetupPlayer()
    {
        Debug.Log("Creating Player");
        // A player's first round in a room starts the per-round counts afresh, as StartNewMatch does.
        LocalAchievements.ResetAchievementProgress("knife5");
        LocalAchievements.ResetAchievementProgress("snipe5");
        mpManager.localPlayer = PhotonNetwork.Instantiate("Player", Vector3.zero, Quaternion.identity, 0);
        playerClass = mpManager.localPlayer.GetComponent<Player>();

        //If this is an AIManager create the AI version of the player
        if (AIManager.isAI)
        {
            mpManager.localPlayer.GetComponent<PolyNavAgent>().enabled = true;
            mpManager.localPlayer.AddComponent<PlayerAI>();
        }
        else mpManager.localPlayer.AddComponent<PlayerControl>();

        // Layer 11 and tag Ally mark the local player; CheckForGoldenGun finds other players by
        // the Enemy tag and checks the local one separately.
        mpManager.localPlayer.gameObject.layer = 11;
        mpManager.localPlayer.tag = "Ally";

        mpManager.GetMainMenu.SwitchMode(GameState.InGameScreen);
        mpManager.localPlayer.GetComponent<Player>().mpManager = mpManager;
        mpManager.localPlayer.GetComponent<Player>().ConstructPlayerInfo();
        playerInstantiated = true;
        mpManager.inGameUI.UpdateHealth(mpManager.localPlayer.GetComponent<Player>()._health);
        mpManager.inGameUI.UpdateArmour(mpManager.localPlayer.GetComponent<Player>()._armour);
        mpManager.inGameUI.UpdateKills(0);
        mpManager.inGameUI.UpdateDeaths(0);
        mpManager.messageBox.ClearMessages();

        // The master already holds subMode from SelectNextMode; other clients must derive it from
        // "sm" before its ToString is read below.
        if (PhotonNetwork.isMasterClient)
        {
            subMode.MasterInitialiseMode();
            
        }
        else
        {
           GetSubmode();
        }
        currentSubmode = subMode.ToString();
        // Play begins a second later in InitialWeaponDelay, which sets matchInPlay.
        StartCoroutine("InitialWeaponDelay");
    }

    /// <summary>
    /// Maps the room's "sm" code to the matching sub-mode field; an unknown or missing code leaves
    /// subMode as it was. The field is both set and returned.
    /// </summary>
    public ISubMode GetSubmode()
    {
        string currentSubmode = PhotonNetwork.room.customProperties["sm"] as string;

        Debug.Log("Submode is: " + currentSubmode);
        switch (currentSubmode)
        {
            case "vdm":
                subMode = vanilla;
                break;
            case "gg":
                subMode = goldenGun;
                break;
            case "km":
                subMode = knifeMode;
                break;
            case "dz":
                subMode = dangerZoneMode;
                break;
            case "kh":
                subMode = kingOfTheHillMode;
                break;
        }
        return subMode;
    }


    /// <summary>
    /// RPC sent to all clients by the master once every results bar is ready. Resets per-match
    /// stats and the player, respawns, restarts the timer and sets matchInPlay.
    /// </summary>
    [PunRPC]
    public void StartNewMatch()
    {
        LocalAchievements.ResetAchievementProgress("knife5");
        LocalAchievements.ResetAchievementProgress("snipe5");
        // A non-master on a mobile platform that has played at least two rounds since the last ad,
        // has an interstitial available and has not bought ad removal leaves the room and
        // disconnects instead of playing; the ad is shown and the round count resets.
        if (!PhotonNetwork.isMasterClient && mpManager.adRoundCount >= 2 && AdmobAdListener.adAvailable && Application.isMobilePlatform && Unibiller.GetPurchaseCount("com.fog.disableads") < 1)
        {
            PhotonNetwork.LeaveRoom();
            PhotonNetwork.Disconnect();
            AdmobAd.Instance().ShowInterstitialAd();
            mpManager.adRoundCount = 0;
            return;
        }

        mpManager.messageBox.ClearMessages();
        mpManager.GetMainMenu.SwitchMode(GameState.InGameScreen);

        // Every device reads the room's "sm": a master promoted since the last pick holds an old mode.
        GetSubmode();
        if (PhotonNetwork.isMasterClient)
        {
            subMode.MasterInitialiseMode();
        }

        // Every client, master included, runs the per-player setup for the mode; only the master
        // runs MasterInitialiseMode.
        subMode.PlayerInitialiseMode();
        
        //Play the match soundtrack

        SoundManager.PlayRandomLoop(Camera.main.GetComponent<AudioSource>(), "Level Music");

        currentSubmode = subMode.ToString();
        // Stats go back to zero so the last match's results do not carry over; "sc", "b", "r" and
        // "co" keep their values.
        _customPlayerProperties["k"] = 0;
        _customPlayerProperties["ks"] = 0;
        _customPlayerProperties["d"] = 0;
        _customPlayerProperties["a"] = 0;
        _customPlayerProperties["m"] = 0;
        _customPlayerProperties["xp"] = 0;
        PhotonNetwork.player.SetCustomProperties(_customPlayerProperties);

        // Counts rounds towards the ad check above.
        mpManager.adRoundCount++;
        mpManager.localPlayer.GetComponent<Player>().ResetPlayer();
        RespawnPlayer(currentLevelSettings.playerSpawns.NextSpawnPoint());
        mpManager.localPlayer.GetComponent<WeaponManager>().canAttack=true;
        matchTimer = matchLengthInSeconds;
        // The master republishes the full time so other clients overwrite any leftover "t" value.
        if (PhotonNetwork.isMasterClient)
        {
            _customRoomProperties["t"] = matchTimer;
            PhotonNetwork.room.SetCustomProperties(_customRoomProperties);
        }
        matchInPlay = true;
        SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "GetReady");
    }

    /// <summary>
    /// Moves the local player to the given point, refreshes health and armour on the HUD, and hides
    /// the loader. It reads playerClass, which SetupPlayer fills, so it must run after SetupPlayer.
    /// </summary>
    public void RespawnPlayer(Vector2 spawnPosition)
    {
        mpManager.localPlayer.transform.position = spawnPosition;
        mpManager.inGameUI.UpdateHealth(playerClass._health);
        mpManager.inGameUI.UpdateArmour(playerClass._armour);
        mpManager.loader.SetActive(false);
    }

    float timerUpdate=0f;

    PhotonPlayer[] playerArray;
    int currentLevelIndex;

    /// <summary>
    /// Per-frame match logic, called from Update while matchInPlay is set.
    /// </summary>
    public void InGame()
    {
        timerUpdate += Time.deltaTime;
        // Every three seconds the master republishes the timer as "t".
        if (timerUpdate > 3)
        {
            UpdateTimer();
        }

        matchTimer -= Time.deltaTime;
        pickupSpawnTimer += Time.deltaTime;
        // Only the master spawns items; with the default frequency of 2, one item spawns every two
        // seconds of play.
        if (PhotonNetwork.isMasterClient && pickupSpawnTimer >= pickupSpawnFrequency)
        {
            pickupSpawnTimer = 0;
            currentLevelSettings.itemSpawns.SpawnItem();
        }

        mpManager.inGameUI.UpdateTime(matchTimer);

        subMode.ModeUpdate();

        // The master alone decides when time runs out and ends the match on all clients, itself
        // included.
        if (PhotonNetwork.isMasterClient && matchTimer <= 0)
        {
            photonView.RPC("EndMatch", PhotonTargets.All);
        }
    }

    void Update()
    {
        if (matchInPlay)
        {
            InGame();
        }
    }

    /// <summary>
    /// Orders all room players ascending by "sc" plus "b", which every player must hold as ints;
    /// MatchEnd reverses the result for a best-first list. Example: sc 75 with b 250 (325) sorts
    /// after sc 90 with b 0 (90). The array is also kept in playerArray.
    /// </summary>
    public PhotonPlayer[] SortPlayers()
    {
        playerArray = PhotonNetwork.playerList;
        System.Array.Sort(playerArray, (p1, p2) => (((int)p1.customProperties["sc"]) + ((int)p1.customProperties["b"])).CompareTo(((int)p2.customProperties["sc"]) + ((int)p2.customProperties["b"])));

        return playerArray;
    }

    /// <summary>
    /// Master only: writes matchTimer to "t", adding the key on first use, and sends the table.
    /// </summary>
    public void UpdateTimer()
    {
        if (PhotonNetwork.isMasterClient)
        {
            timerUpdate = 0;
            if (_customRoomProperties.ContainsKey("t"))
            {
                _customRoomProperties["t"] = matchTimer;
            }
            else
            {
                _customRoomProperties.Add("t", matchTimer);
            }
            PhotonNetwork.room.SetCustomProperties(_customRoomProperties);
        }
    }

    /// <summary>
    /// Removes pickups and bombs left from the previous level. Powerups are destroyed by the master
    /// only; bombs are destroyed through PhotonDestroyer on every client.
    /// </summary>
    void ClearLeftoverObjects()
    {
        if (PhotonNetwork.isMasterClient)
        {
            
            GameObject[] powerups = GameObject.FindGameObjectsWithTag("Powerup");
            if (powerups.Length > 0)
            {
                for (int i = 0; i < powerups.Length; i++)
                {
                    if (powerups[i] != null)
                        powerups[i].GetComponent<Powerup>().DestroyObject();
                }
            }
        }
            GameObject[] bombs = GameObject.FindGameObjectsWithTag("Bomb");
            if (bombs.Length > 0)
            {
                for (int i = 0; i < bombs.Length; i++)
                {
                    if (bombs[i] != null)
                        bombs[i].GetComponent<PhotonDestroyer>().DestroyPhotonObject();
                }
            }
        
    }


    /// <summary>
    /// Runs once, a second after SetupPlayer: gives a pistol, starts music and play, spawns the
    /// equipped drone bound to the player's view ID, runs the mode's player setup and spawns the
    /// player. All of it is skipped if the local player is gone by then.
    /// </summary>
    IEnumerator InitialWeaponDelay()
    {
        yield return new WaitForSeconds(1f);
        Debug.Log("SwitchySwitch!");
        if (mpManager.localPlayer != null)
        {
            mpManager.localPlayer.GetComponent<WeaponManager>().SwitchWeapon(WeaponType.Pistol);
            SoundManager.PlayOnce(mpManager.localPlayer.GetComponent<AudioSource>(), "GetReady");
            matchInPlay = true;
            SoundManager.PlayRandomLoop(Camera.main.GetComponent<AudioSource>(), "Level Music");
            // An empty equippedDrone means no drone; otherwise the name picks a prefab under
            // Drones/.
            if (mpManager.GlobalPlayerStats.equippedDrone != string.Empty)
            {
                PhotonNetwork.Instantiate("Drones/" + mpManager.GlobalPlayerStats.equippedDrone,mpManager.localPlayer.transform.position,Quaternion.identity,0).GetComponent<Drone>().Initialise(mpManager.localPlayer.transform, mpManager.localPlayer.GetComponent<PhotonView>().viewID);
            }
            subMode.PlayerInitialiseMode();
            RespawnPlayer(currentLevelSettings.playerSpawns.NextSpawnPoint());
            mpManager.localPlayer.GetComponent<WeaponManager>().canAttack = true;
        }

        StopCoroutine("InitialWeaponDelay");
    }
    /// <summary>
    /// Resends the local weapon's name a second after a player joins; the local player must exist
    /// by then.
    /// </summary>
    IEnumerator WeaponDelay()
    {
        yield return new WaitForSeconds(1f);
        mpManager.localPlayer.GetComponent<WeaponManager>().SendSwitchData(mpManager.localPlayer.GetComponent<WeaponManager>().currentWeaponName);
        StopCoroutine("WeaponDelay");
    }

    /// <summary>
    /// RPC run on every client when the master's timer reaches zero. The master advances the level
    /// first, so "l" is written before MatchEnd reads it a second later.
    /// </summary>
    [PunRPC]
    public void EndMatch()
    {
        SoundManager.StopLoop(Camera.main.GetComponent<AudioSource>());
        SoundManager.PlayOnce(Camera.main.gameObject.GetComponent<AudioSource>(), "Result");

        if (PhotonNetwork.isMasterClient)
        {
            DecideNextLevel();
        }

        //Award players exp based on what has occured this session
        int tempEarnedCash = 0;

        // Credits: kills x10, best streak x5, deaths x5, plus accuracy / 100 in integer division.
        // Example: 4 kills, streak 2, 3 deaths and accuracy 75 give 40+10+15+0 = 65; with
        // startScore 10, "sc" is 75, and a bonus of 500 makes XP 75+250 = 325.
        int tempBonusScore = subMode.CalculateBonus();
        tempEarnedCash += mpManager.localPlayer.GetComponent<Player>().PlayerStats.Kills * 10;
        tempEarnedCash += mpManager.localPlayer.GetComponent<Player>().PlayerStats.HighestKillStreak * 5;
        tempEarnedCash += mpManager.localPlayer.GetComponent<Player>().PlayerStats.Death * 5;
        tempEarnedCash += mpManager.localPlayer.GetComponent<Player>().PlayerStats.Accuracy / 100;

        // Flawless victory needs at least six kills and no deaths.
        if (mpManager.localPlayer.GetComponent<Player>().PlayerStats.Kills > 5 && mpManager.localPlayer.GetComponent<Player>().PlayerStats.Death == 0)
        {
            LocalAchievements.UpdateAchievement("flawlessvictory");
        }

        if (tempEarnedCash < 0)
        {
            tempEarnedCash = 0;
        }
        Debug.Log("PlayerCash: " + (tempEarnedCash + startScore));
        // Credits picked up during the round (Player.GiveCash) are kept.
        mpManager.localPlayer.GetComponent<Player>().PlayerStats.EarnedCash += tempEarnedCash + startScore + (tempBonusScore/2);
        // These values are what every client's MatchEnd reads to build the results list, so they
        // are sent before it runs.
        _customPlayerProperties["k"] = mpManager.localPlayer.GetComponent<Player>().PlayerStats.Kills;
        _customPlayerProperties["ks"] = mpManager.localPlayer.GetComponent<Player>().PlayerStats.HighestKillStreak;
        _customPlayerProperties["d"] = mpManager.localPlayer.GetComponent<Player>().PlayerStats.Death;
        _customPlayerProperties["a"] = mpManager.localPlayer.GetComponent<Player>().PlayerStats.Accuracy;
        _customPlayerProperties["m"] = mpManager.localPlayer.GetComponent<Player>().PlayerStats.EarnedCash;
        _customPlayerProperties["sc"] = tempEarnedCash + startScore;
        _customPlayerProperties["b"] = tempBonusScore;
        _customPlayerProperties["xp"] = tempEarnedCash + startScore + (tempBonusScore / 2);
        PhotonNetwork.player.SetCustomProperties(_customPlayerProperties);
        Debug.Log("sdjdjjd:" + mpManager.localPlayer.GetComponent<Player>().PlayerStats.EarnedCash);
        // Experience and the cash added above are folded into the global stats once per match.
        mpManager.localPlayer.GetComponent<Player>().PlayerStats.Experience = tempEarnedCash + startScore + (tempBonusScore/2);
        mpManager.GlobalPlayerStats.AddNewStats(mpManager.localPlayer.GetComponent<Player>().PlayerStats);

        matchInPlay = false;
        mpManager.GetMainMenu.SwitchMode(GameState.DeathmatchResultsScreen);

        // All bars are hidden and un-readied; MatchEnd re-enables one per player.
        for (int i = 0; i < resultsBars.Length; i++)
        {
            resultsBars[i].ready.interactable = false;
            resultsBars[i].imageReady.SetActive(false);
            resultsBars[i].gameObject.SetActive(false);
        }
        StartCoroutine("WaitForStatsToBeReady");
    }

    /// <summary>
    /// Gives every client's property updates a second to arrive before MatchEnd reads them.
    /// </summary>
    IEnumerator WaitForStatsToBeReady()
    {
        yield return new WaitForSeconds(1f);
        MatchEnd();
        StopCoroutine("WaitForStatsToBeReady");
    }

    /// <summary>
    /// Fills one results bar per player, best score first, then loads the next level. Needs at
    /// least as many resultsBars as players, and "co" set for each of them.
    /// </summary>
    [PunRPC]
    public void MatchEnd()
    {
        PhotonPlayer[] tempPlayerList = SortPlayers();
        System.Array.Reverse(tempPlayerList);


        for (int i = 0; i < tempPlayerList.Length; i++)
        {
            resultsBars[i].gameObject.SetActive(true);
            resultsBars[i].name.text = tempPlayerList[i].name;
            resultsBars[i].killStreak.text = tempPlayerList[i].customProperties["ks"].ToString();
            resultsBars[i].kills.text = tempPlayerList[i].customProperties["k"].ToString();
            resultsBars[i].deaths.text = tempPlayerList[i].customProperties["d"].ToString();
            resultsBars[i].aim.text = tempPlayerList[i].customProperties["a"].ToString();
            resultsBars[i].credits.text = tempPlayerList[i].customProperties["sc"].ToString();
            resultsBars[i].xp.text = tempPlayerList[i].customProperties["xp"].ToString();
            

            // A positive bonus is shown at half value, matching the half added to XP; b 500 shows
            // " + 250 BONUS!".
            if((int)tempPlayerList[i].customProperties["b"] >0)
            resultsBars[i].credits.text += " + " + ((int)(tempPlayerList[i].customProperties["b"])/2).ToString() + " BONUS!";

            resultsBars[i].playerBg.color = colourList.deathmatchColours[(int)tempPlayerList[i].customProperties["co"]];
            resultsBars[i].player = tempPlayerList[i];

            // Only the local player's bar gets an active ready button.
            if (resultsBars[i].player.ID == PhotonNetwork.player.ID)
            {
                resultsBars[i].name.text = "YOU";
                resultsBars[i].name.color = Color.yellow;
                resultsBars[i].ready.interactable = true;
            }
            else
            {
                resultsBars[i].ready.interactable = false;
            }
        }
        
        // SelectNextMode acts only on the master; playerMod is cleared so no Golden Gun holder
        // carries over, and the level index is taken from "l".
        SelectNextMode();
        mpManager.localPlayer.GetComponent<Player>().playerMod = string.Empty;
        currentLevelIndex = (int)PhotonNetwork.room.customProperties["l"];
        LoadNextLevel(currentLevelIndex);
    }

    /// <summary>
    /// RPC naming a player who pressed ready. Lights that player's ready image, then counts lit
    /// images over the first playerList.Length bars; when all are lit, the master starts a new
    /// match on every client. Lit images stay on until EndMatch, so repeated RPCs for one player do
    /// not raise the count.
    /// </summary>
    [PunRPC]
    public void ReceivePlayerEndGame(int tempPlayerID)
    {
        int checkCount=0;
        for(int i=0;i< PhotonNetwork.playerList.Length;i++)
        {
            if(resultsBars[i].player.ID==tempPlayerID)
            {
                resultsBars[i].imageReady.SetActive(true);
            }
             if(resultsBars[i].imageReady.activeSelf)
            {
                checkCount++;
            }
        }

        if (checkCount == PhotonNetwork.playerList.Length && PhotonNetwork.isMasterClient)
        {
            photonView.RPC("StartNewMatch", PhotonTargets.All);
        }
    }

    /// <summary>
    /// Marks every colour slot free, then gives slot i to the i-th entry of playerList. Only the
    /// local table changes; it reaches the room with the next call that sends
    /// _customRoomProperties, such as in SelectNextMode. Needs no more players than colours.
    /// </summary>
    public void MasterResetColours()
    {
        for (int i = 0; i < colourList.deathmatchColours.Length; i++)
        {
            if (_customRoomProperties.ContainsKey("co" + i))
            {
                _customRoomProperties["co" + i] = -5;
            }
            else
            {
                _customRoomProperties.Add("co" + i, -5);
            }
        }
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            _customRoomProperties["co" + i] = PhotonNetwork.playerList[i].ID;
        }
    }
    
    /// <summary>
    /// For a human player the camera stops following; the player object is then moved by a fixed
    /// large offset.
    /// </summary>
    public void PlayerDied()
    {
        if (!AIManager.isAI)
        {
            mpManager.localPlayer.GetComponent<PlayerControl>().updateCamera = false;
        }
        mpManager.localPlayer.transform.Translate(new Vector3(-300000, -20000, 0));
    }

    /// <summary>
    /// Master only: picks one of five sub-modes at random and publishes its code as "sm".
    /// Random.Range with int arguments excludes the upper bound, giving 0 to 4.
    /// </summary>
    public void SelectNextMode()
    {
        Debug.Log("SELECTING NEXT MODE...");
        if (PhotonNetwork.isMasterClient)
        {
            switch (Random.Range(0, 5))
            {
                case 0:
                    _customRoomProperties["sm"] = "vdm";
                    subMode = vanilla;
                    break;
                case 1:
                    _customRoomProperties["sm"] = "gg";
                    subMode = goldenGun;
                    break;
                case 2:
                    _customRoomProperties["sm"] = "km";
                    subMode = knifeMode;
                    break;
                case 3:
                    _customRoomProperties["sm"] = "dz";
                    subMode = dangerZoneMode;
                    break;
                case 4:
                    _customRoomProperties["sm"] = "kh";
                    subMode = kingOfTheHillMode;
                    break;
                default:
                    _customRoomProperties["sm"] = "vdm";
                    subMode = vanilla;
                    break;
            }
            // Holding K while this runs forces King of the Hill.
            if (Input.GetKey(KeyCode.K))
            {
                _customRoomProperties["sm"] = "kh";
                subMode = kingOfTheHillMode;
            }
                PhotonNetwork.room.SetCustomProperties(_customRoomProperties);
                Debug.Log("<NEXT MODE: " + _customRoomProperties["sm"]);
        }
    }

    /// <summary>
    /// Passes the death to the current sub-mode, then reloads the local player's weapon on every
    /// reported death.
    /// </summary>
    public void OnPlayerDeath(int deadPlayerID, string deadPlayerState, int attackerID)
    {
        subMode.PlayerDeath(deadPlayerID, deadPlayerState, attackerID);
        mpManager.localPlayer.GetComponent<WeaponManager>().ReloadWeapon();
    }
}
