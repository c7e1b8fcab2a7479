namespace AxTMImpTympViewLib
{
using AxHost = System.Windows.Forms.AxHost;

/// <summary>
///Summary description for _DGenericTMEvents_OnDeleteTympCurveEvent.
///</summary>
public class _DGenericTMEvents_OnDeleteTympCurveEvent
{
    
    // Property curveSelector
    public int curveSelector;
    
    /// <summary>
    /// The selector identifying the curve to delete is stored without validation.
    /// </summary>
    public _DGenericTMEvents_OnDeleteTympCurveEvent(int curveSelector)
    {
        this.curveSelector = curveSelector;
    }
}

}
