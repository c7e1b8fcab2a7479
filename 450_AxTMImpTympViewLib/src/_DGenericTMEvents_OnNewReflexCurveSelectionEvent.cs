namespace AxTMImpTympViewLib
{
using AxHost = System.Windows.Forms.AxHost;

/// <summary>
///Summary description for _DGenericTMEvents_OnNewReflexCurveSelectionEvent.
///</summary>
public class _DGenericTMEvents_OnNewReflexCurveSelectionEvent
{
    
    // Property lAddrTNewCrvSel
    public int lAddrTNewCrvSel;
    
    // Property bstrCurveStructGUID
    public string bstrCurveStructGUID;
    
    /// <summary>
    /// Same field layout as the reflex override event; the address and GUID pass through unchanged,
    /// null included.
    /// </summary>
    public _DGenericTMEvents_OnNewReflexCurveSelectionEvent(int lAddrTNewCrvSel, string bstrCurveStructGUID)
    {
        this.lAddrTNewCrvSel = lAddrTNewCrvSel;
        this.bstrCurveStructGUID = bstrCurveStructGUID;
    }
}

}
