/*
 * Creates and tracks player GameObjects that run camera actions. Each player is an empty
 * GameObject bound to an event object from SREventFacade.eventObjManager and given an
 * SRCameraActionPlayerComponent that holds the action performance. Callers keep the returned event
 * id to fetch the action with GetCameraActionPlayer or to remove the player with DelPlayer.
 * playerObjectPool records each created GameObject so DelAllPlayer can remove them all.
 * CreatActionPerformanceInstance resolves action types from the dependency-injection container.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SRInputEventSystemLib;
using Autofac;

namespace SRTransitionsLib
{
    public class SRCameraActionFactoryMgr
    {
        /// <summary>
        /// Keyed by each GameObject's instance id. Because the pool is static, entries persist
        /// across calls until DelPlayer removes them.
        /// </summary>
        private static Dictionary<int, GameObject> playerObjectPool = new Dictionary<int, GameObject>();

        private static GameObject PlayerObject()
        {
            var player = new GameObject();
            player.name = "ActionPlayer" + player.GetInstanceID();
            playerObjectPool.Add(player.GetInstanceID(), player);
            return player;

        }

        public static int CreateCameraActionPlayer(IActionPerformance actionPerformance)
        {
            var player = PlayerObject();
            // If the new GameObject has no event object yet, BindEventObject creates one and
            // returns its id; otherwise the existing id is looked up.
            var eventObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(player);
            int eventId = -1;
            if (eventObject == null)
            {
                eventId = SREventFacade.eventObjManager.BindEventObject(player, out eventObject);
            }
            else
            {
                eventId = SREventFacade.eventObjManager.GetEventObjectId(player);
            }

            IActionPerformance performance = actionPerformance;
            SRCameraActionPlayerComponent playerCompoent = new SRCameraActionPlayerComponent();
            // With a null performance, the player and its event object are still created and the
            // id is returned, but no player component is attached.
            if (performance != null && playerCompoent != null)
            {
                eventObject.AddEventComponent(playerCompoent);
                playerCompoent.SetActionPerformance(performance);
            }

            return eventId;

        }

        public static ICameraAction GetCameraActionPlayer(int id)
        {
            // Returns null when the id is unknown, when the event object has no player component,
            // or when its performance is not an ICameraAction.
            var eventObj = SREventFacade.eventObjManager.GetEventObjectByID(id);
            if (eventObj != null)
            {
                var component = eventObj
                    .GetEventComponent(typeof(SRCameraActionPlayerComponent)) as SRCameraActionPlayerComponent;

                if (component != null)
                {
                    return component.GetActionPerformance() as ICameraAction;
                }

            }

            return null;
        }


        public static IActionPerformance CreatActionPerformanceInstance<T> () where  T : IActionPerformance
        {
            var instance = Autofac.DependencyInjection.Container.Resolve<T>();
            if (instance != null)
            {
                return instance;
            }
            return null;
        }


        public static void DelPlayer(int playerID)
        {
            ISREventObject eventObj = SREventFacade.eventObjManager.GetEventObjectByID(playerID);
            if (eventObj == null)
            {
                Debug.LogError("can't find Object");
                return;
            }
            eventObj.RemoveEventComponent<SRCameraActionPlayerComponent>();
            // The same id serves both to find the event object and as the pool key.
            playerObjectPool.Remove(playerID);
            UnityEngine.Object.Destroy(eventObj.gameobject);
        }

        public static void DelAllPlayer()
        {
            // Keys are copied first because DelPlayer removes entries from playerObjectPool, and
            // changing a Dictionary while enumerating it throws InvalidOperationException.
            int[] ids=new int[playerObjectPool.Count];
            playerObjectPool.Keys.CopyTo(ids,0);

           for (int i = 0; i < ids.Length; i++)
            {
                DelPlayer(ids[i]);
            }
        }
    }
}
