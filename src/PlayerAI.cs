/*
 * Drives a bot player. Each frame it advances two timers, attacks while the attacking flag is set,
 * and centres the main camera on the bot. Every updateDecisionFrequency seconds, GatherData caches
 * the nearest powerup spawner and an enemy. Every updatePosFrequency seconds, DecideNextMove uses
 * that cached data and the bot's health to head for the enemy or a powerup through the
 * PolyNavAgent. Until GatherData first runs, no enemy or powerup is known. Nothing runs while the
 * results screen is shown.
 */
using UnityEngine;

[RequireComponent(typeof(PolyNavAgent))]
public class PlayerAI : MonoBehaviour {
	public string gameMode = string.Empty;
	public float updatePosFrequency = 0.1f;
	public float updateDecisionFrequency = 5f;


	private WeaponManager weaponManager;
	private Player player;
	[SerializeField]
	private Transform target;
	private Vector3 cameraPos;
	private bool shouldApproach = true;

	PolyNavAgent _agent;
	public PolyNavAgent agent {
		get {
			// Fetches the agent once and caches it; RequireComponent ensures the object has one.
			if(!_agent) {
				_agent = GetComponent<PolyNavAgent>();
			}

			return _agent;
		}
	}

	
	// ------------------------------------------------------------------------------------------
	
	void Start ()
	{	
		// rotationTarget is the bot's own transform, so setting its up vector in DecideNextMove
		// turns the bot directly.
		rotationTarget = transform;
		weaponManager = GetComponent<WeaponManager>();
		player = GetComponent<Player>();
	}

	// ------------------------------------------------------------------------------------------

	void OnEnable(){
		// Taken when the object is enabled, so the camera keeps the bot's z from that moment;
		// LateUpdate replaces only x and y.
		cameraPos = transform.position;
	}
	
	// ------------------------------------------------------------------------------------------

	bool attacking;
	Transform rotationTarget;
	Vector3 targetPosition;
	Vector2 targetOffset;
	void Update(){
		if(player.mpManager.GetMainMenu.gameState != GameState.DeathmatchResultsScreen) {
			//Update our time counters
			updatePosTimer +=Time.deltaTime;
			updateDecisionTimer += Time.deltaTime;

			//Attack, if we're supposed to
			if(attacking)
				AttackPlayer();

			//Think about our next move, then do it
			if(updatePosTimer > updatePosFrequency) {
				DecideNextMove();
			}

			if(updateDecisionTimer > updateDecisionFrequency) {
				GatherData();
			}
		}
	}

	public float updatePosTimer;
	public float updateDecisionTimer;
	Player closestPlayer;
	Transform closestPowerup;
	void GatherData() {
		// Reset first, so the next scan comes updateDecisionFrequency seconds later; with the
		// default of 5, the choices can be up to 5 seconds stale.
		updateDecisionTimer = 0;

		closestPowerup = FindClosest(GameObject.FindGameObjectsWithTag("PowerupSpawner"));
		
		Transform closestEnemy;
		
		// Any mode other than "Golden Gun" uses the nearest-enemy search.
		switch(gameMode) {
			case "Vanilla Deathmatch":
			closestEnemy = FindClosest(GameObject.FindGameObjectsWithTag("Enemy"));
			break;

			case "Golden Gun":
			closestEnemy = FindGoldenGun(GameObject.FindGameObjectsWithTag("Enemy"));
			break;
			
			default:
			closestEnemy = FindClosest(GameObject.FindGameObjectsWithTag("Enemy"));
			break;
		}



		// When no enemy is found, closestPlayer keeps its earlier value rather than being cleared.
		if(closestEnemy != null) {
			Debug.Log("Checking closest player");
			closestPlayer = closestEnemy.GetComponent<Player>();
		}
	}

	enum TargetType {
		None,
		Enemy,
		PowerUp,
		SafeSpot,
	}

	TargetType targetType;

	void DecideNextMove() {
		updatePosTimer = 0;

		Debug.Log("Work out what to do here!");
		if(closestPlayer != null) {
			Debug.Log("Player Health: " + player._health + "\tEnemy DPS: " + closestPlayer.weaponManager.currentWeapon.GetDPS());

			// Attack range is 250 units, measured in 3D.
			attacking = Vector3.Distance(transform.position, closestPlayer.transform.position) < 250 ? true : false;

			if(closestPlayer != null) {
				targetPosition = closestPlayer.transform.position;
			}

			// Up to ±30 of random jitter on the aim point, so the bot's facing wobbles around the
			// enemy.
			targetPosition.x += Random.Range(-30f, 30f);
			targetPosition.y += Random.Range(-30f, 30f);
			rotationTarget.up = (targetPosition - transform.position).normalized;

			// Heads for a powerup at health 30 or below, or at or below the enemy weapon's GetDPS
			// value. For example, health 40 against a value of 45 picks the powerup. With no
			// powerup known, the old target stays.
			if(player._health <= 30 || player._health <= closestPlayer.weaponManager.currentWeapon.GetDPS()) {
				Debug.Log("Go for the powerup!");
				if(closestPowerup != null) {
					target = closestPowerup;
					targetType = TargetType.PowerUp;
				}
			}
			else {
				Debug.Log("Go for the enemy!");
				target = closestPlayer.transform;
				targetType = TargetType.Enemy;
			}
		}
		else {
			// With no enemy, the bot moves to the nearest powerup, and targetType is left
			// unchanged.
			if(closestPowerup != null) {
				target = closestPowerup;
			}

			attacking = false;
		}

		if(target != null) {
			// The int Range gives an offset from -35 to 34 on each axis. It is rerolled on every
			// decision, so the bot mills around the target rather than stopping on it.
			targetOffset = target.position;
			targetOffset.x += Random.Range(-35, 35);
			targetOffset.y += Random.Range(-35, 35);
			
			agent.SetDestination(targetOffset);
		}
	}

	Transform FindClosest(GameObject[] gameObjects) {
		if(gameObjects.Length > 0) {
			// Distance is 2D. If every object is farther than this start value, index 0 is
			// returned anyway.
			float closestDistance = 5000000;
			float distance;
			int closestIndex = 0;
			for(int i=0; i<gameObjects.Length; i++) {
				//Get the Distance
				distance = Vector2.Distance(transform.position, gameObjects[i].transform.position);

				//If it's close - set it to the closest
				if(distance < closestDistance) {
					closestDistance = distance;
					closestIndex = i;
				}
			}

			return gameObjects[closestIndex].transform;
		}
		else {
			return null;
		}
	}

	Transform FindGoldenGun(GameObject[] gameObjects) {
		if(gameObjects.Length > 0) {
			for(int i=0; i<gameObjects.Length; i++) {
				// Returns the first tagged enemy whose playerMod is "gg", in the order
				// FindGameObjectsWithTag gives, or null if there is none. Every tagged object
				// needs a Player component.
				if(gameObjects[i].GetComponent<Player>().playerMod == "gg")
					return gameObjects[i].transform;
			}

			return null;
		}
		else {
			return null;
		}
	}

	void AttackPlayer() {
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(rotationTarget.up), Time.deltaTime * 0.01f);

		// keep it upright
		Quaternion newRot = transform.rotation;
		newRot.SetEulerAngles(transform.rotation.eulerAngles.x, 0, transform.rotation.eulerAngles.z);
		
		// Runs every frame while attacking is set, passing the bot's own body to the weapon
		// manager.
		weaponManager.Attack(player.body);
	}

	// ------------------------------------------------------------------------------------------
	
	void LateUpdate(){
		// Runs after this frame's movement, so the camera follows the bot's final position; z
		// stays as set in OnEnable.
		cameraPos.x = transform.position.x;
		cameraPos.y = transform.position.y;

		Camera.main.transform.position = cameraPos;
	}
}
