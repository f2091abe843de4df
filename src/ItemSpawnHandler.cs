/*
 * Indexes the inspector's item spawn sets by mode name and, once SetMode has chosen one, spawns an
 * item at a randomly chosen spawner of that set.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSpawnHandler : MonoBehaviour
{

    [SerializeField]
    private ItemSpawnSet[] itemSpawnSets;
    [HideInInspector]
    public ItemSpawnSet currentSpawnSet;
    [HideInInspector]
    public Dictionary<string, ItemSpawnSet> spawnSets = new Dictionary<string, ItemSpawnSet>();
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < itemSpawnSets.Length; i++)
        {
            // Dictionary.Add throws on a repeated mode name, so each set needs its own mode.
            spawnSets.Add(itemSpawnSets[i].mode, itemSpawnSets[i]);
        }
    }

    public void SpawnItem()
    {
        // Picks one spawner; if it is still occupied, this call spawns nothing and does not try
        // another.
        int rand = Random.Range(0, currentSpawnSet.spawners.Length);
        if (currentSpawnSet.spawners[rand].availableToSpawn)
        {
            currentSpawnSet.spawners[rand].SpawnItem(currentSpawnSet.spawners[rand].transform.position);
        }
    }

    public void SetMode(string currentMode)
    {
        currentSpawnSet = spawnSets[currentMode];
    }

    // Update is called once per frame
    void Update()
    {

    }
}
