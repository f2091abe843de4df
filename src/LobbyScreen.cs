/*
 * Runs the multiplayer lobby screen on top of Photon. Start finds the text labels by scene object
 * name and fills in the rank and XP labels. OnEnable sets the player name and schedules a one-off
 * avatar check. Update keeps the connection label current and re-reads the room list every 3
 * seconds while the main menu is on the room screen, showing four rooms per page in the buttons
 * array. Joining, random joining and creating a room each activate the death-match manager and
 * switch to the loading screen before asking Photon to join. A failed join returns the menu to the
 * room screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LobbyScreen : MonoBehaviour {

	public MultiplayerManager _mpManager;
	/// <summary>
	/// Set to 1.5 in OnEnable, so the first list refresh comes 1.5 s after the screen is enabled
	/// instead of a full 3 s.
	/// </summary>
	private float _ServerRefreshTimer;
	private List<GameObject> _roomList;
    private List<GameObject> RoomList = new List<GameObject>();
	/// <summary>
	/// Starts as an empty array so NextPage works before the first refresh has filled it.
	/// </summary>
	private RoomInfo[] rooms = new RoomInfo[0];
	private RoomOptions options;
	private Text _playerNameText;
	private Text _playerConnected;
	private Text _playerCreditsText;
	private Text _playersOnlineText;
	private Text _versionText;
	private Text _serverLocation;
    public Button hostButton;
	private float aiTimer;
	/// <summary>
	/// Latch that lets the AI branch in Update fire only once per enable; OnEnable clears it.
	/// </summary>
	private bool readyToGo;

    public Text rank;
    public Text xpToGo;

    public GameObject[] buttons;
    /// <summary>
    /// Zero-based page index; page p shows rooms 4p through 4p+3.
    /// </summary>
    private int _CurrentPage;

    public Image backGround;
    public Image icon;
    public GameObject loginText;


    void Start() {
        Debug.Log("Start called first");
        // Each lookup needs an object of that exact name in the scene; GameObject.Find returns
        // null otherwise and the GetComponent call then throws.
        _mpManager = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerManager>();
        _playerConnected = GameObject.Find("Connected").GetComponent<Text>();
        _playerNameText = GameObject.Find("PlayerName").GetComponent<Text>();
        _playerCreditsText = GameObject.Find("PlayerCredits").GetComponent<Text>();
        _playersOnlineText = GameObject.Find("PlayersOnline").GetComponent<Text>();
        _versionText = GameObject.Find("versionText").GetComponent<Text>();
        _serverLocation = GameObject.Find("ServerLoc").GetComponent<Text>();

        XPSystem.CalculateLevel(_mpManager.GlobalPlayerStats.Experience);
        rank.text = XPSystem.GetCurrentRank();
        // The label shows the XP still missing for the next threshold. Example: if currentLevel is
        // 2, experience is 450 and levelXPValues[3] is 600, it reads "150xp to level 4".
        xpToGo.text = (XPSystem.levelXPValues[XPSystem.currentLevel + 1] - _mpManager.GlobalPlayerStats.Experience).ToString() + "xp to level " + (XPSystem.currentLevel + 2).ToString();
        UpdateButtons();
    }

    void OnEnable() {
        _ServerRefreshTimer = 1.5f;

        // A saved name wins; otherwise a generated name is used, and it is written back so later
        // sessions keep it.
        PhotonNetwork.playerName = PlayerPrefs.GetString("PlayerName", BannedWords.GetName());
        PlayerPrefs.SetString("PlayerName", PhotonNetwork.playerName);

        // Started by string name, so StopCoroutine("AvatarUpdate") can stop it; the avatar check
        // inside runs only once.
        StartCoroutine("AvatarUpdate");

        readyToGo = false;
        aiTimer = 0;
	}

    public IEnumerator AvatarUpdate() {
        yield return new WaitForSeconds(2f);

        if (Social.localUser.authenticated && Social.localUser.image != null) {
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            icon.sprite = Sprite.Create(Social.localUser.image, new Rect(0, 0, Social.localUser.image.width, Social.localUser.image.height), new Vector2(0, 0));
            loginText.SetActive(false);
        }
    }

	void Update () {
		if(_mpManager.GetIsConnected) {
			_playerConnected.text = "Yes";
		} else {
			_playerConnected.text = "No";
		}

		aiTimer += Time.deltaTime;

		// aiTimer counts from OnEnable, so an AI client acts 5 s after the lobby opens, and only
		// once because of readyToGo.
		if (aiTimer > 5 && !readyToGo && AIManager.isAI) {
			PhotonNetwork.playerName = BannedWords.GetName();
			readyToGo = true;

			// Random.value lies in [0, 1], so about 70% of AI clients join a random game and the
			// rest create a room.
			if (UnityEngine.Random.value < 0.7f) {
				JoinRandomGame();
			} else {
				CreateRoom();
			}

		}

		// The refresh timer only advances while the room screen is shown, and otherwise keeps its
		// value.
		if (_mpManager.GetMainMenu.gameState == GameState.RoomScreen) {
			_ServerRefreshTimer += Time.deltaTime;

			if (_ServerRefreshTimer > 3) {
                Debug.Log("refreshing room list");
				UpdateButtons();
				_ServerRefreshTimer = 0;
			}
		}
		
	}

	/// <summary>
	/// The Text passed in is the first Text child of a room button, which UpdateButtons fills with
	/// the room name.
	/// </summary>
	public void RoomClicked(Text button) {
        _mpManager.deathMatchManager.gameObject.SetActive(true);

		SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "Beep");
		_mpManager.GetMainMenu.SwitchMode(GameState.LoadingScreen);

		PhotonNetwork.JoinRoom(button.text, true);

	}

	public void ChangeName() {
        Debug.Log("CLICKED");
        _mpManager.GetMainMenu.SwitchMode(GameState.NameScreen);
	}

	public void GoToMainMenu() {
		PhotonNetwork.Disconnect();
		// Adds the seconds since startTime to the total play time before saving, then reloads
		// scene 0.
		_mpManager.GlobalPlayerStats.PlayerTimeInSeconds += (int)(DateTime.Now - _mpManager.startTime).TotalSeconds;
		_mpManager.GlobalPlayerStats.SavePlayerStats();
		Application.LoadLevel(0);
	}

	public void JoinRandomGame() {
        if (PhotonNetwork.connectedAndReady == true) {
            Debug.Log("Photon is CONNECTED AND READY");
            // When the room list holds rooms, one is picked at random. JoinOrCreateRoom still
            // creates that name if the room has vanished since the list was fetched.
            if (PhotonNetwork.GetRoomList().Length > 0) {
                _mpManager.deathMatchManager.gameObject.SetActive(true);

                SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "Beep");
                _mpManager.GetMainMenu.SwitchMode(GameState.LoadingScreen);

                rooms = PhotonNetwork.GetRoomList();

                // maxPlayers is cast to byte, so a MaxPlayers above 255 wraps around.
                options = new RoomOptions() { isVisible = true, maxPlayers = (byte)_mpManager.MaxPlayers, isOpen = true };

                // The int overload of Random.Range excludes its upper bound, so the index falls in
                // 0..Length-1.
                PhotonNetwork.JoinOrCreateRoom(rooms[UnityEngine.Random.Range(0, rooms.Length)].name, options, TypedLobby.Default);
            } else {//there are no rooms, so create a new one
                _mpManager.deathMatchManager.gameObject.SetActive(true);
                CreateRoom();
            }
        }

	}

    public void UpdateButtons() {
		_mpManager.gameMode = _mpManager.deathMatchManager;

		_serverLocation.text = PhotonHandler.BestRegionCodeInPreferences.ToString();
        rooms = PhotonNetwork.GetRoomList();

        for (int i = 0; i < rooms.Length; i++) {
            Debug.Log("Room " + i + ": " + rooms[i].name);
        }

        int endValue = _CurrentPage * 4 + 3;

        if (endValue > rooms.Length) {
            endValue = rooms.Length;
        }

        string str = "No";

		if (_mpManager.GetIsConnected) {
			str = "Yes";
		}

		_playerConnected.text = str;
		_playerNameText.text = PhotonNetwork.playerName;
		_playerCreditsText.text = _mpManager.GlobalPlayerStats.EarnedCash.ToString();
		_playersOnlineText.text = PhotonNetwork.countOfPlayers.ToString();
		_versionText.GetComponent<Text>().text = _mpManager.VersionNumber;

		int count = 0;
		// Always writes exactly four buttons, so buttons needs at least four entries. Example: on
		// page 1 with 6 rooms, i = 4 and 5 fill buttons 0 and 1, and i = 6 and 7 hide buttons 2
		// and 3.
		for (int i = _CurrentPage * 4; i < _CurrentPage * 4 + 4; i++) {
			if (i >= rooms.Length) {
				buttons[count].SetActive(false);
			} else {
				buttons[count].SetActive(true);
				// Each button needs at least two Text children: the first gets the room name, the
				// second the player count, such as "3/8".
				Text[] texts = buttons[count].GetComponentsInChildren<Text>();

				texts[0].text = rooms[i].name;
				texts[1].text = rooms[i].playerCount + "/" + rooms[i].maxPlayers;
			}

			count++;
		}
	}

    /// <summary>
    /// With no rooms, (0 - 1) / 4 truncates to 0 in C#, so the page stays at 0.
    /// </summary>
    public void NextPage() {
        // Pages run from 0 to (rooms.Length - 1) / 4: with exactly 8 rooms, pages 0 and 1.
        if (_CurrentPage < ((rooms.Length - 1) / 4)) {
            _CurrentPage++;
        }
        UpdateButtons();
    }

    public void PreviousPage() {
        if (_CurrentPage > 0) {
            _CurrentPage--;
        }
        UpdateButtons();
    }

    /// <summary>
    /// Photon calls this by name when a random join fails; the fallback is to create a room.
    /// </summary>
    void OnPhotonRandomJoinFailed() {
        Debug.Log("nyahaha");
        CreateRoom();
    }

    public void CreateRoom() {
        _mpManager.deathMatchManager.gameObject.SetActive(true);

		if(PhotonNetwork.connectedAndReady == true){

			SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "Beep");

			// Picks the first free name from the fetched list. Example: if "Sam" and "Sam(1)"
			// exist, the loop tries "Sam", then "Sam(1)", then settles on "Sam(2)".
			string creationName = PhotonNetwork.playerName;
			int count = 1;
			bool isComplete = false;
			_mpManager.GetMainMenu.SwitchMode(GameState.LoadingScreen);
			RoomInfo[] roomInfos = PhotonNetwork.GetRoomList();

			while(isComplete == false){
				bool inList = false;

				foreach(RoomInfo room in roomInfos){
					if(room.name == creationName){
						inList = true;
					}
				}

				if(inList == false){
					isComplete = true;
				} else {
					creationName = PhotonNetwork.playerName + "(" + count + ")";
					count++;
				}
			}


			options = new RoomOptions() { isVisible = true, maxPlayers = (byte)_mpManager.MaxPlayers, isOpen = true };
            PhotonNetwork.JoinOrCreateRoom(creationName, options, TypedLobby.Default);
		}
    }

	/// <summary>
	/// codeAndMsg[1] holds the error message text; the connected flag is cleared before the menu
	/// goes back to the room list.
	/// </summary>
	void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
		_mpManager.connectedToRoom = false;
		Debug.Log("Joining room failed:\n" + codeAndMsg[1].ToString());
		_mpManager.GetMainMenu.SwitchMode(GameState.RoomScreen);
	}

	/// <summary>
	/// Replaces the player name with the signed-in user name, stores it in PlayerPrefs and updates
	/// the label and avatar.
	/// </summary>
	void PostSignIn() {
		if (Social.localUser.authenticated) {
			PhotonNetwork.playerName = Social.localUser.userName;
			PlayerPrefs.SetString("PlayerName", PhotonNetwork.playerName);
			_playerNameText.text = PhotonNetwork.playerName;

			icon.sprite = Sprite.Create(Social.localUser.image, new Rect(0, 0, Social.localUser.image.width, Social.localUser.image.height), new Vector2(0, 0));
			loginText.SetActive(false);
		}
	}
}
