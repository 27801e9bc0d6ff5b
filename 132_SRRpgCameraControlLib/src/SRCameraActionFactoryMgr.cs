/*
 * Creates and removes player GameObjects that each run one action. Create makes a new GameObject
 * and records it in a static pool keyed by its instance id. It binds the GameObject to an event
 * object and attaches an SRCameraActionPlayerComponent that holds the action, then returns the
 * event-object id, which GetCameraActionPlayer and DelPlayer take back. DelPlayer removes the
 * component and the pool entry, then destroys the GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SRInputEventSystemLib;

namespace SRRpgCameraControlLib
{
    public class SRCameraActionFactoryMgr
    {
        /// <summary>
        /// Keys are GameObject instance ids, which are not the event-object ids that callers hold.
        /// </summary>
        static Dictionary<int, GameObject> playerObjectPool = new Dictionary<int, GameObject>();

        static GameObject PlayerObject()
        {
            GameObject hitRayObject = new GameObject();
            // The instance id in the name gives each player object a distinct name in the
            // hierarchy.
            hitRayObject.name = "ActionPlayer" + hitRayObject.GetInstanceID();

            playerObjectPool.Add(hitRayObject.GetInstanceID(), hitRayObject);

            return hitRayObject;
        }

        public static int CreateCameraActionPlayer(IActionPerformance actionPerformance)
        {
            GameObject go = PlayerObject();
            ISREventObject so = SREventFacade.eventObjManager.GetEventObjectByGameObject(go);

            int id = -1;
            if (so == null)
            {
                id = SREventFacade.eventObjManager.BindEventObject(go, out so);
            }
            else
            {
                id = SREventFacade.eventObjManager.GetEventObjectId(go);
            }

            IActionPerformance actionPerformance1 = actionPerformance;
            
            SRCameraActionPlayerComponent behavior = new SRCameraActionPlayerComponent();
            // With a null action, the GameObject and event object are still created and the id is
            // returned. No player component is added, so GetCameraActionPlayer returns null for
            // that id.
            if (actionPerformance1 != null && behavior != null)
            {
                so.AddEventComponent(behavior, string.Empty, string.Empty);
                behavior.SetActionPerformance(actionPerformance1);
            }

            return id;
        }

        public static ICameraAction GetCameraActionPlayer(int id)
        {
            ISREventObject eventObj = SREventFacade.eventObjManager.GetEventObjectByID(id);
            if (eventObj != null)
            {
                ISREventComponent cameraActionPlayerComponent = eventObj.GetEventComponent(typeof(SRCameraActionPlayerComponent));
                IActionPerformance cameraEvent = (cameraActionPlayerComponent as SRCameraActionPlayerComponent)?.GetActionPerformance();
                // Returns null when the held performance is not an ICameraAction.
                return cameraEvent as ICameraAction;
            }
            return null;
        }
        public static  IActionPerformance CreatActionPerformanceInstance<T>() where T: IActionPerformance
        {
            var tAction = Autofac.ResolutionExtensions.Resolve<T>(Autofac.DependencyInjection.Container) as IActionPerformance;
            if(tAction != null)
            {
                return tAction;
            }
            return default;
        }

        /// <summary>
        /// Pool removal uses the instance id of the event object's GameObject, so the pool entry
        /// is removed for the given event-object id.
        /// </summary>
        public static void DelPlayer(int playerID)
        {
            ISREventObject eventObj = SREventFacade.eventObjManager.GetEventObjectByID(playerID);
            if (eventObj == null)
            {
                Debug.LogError("can't find Object");
                return;
            }

            eventObj.RemoveEventComponent<SRCameraActionPlayerComponent>();

            playerObjectPool.Remove(eventObj.gameobject.GetInstanceID());

            GameObject.Destroy(eventObj.gameobject);
        }

        public static void DelAllPlayer()
        {
            // The keys are copied first, because DelPlayer removes entries from the pool, and
            // changing a Dictionary while looping over its keys throws.
            int[] sortAryKeys = new int[playerObjectPool.Count];
            playerObjectPool.Keys.CopyTo(sortAryKeys, 0);
            for (int i = 0; i < sortAryKeys.Length; i++)
            {
                // The pooled GameObject is mapped back to its event-object id, which is the id
                // that DelPlayer expects.
                DelPlayer(SREventFacade.eventObjManager.GetEventObjectId(playerObjectPool[sortAryKeys[i]]));
            }
        }
    }
}
