/*
 * Adds and initializes Control components, and mounts controls through factories resolved from the
 * container and keyed by a type name.
 */
using Autofac;
using Common._3dpControl;
using Tomato.Exceptions;
using UnityEngine;

namespace UICommon._3dpControl
{
    public static class GameObjectExtension
    {
        /// <summary>
        /// 添加组件，并初始化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="control"></param>
        /// <returns></returns>
        public static T AddComponentAndInitialize<T>(this GameObject control) where T : Control
        {
            var com = control.AddComponent<T>();
            // Initialize runs right after AddComponent, before the caller receives the component.
            com.Initialize();
            return com;
        }

        public static T Mount<T>(this GameObject root) where T : IControl
        {
            if (root == null)
                throw new System.NullReferenceException("root");

            // The key is the type's short name, so a type named Button asks for the factory keyed
            // "Button"; the cast throws if the factory returns a different type.
            var control = Mount(root, typeof(T).Name);
            return (T) control;
        }

        public static IControl Mount(this GameObject root, string type)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>(type);
            if (factory == null)
                throw new NotFoundComponentException("factory");
            return factory.Mount(root);
        }
    }
}
