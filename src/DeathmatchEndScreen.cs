/*
 * Drives the deathmatch results screen. OnEnable rearms a countdown each time the screen is shown,
 * and Update ticks it while in a room. An AI player readies itself partway through, and the master
 * client starts the next match by RPC at zero. Ready reports this player to all clients, and quit
 * saves play time and returns to scene 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DeathmatchEndScreen : MonoBehaviour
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
        nextLevelButton.interactable = false;
        
        // Only non-master clients get the moreCoins button.
        if (PhotonNetwork.isMasterClient)
        {
            moreCoins.interactable = false;
        }
        else
        {
            moreCoins.interactable = true;
        }

    }

	// Update is called once per frame
	void Update ()
	{
        if (!PhotonNetwork.inRoom)
            return;

        // The check runs before the decrement, so with finalCountdown 15 the button unlocks on the
        // second frame.
        if (_resultsCountdown < 15f)
        {
            nextLevelButton.interactable = true;
        }

        _resultsCountdown -= Time.deltaTime;
        // The cast truncates toward zero, so 14.7 shows 14 and any value above -1 shows 0.
        startingText.text = "Starting in: " + (int)_resultsCountdown;
        // aiReady limits the automatic ready to once per showing, and OnEnable clears it.
        if (_resultsCountdown < 10 && AIManager.isAI && !aiReady)
        {
            Debug.Log("AI is setting to connected");
            OnClickedReady();
            aiReady = true;
        }
        // The master sends StartNewMatch once its timer reaches zero; running it here at once hides
        // this screen, so it is sent once.
        if (_resultsCountdown <= 0 && PhotonNetwork.isMasterClient)
        {
            Debug.Log("SettingEveryoneToReady");
			_mpManager.deathMatchManager.photonView.RPC("StartNewMatch",PhotonTargets.All);
		}
	}

    public void QuitCurrentGame()
    {
        SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "Beep");

        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
            PhotonNetwork.Disconnect();
		}
		_mpManager.GetMainMenu.SwitchMode(GameState.TitleScreen);

		// Whole seconds elapsed since startTime are added before saving, and the fraction is
		// dropped.
		_mpManager.GlobalPlayerStats.PlayerTimeInSeconds += (int)(DateTime.Now - _mpManager.startTime).TotalSeconds;
		_mpManager.GlobalPlayerStats.SavePlayerStats ();

		_mpManager.GetMainMenu.SwitchMode(GameState.TitleScreen);

		Application.LoadLevel (0);

	}

	public void OnClickedReady ()
	{
		Debug.Log ("Button ready clicked");
		if (PhotonNetwork.inRoom) {
			SoundManager.PlayOnce (Camera.main.GetComponent<AudioSource> (), "Ready");
			// Sends this client's Photon player ID to all clients, itself included.
			_mpManager.deathMatchManager.photonView.RPC ("ReceivePlayerEndGame", PhotonTargets.All, PhotonNetwork.player.ID);
		} else
			QuitCurrentGame ();
	}

    public Button nextLevelButton;
    public Button moreCoins;
    public void MoreGames()
    {
        Application.OpenURL(StoreURLS.StoreString());
    }

}
