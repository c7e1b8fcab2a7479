namespace AxTMImpTympViewLib
{
/// <summary>
/// Handler signature for tympanometry curve selection changes.
/// </summary>
public delegate void _DGenericTMEvents_OnNewTympCurveSelectionEventHandler(object sender, _DGenericTMEvents_OnNewTympCurveSelectionEvent e);

}
