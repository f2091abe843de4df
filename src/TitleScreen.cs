/*
 * Shows the title menu. Each time it is enabled, it waits 1 s and then starts a Play Games
 * sign-in, but only when no user is signed in and the "Initialised" key exists. The buttons open
 * the stats, shop, game start, more-games link and the ad-removal offer. Update hides the ad
 * button once the disable-ads item has been bought or when running as a web player.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GooglePlayGames;
using System.Collections;
using System.Collections.Generic;

public class TitleScreen : MonoBehaviour {

	public MultiplayerManager _mpManager;
    public GameObject adButton, purchaseScreen;
    public Text purchaseScreenText;
    private int timer;

	void Start () {

	}

    void OnEnable() {
        StartCoroutine("TitleGooglePlusSignIn");

    }

    public IEnumerator TitleGooglePlusSignIn() { 
        Debug.Log("Gonna sign into Google Plus...");
        yield return new WaitForSeconds(1);

		if (!Social.localUser.authenticated && PlayerPrefs.HasKey("Initialised")) {

            Debug.Log("Attempting to sign in!");
            
            PlayGamesPlatform.Instance.Authenticate(Authenticated);
		}
    }

	public void Authenticated(bool success) {

		if (success)
		{
            Debug.Log("Authenticated on title screen");
       
		}
        else
        {
            Debug.Log("Authenticated on title screen FAILED");
        }

	}

	public void StartGame(){

		_mpManager.StartGame();

	}

    void Update()
    {
        timer++;
        // timer counts frames, so the purchase check runs every 60th frame; once the button is
        // hidden, nothing here shows it again.
        if (timer % 60 == 0)
        {
            if (Unibiller.GetPurchaseCount("com.fog.disableads") > 0 || Application.isWebPlayer)
            {
                adButton.SetActive(false);
            }
        }
    }

    public void ViewStats() {
        SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "Beep");
        _mpManager.GetMainMenu.SwitchMode(GameState.StatsScreen);
        _mpManager.GlobalPlayerStats.LoadPlayerStats();
        // GameObject.Find only returns active objects, so SwitchMode has to show the stats screen
        // first. Stats are reloaded before LoadResults reads them.
        GameObject.Find("StatsScreen").GetComponent<StatsScreen>().LoadResults(_mpManager.GlobalPlayerStats);
    }

    public void ViewShop() {
        SoundManager.PlayOnce(Camera.main.GetComponent<AudioSource>(), "Beep");
        _mpManager.GetMainMenu.SwitchMode(GameState.ShopScreen);
        // As with ViewStats, the switch comes first so that Find can locate the now-active shop
        // screen.
        GameObject.Find("ShopScreen").GetComponent<ShopScreen>().RefreshAll();
    }

    public void MoreGames()
    {
        Analytics.gua.sendEventHit("More Games", "ButtonClicked", "Title Screen");
        Application.OpenURL(StoreURLS.StoreString());

    }

    public void ShowAdPurchaseScreen()
    {
        purchaseScreen.SetActive(true);
        // The offer shows the store's localized price for the disable-ads item.
        purchaseScreenText.text = "Tired of adverts between matches?  Disable them for only " + Unibiller.GetPurchasableItemById("com.fog.disableads").localizedPriceString;
    }

    public void CloseAdPurchaseScreen()
    {
        purchaseScreen.SetActive(false);
    }

    private void onBillerReady()
    {
        Debug.Log("PAELLA");
    }

}
