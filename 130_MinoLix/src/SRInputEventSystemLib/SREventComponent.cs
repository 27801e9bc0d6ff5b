/*
 * Base event component that holds its owning GameObject and event object, two string settings and
 * an IgnoreGlobalEvent flag, with empty Init and process hooks for subclasses. StartUpdate and
 * StopUpdate register and unregister it with the shared event object manager for per-update
 * processing.
 */
using Autofac;
using LitJson;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using MinoLix.VLEventSystems;
using UnityEngine;



namespace SRInputEventSystemLib
{
    public class SREventComponent : ISREventComponent
    {
        private GameObject _gameobject;
        private ISREventObject _eventobject;
        public GameObject gameobject
        {
            get
            {
                return _gameobject;
            }

            set
            {
                _gameobject = value;
            }
        }

        public ISREventObject eventobject
        {
            get
            {
                return _eventobject;
            }

            set
            {
                _eventobject = value;
            }
        }

        public string objPath { get; set; }

        public string strParam { get; set; }

        public virtual void Init()
        {

        }

        public virtual void Destroy()
        {
            // First unregisters from per-update processing, then asks the owner to drop the first
            // component of this runtime type. That overload does not call Destroy again, so
            // teardown does not loop.
            StopUpdate();
            (eventobject as SREventObject).RemoveEventComponent(this.GetType());
        }

        public virtual void process()
        {
        }

        public void StartUpdate(int index = -1)
        {
            SREventFacade.eventObjManager.RegistProcess(this, index);
        }

        public void StopUpdate()
        {
            SREventFacade.eventObjManager.UnRegistProcess(this);
        }

        private bool _ignoreGlobalEvent;
        public virtual bool IgnoreGlobalEvent
        {
            get
            {
                return _ignoreGlobalEvent;
            }
            set
            {
                _ignoreGlobalEvent=value;
            }
        }
    }

    

    
}
