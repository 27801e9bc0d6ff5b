/*
 * Wires the scene's Back button to deactivate the lk object; Start finds Back and LookWord by
 * name, so both must exist and be active when it runs.
 */
using UnityEngine;
using UnityEngine.UI;
using WorldSearch.UI;
using LitJson;

public class LookWord : MonoBehaviour {
    public GameObject lk;
    Button Back;
    Image LookWordImage;
    void Start()
    {       
        Back = GameObject.Find("Back").GetComponent<Button>();
        LookWordImage = GameObject.Find("LookWord").GetComponent<Image>();
        Back.onClick.AddListener(() => lk.SetActive(false));
    }

    // Update is called once per frame
    void Update () {
		
	}
}
