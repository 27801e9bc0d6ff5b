/*
 * Lets code that is not a MonoBehaviour run coroutines by lazily creating a host GameObject
 * carrying this component and marking it DontDestroyOnLoad, so running loads survive scene
 * changes. The static StartCoroutine hides the inherited instance method and forwards to that
 * host.
 */
using UnityEngine;
using System.Collections;

namespace ABFactory
{
    /// <summary>
    /// 协程管理器，若不存在挂载该脚本的对象则自动创建。
    /// </summary>
    public class CoroutineMgr : MonoBehaviour
    {
        private static CoroutineMgr coroutineManager = null;
        public static MonoBehaviour Instance
        {
            get
            {
                // 如果是 null 则创建一个对象
                if (coroutineManager == null)
                {
                    coroutineManager = (new GameObject("AssetBundleFactoryCoroutineMgr")).AddComponent<CoroutineMgr>();
                    DontDestroyOnLoad(coroutineManager);
                }
                return coroutineManager;
            }
        }

        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            return Instance.StartCoroutine(routine);
        }
    }
}
