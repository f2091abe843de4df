/*
 * Handles name entry and Google Play Games sign-in. GooglePlusSignIn records which screen asked
 * for it, and Authenticated uses that value to choose between going to the room screen and
 * starting the game, or marking setup done and returning to the title screen. A failed sign-in
 * shows a popup. SaveName stores the filtered name, and the "Initialised" key decides whether it
 * starts the game or takes the first-run path to the title screen.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

public class NameScreen : MonoBehaviour {

    public MultiplayerManager _mpManager;
    /// <summary>
    /// Set only by GooglePlusSignIn and read by Authenticated, so sign-in has to go through
    /// GooglePlusSignIn for either branch to run.
    /// </summary>
    private string currentScreen = string.Empty;

	void Update () {
	}

    public void GooglePlusSignIn(string lastScreen) {
        currentScreen = lastScreen;
        PlayGamesPlatform.Instance.Authenticate(Authenticated);
    }

    public void Authenticated(bool success) {

        if (success) {

            if (currentScreen == "NameScreen") {
                Debug.Log("Going back to lobby!");
                SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "Beep");
                _mpManager.GetMainMenu.SwitchMode(GameState.RoomScreen);
                _mpManager.StartGame();
            }
            // The compared string ends in a space, so only a lastScreen passed with that trailing
            // space matches.
            if (currentScreen == "InitialNameScreen ") {
                Debug.Log("Going back to title screen!");
                SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "Beep");
                PlayerPrefs.SetString("Initialised", "Yes");
                _mpManager.GetMainMenu.SwitchMode(GameState.TitleScreen);
            }

        }
        else {
            _mpManager.ShowPopupMessage("Sorry!\nSign in failed.");
        }
    }

    public void SaveName(Text text) {
        // Empty input only logs; nothing is saved and the screen does not change.
        if (text.text == string.Empty)
        {
            Debug.Log("Pie");
        }
        else if (PlayerPrefs.HasKey("Initialised")) {
            SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "Beep");
            // The name is passed through BannedWords.checkSwearing before it is stored.
            PlayerPrefs.SetString("PlayerName", BannedWords.checkSwearing(text.text));
            _mpManager.StartGame();
		}
		else {
            SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "Beep");
            PlayerPrefs.SetString("PlayerName", BannedWords.checkSwearing(text.text));
			PlayerPrefs.SetString("Initialised", "Yes");
			_mpManager.GetMainMenu.SwitchMode(GameState.TitleScreen);
		}
    }

	public void BackToMenu() {
        _mpManager.StartGame();
	}

    public void MoreGames()
    {
        Analytics.gua.sendEventHit("More Games", "ButtonClicked", "Name Screen");
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");

    }

}
