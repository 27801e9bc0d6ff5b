using UnityEngine;

/// <summary>
/// Spins the object one full turn in about one second, then resets its rotation and disables
/// itself. Enabling it again replays the spin.
/// </summary>
public class WordRotate : MonoBehaviour
{
    // Use this for initialization
    float time;
    void Start()
    {
        time = 0;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        
        gameObject.transform.Rotate(Vector3.forward, 360 * Time.deltaTime);

        if (time >= 1)
        {
            time = 0;
            // A default Quaternion is all zeros, not identity.
            gameObject.transform.rotation = new Quaternion();
            gameObject.GetComponent<WordRotate>().enabled = false;
        }
    }
}
