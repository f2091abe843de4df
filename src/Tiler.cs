/*
 * Sets the sprite material's RepeatX and RepeatY from the object's scale when automated, so a
 * sprite scaled 3 by 2 repeats 3 by 2 times, or else from xTile and yTile.
 */
using UnityEngine;

public class Tiler : MonoBehaviour
{
    public float xTile;
    public float yTile;
    public bool automated;

    void Start()
    {
        if (automated)
        {
            GetComponent<SpriteRenderer>().material.SetFloat("RepeatX", transform.localScale.x);
            GetComponent<SpriteRenderer>().material.SetFloat("RepeatY", transform.localScale.y);
        }
        else
        {
            GetComponent<SpriteRenderer>().material.SetFloat("RepeatX", xTile);
            GetComponent<SpriteRenderer>().material.SetFloat("RepeatY", yTile);
        }
    }
}
