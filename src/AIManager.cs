/*
 * Keeps one AIManager alive across scene loads and holds shared static settings.
 */
using UnityEngine;

public class AIManager : MonoBehaviour {
	public static CloudRegionCode cloudRegion;

	public static AIManager Instance { get; private set; }

	public static bool isAI = false;
	
	// ------------------------------------------------------------------------------------------
	
	void Awake() {
		// Any later copy destroys its own GameObject at once, so the first one stays as Instance.
		if(Instance != null){
			DestroyImmediate(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
