namespace BriteMex.Kernel.RemoteKernel.Types
{
    /// <summary>
    /// Values must stay in step with the plugin enum that TypeConverter maps from.
    /// </summary>
    public enum TrayModeType : int
    {
        Undefined = 0,
        AuditBasePanel = 1
    }
}
