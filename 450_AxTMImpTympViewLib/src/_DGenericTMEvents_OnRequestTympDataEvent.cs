namespace AxTMImpTympViewLib
{
using AxHost = System.Windows.Forms.AxHost;

/// <summary>
///Summary description for _DGenericTMEvents_OnRequestTympDataEvent.
///</summary>
public class _DGenericTMEvents_OnRequestTympDataEvent
{
    
    // Property curveSelector
    public int curveSelector;
    
    // Property testType
    public int testType;
    
    // Property probeTone
    public int probeTone;
    
    /// <summary>
    /// All three values are kept in the order the control supplied them, so handlers see exactly
    /// what was requested.
    /// </summary>
    public _DGenericTMEvents_OnRequestTympDataEvent(int curveSelector, int testType, int probeTone)
    {
        this.curveSelector = curveSelector;
        this.testType = testType;
        this.probeTone = probeTone;
    }
}

}
