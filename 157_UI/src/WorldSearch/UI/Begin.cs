using UnityEngine;
using UnityEngine.SceneManagement;

namespace WorldSearch.UI
{
    class Begin : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            // Init runs before LoadAllAssets, and the main scene loads once progress reaches 1.
            Download.Instance().Init();
            Download.Instance().LoadAllAssets();
        }

        // Update is called once per frame
        void Update()
        {
            if (Download.Instance().GetProgress() >= 1)
            {
                // The load is requested each frame until the scene changes.
                SceneManager.LoadScene(1);//加载主场景
            }
        }
    }
}
