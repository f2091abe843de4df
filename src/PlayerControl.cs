/*
 * Turns joystick, keyboard or mouse input into movement, aiming, firing and camera follow for the
 * player on the same object. Input is handled only in the in-game screen and after the weapon
 * manager is ready. Outside the in-game screen, stick values are cleared so stale input does not
 * carry over.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using System.Collections;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerControl : MonoBehaviour {

	const int handgunDamage = 25;

	float fireFrequency = 0.5f;

	Vector2 playerPosition, playerNormal, deadZoneVector = Vector2.zero;

	Joystick leftStick, rightStick;

	float fireTimer = 0;

	public Player player;

	public WeaponManager weaponManager;

	public Animator body, legs;

	Rigidbody2D rigidBody2D;

	Vector3 cameraPos = new Vector3(0, 0, -5);

	public bool updateCamera = true;

	ExitGames.Client.Photon.Hashtable _localPlayerData = new ExitGames.Client.Photon.Hashtable();
	
	// Use this for initialization
	void Start () {
		leftStick = GameObject.Find("LeftStick").GetComponent<Joystick>();
		rightStick = GameObject.Find ("RightStick").GetComponent<Joystick>();
		player = gameObject.GetComponent<Player>();
		weaponManager = gameObject.GetComponent<WeaponManager>();
		
		rigidBody2D = GetComponent<Rigidbody2D>();

		body = transform.FindChild ("PlayerBody").GetComponent<Animator>();
		legs = transform.FindChild ("PlayerLegs").GetComponent<Animator>();

		playerPosition = transform.position;
		playerNormal = Vector2.zero;

		// On desktop the left stick is hidden and the "H1" and "V1" axes move the player.
		if (!Application.isMobilePlatform) {
			leftStick.gameObject.SetActive(false);
		}
	}

	void Update() {
		// Movement control
		if (weaponManager.initialised && player.mpManager.GetMainMenu.gameState == GameState.InGameScreen) {

			if (Application.isMobilePlatform) {

					// Y is negated because screen-space stick deltas grow downward; each axis
					// scales to at most 160.
					rigidBody2D.velocity = new Vector2(leftStick.deltaX * 160.0f, -leftStick.deltaY * 160.0f);
			} else {
					rigidBody2D.velocity = new Vector2(Input.GetAxis("H1") * 160.0f, -Input.GetAxis("V1") * 160.0f); 
			}

			if (Application.isMobilePlatform) {
				deadZoneVector.x = rightStick.deltaX;
				deadZoneVector.y = rightStick.deltaY;

				// The right stick's dead zone is 0.05. Past it, the player aims and attacks;
				// inside it, attacks stop.
				if (deadZoneVector.magnitude > 0.05f) {

					playerNormal.x = rightStick.deltaX;
					playerNormal.y = -rightStick.deltaY;
					playerNormal = playerNormal.normalized;

					player.transform.up = playerNormal;
					weaponManager.Attack(body);

				} else {
					weaponManager.StopAttack();
				}
			} else {
				// Aim points from the screen centre to the mouse. On a 1920×1080 screen, a mouse
				// at (1060, 540) gives (100, 0), which normalizes to (1, 0), facing right.
				playerNormal.x = Input.mousePosition.x - Screen.width * 0.5f;
				playerNormal.y = Input.mousePosition.y - Screen.height * 0.5f;
				playerNormal = playerNormal.normalized;
				player.transform.up = playerNormal;

				if (Input.GetMouseButton(0)) {
					weaponManager.Attack(body);
				}
			}

			if (updateCamera) {
				cameraPos.x = transform.position.x;
				cameraPos.y = transform.position.y;
				// The camera's z stays at −5 from cameraPos, so only x and y follow the player.
				Camera.main.transform.position = cameraPos;
			}

		} else if (player.mpManager.GetMainMenu.gameState != GameState.InGameScreen) {
			playerPosition = Vector2.zero;
			playerNormal = Vector2.zero;

			leftStick.deltaX = 0;
			leftStick.deltaY = 0;
			rightStick.deltaX = 0;
			rightStick.deltaY = 0;
		}
	}


}
