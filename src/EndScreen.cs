/*
 * Drives the between-round results screen. The countdown runs only once the multiplayer manager
 * reports a room connection, and an AI player readies below 12 seconds. At zero the master client
 * triggers StartNewRound on every client. Quitting saves play time and reloads scene 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EndScreen : MonoBehaviour
{

	MultiplayerManager _mpManager;
    public int finalCountdown = 15;
	float _resultsCountdown;
	public Text startingText;
    bool aiReady = false;
	// Use this for initialization
	void Start ()
	{
        _resultsCountdown = finalCountdown;
		_mpManager = GameObject.Find ("MultiplayerManager").GetComponent<MultiplayerManager> ();
	}



    void OnEnable()
    {
        aiReady = false;
        _resultsCountdown = finalCountdown;
	}

	// Update is called once per frame
	void Update ()
	{
		// Start caches the _mpManager this check reads, and Unity runs it before the first Update.
		if (!_mpManager.connectedToRoom)
			return;

		_resultsCountdown -= Time.deltaTime;
		startingText.text = "Starting in: " + (int)_resultsCountdown;
        if (_resultsCountdown < 12 && AIManager.isAI && !aiReady)
        {
            Debug.Log("AI is setting to connected");
            OnClickedReady();
            aiReady = true;
        }
		if (_resultsCountdown <= 0) {
			Debug.Log ("SettingEveryoneToReady");
			// Non-master clients stop here after logging, so only the master sends the round-start
			// RPC.
			if (!PhotonNetwork.isMasterClient)
				return;

            _mpManager.TriggerRPC("StartNewRound", PhotonTargets.All);
		}
	}

	public void QuitCurrentGame ()
	{
		SoundManager.PlayOnce (Camera.main.GetComponent<AudioSource> (), "Beep");

        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
		}
		// Disconnect is called even when not in a room.
		PhotonNetwork.Disconnect ();

		_mpManager.GlobalPlayerStats.PlayerTimeInSeconds += (int)(DateTime.Now - _mpManager.startTime).TotalSeconds;
		_mpManager.GlobalPlayerStats.SavePlayerStats ();

		_mpManager.GetMainMenu.SwitchMode (GameState.TitleScreen);

		Application.LoadLevel (0);
	}

	public void OnClickedReady ()
	{
		Debug.Log ("Button ready clicked");
		if (PhotonNetwork.inRoom) {
			SoundManager.PlayOnce (Camera.main.GetComponent<AudioSource> (), "Ready");
			// The ID comes from the local Player component's stats, not from Photon's player
			// object.
			_mpManager.TriggerRPC ("ReceivePlayerEndGame", PhotonTargets.All, _mpManager.GetLocalPlayer.GetComponent<Player> ().PlayerStats.PlayerID);
		} else
			QuitCurrentGame ();
	}

    public void MoreGames()
    {
        Application.OpenURL(StoreURLS.StoreString());
    }

}
