using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game HUD texts.
/// </summary>
public class IngameUI : MonoBehaviour
{
    public Text health;
    public Text armour;
    public Text kills;
    public Text deaths;
    public Text time;
    public Text ammo;

    public void UpdateHealth(int value)
    {
        health.text = value.ToString();
    }

    public void UpdateArmour(int value)
    {
        armour.text = value.ToString();
    }

    public void UpdateKills(int value)
    {
        kills.text = value.ToString();
    }

    public void UpdateDeaths(int value)
    {
        deaths.text = value.ToString();
    }

    /// <summary>
    /// Shows whole seconds as minutes:seconds, e.g. 119.6 as "1:59"; an overrun shows "0:00".
    /// </summary>
    public void UpdateTime(float seconds)
    {
        int wholeSeconds = (int)seconds;
        if (wholeSeconds < 0)
        {
            wholeSeconds = 0;
        }
        time.text = (wholeSeconds / 60) + ":" + (wholeSeconds % 60).ToString("00");
    }

    /// <summary>
    /// Clip and reserve as "clip/reserve"; an infinite weapon shows its clip alone.
    /// </summary>
    public void UpdateAmmo(int clip, int reserve, bool reloadable, bool infinite)
    {
        if (infinite)
        {
            ammo.text = clip.ToString();
        }
        else
        {
            ammo.text = clip + "/" + reserve;
        }
    }
}
