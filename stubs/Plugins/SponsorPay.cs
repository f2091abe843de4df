// Stand-in for the SponsorPay (Fyber) rewarded-video plugin (not the real one): there are never
// any offers, so no video plays and no currency is ever paid.
using System;

public static class SponsorPayPluginMonoBehaviour
{
    public static SponsorPay.SponsorPayPlugin PluginInstance { get; } = new SponsorPay.SponsorPayPlugin();
}

namespace SponsorPay
{
    // Never raised here: no currency is ever paid.
    public class SuccessfulCurrencyResponse
    {
        public double DeltaOfCoins { get; private set; }
    }

    public class SponsorPayPlugin
    {
        public event Action<string> OnNativeExceptionReceived;
        public event Action<bool> OnBrandEngageRequestResponseReceived;
        public event Action<string> OnBrandEngageRequestErrorReceived;
        public event Action<string> OnBrandEngageResultReceived;
        public event Action<SuccessfulCurrencyResponse> OnSuccessfulCurrencyRequestReceived;

        public void Start(string appId, string userId, string securityToken)
        {
        }

        public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
        {
            if (OnBrandEngageRequestResponseReceived != null)
            {
                OnBrandEngageRequestResponseReceived(false);
            }
        }

        public void StartBrandEngage()
        {
            if (OnBrandEngageRequestErrorReceived != null)
            {
                OnBrandEngageRequestErrorReceived("No offer available");
            }
        }
    }
}
