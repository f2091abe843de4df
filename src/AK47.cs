/*
 * A hitscan rifle component behind the IWeapon interface. Start finds the scene's
 * MultiplayerManager and caches the shot interval and a line-of-sight scale. fireSource stays at
 * the origin until WeaponUpdate copies the muzzle position into it, so WeaponUpdate should run
 * before Attack. Attack spends a round, casts a 2D ray along the weapon's up axis, sends the shot
 * to the manager and, on the owning client, sends any tagged hit with damage. Reload, Reset and
 * AmmoRefill move rounds between the reserve (currentAmmo) and the clip.
 */
using UnityEngine;

public class AK47 : MonoBehaviour, IWeapon {

	public string reloadAnim;
	public string attackAnim;
	public string walkAnim;

	public int   weaponRange;
	public int  maxAmmo;
	public int  currentClip;
	public float reloadTime;
    public int clipCapacity;
    public int  currentAmmo;
	public int roundDamage;
    public float fireRate;
    public int shotSpread;
    public float shotRange = 200.0f;
	public LayerMask attackLayerMask;
	public GameObject lineOfSight;
    public GameObject secondLineOfSight;
	public PhotonView photonView;
	public Transform gunMuzzle;

	private bool isDisposable;

	private Vector2 fireSource = Vector2.zero;
	private Vector3 losScale = Vector3.one;

	public MultiplayerManager mpManager;

	private float fireFrequency;

	//initialization
	void Start () {
		mpManager = GameObject.Find ("MultiplayerManager").GetComponent<MultiplayerManager> ();
		// Seconds between shots, returned by AttackFrequency; for example, a fireRate of 10 gives
		// 0.1.
		fireFrequency = 1 / fireRate;
		// The sight's height is a quarter of the range, so the default range of 200 gives 50.
		losScale.y = 0.25f * shotRange;
		losScale.x = 0.5f;
	}

	public void WeaponUpdate () {
		fireSource = gunMuzzle.position;
		lineOfSight.gameObject.transform.localScale = losScale;
		lineOfSight.gameObject.transform.position = gunMuzzle.position;
	}

	public void Attack(){
		Debug.Log ("Attack!!!!");
		currentClip = currentClip - 1;

		RaycastHit2D hit = Physics2D.Raycast (fireSource, transform.up, shotRange, attackLayerMask);
		Debug.DrawRay (fireSource, transform.up * shotRange, Color.white, 0.2f);
		// The owner's view ID comes from the PhotonView two levels up the hierarchy, so that
		// object must carry one.
		mpManager.SendShotData (transform.position.normalized, transform.parent.parent.GetComponent<PhotonView> ().viewID);
		if (hit.collider != null) {
			Debug.Log ("HIT OBJECT NAME:" + hit.transform.name);
			Debug.Log ("HIT OBJECT TAG:" + hit.transform.tag.ToString ());
            Debug.Log("EnemyHitWithDrone!");
            // Only the owning client reports hits, so each hit is sent once. Untagged colliders
            // are skipped, and any tagged target needs its own PhotonView.
            if (photonView.isMine && hit.transform.tag != "Untagged")
            {
                mpManager.SendHitData(hit.point,hit.transform.GetComponent<PhotonView>().viewID,roundDamage,hit.transform.tag);
            }
				
		}
	}

	public void Reload(){
        // Example with a capacity of 30 and 12 rounds loaded: a reserve of 50 covers the 18
        // needed, leaving a reserve of 32 and a full clip. A reserve of 10 fills the clip only to
        // 22 and leaves 0.
        if(currentAmmo > clipCapacity - currentClip)
        {
            currentAmmo -= clipCapacity - currentClip;
            currentClip = clipCapacity;
        }else{
            currentClip += currentAmmo;
            currentAmmo = 0;
        }
	}

	public void Reset(){
		currentAmmo = maxAmmo;
		currentClip = clipCapacity;
	}

	public void AmmoRefill(int ammoAmount){
		currentAmmo = currentAmmo + ammoAmount;

        // When the total reserve is below one clip, it tops up the clip as a reload does, keeping
        // the rounds already loaded.
        if(currentAmmo < clipCapacity)
        {
            Reload();
        }
	}

	public void SetupWeapon(){
		// Only the owning player sees its line of sight. The second sight is switched off in both
		// branches.
		if (photonView.isMine) {
            lineOfSight.SetActive(true);
            secondLineOfSight.SetActive(false);
		} else {
			lineOfSight.SetActive(false);
            secondLineOfSight.SetActive(false);
		}
	}

	public void AnimationMessage(string msg){
	}

	//Getters/Setters
	public float ReloadTime(){
		return reloadTime;
	}

	public float AttackFrequency(){
		return fireFrequency;
	}
	
	public int GetAmmo(){
		return currentAmmo;
	}
	
	public int MaxAmmo(){
		return maxAmmo;
	}

    public int ClipCapacity()
    {
        return clipCapacity;
    }

    public int CurrentClip()
    {
        return currentClip;
    }
	
	public string WalkAnim(){
		return walkAnim;
	}

	public string ReloadAnim(){
		return reloadAnim;
	}

	public string AttackAnim(){
		return attackAnim;
	}

	//Optional Setters/Getters
	public bool IsReloadable(){
		return true;
	}
	
	public bool IsInfinite(){
		return false;
	}
	
	public int GetDPS(){
		// The cast truncates the result; for example, a fireRate of 8.5 with a damage of 3 gives
		// 25.5, which becomes 25.
		return (int)(fireRate * roundDamage);
	}

	public bool IsDisposable(){
		return isDisposable;
	}

	public void SetToDisposable(){
		isDisposable = true;
	}
}
