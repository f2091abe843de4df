/*
 * Manages a player's weapons: a cache of every weapon component keyed by object name, and an
 * equipped subset whose enumeration position selectedWeapon tracks. Switching clears the old
 * weapon's animator flags, sets up the new one, tells other clients over Photon and refreshes the
 * ammo HUD through MultiplayerManager. Attack and ReloadWeapon drive firing with a cooldown timer;
 * once a weapon has no ammo left, they drop disposable pickups and cycle back to the pistol. Start
 * must run before any switch, and most methods need currentWeapon to be set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WeaponManager : MonoBehaviour 
{
	MultiplayerManager mpManager;
	public GameObject[] weaponList;
	/// <summary>
	/// Position of the current weapon in equippedWeapons' enumeration, used with ElementAt.
	/// SwitchWeapon and GoToNewWeapon recompute it from the weapon name.
	/// </summary>
	int selectedWeapon = 0;
	public IWeapon currentWeapon;
	public Transform animationBase;
	public bool initialised = false;

	/// <summary>
	/// Built from weaponList in Start. An entry whose object has no IWeapon component is stored as
	/// null.
	/// </summary>
	public Dictionary <string, IWeapon> weaponCache = new Dictionary<string, IWeapon>();
	private Dictionary <string, IWeapon> equippedWeapons = new Dictionary<string, IWeapon>();

	/// <summary>
	/// Seconds accumulated toward the next shot. Attack fires only once this exceeds the weapon's
	/// AttackFrequency.
	/// </summary>
	float shootTimer = 0.5f;

	public int bombAmount = 0;

	/// <summary>
	/// Attack advances the cooldown and fires only while this is true.
	/// </summary>
	public bool canAttack = true;
	
	public string currentWeaponName = "Pistol";

	// temp for bombs (For now)
	public Dictionary<string, int> bombCache = new Dictionary<string, int>();
	/// <summary>
	/// Prefab name under the "Bombs/" resource path that DropMine spawns.
	/// </summary>
	public string currentBomb = string.Empty;

	void Start () 
	{
		mpManager = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerManager>();

		for(int i = 0; i < weaponList.Length; i++)
		{
			// Keys are GameObject names, so the named lookups below and the WeaponType names must
			// match the objects in weaponList.
			weaponCache.Add(weaponList[i].name, weaponList[i].GetComponent(typeof(IWeapon)) as IWeapon);
		}

		// First weapon default 
		equippedWeapons.Add("Pistol", weaponCache["Pistol"]);
        equippedWeapons.Add("Knife", weaponCache["Knife"]);


		// Remote copies (isMine false) equip every weapon named here, so SetWeapon finds these
		// names in equippedWeapons. The owned copy starts with only Pistol and Knife.
		if(!GetComponent<PhotonView>().isMine)  // Player_local only has two
		{
			equippedWeapons.Add("BaseballBat", weaponCache["BaseballBat"]);
			equippedWeapons.Add("AK47", weaponCache["AK47"]);
			equippedWeapons.Add("DoublePistols", weaponCache["DoublePistols"]);
			equippedWeapons.Add("Shotgun", weaponCache["Shotgun"]);
			equippedWeapons.Add("SniperRifle", weaponCache["SniperRifle"]);
			equippedWeapons.Add("Blunderbuss", weaponCache["Blunderbuss"]);
			equippedWeapons.Add("Uzi", weaponCache["Uzi"]);

		}

		Debug.Log("First key in equipped weapons: " + equippedWeapons.ElementAt(0).Key);
	}

	void Update () 
	{
		// Per-frame work is delegated to the active weapon; nothing runs until a switch sets
		// currentWeapon.
		if(currentWeapon != null)
		{
			currentWeapon.WeaponUpdate();
		}
	}
	
	public string IterateThroughWeapons()
    {
        // Wraps to 0 past the last equipped weapon: with Pistol and Knife equipped and the index
        // at 1, the next call selects 0.
        selectedWeapon++;
        if (selectedWeapon > equippedWeapons.Count - 1)
            selectedWeapon = 0;

		Debug.Log("Selected weapon index:" + selectedWeapon);

        // Enum.Parse throws if a key is not a WeaponType name, and the name is parsed a second
        // time for the return value.
        SwitchWeapon((WeaponType)System.Enum.Parse(typeof(WeaponType), equippedWeapons.ElementAt(selectedWeapon).Key));

        return ((WeaponType)System.Enum.Parse(typeof(WeaponType), equippedWeapons.ElementAt(selectedWeapon).Key)).ToString();
    }

	public void GoToNewWeapon(string newWeapon)
	{
		// A new pickup is loaded with one less than a full clip and marked disposable, so it is
		// dropped once it runs empty. Picking up a weapon already held refills a full clip.
		if(!equippedWeapons.ContainsKey(newWeapon))
		{
			equippedWeapons.Add(newWeapon, weaponCache[newWeapon]);
			equippedWeapons[newWeapon].AmmoRefill(equippedWeapons[newWeapon].ClipCapacity() -1); // So you can use a partial clip 
			equippedWeapons[newWeapon].SetToDisposable();
		}
		else
		{
			equippedWeapons[newWeapon].AmmoRefill(equippedWeapons[newWeapon].ClipCapacity() );  // DEFAULT RELOAD
		}

		selectedWeapon = GetIndexOfWeapon(newWeapon); // Switch weapon
		SwitchWeapon((WeaponType)System.Enum.Parse(typeof(WeaponType), equippedWeapons.ElementAt(selectedWeapon).Key));
	}

	public string GetNextWeapon()  // CYCLE
	{
		

		// Only looks ahead: selectedWeapon is left unchanged. It wraps the same way as
		// IterateThroughWeapons.
		int nextPos = selectedWeapon + 1;
		if(nextPos > equippedWeapons.Count - 1)
			nextPos = 0;
		
		return equippedWeapons.ElementAt(nextPos).Key;
	}
	
	public int GetIndexOfWeapon(string wpnType)
	{
		// Counts the keys before the first match. For Pistol, Knife, AK47, asking for Knife gives
		// 1, and a name not present gives the count, 3, which is past the end.
		int currentIndex = 0; 
		bool finished = false; 
		foreach(KeyValuePair<string, IWeapon> key in equippedWeapons)
		{
			if(key.Key != wpnType.ToString() && !finished)
			{
				Debug.Log("Loopin' through keys!");
				currentIndex++;	
			}
			else
			{
				finished = true; 
			}  
		}
		return currentIndex;
	}

	// SWITCH
	public void SwitchWeapon(WeaponType wpnType)
    {
        // Three seconds of credit passes Attack's cooldown check at once for any weapon whose
        // AttackFrequency is below 3.
        shootTimer = 3;
        selectedWeapon = GetIndexOfWeapon(wpnType.ToString());
        // Nothing changes when the weapon is not equipped or is already current. The HUD refresh
        // below still runs and needs a non-null currentWeapon.
        if (equippedWeapons.ContainsKey(wpnType.ToString()) && currentWeapon != equippedWeapons[wpnType.ToString()])
        {
            if (currentWeapon != null)
            {
                // The old weapon's attack, walk and reload flags are reset so they do not stay
                // true on the Animator after the switch.
                animationBase.GetComponent<Animator>().SetBool(currentWeapon.AttackAnim(), false);
                animationBase.GetComponent<Animator>().SetBool(currentWeapon.WalkAnim(), false);
                animationBase.GetComponent<Animator>().SetBool(currentWeapon.ReloadAnim(), false);
            }

			currentWeaponName = wpnType.ToString();
            currentWeapon = equippedWeapons[currentWeaponName];

            currentWeapon.SetupWeapon();

			// Within this class only SwitchWeapon sends this RPC; SetWeapon changes the weapon
			// locally.
			SendSwitchData(currentWeaponName);

            animationBase.GetComponent<PlayerAnimationManager>().TimelineSetAnimationTrue("To" + currentWeaponName);

            canAttack = true;
        }
        initialised = true;
        mpManager.inGameUI.UpdateAmmo(currentWeapon.CurrentClip(), currentWeapon.GetAmmo(), currentWeapon.IsReloadable(), currentWeapon.IsInfinite());
    }

	/// <summary>
	/// Same animator reset and transition as a switch, but after a one-second wait and without
	/// changing currentWeapon.
	/// </summary>
	IEnumerator SwitchDelay(string wpn)
	{
	    yield return new WaitForSeconds(1);
		Debug.Log("POTATOES!");
        if (currentWeapon != null)
        {
            animationBase.GetComponent<Animator>().SetBool(currentWeapon.AttackAnim(), false);
            animationBase.GetComponent<Animator>().SetBool(currentWeapon.WalkAnim(), false);
            animationBase.GetComponent<Animator>().SetBool(currentWeapon.ReloadAnim(), false);
        }

        animationBase.GetComponent<PlayerAnimationManager>().TimelineSetAnimationTrue("To" + wpn);
	}

	public void SendSwitchData(string weaponType)
	{
		ExitGames.Client.Photon.Hashtable data = new ExitGames.Client.Photon.Hashtable();
		// Receivers identify the player by PhotonView viewID and get the weapon by the same name
		// used as the equippedWeapons key.
		data.Add("playerID", this.gameObject.GetComponent<PhotonView>().viewID);
		data.Add("weaponName", weaponType);
		mpManager.TriggerRPC("SwitchWeapon", PhotonTargets.Others, data);
	}

	public void ResetWeapon()
	{
		currentWeapon.Reset();
	}

	/// <summary>
	/// Unlike SwitchWeapon, this leaves currentWeaponName, selectedWeapon and shootTimer alone and
	/// sends no RPC. An unknown name falls back to the cached Pistol even when the pistol is not
	/// equipped.
	/// </summary>
	public void SetWeapon(string wpnType)
	{
		if(equippedWeapons.ContainsKey(wpnType))
		{
			if(currentWeapon != null)
	        {
				animationBase.GetComponent<Animator>().SetBool(currentWeapon.AttackAnim(), false);
				animationBase.GetComponent<Animator>().SetBool(currentWeapon.WalkAnim(), false);
				animationBase.GetComponent<Animator>().SetBool(currentWeapon.ReloadAnim(), false);
			}

			currentWeapon = equippedWeapons[wpnType.ToString()];
			animationBase.GetComponent<PlayerAnimationManager>().TimelineSetAnimationTrue("To" + wpnType.ToString());
			
			initialised = true;

			currentWeapon.SetupWeapon();
		}
		else  // If it hasn't been picked up, go to pistol!
		{
			if(currentWeapon != null)
	        {
				animationBase.GetComponent<Animator>().SetBool(currentWeapon.AttackAnim(), false);
				animationBase.GetComponent<Animator>().SetBool(currentWeapon.WalkAnim(), false);
				animationBase.GetComponent<Animator>().SetBool(currentWeapon.ReloadAnim(), false);
			}

			currentWeapon = weaponCache["Pistol"];
			animationBase.GetComponent<PlayerAnimationManager>().TimelineSetAnimationTrue("ToPistol");
			
			currentWeapon.SetupWeapon();
			initialised = true;
		}

		// The HUD shows the local player's ammo, not that of a remote copy.
		if(!GetComponent<PhotonView>().isMine)
			return;
		mpManager.inGameUI.UpdateAmmo(currentWeapon.CurrentClip(), currentWeapon.GetAmmo(), currentWeapon.IsReloadable(), currentWeapon.IsInfinite());
	}

	/// <summary>
	/// Each call adds Time.deltaTime and fires once the timer passes AttackFrequency: with a
	/// frequency of 0.5 and calls every 0.1 s, a shot lands about every sixth call. With clip and
	/// reserve empty on a non-infinite weapon, and the timer above half the frequency, it instead
	/// drops a disposable weapon and cycles to the pistol.
	/// </summary>
	public void Attack(Animator animator)
	{	
		
		// Check to see if weapon has any ammo
		if(currentWeapon.GetAmmo() <= 0 && currentWeapon.CurrentClip() <= 0 && !currentWeapon.IsInfinite() && shootTimer > (currentWeapon.AttackFrequency()* 0.5f))
		{
			if(currentWeapon.IsDisposable())
			{
				// Removing the disposable pickup keeps cycling from returning to it. Both branches
				// hand control to MultiplayerManager to go back to the pistol.
				equippedWeapons.Remove(currentWeaponName); // Purge from equipment 

				mpManager.CycleWeapon("Pistol");
			}
			else
			{
				mpManager.CycleWeapon("Pistol");
			}
			
			return;
		}

		if(canAttack)
		{
			// The timer advances only while canAttack is true, so a blocked player builds no
			// cooldown credit.
			shootTimer += Time.deltaTime;

			if(shootTimer > currentWeapon.AttackFrequency())  // Cool down!
			{
				if(currentWeapon.CurrentClip() > 0)
				{
					// ATTACK!
					shootTimer = 0f;

					currentWeapon.Attack();
					GetComponent<Player>().PlayerStats.ShotsFired++;

					animator.SetBool(currentWeapon.AttackAnim(), true);
				}
				else if(currentWeapon.IsReloadable())  // Check for reload 
				{
					ReloadWeapon();
				}
			}
		}
		else
		{
			Debug.Log("Can't shoot anymore!");
		}


		// The HUD is refreshed on every call, even when nothing fired.
		mpManager.inGameUI.UpdateAmmo(currentWeapon.CurrentClip(), currentWeapon.GetAmmo(), currentWeapon.IsReloadable(), currentWeapon.IsInfinite());
	}
	

	public void StopAttack()
	{
		// Leaves the timer short of a full cooldown: with AttackFrequency 0.6 it becomes 0.5, so
		// the next shot needs another 0.1 s of accumulated time.
		shootTimer = currentWeapon.AttackFrequency()/1.2f;
	}

	public void SendAnimationMessage(string msg)
	{
		currentWeapon.AnimationMessage(msg);
	}

	public void ReloadWeapon()
	{
		// Same out-of-ammo handling as Attack, but without the timer condition.
		if(GetCurrentClip() <= 0 && currentWeapon.GetAmmo() <= 0 && !currentWeapon.IsInfinite())
		{
			if(currentWeapon.IsDisposable())
			{
				equippedWeapons.Remove(currentWeaponName); // Purge from equipment 

				mpManager.CycleWeapon("Pistol");
			}
			else
			{
				mpManager.CycleWeapon("Pistol");
			}

			return;  // NO AMMO LEFT - empty gun 
		}
			
		// Other clients are told before the local reload animation and ammo change.
		mpManager.SendReloadData();

		animationBase.GetComponent<PlayerAnimationManager>().TimelineSetAnimationTrue(currentWeapon.ReloadAnim());

		currentWeapon.Reload();
		
		mpManager.inGameUI.UpdateAmmo(currentWeapon.CurrentClip(), currentWeapon.GetAmmo(), currentWeapon.IsReloadable(), currentWeapon.IsInfinite());
	}

	public void RefillAmmo(int ammoAmount)
	{
		currentWeapon.AmmoRefill(ammoAmount);

		mpManager.inGameUI.UpdateAmmo(currentWeapon.CurrentClip(), currentWeapon.GetAmmo(), currentWeapon.IsReloadable(), currentWeapon.IsInfinite());
	}

	/// <summary>
	/// These getters read currentWeapon directly and need a weapon set by an earlier switch.
	/// </summary>
	public int GetAmmo()
	{
		return currentWeapon.GetAmmo();
	}

	public int GetClipCapacity()
	{
		return currentWeapon.ClipCapacity();
	}

	public int GetCurrentClip()
	{
		return currentWeapon.CurrentClip();
	}

	public void DropMine()
	{
		// bombAmount counts the remaining drops: at 1, one mine is spawned, the count reaches 0
		// and bomb mode is turned off.
		if(bombAmount > 0)
		{
			GameObject bomb = PhotonNetwork.Instantiate ("Bombs/" + currentBomb, transform.position, Quaternion.identity, 0);

			CarExplode landmine = bomb.GetComponent<CarExplode> (); // Actually get the mine!

			// The dropper's viewID is stored on the mine's CarExplode, which ties the spawned mine
			// to this player.
			landmine.parentViewID = GetComponent<PhotonView> ().viewID;
		
			bombAmount--;
			if(bombAmount <= 0)  // Reverting back to normal
			{
				mpManager.DisableBomb();
			}
		}
	}

	/// <summary>
	/// Each mode setup runs only on the owned copy, replaces the equipped set, clears bombs and
	/// switches weapon. In this mode only the pistol is left.
	/// </summary>
	public void SetupGoldenGunMode()
	{
		if(GetComponent<PhotonView>().isMine)
		{
			equippedWeapons.Clear();
			equippedWeapons.Add("Pistol", weaponCache["Pistol"]);

			SwitchWeapon(WeaponType.Pistol);
			currentBomb = string.Empty;
			bombAmount = 0;
			mpManager.DisableBomb();
			mpManager.CycleWeapon("Pistol");
		}
	}
    /// <summary>
    /// Leaves the knife as the only equipped weapon and in hand.
    /// </summary>
    public void SetupKnifeMode()
    {
        if (GetComponent<PhotonView>().isMine)
        {
            equippedWeapons.Clear();
            equippedWeapons.Add("Knife", weaponCache["Knife"]);

            SwitchWeapon(WeaponType.Knife);
            currentBomb = string.Empty;
            bombAmount = 0;
            mpManager.DisableBomb();
            mpManager.CycleWeapon("Knife");
        }
    }

    /// <summary>
    /// Unlike the other two setups, bombs are cleared before the switch here. The result is Pistol
    /// and Knife equipped, with the pistol in hand.
    /// </summary>
    public void SetupDefaultGunMode()
	{
		if(GetComponent<PhotonView>().isMine)
		{
			equippedWeapons.Clear();
			equippedWeapons.Add("Pistol", weaponCache["Pistol"]);
			equippedWeapons.Add("Knife", weaponCache["Knife"]);

			currentBomb = string.Empty;
			bombAmount = 0;
			mpManager.DisableBomb();

			SwitchWeapon(WeaponType.Pistol);
			mpManager.CycleWeapon("Pistol");
		}
	}
}
