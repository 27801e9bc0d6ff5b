/*
 * Links players into parent and child pairs. Attach first detaches from any current parent, then
 * records the new one, adds itself to that parent's child list and attaches its IPlayer to the
 * parent's. Detach undoes both sides. OnDestroy detaches every child and then itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SmashPlayer.Src.UnityComponent
{
    [ExecuteInEditMode]
    public class SmashMediaPlayerBase : MonoBehaviour
    {
        public Src.Core.Base.IPlayer player { get; protected set; }
        List<SmashMediaPlayerBase> m_ChildrenPlayers = new List<SmashMediaPlayerBase>();
        public SmashMediaPlayerBase playerAttached { get; private set; }
        public List<SmashMediaPlayerBase> childrenPlayers
        {
            get
            {
                return m_ChildrenPlayers;
            }
        }

        public void Attach(SmashMediaPlayerBase playerAttached)
        {
            Detach();
            this.playerAttached = playerAttached;

            if (playerAttached != null)
            {
                playerAttached.Register(this);
                player.Attach(playerAttached.player);
            }
        }
        public void Detach()
        {
            // player.Detach runs even when nothing is attached, so player must be set before
            // Attach or Detach is called.
            player.Detach();

            if (playerAttached != null)
                playerAttached.DeRegister(this);

            playerAttached = null;
        }

        protected virtual void Register(SmashMediaPlayerBase player)
        {
            // Registering the same child twice throws, and so does unregistering a child that was
            // never added.
            if (childrenPlayers.Contains(player))
                throw new System.ApplicationException("player has already registered.");

            childrenPlayers.Add(player);
        }
        protected virtual void DeRegister(SmashMediaPlayerBase player)
        {
            if (!childrenPlayers.Contains(player))
                throw new System.ApplicationException("player not registered yet.");

            childrenPlayers.Remove(player);
        }

        protected virtual void OnEnable()
        {
        }
        protected virtual void OnDisable()
        {
        }
        protected virtual void OnDestroy()
        {
            // Goes backwards because each child's Detach removes it from this list during the
            // loop.
            for (int i = childrenPlayers.Count - 1; i >= 0; i--)
            {
                childrenPlayers[i].Detach();
            }

            Detach();
        }
    }
}
