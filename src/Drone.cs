using UnityEngine;

/// <summary>
/// A player's drone. Only the owner's copy moves and fires; the others follow it through the
/// prefab's PhotonTransformView.
/// </summary>
public class Drone : Photon.MonoBehaviour
{
    public int health = 100;
    public float speed = 150f;
    public float fireRate = 1f;
    public float range = 200f;
    public int damage = 10;

    MultiplayerManager mpManager;
    Transform owner;
    int ownerViewID;
    float fireTimer;
    Vector2 followOffset = new Vector2(30f, 30f);

    /// <summary>
    /// Called on the owner's device right after the drone is instantiated.
    /// </summary>
    public void Initialise(Transform owner, int ownerViewID)
    {
        this.owner = owner;
        this.ownerViewID = ownerViewID;
        mpManager = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerManager>();
        mpManager.currentDrone = this;
    }

    void Update()
    {
        if (!photonView.isMine)
        {
            return;
        }

        transform.position = Vector2.MoveTowards(transform.position, (Vector2)owner.position + followOffset, speed * Time.deltaTime);

        // Holds fire outside a round, as the players do.
        if (mpManager.GetMainMenu.gameState != GameState.InGameScreen)
        {
            return;
        }

        fireTimer += Time.deltaTime;
        if (fireTimer >= fireRate)
        {
            Transform target = FindTarget();
            if (target != null)
            {
                fireTimer = 0;
                mpManager.SendDroneShotData(((Vector2)(target.position - transform.position)).normalized, ownerViewID);
                mpManager.SendHitData(target.position, target.GetComponent<PhotonView>().viewID, damage, "Enemy");
            }
        }
    }

    /// <summary>
    /// The nearest "Enemy" within range, or null.
    /// </summary>
    Transform FindTarget()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        Transform target = null;
        float closestDistance = range;
        for (int i = 0; i < enemies.Length; i++)
        {
            float distance = Vector2.Distance(transform.position, enemies[i].transform.position);
            if (distance <= closestDistance)
            {
                closestDistance = distance;
                target = enemies[i].transform;
            }
        }
        return target;
    }

    /// <summary>
    /// Runs on the owner's device, where this is mpManager.currentDrone.
    /// </summary>
    public void TakeDamage(int damageAmount)
    {
        health -= damageAmount;
        if (health <= 0)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }
}
