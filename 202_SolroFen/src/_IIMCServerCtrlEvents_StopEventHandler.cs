/*
 * Parameterless delegate type for handlers of the control's Stop callback.
 */
namespace SolroFen
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _IIMCServerCtrlEvents_StopEventHandler();
}
