/*
 * Looks up the multiplayer manager on start and resets a round timer to zero whenever enabled.
 */
using UnityEngine;
using UnityEngine.UI;


public class InGame : MonoBehaviour
{
    float pickupSpawnTimer;
    MultiplayerManager _mpManager;
    double _roundTimer = 0;

    void Start()
    {
		_mpManager = GameObject.Find ("MultiplayerManager").GetComponent<MultiplayerManager> ();
    }

    void OnEnable()
    {
        _roundTimer = 0;
    }

    void Update()
    {

    }
}
