/*
 * On start, shows SuccessEffect and places under it the preloaded prefab that ReplaceEffectDic
 * maps to SuccessEffect's name. Three seconds later it hides SuccessEffect.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using UnityEngine;
using File = System.IO.File;

class Effect : MonoBehaviour
{
    public GameObject SuccessEffect;
    private void Start()
    {
        if (this.gameObject.activeInHierarchy)
        {
            SuccessEffect.SetActive(true);
            foreach (var item in WorldSearch.UI.ReplacedAssetsConfig.ReplaceEffectDic)
            {
                if ((string)item.Key == SuccessEffect.name)
                {
                    // Null if that Guid has not been loaded into the Download cache.
                    GameObject icon = Download.Instance().GetObj((string)item.Value) as GameObject;
                    GameObject.Instantiate(icon, SuccessEffect.transform);
                }
            }
        }

        // Scheduled by method name, so renaming Close breaks the hide.
        Invoke("Close", 3);
    }
    private void Close()
    {
        this.SuccessEffect.SetActive(false);
    }
}
