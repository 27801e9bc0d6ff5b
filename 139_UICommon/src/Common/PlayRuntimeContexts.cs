namespace Common
{
    /// <summary>What a control does when the designer enters edit mode, registered under the control's key.</summary>
    public interface IEditRuntimeContext : IRuntimeContext
    {
    }

    /// <summary>What a control does when the designer enters run mode, registered under the control's key.</summary>
    public interface IPlayRuntimeContext : IRuntimeContext
    {
    }
}
