using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	/// <summary>
	/// IVolumeControl - interface that allows the volume control to
	/// be separated (controlled) from the MediaSimulator.
	///
	///  (VolControl - MediaSimulator > MediaPlayerComponent)
	/// </summary>
	public interface IVolumeControl
	{
		/// <summary>
		/// Shared volume setting, so a separate control can drive the simulator's level.
		/// </summary>
		Volume CurrentVolume { get; set; }
	}
}
