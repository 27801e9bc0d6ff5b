/*
 * Show and hide transitions for toast objects. Anim.Create turns a type value into a component
 * class name and adds that component to the object. AnimFade fades the alpha of every Graphic
 * under the object over 0.3 s, while AnimNone only toggles the object's active state. GoForward
 * shows, GoBack hides, OnAdd puts the object into its starting hidden state, and OnRemove resets
 * it and deactivates it.
 */
using System;
using System.Collections;
using MeldeLor.UI.ToastInternal;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.ToastInternal {
    // 又叫表现层动画或者界面动画
    internal abstract class Anim : MonoBehaviour {
        /// <summary>
        /// The type's name is appended to "MeldeLor.UI.ToastInternal.Anim", so a name like Fade
        /// resolves to AnimFade; a name with no matching class fails to resolve and lands in the
        /// catch.
        /// </summary>
        public static Anim Create(Type type, GameObject obj) {
            try {
                // 拼接类型名称
                var typeName = "MeldeLor.UI.ToastInternal.Anim" + type.ToString();
                // 添加组件
                return obj.AddComponent(System.Type.GetType(typeName)) as Anim;
            }
            catch (System.Exception) {
                // 捕获异常，异常几乎都是传入的类型没找到导致的
                if (obj == null) {
                    // Any failure with a null obj is reported as a null argument; every other
                    // failure, usually a name with no matching class, becomes
                    // NotSupportedException.
                    throw new ArgumentNullException("obj为空");
                }
                throw new NotSupportedException("不支持的类型:" + type.ToString());
            }
        }

        /// <summary>
        /// 准备显示
        /// </summary>
        public abstract void Init(object arg);

        /// <summary>
        /// 前进,通常是新界面显示时
        /// </summary>
        public abstract void GoForward();

        /// <summary>
        /// 后退，通常是上一界面显示时
        /// </summary>
        public abstract void GoBack();

        /// <summary>
        /// 添加时，通常是OnAdd并进入View时
        /// </summary>
        public abstract void OnAdd();

        /// <summary>
        /// 移除时，通常是OnRemove并退出View时
        /// </summary>
        public abstract void OnRemove();
    }

    /// <summary>
    /// 渐隐动画
    /// </summary>
    internal class AnimFade : Anim {
        /// <summary>
        /// One full fade takes 0.3 s, so alpha moves at 1 / 0.3 ≈ 3.33 per second.
        /// </summary>
        private const float duration = 0.3f;
        private Coroutine handle;
        public override void GoBack() {
            // Stopping the running fade first keeps two coroutines from pushing the alpha in
            // opposite directions.
            if (handle != null) {
                StopCoroutine(handle);
            }
            handle =StartCoroutine(Run(false));
        }

        public override void GoForward() {
            if (handle != null) {
                StopCoroutine(handle);
            }
            // The object is activated before the coroutine starts, because a coroutine cannot be
            // started on an inactive object and the fade-in needs it visible.
            gameObject.SetActive(true);
            handle =StartCoroutine(Run(true));
        }

        public override void Init(object arg) {
        }

        /// <summary>
        /// Zero alpha on every Graphic makes the next GoForward fade in from fully transparent.
        /// </summary>
        public override void OnAdd() {
            var graphic = gameObject.GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphic.Length; i++) {
                var c = graphic[i].color;
                c.a = 0;
                graphic[i].color = c;
            }
        }

        /// <summary>
        /// Alpha is put back to 1 so the Graphics are opaque again, then the object is hidden.
        /// </summary>
        public override void OnRemove() {
            var graphic = gameObject.GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphic.Length; i++) {
                var c = graphic[i].color;
                c.a = 1;
                graphic[i].color = c;
            }
            gameObject.SetActive(false);
        }

        IEnumerator Run(bool add) {
            var speed = 1 / duration;
            var sign = add ? 1 : -1;
            var endValue = add ? 1 : 0;
            var graphics = gameObject.GetComponentsInChildren<Graphic>();
            var wait = new WaitForEndOfFrame();
            // Each step adds ±speed × deltaTime and clamps to 0..1. At 60 fps that is about 3.33 ×
            // 0.0167 ≈ 0.056 per frame, so a full fade takes about 18 frames. The clamp lands
            // exactly on 1 or 0, which lets this exact comparison on the first Graphic end the
            // loop.
            while (graphics[0].color.a != endValue) {
                yield return wait;
                for (var i = 0; i < graphics.Length; i++) {
                    var c = graphics[i].color;
                    c.a = Mathf.Clamp01(c.a + speed * sign * Time.deltaTime);
                    graphics[i].color = c;
                }
            }
            // The handle is cleared once the fade finishes; a fade-out then deactivates the
            // object, and a fade-in leaves it active.
            handle = null;
            gameObject.SetActive(add);
        }
    }

    /// <summary>
    /// 立即显示或则现实，不带动画效果
    /// </summary>
    internal class AnimNone : Anim {
        /// <summary>
        /// No transition: the object simply switches off or on.
        /// </summary>
        public override void GoBack() {
            gameObject.SetActive(false);
        }

        public override void GoForward() {
            gameObject.SetActive(true);
        }

        public override void Init(object arg) {}

        /// <summary>
        /// Starts hidden, so the object appears only on GoForward.
        /// </summary>
        public override void OnAdd() {
            gameObject.SetActive(false);
        }

        public override void OnRemove() {
            gameObject.SetActive(false);
        }

    }
}
