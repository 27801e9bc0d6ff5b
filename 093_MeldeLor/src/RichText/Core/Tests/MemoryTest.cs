/*
 * Manual memory check wired to three UI buttons: create 100 prefab instances under Root, destroy
 * Root's children, and force a garbage collection.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RichText.Core.Tests
{
	internal class MemoryTest:MonoBehaviour
	{
        public Transform Root;
        public GameObject Prefab;

        public  Button BtnCreate;
        public  Button BtnDestroy;
        public Button BtnCollect;
        private void Awake()
        {
            BtnCreate.onClick.AddListener(() =>
            {
                for (int i = 0; i < 100; i++)
                {
                    var go=Instantiate(Prefab);
                    go.transform.SetParent(Root,false);
                }
            });

            BtnDestroy.onClick.AddListener(() =>
            {
                // Destroy takes effect at the end of the frame, so childCount stays the same
                // during the loop and every child is visited.
                for (int i = 0; i < Root.childCount; i++)
                {
                    Destroy(Root.GetChild(i).gameObject);
                }
            });

            BtnCollect.onClick.AddListener(() =>
            {
                System.GC.Collect();
            });
        }
	}
}
