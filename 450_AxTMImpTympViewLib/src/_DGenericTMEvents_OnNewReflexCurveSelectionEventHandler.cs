namespace AxTMImpTympViewLib
{
/// <summary>
/// Handler signature for reflex curve selection changes.
/// </summary>
public delegate void _DGenericTMEvents_OnNewReflexCurveSelectionEventHandler(object sender, _DGenericTMEvents_OnNewReflexCurveSelectionEvent e);

}
