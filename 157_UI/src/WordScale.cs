/*
 * Enlarges the RectTransform of child index 3 to 1.5 times its size for about one second of frame
 * time, then restores scale 1 and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class WordScale : MonoBehaviour
{

    // Use this for initialization
    float time;
    float perFont;
    void Start()
    {
        time = 0;
        perFont = transform.GetChild(3).GetComponent<Text>().fontSize;
    }

    // Update is called once per frame
    void Update()
    {
        // time is reset to 0 at the end, so re-enabling the component plays the effect again.
        time += Time.deltaTime;
        transform.GetChild(3).GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1);

        if (time >= 1)
        {
            time = 0;
            transform.GetChild(3).GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

            gameObject.GetComponent<WordScale>().enabled = false;
        }
    }
}
