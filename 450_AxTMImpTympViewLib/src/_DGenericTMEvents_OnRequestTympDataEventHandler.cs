namespace AxTMImpTympViewLib
{
/// <summary>
/// Handler signature for tympanometry data requests.
/// </summary>
public delegate void _DGenericTMEvents_OnRequestTympDataEventHandler(object sender, _DGenericTMEvents_OnRequestTympDataEvent e);

}
