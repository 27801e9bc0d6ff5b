/*
 * Holds one in and one out animation for a toast. Setting either removes the previous one, creates
 * a new one for the given type and object, initializes it with a direction and attaches it. In
 * plays the in animation forward and Out plays the out animation back. Both fields start null, so
 * calling In or Out before the matching setter throws.
 */
using System;
using UnityEngine;

namespace MeldeLor.UI
{
    public class ToastAnimator
    {
        private ToastInternal.Anim inAnim;
        private ToastInternal.Anim outAnim;

        public ToastAnimator()
        {
            inAnim = null;
            outAnim = null;
        }

        public void In()
        {
            inAnim.GoForward();
        }

        public void Out()
        {
            outAnim.GoBack();
        }

        public void SetInAnim(ToastInternal.Type type, ToastInternal.Direction dir, GameObject obj)
        {
            if (inAnim != null)
                inAnim.OnRemove();
            inAnim = ToastInternal.Anim.Create(type, obj);
            inAnim.Init(dir);
            inAnim.OnAdd();
        }

        public void SetOutAnim(ToastInternal.Type type, ToastInternal.Direction dir, GameObject obj)
        {
            if (outAnim != null)
                outAnim.OnRemove();
            outAnim = ToastInternal.Anim.Create(type, obj);
            outAnim.Init(dir);
            outAnim.OnAdd();
        }
    }
}
