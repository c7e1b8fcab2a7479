namespace AxTMImpTympViewLib
{
/// <summary>
/// Handler signature for tympanometry curve deletion events.
/// </summary>
public delegate void _DGenericTMEvents_OnDeleteTympCurveEventHandler(object sender, _DGenericTMEvents_OnDeleteTympCurveEvent e);

}
