/*
 * Parks its object at a far-off position at start, and again once timerLimit seconds have passed
 * since Init reset the timer.
 */
using UnityEngine;

public class FlashTimer : MonoBehaviour {
	private float timer = 0;

	public float timerLimit = 0.1f;

	void Start () {
		transform.position = new Vector2(-900000,-900000);
	}

	public void Init(){
		timer = 0;
	}
	
	void Update () {
		timer += Time.deltaTime;

		if(timer > timerLimit) {
			transform.position = new Vector2(-900000,-900000);
		}
	}
}
