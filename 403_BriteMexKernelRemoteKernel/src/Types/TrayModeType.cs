namespace BriteMex.Kernel.RemoteKernel.Types
{
    /// <summary>
    /// Values must stay in step with the plugin enum that TypeConverter maps from.
    /// </summary>
    public enum TrayModeType : int
    {
        Undefined = 0,
        AuditBasePanel = 1,
        // aud-remote: name the remote audiometer client (545) compares with
        eTrayModeTypeAB = AuditBasePanel
    }
}
