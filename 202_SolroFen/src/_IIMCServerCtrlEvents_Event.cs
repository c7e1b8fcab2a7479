namespace SolroFen
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The server's outgoing interface as .NET events; subscribing advises an event sink on the
    /// server's connection point (see _IIMCServerCtrlEvents_EventProvider).
    /// </summary>
    [ComVisible(false), ComEventInterface(typeof(_IIMCServerCtrlEvents), typeof(_IIMCServerCtrlEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IIMCServerCtrlEvents_Event
    {
        event _IIMCServerCtrlEvents_ClientCmdEventHandler ClientCmd;
        event _IIMCServerCtrlEvents_StopEventHandler Stop;
    }
}
