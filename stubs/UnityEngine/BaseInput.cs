// Part of the Unity engine stand-in: EventSystems.BaseInput, the input module's view of Input (IME composition included), and
// BaseInputModule.input. It passes on what the stand-in's Input holds.
namespace UnityEngine.EventSystems
{
    public partial class BaseInput : UIBehaviour
    {
        public virtual string compositionString { get { return Input.compositionString; } }
        public virtual IMECompositionMode imeCompositionMode { get { return Input.imeCompositionMode; } set { Input.imeCompositionMode = value; } }
        public virtual Vector2 compositionCursorPos { get { return Input.compositionCursorPos; } set { Input.compositionCursorPos = value; } }
        public virtual bool mousePresent { get { return Input.mousePresent; } }
        public virtual bool touchSupported { get { return Input.touchSupported; } }
        public virtual bool GetMouseButtonDown(int button) { return Input.GetMouseButtonDown(button); }
        public virtual bool GetMouseButtonUp(int button) { return Input.GetMouseButtonUp(button); }
        public virtual bool GetMouseButton(int button) { return Input.GetMouseButton(button); }
    }

    public abstract partial class BaseInputModule
    {
        BaseInput m_DefaultInput;
        /// <summary>The module's BaseInput: one on its object, or one added there the first time it is asked for.</summary>
        public BaseInput input
        {
            get
            {
                if (m_DefaultInput == null) m_DefaultInput = GetComponent<BaseInput>() ?? gameObject.AddComponent<BaseInput>();
                return m_DefaultInput;
            }
        }
    }
}
