using UnityEngine;
using System.IO;

/// <summary>
/// Persistent single instance that saves a screenshot on right click, with a counter that survives
/// restarts.
/// </summary>
public class Screenshotter : MonoBehaviour {

    private static Screenshotter _instance = null;

    private static int screenShotIndex;

    public string folderName = "Screenshots";

    public int sizeMultiplier = 2;

        // Use this for initialization
    void Awake ()
    {
        // Creating the subfolder creates "Screenshots" with it on the first run.
        Directory.CreateDirectory("Screenshots/" + folderName);
         if (!_instance)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
	}

	void Start () {
	}

    void Update () {
        if (Input.GetMouseButtonDown(1))
        {
            screenShotIndex = PlayerPrefs.GetInt("ScreenshotIndex");
            Debug.Log("Taking Screenshot...");
            // The file lands in the folderName subfolder; sizeMultiplier scales the capture resolution.
            Application.CaptureScreenshot("Screenshots/" + folderName + "/" + Application.productName + screenShotIndex + ".png", sizeMultiplier);
            PlayerPrefs.SetInt("ScreenshotIndex", screenShotIndex + 1);
        }
    }

}
