/*
 * Cycles the attached Image through the image sprites, showing the next one each time timeStep
 * seconds of frame time have built up.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationLooper : MonoBehaviour
{
    public Sprite[] image;
    public float timeStep;
    float timer = 0;
    int imageIndex = 0;
    
    
    // Use this for initialization
    void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
        timer += Time.deltaTime;

        if (timer >= timeStep)
        {
            
            // Wraps from the last index back to 0; with three sprites the shown order is 1, 2, 0,
            // 1, because the first swap already moves past index 0.
            if(imageIndex < image.Length - 1)
            {
                imageIndex += 1;
            }
            else
            {
                imageIndex = 0;
            }
            
            gameObject.GetComponent<Image>().sprite = image[imageIndex];

            timer = 0;
        }
    }
}
