namespace BriteMex.Kernel.RemoteKernel.Types
{
    /// <summary>
    /// Values must stay in step with the plugin enum that TypeConverter maps from.
    /// </summary>
    public enum TrayModeType : int
    {
        Undefined = 0,
        AuditBasePanel = 1,
        // the kernel's other tray modes (the plug-in's numbers); a Noah start runs with None
        None = 2, Gentle = 3, UI = 4, ExternalSave = 5, NoahPlugin = 6, DockledTool = 7,
        // name the remote audiometer client (545) compares with
        eTrayModeTypeAB = AuditBasePanel
    }
}
