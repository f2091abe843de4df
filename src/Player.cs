/*
 * Keeps one networked player's state in step across Photon peers and shows it on screen. Health,
 * armour, colour index, mod string, dead flag and kill and death counts travel through
 * OnPhotonSerializeView, and local changes are pushed to the in-game UI through mpManager. Start
 * picks the player's colour from the owner's "co" custom property and creates a PlayerStats if
 * none is set, so later calls that read stats depend on it. Unity trigger callbacks drive
 * danger-zone damage, respawning and death effects at the level edge, and hill timing, while
 * Update and LateUpdate drive walk animations and mod visuals.
 */
using ExitGames.Client.Photon;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// This is the main Player class. Handles network side of player control
// and drives player to conform to the server's instructions.
// This class will handle getting hit, dieing, being respawned and other such
// network related things.
public class Player : Photon.MonoBehaviour {

	private const int DEFAULT_HEALTH = 100;
	private const int DEFAULT_ARMOUR = 0;
	private const int MAX_HEALTH = 100;
	private const int MAX_ARMOUR = 100;

	public int _health, _armour;

	public int _myColourIndex = -1;

	public Color myColor, myReferenceColor, highlightColour;

	public ColourList colourList;

	public bool colourInitialised;

	public GameObject lineOfSight;

	public PhotonTransformView transformView;

	public GameObject ring, healthRing, shieldRing;
	public GameObject playerName, playerNameShadow;

	public GameObject positionHighlight;

	public SpriteRenderer highlight;

	// Playerstats encapsulates data about player stats into a group.
	private PlayerStats _playerStats;

	public MultiplayerManager mpManager;

	public LayerMask attackLayerMask;

	public Animator animationController;

	public WeaponManager weaponManager;

	public Animator legs, body;

	public string playerMod = string.Empty;

	private Vector2 prevPos;

	ExitGames.Client.Photon.Hashtable _playerData;

	Text _viewIDText, _healthText, _armourText, _killsText, _deathsText;
	Text _ammoText, _killStreakText, _accuText, _roundTimeText, _accu2;

	/// <summary>
	/// Holds the previous frame's position; when it differs from the current one the player counts
	/// as walking.
	/// </summary>
	Vector3 tempHighlightPosition = new Vector2(0,0); 

	void Start() {
		// Needs a scene object named "ColourList". SetColour below also needs the owner's "co"
		// custom property to be an int index into deathmatchColours.
		colourList = GameObject.Find("ColourList").GetComponent<ColourList>();
		myColor = colourList.deathmatchColours[0];
		prevPos = transform.position;
		SetColour("Deathmatch");
		Debug.Log("<<IS THIS MINE?!>> " + photonView.isMine);

		if (PlayerStats == null) {
			PlayerStats = new PlayerStats();
		}
	}

	void Update() {
		// True if player is actually moving.
		if (weaponManager.initialised) {
			if ((Vector2)transform.position != prevPos) {
				legs.SetBool("LegsWalking", true);
				// Turns the legs to face the direction moved since the last frame, so they can
				// point away from the body, which faces the aim.
				legs.transform.up = ((Vector2)transform.position - prevPos).normalized;
				// The walk bool's name comes from the current weapon, so each weapon can drive its
				// own body walk animation.
				body.SetBool(weaponManager.currentWeapon.WalkAnim(), true);
			} else {
				legs.SetBool("LegsWalking", false);
				body.SetBool(weaponManager.currentWeapon.WalkAnim(), false);
			}
		}

		// Updated every frame, even before the weapon manager is ready, so the first ready frame
		// does not see a large jump.
		prevPos = transform.position;
	}

	public PlayerStats PlayerStats {
		get { return _playerStats; }
		set { _playerStats = value; }
	}

	public void removeName() {
		if (myText != null) {
			Destroy(myText);
		}
	}

	GameObject myText;
	public GameObject text;
	public void SetName(string name, Color colour) {
		Debug.Log("NAME: " + name);
		// The label is a separate object, not a child. FollowPlayer keeps it over this player, and
		// removeName destroys it.
		myText = (GameObject) Instantiate(text, new Vector3(0, 0, 0), Quaternion.identity);
		myText.GetComponent<FollowPlayer>().camera = Camera.main;
		myText.GetComponent<FollowPlayer>().player = this;
		myText.GetComponent<Text>().text = name;
		myText.GetComponent<Text>().color = colour;
		myText.transform.parent = GameObject.Find ("NameHolder").transform;
	}

	Vector4 screenLimit; // left, right, top, bot

	void LateUpdate() {

		// For enemies, the highlight sits at the camera and points toward this player.
		if (transform.tag == "Enemy") {
			positionHighlight.transform.position = Camera.main.transform.position;
			positionHighlight.transform.up = Vector3.Normalize(transform.position - Camera.main.transform.position);
		}

		switch (playerMod) {
		// The "gg" mod lights the floor glow and tints the pistol yellow. The arrow glow shows
		// only on other players' copies. Any other mod value turns these off again.
		case "gg":
			floorGlow.SetActive(true);
			if (!photonView.isMine) {
				arrowGlow.enabled = true;
			} else {
				arrowGlow.enabled = false;
			}

			pistolHandle.color = Color.yellow;
			pistolShaft.color = Color.yellow;

			break;
		default:
			floorGlow.SetActive(false);
			arrowGlow.enabled = false;
			pistolHandle.color = Color.gray;
			pistolShaft.color = Color.gray;
			break;

		}
	}

	public void SetScreenBounds() {
		Vector3 lb = Camera.main.ScreenToWorldPoint(Vector3.zero);
		Vector3 rt = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		// w is the left edge, x the right edge, y the bottom-left y and z the top-right y, all in
		// world units.
		screenLimit.w = lb.x;
		screenLimit.x = rt.x;
		screenLimit.y = lb.y;
		screenLimit.z = rt.y;

		Debug.Log ("Screen limit: " + screenLimit.w + ", " + screenLimit.x + ", " + screenLimit.y + ", " + screenLimit.z);
	}

	public void ResetPlayer() {
		// Needs PlayerStats to be set, which Start ensures.
		PlayerStats.ResetStats ();
		colourInitialised = false;

		_health = DEFAULT_HEALTH;
		_armour = DEFAULT_ARMOUR;					

		mpManager.inGameUI.UpdateHealth (_health);
		mpManager.inGameUI.UpdateArmour (_armour);
		mpManager.inGameUI.UpdateKills (_playerStats.Kills);
		mpManager.inGameUI.UpdateDeaths (_playerStats.Death);
	}

	/// <summary>
	/// Constructs the player methods that are passed to multiplayer manager.
	/// </summary>
	public void ConstructPlayerInfo() {
		_health = DEFAULT_HEALTH;
		_armour = DEFAULT_ARMOUR;
	}

	public void GiveHealth(int health) {
		_health += health;
		// Only the upper bound is clamped; for example, 90 + 25 gives 100.
		if (_health > MAX_HEALTH) {
			_health = MAX_HEALTH;
		}
		mpManager.inGameUI.UpdateHealth(_health);
	}

	public void GiveCash(int credits) {
		_playerStats.EarnedCash += credits;
	}
	
	public void TakeDamage (int damage) {
		// Armour absorbs half the damage while it lasts. With 40 damage and 30 armour: armour
		// drops to 10 and health drops by 20. With 10 armour: health drops by 40 − 10 = 30 and
		// armour becomes 0.
		int armourProtection = damage /2;
		if (_armour >= armourProtection) {
			_armour -= armourProtection;
			_health -= armourProtection;
		} else {
			_health -= (damage - _armour);
			_armour = 0;
		}
		mpManager.inGameUI.UpdateHealth (_health);
		mpManager.inGameUI.UpdateArmour (_armour);
	}
	
	public void GiveArmour (int armour) {
		_armour += armour;
		if (_armour > MAX_ARMOUR) {
			_armour = MAX_ARMOUR;
		}
		mpManager.inGameUI.UpdateArmour(_armour);
	}

	public ExitGames.Client.Photon.Hashtable _playerInfo;

	public void SetColour(string gameMode) {
		// gets the index of the colour.
		Debug.Log ("MY PLAYER COLOUR IS: " + (int)photonView.owner.customProperties["co"]);
		// In any other mode myReferenceColor keeps its earlier value.
		if (gameMode == "Deathmatch") {
			myReferenceColor = colourList.deathmatchColours[(int)photonView.owner.customProperties["co"]];
		}

		myColor = myReferenceColor;
		ring.GetComponent<SpriteRenderer>().color = myColor;

		highlightColour = myColor;
		highlight.color = highlightColour;

		healthRing.GetComponent<HealthBar>().SetColour(myColor);
		shieldRing.GetComponent<SpriteRenderer>().color = myColor;

		myColor = myReferenceColor;

		colourInitialised = true;

		// Allies hide the ring and highlight and update the armour UI. Other players hide their
		// health and shield rings, get a floating name, and post a join message.
		if (gameObject.tag == "Ally") {
			ring.GetComponent<SpriteRenderer>().enabled = false;
			highlight.enabled = false;
			mpManager.inGameUI.UpdateArmour(_armour);
		} else {
			healthRing.SetActive(false);
			shieldRing.SetActive(false);
			SetName(photonView.owner.name, myColor);
			GameObject.Find ("MultiplayerManager").GetComponent<MultiplayerManager>().messageBox.AddMessage(photonView.owner.name, " has joined the game. KILL HIM!", myReferenceColor);
		}
	}

	public AudioSource audioSource;

	public GameObject floorGlow;

	public SpriteRenderer head;

	public SpriteRenderer arrowGlow;

	public SpriteRenderer pistolShaft, pistolHandle;

	private float timeInDangerZone = 0.0f;
	
	void OnTriggerEnter2D (Collider2D col) {
		if (col.gameObject.tag == "DangerZone") {
			// Starts at 0.25 so the first hit comes after about 0.75 s in the zone; later hits
			// come about every 1 s.
			timeInDangerZone = 0.25f;
			col.gameObject.GetComponent<SpriteRenderer>().color = Color.red;
		}

		if (col.gameObject.tag == "LevelBounds") {
			if (photonView.isMine) {
				// Touching the level bounds revives the local player with default health and
				// armour and plays a respawn animation.
				dead = false;

				if (photonView.isMine) {
					ConstructPlayerInfo ();
					mpManager.inGameUI.UpdateHealth (_health);
					mpManager.inGameUI.UpdateArmour (_armour);
				}

				Instantiate(Resources.Load("RespawnAnim"), this.transform.position, Quaternion.identity);
			}
		}
	}

	public bool dead;

	void OnTriggerStay2D (Collider2D col) {
		switch (col.gameObject.tag) {
			case "DangerZone":
				timeInDangerZone += Time.deltaTime;
				// Only the owning client reports the hit, so a hit is not sent once per peer.
				if (timeInDangerZone > 1.0f && photonView.isMine) {
					mpManager.BombHitData(transform.position, 40304030, photonView.viewID, 10);
					timeInDangerZone = 0.0f;
				}
				break;
			case "LevelBounds" :
				// Store previous player position, so that when a player leaves the level it doesn't
				// product a black hole and instead the player can at least see where he last was.
				lastLivingPos = transform.position;
				break;
			case "Hill" :
				timeInHill += Time.deltaTime;
			break;
		}
	}

	public float timeInHill = 0;

	void OnTriggerExit2D (Collider2D other) {
		if (other.gameObject.tag == "DangerZone") {
			timeInDangerZone = 0;
			other.gameObject.GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 0.0f, 0.3f);
		}	

		if (other.gameObject.tag == "LevelBounds") {
			// Naming the effect by view ID and checking the name first keeps one death effect per
			// player.
			if (GameObject.Find("Player Death" + photonView.viewID) == null) {
				GameObject death = (GameObject)Instantiate(Resources.Load("Player Death"), lastLivingPos, Quaternion.identity);
				death.name = "Player Death" + photonView.viewID;

				if (photonView.isMine) {
					death.GetComponentInChildren<PlayerDeathAnimation>().isMine = true;
				}
			}
		}
	}

	Vector2 lastLivingPos = Vector2.zero;

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {

		// Values must be read in the same order they are written. Kills and deaths follow only
		// when a PlayerStats exists.
		if (stream.isWriting) {
			stream.SendNext(_health);
			stream.SendNext(_armour);
			stream.SendNext(_myColourIndex);
			stream.SendNext(playerMod);
			stream.SendNext(dead);

			if (_playerStats != null) {
				stream.SendNext(_playerStats.Kills);
				stream.SendNext(_playerStats.Death);
			}
		} else {
			_health = (int)stream.ReceiveNext();
			_armour = (int)stream.ReceiveNext();
			_myColourIndex = (int)stream.ReceiveNext();
			playerMod = (string)stream.ReceiveNext();
			dead = (bool) stream.ReceiveNext();

			if (_playerStats != null) {
				_playerStats.Kills = (int) stream.ReceiveNext();
				_playerStats.Death = (int) stream.ReceiveNext();
			}
		}
	}




	public void DebugTest() {
		Debug.Log("YEP!  RPC SEEMS TO BE WORKING!");
	}
}
