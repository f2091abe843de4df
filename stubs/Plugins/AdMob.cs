// Stand-in for the AdMob interstitial plugin (not the real one): no interstitial ever loads, so
// adAvailable stays false and nothing is shown.
public class AdmobAd
{
    private static readonly AdmobAd instance = new AdmobAd();

    public static AdmobAd Instance()
    {
        return instance;
    }

    public void LoadInterstitialAd(bool isHidden)
    {
    }

    public void ShowInterstitialAd()
    {
    }
}

public static class AdmobAdListener
{
    public static readonly bool adAvailable = false;
}
