/*
 * Pairs a submode string, such as "kh", with player spawn Transforms.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSpawnSet
{
    public string mode;
    public Transform[] positions;
}
