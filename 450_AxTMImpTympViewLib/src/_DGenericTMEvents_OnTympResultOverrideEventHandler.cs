namespace AxTMImpTympViewLib
{
/// <summary>
/// Handler signature for tympanometry result override events.
/// </summary>
public delegate void _DGenericTMEvents_OnTympResultOverrideEventHandler(object sender, _DGenericTMEvents_OnTympResultOverrideEvent e);

}
