/*
 * Ends a player's death animation by destroying its object, or its parent when the object is named
 * PlayerBody. For the owned copy, FinishAnimationIfMine first respawns at the next spawn point and
 * restores attacking unless the results screen is up, and re-enables camera updates when no AI
 * flag is set.
 */
using UnityEngine;

public class PlayerDeathAnimation : MonoBehaviour {

	public bool isMine;
	public DeathmatchManager dmManager;

	void Start()
	{
		dmManager = GameObject.Find("DeathmatchManager").GetComponent<DeathmatchManager>();
	}

	public void FinishAnimationIfMine ()
	{
		if(isMine)
		{
			if(dmManager.mpManager.GetMainMenu.gameState != GameState.DeathmatchResultsScreen)
			{
				dmManager.RespawnPlayer(dmManager.currentLevelSettings.playerSpawns.NextSpawnPoint());
				dmManager.mpManager.localPlayer.GetComponent<WeaponManager>().canAttack = true;
			}

			if(!AIManager.isAI)
			{
				dmManager.mpManager.localPlayer.GetComponent<PlayerControl>().updateCamera = true;
			}

			if(gameObject.name == "PlayerBody")
			{
				Destroy(transform.parent.gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
	
	public void FinishedAnimationFull ()
	{
		if(gameObject.name == "PlayerBody")
		{
			Destroy(transform.parent.gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
