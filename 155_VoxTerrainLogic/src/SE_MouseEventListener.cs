/*
 * Scene component that polls the mouse every frame and calls the left and right button down and up
 * delegates that other code registers. Button down events are dropped while the pointer is over a
 * UI element, but button up events fire regardless, so a release still arrives after a press that
 * began on the UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace VoxTerrainLogic
{
    public class SE_MouseEventListener : MonoBehaviour
    {
        public delegate void MouseEventDelegate();

        MouseEventDelegate _onLButtonDown;

        MouseEventDelegate _onLButtonUp;

        MouseEventDelegate _onRButtonDown;
        
        MouseEventDelegate _onRButtonUp;

        public bool enableRBtnUp = true;


        /// <summary>
        /// Set in Awake, so the last instance to wake is the one returned; GetInstance gives null
        /// until an instance has woken.
        /// </summary>
        public static SE_MouseEventListener Instance;

        public static SE_MouseEventListener GetInstance()
        {
            return Instance;
        }

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Add and Del use multicast delegate += and -=, so a handler added twice runs twice until
        /// it is removed twice.
        /// </summary>
        public void AddLButtonDownDelegate(MouseEventDelegate onLButtonDown)
        {
            _onLButtonDown += onLButtonDown;
        }

        public void DelLButtonDownDelegate(MouseEventDelegate onLButtonDown)
        {
            _onLButtonDown -= onLButtonDown;
        }

        public void AddLButtonUpDelegate(MouseEventDelegate onLButtonUp)
        {
            _onLButtonUp += onLButtonUp;
        }

        public void DelLButtonUpDelegate(MouseEventDelegate onLButtonUp)
        {
            _onLButtonUp -= onLButtonUp;
        }

        public void AddRButtonDownDelegate(MouseEventDelegate onRButtonDown)
        {
            _onRButtonDown += onRButtonDown;
        }

        public void DelRButtonDownDelegate(MouseEventDelegate onRButtonDown)
        {
            _onRButtonDown -= onRButtonDown;

        }

        public void AddRButtonUpDelegate(MouseEventDelegate onRButtonUp)
        {
            _onRButtonUp += onRButtonUp;
        }

        public void DelRButtonUpDelegate(MouseEventDelegate onRButtonUp)
        {
            _onRButtonUp -= onRButtonUp;
        }

        void Update()
        {   
            // EventSystem.current is read only on frames where a button goes down, and it must
            // exist then.
            if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
            {
                if(_onLButtonDown!=null)
                {
                    _onLButtonDown();
                }
            }
            
            if (Input.GetMouseButtonUp(0))
            {
                if(_onLButtonUp!=null)
                {
                    _onLButtonUp();
                }
            }
            if (Input.GetMouseButtonDown(1) && !EventSystem.current.IsPointerOverGameObject())
            {
                if (_onRButtonDown != null)
                {
                    _onRButtonDown();
                }
            }
            if (Input.GetMouseButtonUp(1))
            {
                // enableRBtnUp lets other code mute right button up callbacks without
                // unregistering them.
                if (_onRButtonUp != null && enableRBtnUp)
                {
                    _onRButtonUp();
                }
            }
        }
    }

}
