/*
 * Declares the callback type for the OnTympResultOverride event, which carries a curve index and a
 * new type value.
 */
namespace TMImpThresholdViewLib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Hidden from COM; both integer arguments are marked input-only.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnTympResultOverrideEventHandler([System.Runtime.InteropServices.InAttribute()] int lCurveIndex, [System.Runtime.InteropServices.InAttribute()] int lNewType);
}
