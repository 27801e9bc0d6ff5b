using System;
using System.Collections.Generic;
using Autofac;
using Common.Interface;
using Common.LifeCycles;
using Common.Look;
using Inspector.UI;
using MeldeLor.UI;
using Newtonsoft.Json;
using UnityEngine;

namespace Common._3dpControl
{
    /// <summary>
    /// Base of the designer's UI behaviours; the editors of a control's components are found by their types
    /// (UICommon._3dpControl.ControlEditor).
    /// </summary>
    public class UIMonoBehaviour : MonoBehaviour
    {
    }

    /// <summary>
    /// Base class of every designer control, a component on the control's object. A factory adds it
    /// (AddComponentAndInitialize) and it sets itself up in OnAwake, once, when it is added (or at Initialize, if its
    /// object is inactive); OnStart and then OnAfterStart run before its first frame. Name is the object's name, Alpha
    /// its CanvasGroup's alpha, ControlLayout its place. Paths given to HideInspectorProperty are left out of the
    /// inspector's rows for this control.
    /// </summary>
    public class Control : UIMonoBehaviour, IControl, IInitializable, IInspectorPropertyHider
    {
        private readonly List<string> _hiddenInspectorProperties = new List<string>();
        private ControlLifeCycle _lifeCycle = ControlLifeCycle.None;
        private ControlLayout _layout;

        [HideIn_Inspector]
        public virtual bool UseStageEditor { get; set; } = true;

        [HideIn_Inspector]
        public bool Is3dpControl { get; set; }

        [HideIn_Inspector]
        public bool IsInternalControl { get; set; }

        [HideIn_Inspector]
        public int LayerIndex { get; set; }

        [HideIn_Inspector]
        public string LayerName { get; set; }

        public string Name
        {
            get { return gameObject.name; }
            set
            {
                if (gameObject.name == value) return;
                gameObject.name = value;
                NameChangedEvent?.Invoke(value);
            }
        }

        [Obsolete("NameChangedEvent has been deprecated. Do not use it any more!", false)]
        public event Action<string> NameChangedEvent;

        /// <summary>The nearest control, this or above it, that is a 3dp control of its own; else this.</summary>
        [JsonIgnore]
        public IControl SceneNodeControl
        {
            get
            {
                foreach (var control in GetComponentsInParent<Control>(true))
                    if (control.Is3dpControl) return control;
                return this;
            }
        }

        public float Alpha
        {
            get { return ControlLook.GetAlpha(gameObject); }
            set { ControlLook.SetAlpha(gameObject, value); }
        }

        [HideIn_Inspector]
        public string Data { get; set; }

        [HideIn_Inspector]
        public ControlLayout ControlLayout
        {
            get
            {
                var rect = transform as RectTransform;
                if (rect != null) return new ControlLayout(rect);
                return new ControlLayout
                {
                    LocalPosition = transform.localPosition,
                    LocalRoation = transform.localRotation,
                    LocalScale = transform.localScale,
                };
            }
            set
            {
                _layout = value;
                if (value != null) value.ApplyTo(transform);
            }
        }

        /// <summary>Applies again the layout last given (as loading does), after the control was moved (a container links its children).</summary>
        public void DeserializedLayout()
        {
            if (_layout != null) _layout.ApplyTo(transform);
        }

        [JsonIgnore]
        public IEnumerable<string> HiddenInspectorProperties => _hiddenInspectorProperties;

        /// <summary>The control named by a factory key, made by that factory.</summary>
        public static IControl Create(string type)
        {
            return DependencyInjection.Container.ResolveKeyed<IControlFactory>(type).Create();
        }

        /// <summary>The control named by a factory key, dressed with the skin suite registered for its type (if any).</summary>
        public static IControl CreateWithSkin(string type)
        {
            var control = Create(type);
            object suite;
            if (DependencyInjection.Container.TryResolveKeyed(control.GetType(), typeof(UICommon._3dpControl.SkinSuiteBase), out suite))
                ((UICommon._3dpControl.SkinSuiteBase)suite).ApplyNewSkin(control.gameObject);
            return control;
        }

        public void Initialize()
        {
            if (_lifeCycle != ControlLifeCycle.None) return;
            _lifeCycle = ControlLifeCycle.Awake;
            OnAwake();
        }

        /// <summary>Leaves the property at this path ('/' between member names) out of the inspector's rows.</summary>
        public void HideInspectorProperty(string propertyPath)
        {
            if (string.IsNullOrEmpty(propertyPath)) throw new ArgumentNullException("propertyPath");
            if (!_hiddenInspectorProperties.Contains(propertyPath)) _hiddenInspectorProperties.Add(propertyPath);
        }

        /// <summary>Leaves every member of this control out of the inspector's rows (146 hides its sub-controls so).</summary>
        public void HideInspector()
        {
            foreach (var member in GetType().GetMembers(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
                if (member is System.Reflection.PropertyInfo || member is System.Reflection.FieldInfo) HideInspectorProperty(member.Name);
        }

        public virtual void OnSerialize()
        {
        }

        public virtual void OnDeserialized()
        {
        }

        /// <summary>Puts the child under the mount point.</summary>
        public virtual bool AddChild(IControl child)
        {
            if (child == null) throw new ArgumentNullException("child");
            child.gameObject.transform.SetParent(GetMountPoint().transform, false);
            return true;
        }

        /// <summary>Takes the child out from under the mount point.</summary>
        public virtual void RemoveChild(IControl child)
        {
            if (child == null) throw new ArgumentNullException("child");
            if (child.gameObject.transform.parent == GetMountPoint().transform)
                child.gameObject.transform.SetParent(null, false);
        }

        public virtual GameObject GetMountPoint()
        {
            return gameObject;
        }

        /// <summary>Objects of this control that sit outside its hierarchy (none by default).</summary>
        public virtual List<GameObject> GetDetachedControls()
        {
            return new List<GameObject>();
        }

        private void Awake()
        {
            Initialize();
        }

        private void Start()
        {
            _lifeCycle = ControlLifeCycle.Start;
            OnStart();
            OnAfterStart();
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnAfterStart()
        {
        }

        /// <summary>Also the engine's OnDestroy message.</summary>
        protected virtual void OnDestroy()
        {
            _lifeCycle = ControlLifeCycle.Destroy;
        }

        /// <summary>Applies a changed value; returns false, applying nothing, when it equals the old one.</summary>
        protected bool SetProperty<T>(T oldValue, T newValue, Action<T> apply)
        {
            if (EqualityComparer<T>.Default.Equals(oldValue, newValue)) return false;
            apply?.Invoke(newValue);
            return true;
        }

        /// <summary>Stores and applies a changed value; returns false when it equals the stored one.</summary>
        protected bool SetProperty<T>(ref T field, T value, Action<T> apply)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            apply?.Invoke(value);
            return true;
        }
    }
}
