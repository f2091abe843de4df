/*
 * Pins a screen-space element 60 pixels above the player's on-screen position and destroys it once
 * that player is gone.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    public Player player;
    public Camera camera;
    bool used = false;
    void Start()
    {
     
    }

    // Update is called once per frame
    void Update()
    {
        if (player != null)
        {
            Vector3 pos = camera.WorldToScreenPoint(player.transform.position);
            transform.position = new Vector3(pos.x, pos.y + 60, pos.z);
            used = true;
        }
        // used prevents destruction before any player has been assigned. Unity's == treats a
        // destroyed player as null.
        if (used == true && (player == null))
        {
            Destroy(gameObject);
        }
    }
}
