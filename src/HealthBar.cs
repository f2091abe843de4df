/*
 * Tints the sprite on this GameObject with the given colour.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    public void SetColour(Color colour)
    {
        GetComponent<SpriteRenderer>().color = colour;
    }
}
