/*
 * Maps player spawn sets to mode names and returns a random spawn position from the set chosen by
 * SetMode.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerSpawnHandler : MonoBehaviour
{

    [SerializeField]
    private PlayerSpawnSet[] playerSpawnSets;
    public PlayerSpawnSet currentSpawnSet;
    public Dictionary<string, PlayerSpawnSet> spawnSets = new Dictionary<string, PlayerSpawnSet>();
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < playerSpawnSets.Length; i++)
        {
            spawnSets.Add(playerSpawnSets[i].mode, playerSpawnSets[i]);
        }
    }

    public Vector2 NextSpawnPoint()
    {
        Debug.Log("Now Spawning.  Current Mode: " + currentSpawnSet.mode);
        // Integer Random.Range excludes its upper limit, so every position can be picked; an empty
        // set fails at the index.
        return currentSpawnSet.positions[Random.Range(0, currentSpawnSet.positions.Length)].position;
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
