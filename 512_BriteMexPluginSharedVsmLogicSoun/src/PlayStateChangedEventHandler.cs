/*
 * Handler signature for play-state change events, which receive PlayStateEventArgs.
 */
namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	public delegate void PlayStateChangedEventHandler(object sender, PlayStateEventArgs e);
}
