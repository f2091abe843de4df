/*
 * Shows a banner advert in a UI Image. It asks the MoreGamers singleton for a banner, sized
 * 320x108 unless banner is set, in which case it is 300x250. Each frame it copies the texture held
 * by the listener into a new sprite, along with that texture's store link. visitStore opens the
 * link, requests another banner and reports the click to analytics.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MG.Utils;
using MG.Enums;
using MG.Events;

public class LoadAdvert : MonoBehaviour
{

    public Image AdvertTexture;

    GameObject IASObject;
    string StoreLink;

    bool IsReceivingAds;

    public bool banner;

    /// <summary>
    /// OnEnable runs before Start, so the first activation sends two banner requests; later
    /// re-enables send one.
    /// </summary>
    void OnEnable()
    {
        if (!banner)
        {
            Singleton<MoreGamers>.Instance.banner(BannerSize._320x108);
        }
        else
        {
            Singleton<MoreGamers>.Instance.banner(BannerSize._300x250);
        }

    }

    // Use this for initialization
    void Start()
    {

        AdvertTexture = GetComponent<Image>();
        if (!banner)
        {
            Singleton<MoreGamers>.Instance.banner(BannerSize._320x108);
        }
        else
        {
            Singleton<MoreGamers>.Instance.banner(BannerSize._300x250);
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Comparing against the Image's current texture means a sprite is only rebuilt when the
        // listener holds a different texture.
        if (MoreGamersListener.m_bannerTexture != null && MoreGamersListener.m_bannerTexture != AdvertTexture.mainTexture)
        {
            AdvertTexture.sprite = Sprite.Create(MoreGamersListener.m_bannerTexture,
                new Rect(0, 0, MoreGamersListener.m_bannerTexture.width, MoreGamersListener.m_bannerTexture.height), new Vector2(0.5f, 0.5f));
            StoreLink = MoreGamersListener.m_URLToOpen;
        }
    }

    void IAS_OnAdReceived(object sender, EventBannerArgs e)
    {
        // Only 450-pixel-wide images are accepted, and only while IsReceivingAds is set; clearing
        // it means each further ad needs the flag raised again, as visitStore does.
        if (e.Image.width == 450 && IsReceivingAds)
        {
            AdvertTexture.GetComponent<Image>().sprite = Sprite.Create(e.Image, new Rect(0, 0, e.Image.width, e.Image.height), new Vector2(0.5f, 0.5f));
            StoreLink = e.ClickURL;
            Analytics.gua.sendEventHit("Internal Advertisements", "AdShown", StoreLink + " - Main Menu", -1);
            IsReceivingAds = false;
        }
    }

    void FixedUpdate()
    {
        if (StoreLink == null)
        {
        }
    }

    public void visitStore()
    {
        if (StoreLink != null)
        {
            Application.OpenURL(StoreLink);
            IsReceivingAds = true;
            Singleton<MoreGamers>.Instance.banner(BannerSize._320x108);
            Analytics.gua.sendEventHit("Internal Advertisements", "AdClicked", StoreLink + " - Main Menu", -1);
        }

    }

    IEnumerator RandomTimeForAdvert()
    {
        yield return new WaitForSeconds(Random.Range(0.2f, 2f));
        IsReceivingAds = true;
        Singleton<MoreGamers>.Instance.banner(BannerSize._320x108);
    }
}
