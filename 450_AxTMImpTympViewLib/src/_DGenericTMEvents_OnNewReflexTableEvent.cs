namespace AxTMImpTympViewLib
{
using AxHost = System.Windows.Forms.AxHost;

/// <summary>
///Summary description for _DGenericTMEvents_OnNewReflexTableEvent.
///</summary>
public class _DGenericTMEvents_OnNewReflexTableEvent
{
    
    // Property tRflxTestType
    public int tRflxTestType;
    
    /// <summary>
    /// The test type value is stored as received, with no mapping or range check.
    /// </summary>
    public _DGenericTMEvents_OnNewReflexTableEvent(int tRflxTestType)
    {
        this.tRflxTestType = tRflxTestType;
    }
}

}
