/*
 * Holds colour arrays for deathmatch and team deathmatch modes; the class has no logic of its own.
 */
using UnityEngine;

public class ColourList : MonoBehaviour {
	public Color[] deathmatchColours;
	public Color[] teamDeathmatchColours;
}
