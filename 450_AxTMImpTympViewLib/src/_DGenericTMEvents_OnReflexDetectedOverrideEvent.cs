namespace AxTMImpTympViewLib
{
using AxHost = System.Windows.Forms.AxHost;

/// <summary>
///Summary description for _DGenericTMEvents_OnReflexDetectedOverrideEvent.
///</summary>
public class _DGenericTMEvents_OnReflexDetectedOverrideEvent
{
    
    // Property lAddrTNewCrvSel
    public int lAddrTNewCrvSel;
    
    // Property bstrCurveStructGUID
    public string bstrCurveStructGUID;
    
    /// <summary>
    /// Both values are stored exactly as received from the control; no check is made here, so a
    /// null GUID string reaches handlers unchanged.
    /// </summary>
    public _DGenericTMEvents_OnReflexDetectedOverrideEvent(int lAddrTNewCrvSel, string bstrCurveStructGUID)
    {
        this.lAddrTNewCrvSel = lAddrTNewCrvSel;
        this.bstrCurveStructGUID = bstrCurveStructGUID;
    }
}

}
