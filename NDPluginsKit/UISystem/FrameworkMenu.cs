/*
 * Builds a runtime menu of buttons from attributed static methods. Build runs when the game loads
 * and finds or creates the canvas root. It scans every type of every loaded assembly for static
 * methods that carry FrameworkMenuItemAttribute and adds them in ascending Order. AddEntry turns
 * each slash path into nested group objects that end in a Button labelled with the last segment.
 * Clicking the Button calls Run, which invokes the method and logs what it throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using NDPluginsKit.FrameworkAttribute;
using UnityEngine;
using UnityEngine.UI;

namespace NDPluginsKit.UISystem
{
    /// <summary>
    /// The framework menu: every static [FrameworkMenuItem("A/B")] method of the loaded assemblies
    /// becomes a Button at FrameworkMenu/A/B, and clicking it runs the method.
    /// </summary>
    public static class FrameworkMenu
    {
        public const string RootName = "FrameworkMenu";

        [RuntimeInitializeOnLoadMethod]
        public static void Build()
        {
            GameObject root = GameObject.Find(RootName);
            // The root is created, and kept across scene loads, only when none exists yet; an
            // existing root is reused along with the entries already under it.
            if (root == null)
            {
                root = new GameObject(RootName, typeof(RectTransform), typeof(Canvas));
                UnityEngine.Object.DontDestroyOnLoad(root);
            }

            var items = new List<KeyValuePair<FrameworkMenuItemAttribute, MethodInfo>>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type type in DependencyInjection.LoadableTypes(assembly))
                {
                    // DeclaredOnly keeps inherited statics from being listed again under each
                    // subclass; public and non-public methods both qualify.
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var item = (FrameworkMenuItemAttribute)Attribute.GetCustomAttribute(method, typeof(FrameworkMenuItemAttribute));
                        if (item != null)
                        {
                            items.Add(new KeyValuePair<FrameworkMenuItemAttribute, MethodInfo>(item, method));
                        }
                    }
                }
            }

            // OrderBy is stable, so items with equal Order keep the order in which assemblies and
            // types were scanned.
            foreach (var item in items.OrderBy(i => i.Key.Order))
            {
                // Transform.Find takes the whole slash path, so a path already present is skipped,
                // whether it came from an earlier Build or from another item with the same path:
                // for two items at A/B only the one sorted first gets a button.
                if (root.transform.Find(item.Key.Path) == null)
                {
                    AddEntry(root.transform, item.Key.Path, item.Value);
                }
            }
        }

        private static void AddEntry(Transform root, string path, MethodInfo method)
        {
            string[] names = path.Split('/');
            Transform parent = root;
            // Every segment but the last is a group: for A/B/C, groups A and A/B are found or
            // created, and C becomes the button.
            for (int i = 0; i < names.Length - 1; i++)
            {
                Transform group = parent.Find(names[i]);
                if (group == null)
                {
                    group = new GameObject(names[i], typeof(RectTransform)).transform;
                    group.SetParent(parent, false);
                }
                parent = group;
            }

            string label = names[names.Length - 1];
            var entry = new GameObject(label, typeof(RectTransform), typeof(Button));
            entry.transform.SetParent(parent, false);
            var text = new GameObject("Text", typeof(RectTransform), typeof(Text));
            text.transform.SetParent(entry.transform, false);
            text.GetComponent<Text>().text = label;
            entry.GetComponent<Button>().onClick.AddListener(() => Run(path, method));
        }

        private static void Run(string path, MethodInfo method)
        {
            try
            {
                // Called with no instance and no arguments; exceptions thrown by the method arrive
                // wrapped in TargetInvocationException, and only the inner one is logged with the
                // menu path.
                method.Invoke(null, null);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(string.Format("Menu {0}: {1}", path, ex.InnerException));
            }
        }
    }
}
