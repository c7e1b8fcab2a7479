namespace AxTMImpTympViewLib
{
/// <summary>
/// Handler signature for new reflex table events.
/// </summary>
public delegate void _DGenericTMEvents_OnNewReflexTableEventHandler(object sender, _DGenericTMEvents_OnNewReflexTableEvent e);

}
