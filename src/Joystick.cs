using UnityEngine;

/// <summary>
/// On-screen stick; deltaX and deltaY are its offset from the centre.
/// </summary>
public class Joystick : MonoBehaviour
{
    public float deltaX;
    public float deltaY;
}
