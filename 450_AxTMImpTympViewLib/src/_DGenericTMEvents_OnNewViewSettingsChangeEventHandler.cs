namespace AxTMImpTympViewLib
{
/// <summary>
/// Handler signature for view settings change events.
/// </summary>
public delegate void _DGenericTMEvents_OnNewViewSettingsChangeEventHandler(object sender, _DGenericTMEvents_OnNewViewSettingsChangeEvent e);

}
