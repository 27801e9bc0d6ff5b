namespace PlayerShellPlugin.Win32DllImport
{
    /// <summary>The hook codes a hook procedure is called with (HC_ACTION: a message to look at).</summary>
    public enum CD_HookType
    {
        HC_ACTION = 0,
        HC_GETNEXT = 1,
        HC_SKIP = 2,
        HC_NOREMOVE = 3,
    }
}
