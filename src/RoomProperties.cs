/*
 * Holds the index of the current room for other components to read.
 */
using UnityEngine;

public class RoomProperties : MonoBehaviour
{
    public int currentRoomIndex;
}
