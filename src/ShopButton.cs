/*
 * Data holder pairing a button texture with a URL and a flag for whether the button is shown.
 */
using UnityEngine;

public class ShopButton
{
    public Texture buttonTex;
    public string buttonURL;
    public bool showButton;

    public ShopButton(Texture tex, string url, bool enabled)
    {
        this.buttonTex = tex;
        this.buttonURL = url;
        this.showButton = enabled;
    }

}
