using System;


namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// Marks a method or property of the component API as exposed to the scripting bridge.
    /// IsSync says whether the bridge calls it on the caller's thread.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event, Inherited = true)]
    public class GameBridgeAttribute : Attribute
    {
        public bool IsSync { get; set; }
        public string ReturnDesc { get; set; }
        public string Remark { get; set; }

        public GameBridgeAttribute()
        {
        }

        public GameBridgeAttribute(bool isSync)
        {
            IsSync = isSync;
        }
    }

    /// <summary>
    /// Describes one argument of a GameBridge method for the scripting bridge.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class GameBridgeArgumentAttribute : Attribute
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Desc { get; set; }
    }

    /// <summary>
    /// Describes an API entry (name, category, remark) for the scripting bridge's listing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class APIInfoAttribute : Attribute
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Desc { get; set; }
        public string Category { get; set; }
        public string Remark { get; set; }
    }
}
