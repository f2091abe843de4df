/*
 * Pulses the image's alpha as the sine of a counter that grows by ebbRate each frame, so the pulse
 * speed depends on frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlowPulse : MonoBehaviour {
	public Image image;

	Color colour;
	float alpha = 1;
	public float ebbRate = 0.01f;

	void Start () {
		colour = image.color;
	}
	
	void Update () {
		alpha += ebbRate;
	
		colour.a = Mathf.Sin(alpha);
	
		image.color = colour;
	}
}
