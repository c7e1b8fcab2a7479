namespace AxTMImpTympViewLib
{
using AxHost = System.Windows.Forms.AxHost;

/// <summary>
///Summary description for _DGenericTMEvents_OnTympResultOverrideEvent.
///</summary>
public class _DGenericTMEvents_OnTympResultOverrideEvent
{
    
    // Property lCurveIndex
    public int lCurveIndex;
    
    // Property lNewType
    public int lNewType;
    
    /// <summary>
    /// Index and new type are copied as plain integers; their meaning and valid range are set by
    /// the control, not checked here.
    /// </summary>
    public _DGenericTMEvents_OnTympResultOverrideEvent(int lCurveIndex, int lNewType)
    {
        this.lCurveIndex = lCurveIndex;
        this.lNewType = lNewType;
    }
}

}
