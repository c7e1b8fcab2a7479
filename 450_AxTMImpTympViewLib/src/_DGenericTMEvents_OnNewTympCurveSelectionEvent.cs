namespace AxTMImpTympViewLib
{
using AxHost = System.Windows.Forms.AxHost;

/// <summary>
///Summary description for _DGenericTMEvents_OnNewTympCurveSelectionEvent.
///</summary>
public class _DGenericTMEvents_OnNewTympCurveSelectionEvent
{
    
    // Property curveSelector
    public int curveSelector;
    
    /// <summary>
    /// The selector is passed through as received; this class never checks its range.
    /// </summary>
    public _DGenericTMEvents_OnNewTympCurveSelectionEvent(int curveSelector)
    {
        this.curveSelector = curveSelector;
    }
}

}
