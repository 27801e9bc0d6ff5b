using UnityEngine;


namespace MeldeLor.UI
{
    #region event declare


    /// <summary>
    /// Transition dispatched Event information of sprite asset.
    /// </summary>
    [System.Serializable]
    public class SpriteValueChange : UnityEngine.Events.UnityEvent<Sprite, TranstionStaus> { }

    /// <summary>
    /// Transition dispatched Event information of sprite path which is a string. 
    /// </summary>
    [System.Serializable]
    public class SpritePathChangeEvent : UnityEngine.Events.UnityEvent<string, TranstionStaus> { }
    /// <summary>
    ///  Transition dispatched Event information of sprite asset
    /// </summary>
    [System.Serializable]
    public class SpriteBlockChangeEvent : UnityEngine.Events.UnityEvent<Sprite, TranstionStaus> { }



    #endregion
}
