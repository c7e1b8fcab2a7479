namespace AxTMImpTympViewLib
{
using AxHost = System.Windows.Forms.AxHost;

/// <summary>
///Summary description for _DGenericTMEvents_OnNewViewSettingsChangeEvent.
///</summary>
public class _DGenericTMEvents_OnNewViewSettingsChangeEvent
{
    
    // Property tMOrigin
    public int tMOrigin;
    
    /// <summary>
    /// The origin value is passed through as received from the control.
    /// </summary>
    public _DGenericTMEvents_OnNewViewSettingsChangeEvent(int tMOrigin)
    {
        this.tMOrigin = tMOrigin;
    }
}

}
