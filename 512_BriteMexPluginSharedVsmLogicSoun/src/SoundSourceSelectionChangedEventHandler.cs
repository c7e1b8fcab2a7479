/*
 * Handler signature for events that report a changed sound source selection.
 */
namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	public delegate void SoundSourceSelectionChangedEventHandler(object sender, SoundSourceSelectionEventArgs e);
}
