namespace AxTMImpTympViewLib
{
using AxHost = System.Windows.Forms.AxHost;

/// <summary>
///Summary description for _DGenericTMEvents_OnDeleteReflexCurveEvent.
///</summary>
public class _DGenericTMEvents_OnDeleteReflexCurveEvent
{
    
    // Property lCurveStructAddr
    public int lCurveStructAddr;
    
    // Property bstrCurveStructGUID
    public string bstrCurveStructGUID;
    
    /// <summary>
    /// Address and GUID are copied unchanged; a null GUID is not rejected here.
    /// </summary>
    public _DGenericTMEvents_OnDeleteReflexCurveEvent(int lCurveStructAddr, string bstrCurveStructGUID)
    {
        this.lCurveStructAddr = lCurveStructAddr;
        this.bstrCurveStructGUID = bstrCurveStructGUID;
    }
}

}
