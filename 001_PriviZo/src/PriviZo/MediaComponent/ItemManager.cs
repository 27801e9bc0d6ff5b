/*
 * Keeps one process-wide registry that maps each scene GameObject to its video or audio item
 * component. Add and Remove calls keep the media camera in step: after every call it is switched
 * off when both maps are empty and on otherwise. Reading MediaResources.MediaCamera there loads
 * the camera if it is not yet loaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.MediaComponent
{
  class ItemManager
  {
    private static ItemManager instance = null;

    private static object locker = new object();

    private ItemManager()
    {
     
    }

    internal static ItemManager Instance
    {
      get
      {
        // Double-checked lock: the outer test skips locking once the instance exists, and the
        // inner test stops two threads that both saw null from creating two instances.
        if (instance == null)
        {
          lock (locker)
          {
            if (instance == null)
            {
              instance = new ItemManager();
            }
          }
        }

        return instance;
      }
    }

    // ItemVideo字典
    private Dictionary<GameObject, ItemVideo> dicItemVideo = new Dictionary<GameObject, ItemVideo>();
    /// <summary>
    /// Hands out the live dictionary, not a copy; changes made through it do not run the camera
    /// toggle that the Add and Remove methods run.
    /// </summary>
    public Dictionary<GameObject, ItemVideo> DicItemVideo
    {
        get
        {
            return dicItemVideo;
        }
    }

    // ItemAudio字典
    private Dictionary<GameObject, ItemAudio> dicItemAudio = new Dictionary<GameObject, ItemAudio>();
    public Dictionary<GameObject, ItemAudio> DicItemAudio
    {
        get
        {
            return dicItemAudio;
        }
    }

    // ItemAudio
    internal void AddItemAudio(GameObject objItemAudio, ItemAudio itemAudio)
    {
        // A GameObject that is already registered keeps its first component, so a second Add for
        // it is ignored, yet the camera check still runs.
        if (!dicItemAudio.ContainsKey(objItemAudio))
        {
            dicItemAudio.Add(objItemAudio, itemAudio);
        }

        CheckDicIsEmpty();
    }

    public void RemoveItemAudio(GameObject objItemAudio)
    {
        if (dicItemAudio.ContainsKey(objItemAudio))
        {
            dicItemAudio.Remove(objItemAudio);
        }

        CheckDicIsEmpty();
    }

    internal ItemAudio GetItemAudio(GameObject objItemAudio)
    {
        if (dicItemAudio.ContainsKey(objItemAudio))
        {
            return dicItemAudio[objItemAudio];
        }
        else
            return null;
    }

    // ItemVideo
    internal void AddItemVideo(GameObject objItemVideo, ItemVideo itemVideo)
    {
        if (!dicItemVideo.ContainsKey(objItemVideo))
        {
            dicItemVideo.Add(objItemVideo, itemVideo);
        }
        CheckDicIsEmpty();
    }

    internal void RemoveItemVideo(GameObject objItemVideo)
    {
      if (dicItemVideo.ContainsKey(objItemVideo))
      {
        dicItemVideo.Remove(objItemVideo);
      }
      CheckDicIsEmpty();
    }

    // 为了护眼可见距离修改脚本
    private void CheckDicIsEmpty()
    {
      // For example, removing the last video while one audio item remains leaves counts of 0 and
      // 1, so the camera stays active.
      if (dicItemVideo.Count == 0 && dicItemAudio.Count == 0)
      {
        MediaResources.MediaCamera.gameObject.SetActive(false);
      }
      else
      {
          MediaResources.MediaCamera.gameObject.SetActive(true);
      }
    }

    internal ItemVideo GetItemVideo(GameObject objItemVideo)
    {
      if (dicItemVideo.ContainsKey(objItemVideo))
      {
        return dicItemVideo[objItemVideo];
      }
      else
        return null;
    }

  }
}
