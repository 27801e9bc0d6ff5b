/*
 * Instantiates a prefab, either loaded from a Resources path or passed in directly, under a parent
 * and returns a required component from it. The string overload of LoadGameObject goes through
 * Instantiate. DestroyChild removes the children of a transform, by default leaving inactive ones
 * alone.
 */
using UnityEngine;

public static class GoFunc
{
    // 使用资源路径加载一个游戏节点脚本，加载失败则返回null
    public static T LoadGameObject<T>(string prefabPath, Transform parent) where T : Component
    {
        GameObject obj = Instantiate(prefabPath, parent);
        if (!obj) return null;
        var comp = obj.GetComponent<T>();
        // A new instance that lacks T is destroyed before returning null, so a failed load leaves
        // no stray object under parent.
        if (!comp)
        {
            MonoBehaviour.Destroy(obj);
            return null;
        }
        return comp;
    }
    public static T LoadGameObject<T>(GameObject prefab, Transform parent) where T : Component
    {
        GameObject obj = MonoBehaviour.Instantiate<GameObject>(prefab, parent);
        if (!obj) return null;
        var comp = obj.GetComponent<T>();
        if (!comp)
        {
            MonoBehaviour.Destroy(obj);
            return null;
        }
        return comp;
    }

    // 使用预制加载一个游戏节点
    public static GameObject Instantiate(string prefabPath, Transform parent)
    {
        // prefabPath is relative to a Resources folder. A missing prefab returns null without
        // instantiating anything.
        GameObject obj = Resources.Load<GameObject>(prefabPath);
        if (!obj)
        {
            return null;
        }

        GameObject newGameObject = GameObject.Instantiate(obj, parent) as GameObject;

        return newGameObject;
    }
    
    public static void DestroyChild(Transform transform, bool bIgnoreInactive = true)
    {
        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // stable while looping.
        for(int i = 0; i < transform.childCount; ++i)
        {
            var childTran = transform.GetChild(i);
            if (bIgnoreInactive && !childTran.gameObject.activeSelf)
            {
                continue;
            }

            if (childTran)
            {
                MonoBehaviour.Destroy(childTran.gameObject);
            }
        }
    }
}
