/*
 * Defines the abstract base for scene nodes that wrap a Unity GameObject and load asynchronously.
 * Each node gets a fresh GUID and a placeholder GameObject on construction. Subclasses implement
 * ProtectedLoad and report back by assigning Progress and IsSuccess, whose setters raise the
 * progress and completion notifications. Parent and child links are stored as GUID strings and
 * resolved through a weakly referenced RootNode. Replacing RealObject carries transform, hierarchy
 * slot, child objects, name and Lua binder over from the old object. Destroy defers releasing the
 * GameObject while a load is running, and the later completion cleans it up.
 */
namespace GUISceneManager
{
  using System;
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.Events;

  internal delegate void InternalSceneNodeEvent(SceneNode node);
  // InternalProgressEvent, InternalLoadSaveEvent and InternalChildEvent: one copy each, in ISceneNodeFactory.cs.

  /// <summary>
  /// 场景节点的基类
  /// </summary>
  internal abstract class SceneNode
  {
    #region 一些常数定义
    /// <summary>
    /// Prefix of the placeholder name set in the constructor; InheritChildren compares against
    /// prefix plus type string to decide whether an old name is worth keeping.
    /// </summary>
    private static readonly string LOADINGPREFIX = "Loading...";
    #endregion

    #region 事件代理
    /// <summary>
    /// 读完XML的事件
    /// </summary>
    private event InternalLoadSaveEvent XmlReadFinishedHandler;
    /// <summary>
    /// 加载完成后执行一系列动作的事件
    /// </summary>
    private event InternalLoadSaveEvent LoadFinishedHandler;
    /// <summary>
    /// 加载过程中，用于大幅度通知进度的事件
    /// </summary>
    private event InternalProgressEvent ProgressUpdatedHandler;
    /// <summary>
    /// 子节点挂载事件
    /// </summary>
    private event InternalChildEvent ChildMountedHandler;
    /// <summary>
    /// 子节点移除事件
    /// </summary>
    private event InternalChildEvent ChildRemovedHandler;

    /// <summary>
    /// 结束加载的事件，给GUISystem内部使用的
    /// </summary>
    private event InternalLoadSaveEvent InternalLoadFinishedHandler;

    #endregion

    #region 事件声明
    /// <summary>
    /// Public add/remove wrappers over private handler fields; keeping the fields private lets
    /// Destroy drop subscribers by assigning null.
    /// </summary>
    public event InternalLoadSaveEvent XmlReadFinished
    {
      add { XmlReadFinishedHandler += value; }
      remove { XmlReadFinishedHandler -= value; }
    }

    public event InternalLoadSaveEvent LoadFinished
    {
      add { LoadFinishedHandler += value; }
      remove { LoadFinishedHandler -= value; }
    }

    public event InternalProgressEvent ProgressUpdated
    {
      add { ProgressUpdatedHandler += value; }
      remove { ProgressUpdatedHandler -= value; }
    }

    public event InternalChildEvent ChildMountedEvent
    {
      add { ChildMountedHandler += value; }
      remove { ChildMountedHandler -= value; }
    }

    public event InternalChildEvent ChildRemovedEvent
    {
      add { ChildRemovedHandler += value; }
      remove { ChildRemovedHandler -= value; }
    }

    public event InternalLoadSaveEvent InternalLoadFinished
    {
      add { InternalLoadFinishedHandler += value; }
      remove { InternalLoadFinishedHandler -= value; }
    }
    #endregion

    #region 外部回调
    /// <summary>
    /// Per-call callbacks taken from Load(string, ...); they run before the subscribed events and
    /// can be dropped on their own through ClearLoadSaveProgressEvent.
    /// </summary>
    protected InternalLoadSaveEvent LoadFinishedCallback;
    protected InternalProgressEvent ProgressUpdatedCallback;

    #endregion

    #region 基本属性
    /// <summary>
    /// Replaced in the constructor by a new GUID; parent links, child lists and RootNode lookups
    /// all key on this string.
    /// </summary>
    public string Guid = "";
    public SceneNodeType Type { get; private set; }

    private float progress = 0;
    public float Progress
    {
      get { return progress; }
      set
      {
        // Every assignment raises progress notifications, even when the value is unchanged.
        progress = value;
        this.FireProgressUpdatedEvent();
      }
    }

    /// <summary>
    /// 在销毁的时候是否已经在加载中，如果在加载中，销毁的时候就不需要设置GameObject为空。我们会监听异步加载完成的事件，
    /// 然后自动释放资源
    /// </summary>
    private bool isDeletedLater = false;

    protected bool isSuccess = false;
    public bool IsSuccess
    {
      get { return isSuccess; }
      // Assigning this is how a subclass signals that loading ended: false renames RealObject to
      // the type name followed by " Failed", and completion fires either way.
      set
      {
        isSuccess = value;
        if (!isSuccess)
        {
          this.RealObject.name = this.Type.ToString() + " Failed";
        }
        this.FireLoadFinishedEvent();
      }
    }

    /// <summary>
    /// Set by Load(string, ...) and cleared in FireLoadFinishedEvent unless a destroy was deferred.
    /// </summary>
    public bool IsLoading = false;

    public LoadMode mode = LoadMode.Default;
    #endregion

    #region 节点关系
    /// <summary>
    /// Held weakly so a node does not keep its root alive; the getter returns null when nothing was
    /// assigned or the root was collected.
    /// </summary>
    private System.WeakReference rootSceenNode = null;
    /// <summary>
    /// 节点的根节点弱反射引用
    /// </summary>
    public RootNode RootSceneNode
    {
      get
      {
        if (this.rootSceenNode?.Target != null)
        {
          return this.rootSceenNode.Target as RootNode;
        }
        return null;
      }
      set
      {
        this.rootSceenNode = new WeakReference(value);
      }
    }

    private string parentID = "";

    /// <summary>
    /// 节点的父节点
    /// </summary>
    public SceneNode Parent
    {
      // Resolved by ID on every read, so it is null once the root is gone or no longer holds the
      // parent.
      get { return this.RootSceneNode?.GetSceneNode(this.parentID); }
    }

    /// <summary>
    /// The list order is the child order; MoveChild reorders it.
    /// </summary>
    private List<string> childrenIDs = new List<string>();
    /// <summary>
    /// A List of Children's GUIDs, just for diagnosing issue. Do not invoke this method to do something logistics issue.
    /// </summary>
    public List<string> ChildGuids { get { return new List<string>(childrenIDs); } }

    /// <summary>
    /// 节点的子节点
    /// </summary>
    public virtual List<SceneNode> Children
    {
      get
      {
        // Built fresh on each read; IDs the root no longer contains are skipped, so the result can
        // be shorter than ChildGuids.
        List<SceneNode> children = new List<SceneNode>();
        var root = this.RootSceneNode;
        foreach (var sceneid in childrenIDs)
        {
          if (root.IsContainSceneNode(sceneid))
          {
            children.Add(this.RootSceneNode.GetSceneNode(sceneid));
          }
        }
        return children;
      }
    }

    /// <summary>
    /// SetParent的时候，传入父结点的GameObject
    /// </summary>
    public void SetParent(GameObject parent, bool worldPositionStays = true, bool setGameObjectHierarchy = true)
    {
      // Remove Parent
      var oldParent = this.Parent;
      // The node always leaves its current parent first, so passing the same parent again removes
      // its ID and re-appends it at the end.
      if (oldParent != null)
      {
        oldParent.RemoveChild(this);
      }
      if (parent != null)
      {
        // Find SceneNode using GameObject.
        var newParentNode = SceneUtil.FindSceneNode(parent);
        parentID = newParentNode.Guid;
        // With setGameObjectHierarchy false only the logical link changes and the Unity hierarchy
        // is left as is.
        if (this.RealObject.transform.parent != parent.transform && setGameObjectHierarchy)
        {
          this.RealObject.transform.SetParent(parent.transform, worldPositionStays);
        }
        newParentNode.AddChild(this);
      }
      else
      {
        // Detach
        parentID = "";
        // Detaching always clears the Unity parent too, regardless of setGameObjectHierarchy.
        this.RealObject.transform.SetParent(null);
      }
    }

    protected void AddChild(SceneNode child)
    {
      // Appends with no duplicate check, then tells ChildMountedEvent subscribers about this
      // parent and the child.
      this.childrenIDs.Add(child.Guid);
      ChildMountedHandler?.Invoke(this, child);
    }

    protected void RemoveChild(SceneNode child)
    {
      // List.Remove drops only the first matching ID.
      childrenIDs.Remove(child.Guid);
      ChildRemovedHandler?.Invoke(this, child);
    }

    internal void MoveChild(string guid, int newIndex)
    {
      // Example: with three children and newIndex 7, newIndex is clamped to 2 and the GUID is
      // moved to the end. A GUID not in the list is still inserted, growing it.
      if (newIndex < 0)
        throw new ArgumentOutOfRangeException("newIndex", newIndex, "newIndex should >= 0");
      if (newIndex >= childrenIDs.Count)
        newIndex = Math.Max(0, childrenIDs.Count - 1);
      childrenIDs.Remove(guid);
      childrenIDs.Insert(newIndex, guid);
    }
    #endregion

    private GameObject realObject = null;
    public GameObject RealObject
    {
      get
      {
        return realObject;
      }
      set
      {
        var oldObject = realObject;
        // Assigned before the Inherit calls because they write to realObject, meaning the new
        // object.
        this.realObject = value;
        if (oldObject != null)
        {
          this.InheritBasicalComponents(oldObject);
          this.InheritChildren(oldObject);
          this.InheritLuaComponent(oldObject);
          // Remove tag component.
          oldObject.GetComponent<SceneNodeTagComponent>().DestroySafely();
        }
        // Attach tag component to new object. Assume new object is non-null.
        SceneNodeTagComponent tag = realObject.GetComponent<SceneNodeTagComponent>();
        if (tag == null)
        {
          tag = realObject.AddComponent<SceneNodeTagComponent>();
        }
        tag.SceneNode = this;
      }
    }

    internal string buildParam = null;
    /// <summary>
    /// 用于收集XML属性使用的。
    /// </summary>
    public virtual string BuildParam
    {
      get { return buildParam; }
      set { this.buildParam = value; }
    }

    public SceneNode(SceneNodeType type)
    {
      this.Guid = System.Guid.NewGuid().ToString();
      this.Type = type;
      // Goes through the RealObject setter, so the placeholder gets its tag component at once;
      // there is no old object to inherit from.
      this.RealObject = new GameObject(LOADINGPREFIX + SceneUtil.SceneNodeType2String(this.Type));
    }

    // ---------------------------- 异步操作的定义 ---------------
    public void Load(string buildParam, LoadMode mode, InternalLoadSaveEvent loadFinished = null,
        InternalProgressEvent progressUpdated = null, System.Object data = null)
    {
      // Status, parameters and callbacks are stored before ProtectedLoad so a completion reported
      // during that call already sees them.
      IsLoading = true;
      this.isSuccess = false;
      this.buildParam = buildParam;
      this.mode = mode;
      this.LoadFinishedCallback = loadFinished;
      this.ProgressUpdatedCallback = progressUpdated;
      this.ProtectedLoad(data);
    }

    /// <summary>
    /// GUISystem有意留存了Load*****Event用于清除UIInitializationEvent用来解耦合，避免一些刷新的代码执行
    /// 两败
    /// </summary>
    internal void ClearLoadSaveProgressEvent()
    {
      // Drops only the per-call callbacks; subscribed events stay attached.
      LoadFinishedCallback = null;
      ProgressUpdatedCallback = null;
    }

    public abstract List<string> GetDependResourceIDs();
    protected abstract void ProtectedLoad(System.Object data = null);

    public virtual void Load()
    {
      // Reloads only a node left in a non-default mode, such as after Unload; ProtectedLoad gets
      // no data and IsLoading and the stored callbacks are not reset, so the earlier callbacks
      // fire again.
      if (this.mode != LoadMode.Default)
      {
        this.mode = LoadMode.Default;
        this.ProtectedLoad();
      }
    }

    public virtual void Unload()
    {
      // Switching to Memory swaps in an empty GameObject; through the setter it inherits
      // transform, children, name and Lua binder, and the old object loses its tag. Repeated calls
      // do nothing while mode is Memory.
      if (this.mode != LoadMode.Memory)
      {
        this.mode = LoadMode.Memory;
        this.RealObject = new GameObject();
      }
    }

    public virtual void Destroy()
    {
      // A node still loading keeps its GameObject; FireLoadFinishedEvent then removes the tag
      // component and skips all completion notifications.
      if (this.IsLoading)
      {
        isDeletedLater = true;
      }

      // Subscribers are told before teardown, while parent and children can still be resolved.
      this.RootSceneNode?.FireBeforeDeleteSceneNodeEvent(this);

      // Remove Parent.
      this.SetParent(null);

      // Children resolves through the root, so the children are destroyed before this node is
      // removed from it.
      foreach (var child in this.Children)
      {
        child.Destroy();
      }

      if (realObject != null && !isDeletedLater)
      {
        realObject.GetComponent<SceneNodeTagComponent>().DestroySafely();
        realObject = null;
      }
      this.RootSceneNode?.RemoveSceneNode(this);

      this.LoadFinishedHandler = null;
      this.ProgressUpdatedHandler = null;
      this.ChildMountedHandler = null;
      this.ChildRemovedHandler = null;
      this.InternalLoadFinishedHandler = null;
    }

    internal void InheritBasicalComponents(GameObject obj)
    {
      // Copies world position and rotation, then reparents into the old object's parent at the
      // same sibling index so the replacement takes its slot.
      if (obj.transform != null && realObject.transform != null)
      {
        // 标准GameObject做初始化
        this.RealObject.transform.position = obj.transform.position;
        this.RealObject.transform.rotation = obj.transform.rotation;
        this.RealObject.transform.localScale = obj.transform.lossyScale;
      }
      Transform parent = obj.transform.parent;
      if (parent != null)
      {
        int siblingIndex = obj.transform.GetSiblingIndex();
        realObject.transform.SetParent(parent, true);
        realObject.transform.SetSiblingIndex(siblingIndex);
      }

      // 子组件的临时保存列表
      RectTransform oldRtf, newRtf;

      oldRtf = obj.GetComponent<RectTransform>();
      newRtf = realObject.GetComponent<RectTransform>();
      // A RectTransform is added only when the old object had one.
      if (oldRtf != null && newRtf == null)
      {
        newRtf = realObject.AddComponent<RectTransform>();
      }
      if (oldRtf != null && newRtf != null)
      {
        // UI.RectTransform
        newRtf.position = oldRtf.position;
        newRtf.rotation = oldRtf.rotation;
        newRtf.localScale = oldRtf.localScale;
        newRtf.anchorMax = oldRtf.anchorMax;
        newRtf.anchorMin = oldRtf.anchorMin;
        newRtf.pivot = oldRtf.pivot;
        newRtf.sizeDelta = oldRtf.sizeDelta;
      }

      // Active state follows the old object's own activeSelf flag.
      realObject.SetActive(obj.activeSelf);

    }

    internal void InheritChildren(GameObject obj)
    {
      // if obj contains children then changed children's parent to newGO
      foreach (var child in this.Children)
      {
        // Moves each child node's GameObject under the new object.
        child.realObject.transform.SetParent(this.realObject.transform);
      }
      // A placeholder name is not copied, so the new object keeps its own name unless the old one
      // had been renamed.
      if (obj.name.Equals(LOADINGPREFIX + SceneUtil.SceneNodeType2String(this.Type)) == false)
      {
        this.RealObject.name = obj.name;
      }
    }

    internal void InheritLuaComponent(GameObject obj)
    {
      // if exist components copy it
      if (obj.GetComponent<ActionSystemShell.AgentScriptBinder>() != null)
      {
        // The binder is added fresh and only its luaScript field is copied.
        RealObject.AddComponent<ActionSystemShell.AgentScriptBinder>().luaScript
            = obj.GetComponent<ActionSystemShell.AgentScriptBinder>().luaScript;
      }
    }

    private void FireLoadFinishedEvent()
    {
      if (isDeletedLater)
      {
        if (this.realObject != null)
        {
          this.realObject.GetComponent<SceneNodeTagComponent>().DestroySafely();
        }
      }
      else
      {
        // IsLoading is cleared before notifying so handlers see a finished node; the per-call
        // callback runs first, then XmlReadFinished, LoadFinished and InternalLoadFinished.
        this.IsLoading = false;
        this.LoadFinishedCallback?.Invoke(this, isSuccess);
        this.XmlReadFinishedHandler?.Invoke(this, isSuccess);
        this.LoadFinishedHandler?.Invoke(this, isSuccess);
        this.InternalLoadFinishedHandler?.Invoke(this, isSuccess);
      }
    }

    private void FireProgressUpdatedEvent()
    {
      // Progress is silent after a deferred destroy and whenever the root node is in Memory mode;
      // otherwise the per-call callback runs before subscribed handlers.
      if (isDeletedLater)
      {
        return;
      }
      if (this.RootSceneNode?.mode == LoadMode.Memory)
      {
        return;
      }
      this.ProgressUpdatedCallback?.Invoke(this);
      this.ProgressUpdatedHandler?.Invoke(this);
    }
  }
}
