/*
 * Two attributes that each store one string in a property that only the class or subclasses can
 * set: ElementAttribute keeps a name as given, and ElementPrefabAttribute trims a path's extension
 * and one leading slash.
 */
using System;

namespace ElementObjectManager
{
    public class ElementAttribute : Attribute
    {
        public string AttrName { get; protected set; }

        public ElementAttribute(string attrName)
        {
            if (string.IsNullOrEmpty(attrName))
            {
                return;
            }

            this.AttrName = attrName;
        }
    }

    public class ElementPrefabAttribute : Attribute
    {
        public string Path { get; protected set; }

        public ElementPrefabAttribute(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // Cuts at the last dot, so "/ui/page.prefab" becomes "/ui/page" and then "ui/page"; an
            // empty path leaves Path null.
            int i = path.LastIndexOf(".");
            if (i == -1)
            {
                Path = path;
            }
            else
            {
                Path = path.Substring(0, i);
            }
            if (Path.IndexOf("/") == 0)
            {
                Path = Path.Substring(1);
            }
        }
    }
}
