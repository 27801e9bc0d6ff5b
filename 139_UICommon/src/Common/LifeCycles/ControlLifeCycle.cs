namespace Common.LifeCycles
{
    /// <summary>How far a control has come: set up (OnAwake), started (OnStart), destroyed.</summary>
    public enum ControlLifeCycle
    {
        None,
        Awake,
        Start,
        Destroy
    }
}
