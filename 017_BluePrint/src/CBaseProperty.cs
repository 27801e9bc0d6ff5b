/*
 * Holds one value of any type; a new instance starts with a placeholder object, not null.
 */
using CustomType;
using UnityEngine;
using UnityEngine.UI;


namespace BluePrint
{
    public class CBaseProperty
    {
        public CBaseProperty()
        {
            ObjectProperty = new object();
        }
        public virtual object ObjectProperty { get; set; }
    }
}
