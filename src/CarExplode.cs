/*
 * A networked land mine. When an Enemy-tagged collider enters its trigger on the owning client, an
 * alarm starts and the owner counts down explosionTimer. On reaching zero, the owner reports
 * distance-scaled damage to MultiplayerManager for each enemy in line of sight within 150 units.
 * The alarm flag, the exploded flag and the position reach other clients through
 * OnPhotonSerializeView, so remote copies only play the explosion animation. explosionCheck makes
 * the explosion run once per client.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarExplode : Photon.MonoBehaviour
{

    public float explosionTimer;
    private bool alarmTriggered;
    public Sprite beforeExplosion;
    public Sprite afterExplosion;
    public PhotonView photonView;
    private bool exploded;
    private bool explosionCheck;
    public LayerMask explosionMask;
    MultiplayerManager mpManager;
    public float maxDamage;
    public Animator animator;
    public int parentViewID;

    void Start()
    {
        // Found by name, so a GameObject called MultiplayerManager must exist in the scene when
        // the mine starts.
        mpManager = GameObject.Find("MultiplayerManager").GetComponent<MultiplayerManager>();
    }


    void Update()
    {
        // Once the alarm has gone off, the owner counts down to the explosion.
        if (alarmTriggered && !exploded && photonView.isMine)
        {
            explosionTimer -= Time.deltaTime;
            if (explosionTimer <= 0)
            {
                exploded = true;
            }
        }

        // Owner branch: runs once, on the frame exploded becomes true, and is the only place
        // damage is reported.
        if (!explosionCheck && exploded && photonView.isMine)
        {
            explosionCheck = true;
            animator.SetBool("Explode", true);
            Collider2D[] playersInExplosion = Physics2D.OverlapCircleAll(transform.position, 150, explosionMask);
            List<Transform> alreadyHit = new List<Transform>();

            foreach (Collider2D player in playersInExplosion)
            {
                // The raycast stops at the first collider on the mask along this line. A nearer
                // masked object is what gets tested for the Enemy tag, once however many rays reach it.
                RaycastHit2D hit = Physics2D.Raycast(transform.position, player.transform.position - transform.position, 150, explosionMask);
                // alreadyHit keeps one damage report per transform when several rays end on the
                // same object.
                if (hit.collider != null && !alreadyHit.Contains(hit.transform))
                {
                    alreadyHit.Add(hit.transform);
                    if (hit.transform.tag == "Enemy")
                    {
                        Debug.Log("Enemy hit with BOMB");
                        if (photonView.isMine)
                        {
                            // Damage falls off linearly from maxDamage at the centre to zero at
                            // 150 units and is truncated to int; with maxDamage 100 and a hit
                            // point 30 units away, 100 / 150 * 120 gives 80.
                            mpManager.BombHitData(hit.point, parentViewID, hit.transform.GetComponent<PhotonView>().viewID, (int)((maxDamage / 150) * (150 - Vector2.Distance(hit.point, transform.position))));

                        }
                    }

                }
            }
        }
        else if (!explosionCheck && exploded)
        {
            // Non-owners learn of exploded from the stream and only play the animation.
            explosionCheck = true;
            animator.SetBool("Explode", true);
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Enemy")
        {
            if (photonView.isMine)
            {
                Debug.Log("Land Mine HIT!");
                alarmTriggered = true;

            }

        }
    }
    /// <summary>
    /// Write and read order must match: alarm flag, exploded flag, then position.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(alarmTriggered);
            stream.SendNext(exploded);
            stream.SendNext(transform.position);
        }
        else
        {
            alarmTriggered = (bool)stream.ReceiveNext();
            exploded = (bool)stream.ReceiveNext();
            transform.position = (Vector3)stream.ReceiveNext();
        }
    }

    public void DestroyMine()
    {
        PhotonNetwork.Destroy(gameObject);
    }
}
