/*
 * A networked pickup that pulses in size. When the local player's own collider touches it, it
 * grants its health, armour, credits, ammo, weapon or bomb and then removes itself for everyone.
 * The master client destroys it at once and frees its PickupSpawner. Other clients hide it and
 * send the DestroyPickup RPC through MultiplayerManager, and DestroyObject does the removal and
 * spawner release on the master or owner.
 */
using UnityEngine;

public class Powerup : MonoBehaviour
{

    public int health;
    public int armour;
    public int ammo;
    public int credits;
    public string weaponName = string.Empty;
    public string bombName = string.Empty;

    public string debugMSG;

    public PickupSpawner spawnerParent;

    float pulsePhase;
    private Vector3 initialScale;
    private Vector3 scale = Vector3.one;
    private MultiplayerManager mpManager;

    // Use this for initialization
    void Start()
    {
        initialScale = transform.localScale;
        mpManager = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // Scale swings 0.2 either side of the starting size; the phase grows 0.1 per frame, so one
        // swing takes about 63 frames and depends on frame rate.
        scale.x = initialScale.x + Mathf.Sin(pulsePhase) * 0.2f;
        scale.y = initialScale.y + Mathf.Sin(pulsePhase) * 0.2f;
        transform.localScale = scale;
        pulsePhase += 0.1f;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only the client owning the touching player applies the pickup, so the reward is given
        // once rather than once per client.
        if (col.gameObject.name.Contains("Player") && col.GetComponent<PhotonView>().isMine)
        {
            Debug.Log("[Powerup]" + debugMSG);
            col.gameObject.GetComponent<Player>().GiveHealth(health);
            col.gameObject.GetComponent<Player>().GiveArmour(armour);
            col.gameObject.GetComponent<Player>().GiveCash(credits);
            // Only an ammo pickup refills the weapon held.
            if (ammo > 0)
            {
                col.gameObject.GetComponent<WeaponManager>().RefillAmmo(ammo);
            }
            if (weaponName != string.Empty)
            {
                mpManager.CycleWeapon(weaponName);
            }

            if (bombName != string.Empty)
            {
                mpManager.EnableBomb();

                // The same bomb adds one to the count; a different bomb replaces it with a count
                // of 1.
                if (bombName == mpManager.localPlayer.GetComponent<WeaponManager>().currentBomb)
                {
                    mpManager.localPlayer.GetComponent<WeaponManager>().bombAmount++;
                }
                else
                {
                    mpManager.localPlayer.GetComponent<WeaponManager>().currentBomb = bombName;
                    mpManager.localPlayer.GetComponent<WeaponManager>().bombAmount = 1;
                }
            }

            SoundManager.PlayRandomOnce(Camera.main.GetComponent<AudioSource>(), "OhYeah");


            if (!PhotonNetwork.isMasterClient)
            {
                // Hiding the sprite and collider stops a second local pickup while the RPC is in
                // flight.
                GetComponent<SpriteRenderer>().enabled = false;
                GetComponent<BoxCollider2D>().enabled = false;
                mpManager.TriggerRPC("DestroyPickup", PhotonTargets.All, this.GetComponent<PhotonView>().viewID); // Don't destroy it on our version of the object, instead call an RPC which destroys all of them for everyone at the same time.
            }
            else
            {
                spawnerParent.availableToSpawn = true;
                PhotonNetwork.Destroy(this.gameObject); // Otherwise we destroy immediately, because we are the master                            
            }
        }
    }

    public void DestroyObject()
    {
        // Called on every client, the removal happens only on the master or the view's owner.
        if (PhotonNetwork.isMasterClient || GetComponent<PhotonView>().isMine)
        {
            spawnerParent.availableToSpawn = true; // Just in case
            PhotonNetwork.Destroy(this.gameObject);
        }
    }

    public void Setup(PickupSpawner spawner)
    {
        spawnerParent = spawner;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
