using System.Collections.Generic;
using UnityEngine;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// Key-driven speed of the key transform component, kept per property ("Positon", "Rotation", "Scale"):
    /// while a property has a direction its speed starts at moveSpeed and grows by addSpeed a second; each
    /// SpeedProcess step moves it direction * speed * time. With no direction the speed falls back to moveSpeed.
    /// </summary>
    public class SRKeyMoveSpeed : ISRKeyMoveSpeed
    {
        class State
        {
            public readonly SRSpeedInfo info = new SRSpeedInfo();
            public Vector3 speed;
            public Vector3 offset;
        }

        readonly Dictionary<string, State> states = new Dictionary<string, State>();

        State Get(string property)
        {
            State state;
            if (!states.TryGetValue(property, out state))
            {
                state = new State();
                states[property] = state;
            }
            return state;
        }

        public void SpeedInit()
        {
            foreach (string property in new[] { "Positon", "Rotation", "Scale" })
            {
                State state = Get(property);
                state.speed = state.info.moveSpeed;
                state.offset = Vector3.zero;
            }
        }

        public void SpeedProcess(float pressTime)
        {
            foreach (State state in states.Values)
            {
                if (state.info.direction == Vector3.zero)
                {
                    state.speed = state.info.moveSpeed;
                    state.offset = Vector3.zero;
                    continue;
                }
                state.offset = Vector3.Scale(state.info.direction, state.speed) * pressTime;
                state.speed += state.info.addSpeed * pressTime;
            }
        }

        public void SetMoveSpeed(Vector3 v3speed, Vector3 v3addSpeed, string property)
        {
            State state = Get(property);
            state.info.moveSpeed = v3speed;
            state.info.addSpeed = v3addSpeed;
            state.speed = v3speed;
        }

        public void SetMoveDirection(Vector3 v3direction, string property)
        {
            Get(property).info.direction = v3direction;
        }

        public SRSpeedInfo GetSpeedInfoBypropertyName(string property)
        {
            return Get(property).info;
        }

        public Vector3 GetSpeedChangedOffset(string property)
        {
            return Get(property).offset;
        }

        /// <summary>The way a property goes in iTime seconds from its start speed: direction * (v t + a t² / 2).</summary>
        public Vector3 GetTransformOffsetByTime(string property, float iTime)
        {
            SRSpeedInfo info = Get(property).info;
            return Vector3.Scale(info.direction, info.moveSpeed * iTime + info.addSpeed * (iTime * iTime / 2));
        }
    }
}
