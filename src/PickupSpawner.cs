/*
 * Spawns a pickup chosen by weighted chance. Start turns each distributionRatio into a cumulative
 * upper bound between 0 and 1, and SpawnItem instantiates the first pickup whose bound reaches a
 * random value. availableToSpawn stays false until the spawned Powerup sets it back.
 */
using UnityEngine;
using System;

public class PickupSpawner : MonoBehaviour
{
    public bool availableToSpawn = true;
    private float _totalRatio;
    [Serializable]
    public struct Pickup
    {
        public PickupType pickupType;
        public float distributionRatio;
    }

    public Pickup[] pickups;
    private float finalFloat;

    private float setParentTimer;
    private bool readyToSetParent;

    void Start()
    {
        for (int i = 0; i < pickups.Length; i++)
        {
            _totalRatio += pickups[i].distributionRatio;
        }

        // Sorted ascending, then rewritten as running totals divided by the sum: ratios 1 and 3
        // (total 4) become bounds 0.25 and 1.
        Array.Sort(pickups, (Pickup pickup1, Pickup pickup2) => pickup1.distributionRatio.CompareTo(pickup2.distributionRatio));

        float previousGroupUpperBound = 0f;

        for (int i = 0; i < pickups.Length; i++)
        {
            pickups[i].distributionRatio = previousGroupUpperBound + (1.0f / _totalRatio) * pickups[i].distributionRatio;
            previousGroupUpperBound = pickups[i].distributionRatio;
        }
    }
    public void SpawnItem(Vector2 pos)
    {
        float value = UnityEngine.Random.value;
        foreach (Pickup item in pickups)
        {
            // Once a pickup spawns, availableToSpawn is false, so later bounds in the loop that
            // also cover the value spawn nothing more.
            if (value <= item.distributionRatio && availableToSpawn)
            {

                PhotonNetwork.Instantiate(item.pickupType.ToString(), pos, Quaternion.identity, 0).GetComponent<Powerup>().Setup(this.gameObject.GetComponent<PickupSpawner>());// Spawn item, and give it reference to spawner that created it (used to set spawner to available)

                readyToSetParent = true;
                availableToSpawn = false;
            }
        }
    }
}
