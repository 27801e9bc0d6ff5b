namespace UIEditor
{
    /// <summary>
    /// One saved control as SerializeCenter writes it: the dump's version, the control's registered type key (the key
    /// its IControlFactory is found by when it is loaded) and the control's own JSON, kept as a string in Control.Info.
    /// </summary>
    public class UIControlDump
    {
        public string Version { get; set; }

        public string Type { get; set; }

        /// <summary>The control's scene-node GUID, by which a container's Child list names it.</summary>
        public string Guid { get; set; }

        /// <summary>Initialized so that a dump being read can be filled at once.</summary>
        public UIControlData Control { get; set; } = new UIControlData();
    }

    public class UIControlData
    {
        /// <summary>The control serialized to JSON text.</summary>
        public string Info { get; set; }
    }
}
