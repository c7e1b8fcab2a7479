namespace AxTMImpTympViewLib
{
/// <summary>
/// Handler signature for reflex curve deletion events raised by the wrapper.
/// </summary>
public delegate void _DGenericTMEvents_OnDeleteReflexCurveEventHandler(object sender, _DGenericTMEvents_OnDeleteReflexCurveEvent e);

}
