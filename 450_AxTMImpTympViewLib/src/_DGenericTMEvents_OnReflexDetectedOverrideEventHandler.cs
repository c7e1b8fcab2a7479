namespace AxTMImpTympViewLib
{
/// <summary>
/// Handler signature for reflex detection override events.
/// </summary>
public delegate void _DGenericTMEvents_OnReflexDetectedOverrideEventHandler(object sender, _DGenericTMEvents_OnReflexDetectedOverrideEvent e);

}
