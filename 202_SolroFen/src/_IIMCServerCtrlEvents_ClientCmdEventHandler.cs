/*
 * Delegate type matching the ClientCmd callback, so handlers can change pvData and pResult.
 */
namespace SolroFen
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _IIMCServerCtrlEvents_ClientCmdEventHandler(int CommandID, int lParam, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pvData, [In, Out] ref int pResult);
}
