/*
 * Declares a parameterless callback type for the OnRequestETFPData event, hidden from COM.
 */
namespace TMImpThresholdViewLib {
    using System.Runtime.InteropServices;

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnRequestETFPDataEventHandler();
}
