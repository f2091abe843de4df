/*
 * Holds rich-text, colour-tagged prefixes that label log messages from the master, the local
 * player, other players and drones.
 */
using UnityEngine;

public class DBF : MonoBehaviour
{

    public static string MASTER = "<b><color=blue>[Master]</color></b>";
    public static string LOCAL = "<b><color=cyan>[Local Player]</color></b>";
    public static string OTHER = "<b><color=red>[Other Player]</color></b>";
    public static string DRONE = "<b><color=grey>[Drone]</color></b>";
}
