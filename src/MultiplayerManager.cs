/*
 * Runs a Photon multiplayer match from one Unity component: Start hooks up rewarded-video
 * callbacks, loads saved stats and picks the first menu screen, StartGame connects, and the Photon
 * callbacks keep the _connected flag and apply send and physics rates. Combat travels as RPCs. A
 * shooting client fills the shared _shotData table and sends it to the master client, which checks
 * the reported target position against the target's real position and broadcasts either a
 * validated hit or a death to every device. Each receiver compares view ids with its own
 * localPlayer or currentDrone, so it changes only the health and stats it owns. Update also drives
 * an unattended AI loop that auto-starts a game after 10 seconds on the title screen and reloads
 * scene 0 every 900 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class MultiplayerManager : MonoBehaviour
{

    /// <summary>
    /// Both Photon rates are copied to PhotonNetwork only in OnConnectedToPhoton, so this class
    /// applies a changed value only on the next connection.
    /// </summary>
    public int photonSerializeRate = 10;
    public int photonSendRate = 5;
    /// <summary>
    /// Becomes Time.fixedDeltaTime on connection; 0.1 means physics steps run 10 times a second.
    /// </summary>
    public float physicsRate = .1f;
    [SerializeField]
    private int maxPlayers = 1;
    public int MaxPlayers
    {
        get
        {
            return maxPlayers;
        }
    }

    [SerializeField]
    private string versionNumber;
    public string VersionNumber
    {
        get
        {
            return versionNumber;
        }
    }

    public bool randomLevels = false;
    /// <summary>
    /// Set true by OnConnectedToPhoton and OnJoinedLobby, and false on a failed connect or when
    /// StartGame finds no live connection.
    /// </summary>
    private bool _connected = false;
    public List<int> tempPlayerColours = new List<int>();
    public int currentLevelNumber = 0;
    public bool GetIsConnected
    {
        get
        {
            return _connected;
        }
    }

    /// <summary>
    /// Must be assigned before any shot, hit, reload or death RPC is handled, because they all read
    /// its PhotonView viewID to tell whether an event concerns this device.
    /// </summary>
    public GameObject localPlayer;
    public GameObject GetLocalPlayer
    {
        get
        {
            return localPlayer;
        }
    }

    private MainMenu _mainMenu = null;
    public MainMenu GetMainMenu
    {
        get
        {
            return _mainMenu;
        }
    }

    public MessageBox messageBox;
    public int adRoundCount;
    public GameObject[] levelPrefabs;
    private GameObject currentLevel;
    public LevelSettings currentLevelSettings;
    public int currentLevelIndex;
    public IGameMode gameMode;
    public DeathmatchManager deathMatchManager;

    public bool connectedToRoom = false;
    private bool resultsTimerEnabled = false;
    private float resultsTimer = 0.0f;
    private bool playerInstantiated = false;

    /// <summary>
    /// One table reused for every outgoing shot, hit and reload. Each sender clears it or removes
    /// its own keys before adding them, because Add throws on a key that is already present.
    /// </summary>
    private ExitGames.Client.Photon.Hashtable _playerInfo = new ExitGames.Client.Photon.Hashtable();
    private ExitGames.Client.Photon.Hashtable _shotData = new ExitGames.Client.Photon.Hashtable();
    private ExitGames.Client.Photon.Hashtable roomDetails = new ExitGames.Client.Photon.Hashtable();
    /// <summary>
    /// Seconds spent on the title screen, counted toward the 10-second AI auto-start in Update.
    /// </summary>
    private float titleScreenTimer = 0;
    private float adTimer = 0;
    private bool waitingForAd = false;
    private PlayerStats _globalPlayerStats = new PlayerStats();
    public PlayerStats GlobalPlayerStats
    {
        get
        {
            return _globalPlayerStats;
        }
        set
        {
            _globalPlayerStats = value;
        }
    }
    /// <summary>
    /// Whether a rewarded offer can be shown; set by the offer-response callback and cleared on SDK
    /// errors and after a reward is paid.
    /// </summary>
    public bool adReady = false;
    public bool createGameInLobby = false;
    public LayerMask layerMask;
    public Toggle AIToggle;
    private SponsorPay.SponsorPayPlugin sponsorPayPlugin;
    public GameObject loader;
    public IngameUI inGameUI;
    public Text popupText;
    public GameObject popupBox;

    public System.DateTime startTime;

    /// <summary>
    /// The drone this device controls; null when there is none, and drone damage is applied only
    /// through it.
    /// </summary>
    public Drone currentDrone;
    /// <summary>
    /// Grows every frame in every state, but only triggers a restart while AIManager.isAI is true.
    /// </summary>
    public float resetGameTimer = 0;
    public ColourList colourList;

    public StoreItemManager storeItemManager;

    static System.Action<UnibillState> OnBillerReadyEvent;
    public string currentDroneTitle = string.Empty;

    static Dictionary<string, int> skuToCoinValue;

    Color[] colors = { Color.red, Color.red };

    void OnEnable()
    {

    }

    // Use this for initialization
    void Start()
    {
        // Session start, used when the back button leaves a game to add the elapsed whole seconds
        // to PlayerTimeInSeconds.
        startTime = System.DateTime.Now;

        // Keeps Update and the network loop running while the app is unfocused, so the connection
        // is not starved.
        Application.runInBackground = true;

        sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;

        //Production environment
        sponsorPayPlugin.Start("YOUR_APP_ID", null, "YOUR_SECURITY_TOKEN");

        //This delegate is always invoked when a native exception happens inside our SDK. 
        sponsorPayPlugin.OnNativeExceptionReceived += OnNativeExceptionReceivedFromSDK;

        sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
        sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
        sponsorPayPlugin.OnBrandEngageResultReceived += OnMBEResultReceived;

        // Monetary Currencies        
        sponsorPayPlugin.OnSuccessfulCurrencyRequestReceived += OnSuccessfulCurrencyRequestReceived;

        // First offer request; the answer arrives in OnSPBrandEngageResponseReceived and sets
        // adReady.
        sponsorPayPlugin.RequestBrandEngageOffers(null, true);

        GlobalPlayerStats.storeManager = storeItemManager;
        _globalPlayerStats.LoadPlayerStats();
        _mainMenu = new MainMenu();
        // Only a stored "Initialised" key sends the player to the title screen; without it they
        // start on the first-time name screen.
        if (PlayerPrefs.HasKey("Initialised"))
        {
            _mainMenu.SwitchMode(GameState.TitleScreen);
        }
        else
        {
            _mainMenu.SwitchMode(GameState.InitialNameScreen);
        }
        // Subscribed before Initialise so the handler is in place when the biller reports its
        // state.
        Unibiller.onBillerReady += (UnibillState state) => {
            if (state == UnibillState.SUCCESS)
            {

            }
        };
        Unibiller.Initialise();
        AdmobAd.Instance().LoadInterstitialAd(true);

        // Loads the word lists that GetName (AI auto-start) and GetKillWord (kill feed) draw from
        // later.
        BannedWords.LoadWords();

        Debug.Log("AI is set to " + AIManager.isAI);
    }

    //Invoked when the SDK has caught an exception.
    public void OnNativeExceptionReceivedFromSDK(string message)
    {
        // Any native SDK exception marks no offer ready until a new response says otherwise.
        adReady = false;
        Debug.Log("ERROR: " + message);
    }

    //Parameter indicates wether or not the SDK has an available offer
    public void OnSPBrandEngageResponseReceived(bool offersAvailable)
    {
        adReady = offersAvailable;
    }

    public void OnSPBrandEngageErrorReceived(string message)
    {
        adReady = false;
        Debug.LogError("ERROR: " + message);
    }

    /// <summary>
    /// Logs an analytics event tagged with the current game state, then starts playback; any coins
    /// come back through OnSuccessfulCurrencyRequestReceived.
    /// </summary>
    public void RewardVideo()
    {
        Debug.Log("Playing Sponsor Video");
        Analytics.gua.sendEventHit("Fyber Advert", "AdShown", _mainMenu.gameState.ToString());
        sponsorPayPlugin.StartBrandEngage();
    }

    // Brand Engage Result handling.
    public void OnMBEResultReceived(string message)
    {
    }

    // Monetary Currencies
    // The amount of coins returned here is specific to the selected offers.
    // The coins returned only belong to the required offers completed.
    public void OnSuccessfulCurrencyRequestReceived(SponsorPay.SuccessfulCurrencyResponse response)
    {
        Analytics.gua.sendEventHit("Fyber Advert", "AdFullyWatched");
        Debug.Log("<<<COINS EARNED>>>\t" + (int)response.DeltaOfCoins);
        // Clears adReady and asks for offers again at once, so the next offer's availability is
        // reported without waiting.
        adReady = false;
        sponsorPayPlugin.RequestBrandEngageOffers(null, true);
        // DeltaOfCoins is cast to int before adding, and stats are saved at once; for example a
        // delta of 50 raises EarnedCash by 50 and writes it out.
        _globalPlayerStats.EarnedCash += (int)response.DeltaOfCoins;
        _globalPlayerStats.SavePlayerStats();
        ShowPopupMessage("YOU HAVE JUST GAINED " + response.DeltaOfCoins + " FREE CREDITS");
    }



    public void SetRegion(string reg = "none")
    {
        // Enum.Parse is case-sensitive and throws if the string is not a member name of
        // CloudRegionCode.
        AIManager.cloudRegion = (CloudRegionCode)System.Enum.Parse(typeof(CloudRegionCode), reg);
        Debug.Log("<AIManager> Cloud region is now set to: " + AIManager.cloudRegion);
    }

    public void SetToAIMode()
    {
        // Toggles rather than sets, so two calls restore the previous mode.
        AIManager.isAI = !AIManager.isAI;
        Debug.Log("<AIManager> AI is set to: " + AIManager.isAI);
    }

    /// <summary>
    /// Shows the room screen and loader first, then connects only when no connection exists, so
    /// calling it again while connected keeps the current session.
    /// </summary>
    public void StartGame()
    {
        SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "Beep");
        _mainMenu.SwitchMode(GameState.RoomScreen);
        loader.SetActive(true);
        if (!PhotonNetwork.connected)
        {
            Debug.Log("Setting to automoatic sever selection");
            PhotonNetwork.ConnectUsingSettings(versionNumber);
        }

        // Clears per-match state so no shot data, room details or colour picks carry into the new
        // game.
        _shotData.Clear();
        roomDetails.Clear();
        // Connecting is asynchronous, so just after ConnectUsingSettings this check is still false
        // and _connected stays false until OnConnectedToPhoton fires.
        if (!PhotonNetwork.connected)
        {
            _connected = false;
        }
        tempPlayerColours.Clear();
    }

    void Update()
    {

        resetGameTimer += Time.deltaTime;
        // After 900 seconds (15 minutes) in AI mode the client disconnects and reloads scene 0.
        // The timer is never reset outside AI mode, so switching AI on after a long session
        // triggers this on the next frame.
        if (resetGameTimer >= 900f && AIManager.isAI)
        {
            resetGameTimer = 0.0f;
            PhotonNetwork.Disconnect();
            Application.LoadLevel(0);
        }

        // Android's back button arrives as Escape. On the title screen it quits; elsewhere it
        // disconnects and saves play time, for example a start at 10:00:00 and a back press at
        // 10:05:30 add 330 seconds.
        if (Input.GetKeyDown(KeyCode.Escape) && Application.platform == RuntimePlatform.Android)
        {
            if (_mainMenu.gameState == GameState.TitleScreen)
            {
                Application.Quit();
            }
            else
            {
                PhotonNetwork.Disconnect();
                GlobalPlayerStats.PlayerTimeInSeconds += (int)(System.DateTime.Now - startTime).TotalSeconds;
                GlobalPlayerStats.SavePlayerStats();
                Application.LoadLevel(0);
            }
        }

        // In AI mode, 10 seconds on the title screen starts a game under a generated name.
        // Resetting the timer stops a second start on the next frame.
        if (_mainMenu.gameState == GameState.TitleScreen)
        {
            if (titleScreenTimer < 10f)
            {
                titleScreenTimer += Time.deltaTime;
            }
            else
            {
                if (AIManager.isAI)
                {
                    PhotonNetwork.playerName = BannedWords.GetName();
                    AIManager.isAI = true;
                    titleScreenTimer = 0f;
                    StartGame();
                }
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Pausing drops the connection, and nothing here reconnects on resume;
        // OnDisconnectedFromPhoton takes the player back from a match.
        if (pause)
        {
            PhotonNetwork.Disconnect();
        }
    }

    void OnDisconnectedFromPhoton()
    {
        // Clears the results table first, because that screen is about to be left.
        if (_mainMenu.gameState == GameState.DeathmatchResultsScreen)
        {
            GameObject.Find("PlayerTable").GetComponent<ResultsScreen>().ResetScreen();
        }
        // Only a disconnect mid-match shows the popup and returns to scene 0 after 5 seconds; the
        // title and room screens are where connecting starts, so they stay put.
        if (_mainMenu.gameState != GameState.TitleScreen && _mainMenu.gameState != GameState.RoomScreen)
        {
            ShowPopupMessage("You have disconnected from the server.\nYou shall return to the title screen shortly.");
            StartCoroutine("GoBackToTitleScreen");
        }
    }
    void OnJoinedLobby()
    {
        _connected = true;
    }
    // The lobby's own handler never hears a failed join: the loading screen hides it while joining.
    void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        _mainMenu.SwitchMode(GameState.RoomScreen);
    }
    void OnFailedToConnectToPhoton()
    {
        Debug.Log("FAILED TO CONNECT TO PHOTON!");
        _connected = false;
    }
    void OnConnectedToMaster()
    {
        Debug.Log("Connected to master!");
        Debug.Log("Connected to region: " + PhotonHandler.BestRegionCodeInPreferences);
    }
    void OnConnectedToPhoton()
    {
        // Applied on every connection, so a reconnect restores the rates: 5 sends and 10
        // serialisations per second with the defaults.
        Time.fixedDeltaTime = physicsRate;
        PhotonNetwork.sendRate = photonSendRate;
        PhotonNetwork.sendRateOnSerialize = photonSerializeRate;
        _connected = true;
    }

    public void removePlayerNames()
    {
        // Destroys name labels whose player reference has gone null, and needs an active object
        // named "NameHolder" in the scene.
        FollowPlayer[] nameList = GameObject.Find("NameHolder").GetComponentsInChildren<FollowPlayer>();
        foreach (FollowPlayer follower in nameList)
        {
            if (follower.player == null)
            {
                Destroy(follower.gameObject);
            }
        }
    }

    public IEnumerator GoBackToTitleScreen()
    {
        // Waits 5 seconds of scaled time, so the disconnect popup can be read before scene 0
        // reloads.
        yield return new WaitForSeconds(5.0f);
        StopCoroutine("GoBackToTitleScreen");
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Every TriggerRPC overload sends through the PhotonView on this object, so the RPC name must
    /// match a [PunRPC] method on a component of this object, such as the ones below.
    /// </summary>
    public void TriggerRPC(string rpcName, PhotonTargets target, ExitGames.Client.Photon.Hashtable hashTable)
    {
        GetComponent<PhotonView>().RPC(rpcName, target, hashTable);
    }

    public void TriggerRPC(string rpcName, PhotonTargets target)
    {
        GetComponent<PhotonView>().RPC(rpcName, target);
    }

    public void TriggerRPC(string rpcName, PhotonTargets target, int data)
    {
        GetComponent<PhotonView>().RPC(rpcName, target, data);
    }

    public void TriggerRPC(string rpcName, PhotonTargets target, string data)
    {
        GetComponent<PhotonView>().RPC(rpcName, target, data);
    }

    /* Weapon RPCS */
    public void SendShotData(Vector2 playerNormal, int attackerID)
    {
        // Sends the facing vector and this player's view id to the other clients, which play the
        // attack animation in FireWeapon.
        _shotData.Clear();
        _shotData.Add("playerRotation", playerNormal);
        _shotData.Add("attackerPlayerID", localPlayer.GetComponent<PhotonView>().viewID);
        TriggerRPC("FireWeapon", PhotonTargets.Others, _shotData);
    }
    public void SendDroneShotData(Vector2 playerNormal, int attackerID)
    {
        // Fills the same shot table without sending it, so attackerPlayerID stays in _shotData for
        // a later hit message.
        _shotData.Clear();
        _shotData.Add("playerRotation", playerNormal);
        _shotData.Add("attackerPlayerID", localPlayer.GetComponent<PhotonView>().viewID);
    }
    public void SendHitData(Vector2 targetPosition, int targetViewID, int damage, string tag)
    {
        // Removes only its own keys, so attackerPlayerID from the last shot stays in the table and
        // reaches OnPlayerDeath with the hit.
        _shotData.Remove("playerRotation");
        _shotData.Remove("targetPosition");
        _shotData.Remove("targetPlayerId");
        _shotData.Remove("shooterID");
        _shotData.Remove("damageAmount");
        _shotData.Add("targetPosition", targetPosition);
        _shotData.Add("targetPlayerId", targetViewID);
        _shotData.Add("shooterID", localPlayer.GetComponent<PhotonView>().viewID);
        // The "gg" mod triples outgoing damage: a base of 20 is sent as 60.
        if (localPlayer.GetComponent<Player>().playerMod == "gg")
        {
            _shotData.Add("damageAmount", damage * 3);
        }
        else
        {
            _shotData.Add("damageAmount", damage);
        }
        // A tag other than "Enemy" or "Drone" builds the hit data but sends nothing.
        switch (tag)
        {
            case "Enemy":
                Debug.Log("<b>ENEMY HIT!</b>");
                TriggerRPC("OnPlayerHit", PhotonTargets.MasterClient, _shotData);
                break;
            case "Drone":
                Debug.Log("<b>DRONE HIT!</b>");
                TriggerRPC("OnDroneHit", PhotonTargets.MasterClient, _shotData);
                break;
        }
    }

    [PunRPC]
    public void OnDroneHit(ExitGames.Client.Photon.Hashtable playerData)
    {
        // Only the master acts. The hit counts if the reported position lies within 200 units of
        // the target's current transform: a report at (100,0) for a drone at (250,0) is 150 away
        // and passes, while 300 away is dropped with no reply.
        Debug.Log(DBF.DRONE + " hit!");
        /* Authorise the hit */
        if (PhotonNetwork.isMasterClient /*If im the server*/
            && Vector2.Distance((Vector2)playerData["targetPosition"], PhotonView.Find((int)playerData["targetPlayerId"]).transform.position) < 200f)
        {
            Debug.Log(DBF.MASTER + " Sending verified data to players");
            Debug.Log(DBF.MASTER + " Target DRONE ID: " + (int)playerData["targetPlayerId"]);
            playerData.Remove("playerPosition");
            MakeObjectFlash(PhotonView.Find((int)playerData["targetPlayerId"]).GetComponent<SpriteRenderer>());
            Debug.Log(DBF.MASTER + " Target Drone Health: " + PhotonView.Find((int)playerData["targetPlayerId"]).gameObject.GetComponent<Drone>().health);
            Debug.Log(DBF.MASTER + " Damage to deal: " + (int)playerData["damageAmount"]);

            // Sent to All, the master included; the master has already flashed the sprite, which
            // is why the validated handler skips the flash there.
            GetComponent<PhotonView>().RPC("OnDroneHitValidated", PhotonTargets.All, playerData);
        }
    }

    [PunRPC]
    public void OnDroneHitValidated(ExitGames.Client.Photon.Hashtable playerData)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            MakeObjectFlash(PhotonView.Find((int)playerData["targetPlayerId"]).GetComponent<SpriteRenderer>());
        }
        // The hit sound plays on every device, whichever player owns the drone.
        SoundManager.PlayRandomOnce(PhotonView.Find((int)playerData["targetPlayerId"]).gameObject.GetComponent<AudioSource>(), 
            "Hit Metal");
        Debug.Log(DBF.MASTER + " Target Drone: " + (int)playerData["targetPlayerId"]);
        // Only a device whose own drone is still flying can be the target.
        if (currentDrone != null)
        {
            Debug.Log("Proposed target ID: " + currentDrone.photonView.viewID);
            if ((int)playerData["targetPlayerId"] == currentDrone.photonView.viewID)
            {
                currentDrone.TakeDamage((int)playerData["damageAmount"]);
            }
        }
        // Only the shooter's own device counts the hit toward its stats.
        if ((int)playerData["shooterID"] == localPlayer.GetComponent<PhotonView>().viewID)
        {
            localPlayer.GetComponent<Player>().PlayerStats.ShotsHit++;
        }
    }

    /// <summary>
    /// Unlike SendHitData, the shooter id comes from the caller and no "gg" multiplier is applied;
    /// mine hits always go to OnPlayerHit on the master.
    /// </summary>
    public void BombHitData(Vector2 targetPosition, int playerViewId, int targetViewID, int damage)
    {
        _shotData.Remove("playerRotation");
        _shotData.Remove("targetPosition");
        _shotData.Remove("targetPlayerId");
        _shotData.Remove("shooterID");
        _shotData.Remove("damageAmount");
        _shotData.Add("targetPosition", targetPosition);
        _shotData.Add("targetPlayerId", targetViewID);
        _shotData.Add("shooterID", playerViewId);
        _shotData.Add("damageAmount", damage);
        TriggerRPC("OnPlayerHit", PhotonTargets.MasterClient, _shotData);
    }

    public void SendReloadData()
    {
        // Clear drops attackerPlayerID along with everything else, which is why a mine death after
        // a reload falls back to shooterID.
        _shotData.Clear();
        _shotData.Add("shooterID", localPlayer.GetComponent<PhotonView>().viewID);
        TriggerRPC("ReloadWeapon", PhotonTargets.MasterClient, _shotData);
    }

    /// <summary>
    /// The master judges with its own copy of the target's health. With health 30, damage 29 leaves
    /// 1 and sends a hit, while damage 30 leaves 0 and sends a death instead.
    /// </summary>
    [PunRPC]
    public void OnPlayerHit(ExitGames.Client.Photon.Hashtable playerData)
    {
        /* Authorise the hit */
        if (PhotonNetwork.isMasterClient /*If im the server*/
            && Vector2.Distance((Vector2)playerData["targetPosition"], PhotonView.Find((int)playerData["targetPlayerId"]).transform.position) < 200f)
        {
            Debug.Log("[Master] Sending verified data to players");
            Debug.Log("[Master] Target player ID: " + (int)playerData["targetPlayerId"]);
            playerData.Remove("playerPosition");
            if(PhotonView.Find((int)playerData["targetPlayerId"]).gameObject.GetComponent<Player>()._health - (int)playerData["damageAmount"] > 0)
            {
                MakeObjectFlash(PhotonView.Find((int)playerData["targetPlayerId"]).GetComponent<Player>().head);
                Debug.Log("[Master] Target Player Health: " + PhotonView.Find((int)playerData["targetPlayerId"]).gameObject.GetComponent<Player>()._health);
                Debug.Log("[Master] Damage to deal: " + (int)playerData["damageAmount"]);

                GetComponent<PhotonView>().RPC("OnPlayerHitValidated", PhotonTargets.All, playerData);
            }
            else
            {
                Debug.Log("[Master] Killing player");
                Debug.Log("[Master] Target Player Health: " + PhotonView.Find((int)playerData["targetPlayerId"]).gameObject.GetComponent<Player>()._health);
                GetComponent<PhotonView>().RPC("OnPlayerDeath", PhotonTargets.All, playerData);
            }
        }
    }

    public void MakeObjectFlash(SpriteRenderer sprite)
    {
        // Flashes for about 0.07 seconds, resuming every 0.01 seconds.
        StartCoroutine(Flash(sprite, .07f, .01f));
    }

    IEnumerator Flash(SpriteRenderer sprite, float time, float intervalTime)
    {
        Color originalColor = sprite.color;
        float elapsedTime = 0.0f;
        int index = 0;
        // elapsedTime grows by one frame's deltaTime per pass. At 60 fps (about 0.0167 s) four
        // passes reach 0.067, so the loop runs a fifth time before passing 0.07.
        while (elapsedTime < time)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, .2f);
            elapsedTime += Time.deltaTime;
            index++;
            yield return new WaitForSeconds(intervalTime);
        }
        // Always ends at alpha 1, keeping the red, green and blue the sprite had when the flash
        // ended.
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
    }

    [PunRPC]
    public void OnPlayerHitValidated(ExitGames.Client.Photon.Hashtable playerData)
    {
        // Every device flashes and plays the sound, but only the target's own device applies the
        // damage, and only the shooter's device counts the hit.
        if (!PhotonNetwork.isMasterClient)
        {
            MakeObjectFlash(PhotonView.Find((int)playerData["targetPlayerId"]).GetComponent<Player>().head);
        }
        SoundManager.PlayRandomOnce(PhotonView.Find((int)playerData["targetPlayerId"]).gameObject.GetComponent<AudioSource>(), "Hurt");
        Debug.Log("Target Player: " + (int)playerData["targetPlayerId"]);
        Debug.Log("Proposed target ID: " + localPlayer.GetComponent<PhotonView>().viewID);
        if ((int)playerData["targetPlayerId"] == localPlayer.GetComponent<PhotonView>().viewID)
        {
            Debug.Log("My Health: ");
            localPlayer.GetComponent<Player>().TakeDamage((int)playerData["damageAmount"]);
        }
        if ((int)playerData["shooterID"] == localPlayer.GetComponent<PhotonView>().viewID)
        {
            localPlayer.GetComponent<Player>().PlayerStats.ShotsHit++;
        }
    }

    /// <summary>
    /// Runs on the other clients and plays the attacker's attack animation for whatever weapon that
    /// player holds locally.
    /// </summary>
    [PunRPC]
    public void FireWeapon(ExitGames.Client.Photon.Hashtable fireData)
    {
        Debug.Log("Fired weapon ViewID: " + (int)fireData["attackerPlayerID"]);
        GameObject attacker = PhotonView.Find((int)fireData["attackerPlayerID"]).gameObject;
        Debug.Log("SERVER PLAYER ATTACK: " + attacker.GetComponent<WeaponManager>().currentWeapon.ToString());
        attacker.GetComponent<WeaponManager>().animationBase.GetComponent<PlayerAnimationManager>().TimelineSetAnimationTrue(
            attacker.GetComponent<WeaponManager>().currentWeapon.AttackAnim());
    }



    [PunRPC]
    public void DestroyPickup(int pickupViewID)
    {
        // Only the master acts: it hides the pickup and disables its collider, frees its spawner
        // slot, then destroys it over the network. Reading spawnerParent has to come before the
        // Destroy call.
        if (PhotonNetwork.isMasterClient)
        {
            PhotonView.Find(pickupViewID).GetComponent<SpriteRenderer>().enabled = false;
            PhotonView.Find(pickupViewID).GetComponent<BoxCollider2D>().enabled = false;
            PhotonView.Find(pickupViewID).GetComponent<Powerup>().spawnerParent.availableToSpawn = true;
            PhotonNetwork.Destroy(PhotonView.Find(pickupViewID));
        }
    }

    [PunRPC]
    public void ReloadWeapon(ExitGames.Client.Photon.Hashtable fireData)
    {
        GameObject shooter = PhotonView.Find((int)fireData["shooterID"]).gameObject;
        // Sent only to the master client, so only the master sets the reload animation flag.
        shooter.GetComponent<Player>().body.SetBool(shooter.GetComponent<WeaponManager>().currentWeapon.ReloadAnim(), true);
    }

    [PunRPC]
    public void OnPlayerDeath(ExitGames.Client.Photon.Hashtable playerData)
    {
        // Skipped when this device already marks the target dead, so a second death message for
        // the same player does nothing until the player is alive again.
        if (!PhotonView.Find((int)playerData["targetPlayerId"]).GetComponent<Player>().dead)
        {
            MakeObjectFlash(PhotonView.Find((int)playerData["targetPlayerId"]).GetComponent<Player>().head);
            SoundManager.PlayRandomOnce(PhotonView.Find((int)playerData["targetPlayerId"]).gameObject.GetComponent<AudioSource>(),"Hurt");
            string currentMod = PhotonView.Find((int)playerData["targetPlayerId"]).GetComponent<Player>().playerMod;
            Debug.Log("Dead player mode: " + currentMod);
            /* If I'm the target */
            if ((int)playerData["targetPlayerId"] == localPlayer.GetComponent<PhotonView>().viewID
                && !localPlayer.GetComponent<Player>().dead)
            {
                Debug.Log("[Master] My deaths: " + localPlayer.GetComponent<Player>().PlayerStats.Death);
                localPlayer.GetComponent<Player>().PlayerStats.Death++;
                inGameUI.UpdateDeaths(localPlayer.GetComponent<Player>().PlayerStats.Death);
                inGameUI.UpdateAmmo(localPlayer.GetComponent<WeaponManager>().currentWeapon.ClipCapacity(),
                    localPlayer.GetComponent<WeaponManager>().currentWeapon.GetAmmo(),
                    localPlayer.GetComponent<WeaponManager>().currentWeapon.IsReloadable(),
                    localPlayer.GetComponent<WeaponManager>().currentWeapon.IsInfinite());
                if (localPlayer.GetComponent<Player>().playerMod == "gg")
                {
                    localPlayer.GetComponent<Player>().playerMod = string.Empty;
                }
                localPlayer.GetComponent<Player>().dead = true;
                gameMode.PlayerDied();
            }
            // A mine or zone hit carries the last shot's attacker, or none once a reload has cleared the shot data.
            if ((playerData.ContainsKey("attackerPlayerID") && (int)playerData["attackerPlayerID"] == localPlayer.GetComponent<PhotonView>().viewID) ||
                (int)playerData["shooterID"] == localPlayer.GetComponent<PhotonView>().viewID)
            {
                Debug.Log("[Master] My Kills: " + localPlayer.GetComponent<Player>().PlayerStats.Kills);
                localPlayer.GetComponent<Player>().PlayerStats.Kills++;
                LocalAchievements.UpdateAchievement("kill25");
                LocalAchievements.UpdateAchievement("kill100");
                LocalAchievements.UpdateAchievement("kill250");
                
                if (localPlayer.GetComponent<WeaponManager>().currentWeaponName == "Knife")
                {
                    LocalAchievements.UpdateAchievement("knife5");
                }

                if (localPlayer.GetComponent<WeaponManager>().currentWeaponName == "SniperRifle")
                {
                    LocalAchievements.UpdateAchievement("snipe5");
                }

                inGameUI.UpdateKills(localPlayer.GetComponent<Player>().PlayerStats.Kills);
                // The streak is read after Kills++ and mapped to an announcement: 2 is DOUBLE
                // KILL, 3 TRIPLE, up to 7 ULTRA, and anything above 7 also updates the "ultrakill"
                // achievement. A streak of 0 or 1 posts no message.
                int consecKills = localPlayer.GetComponent<Player>().PlayerStats.CurrentKillStreak;
                string msg = string.Empty;
                if (consecKills == 2)
                {
                    SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "DoubleKill");
                    msg = "DOUBLE KILL!!!";
                }
                else if (consecKills == 3)
                {
                    SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "TripleKill");
                    msg = "TRIPLE KILL!!!";
                }
                else if (consecKills == 4)
                {
                    SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "QuadKill");
                    msg = "QUAD KILL!!!";
                }
                else if (consecKills == 5)
                {
                    SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "SuperKill");
                    msg = "SUPER KILL!!!";
                }
                else if (consecKills == 6)
                {
                    SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "MegaKill");
                    msg = "MEGA KILL!!!";
                }
                else if (consecKills == 7)
                {
                    SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "UltraKill");
                    msg = "ULTRA KILL!!!";
                }
                else if (consecKills > 7)
                {
                    SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "OtherKill");
                    msg = "ULTRA KILL. YOU'RE INSANE!!";
                    LocalAchievements.UpdateAchievement("ultrakill");
                }
                if (consecKills > 1)
                {
                    messageBox.AddMessage(localPlayer.GetComponent<PhotonView>().owner.name, msg, localPlayer.GetComponent<Player>().ring.GetComponent<SpriteRenderer>().color);
                }
            }
            // The kill-feed line appears only when attackerPlayerID is present, so a kill credited
            // only through shooterID adds no line.
            if (playerData.ContainsKey("attackerPlayerID"))
            {
                messageBox.AddMessage(PhotonView.Find((int)playerData["attackerPlayerID"]).GetComponent<PhotonView>().owner.name, " has " + BannedWords.GetKillWord() + " " + PhotonView.Find((int)playerData["targetPlayerId"]).GetComponent<PhotonView>().owner.name, PhotonView.Find((int)playerData["attackerPlayerID"]).GetComponent<Player>().ring.GetComponent<SpriteRenderer>().color);
            }

			// Every device tells the game mode about the death; the killer is attackerPlayerID
			// when present, otherwise shooterID.
			gameMode.OnPlayerDeath((int)playerData["targetPlayerId"], currentMod, playerData.ContainsKey("attackerPlayerID") ? (int)playerData["attackerPlayerID"] : (int)playerData["shooterID"]);
        }
    }

    public void CycleWeapon(string newWeapon = "")
    {
        WeaponManager weaponManager = localPlayer.GetComponent<WeaponManager>();
        Debug.Log("GONNA CYCLE WEAPON");
        // An empty name cycles to the next weapon and takes the name it returns; any other name
        // jumps straight to that weapon.
        if(newWeapon == string.Empty){
            newWeapon = weaponManager.IterateThroughWeapons();
        }else{
            weaponManager.GoToNewWeapon(newWeapon);
        }
        Image[] weaponList = GameObject.Find("WeaponSlot1").GetComponentsInChildren<Image>();
        Image[] stickWeaponList = GameObject.Find("RightStick").GetComponentsInChildren<Image>();
        string nextWeapon = weaponManager.GetNextWeapon();
        // Both loops start at 1, skipping the container's own Image, which GetComponentsInChildren
        // returns first when the container has one. The slot shows the upcoming weapon.
        for (int i = 1; i < weaponList.Length; i++)
        {
            if (weaponList[i].name != nextWeapon)
            {
                weaponList[i].GetComponent<Image>().enabled = false;
            }
            else
            {
                weaponList[i].GetComponent<Image>().enabled = true;
            }
        }
        // The stick shows the current weapon's icon, plus the "Arrow" icon on every mobile
        // platform.
        for (int j = 1; j < stickWeaponList.Length; j++)
        {
            if (stickWeaponList[j].gameObject.name == newWeapon || (stickWeaponList[j].gameObject.name == "Arrow" && Application.isMobilePlatform))
            {
                stickWeaponList[j].GetComponent<Image>().enabled = true;
            }
            else
            {
                stickWeaponList[j].GetComponent<Image>().enabled = false;
            }
        }
        // The reload button and its icon are shown only for reloadable weapons.
        if(!weaponManager.currentWeapon.IsReloadable())
        {
            GameObject.Find("Reload").GetComponent<Image>().enabled = false;
            GameObject.Find("ReloadIcon").GetComponent<Image>().enabled = false;
        }else
        {
            GameObject.Find("Reload").GetComponent<Image>().enabled = true;
            GameObject.Find("ReloadIcon").GetComponent<Image>().enabled = true;
        }
    }

    public void DropBomb()
    {
        // Hands off to the local WeaponManager; any network message is left to that component.
        localPlayer.GetComponent<WeaponManager>().DropMine();
    }

    public void ReloadWeapon()
    {
        localPlayer.GetComponent<WeaponManager>().ReloadWeapon();
    }


    public void DecideNextLevel()
    {
    }

    public void EnableBomb()
    {
        // EnableBomb and DisableBomb show and hide the mine slot and its button together.
        GameObject.Find("WeaponSlot2").GetComponent<Image>().enabled = true;
        GameObject.Find("LandMineButton").GetComponent<Image>().enabled = true;
    }

    public void DisableBomb()
    {
        GameObject.Find("WeaponSlot2").GetComponent<Image>().enabled = false;
        GameObject.Find("LandMineButton").GetComponent<Image>().enabled = false;
    }

    [PunRPC]
    public void SwitchWeapon(ExitGames.Client.Photon.Hashtable weaponData)
    {
        // Equips the named weapon on the player with the given view id, on every device that
        // receives the call.
        PhotonView.Find((int)weaponData["playerID"]).gameObject.GetComponent<WeaponManager>().SetWeapon(
            (string)weaponData["weaponName"]);
    }

    public void ShowPopupMessage(string message)
    {
        // Shows the box before setting the text; HidePopupMessage is the only close path here.
        popupBox.SetActive(true);
        popupText.text = message;
    }

    public void HidePopupMessage()
    {
        popupBox.SetActive(false);
    }

    public void DisableAdPurchase()
    {
        // Starts the store purchase; the outcome is reported through the billing library's
        // callbacks.
        Unibiller.initiatePurchase("com.fog.disableads");
    }
}
