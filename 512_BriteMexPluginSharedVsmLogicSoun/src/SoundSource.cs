using System.ComponentModel;

namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl{
	/// <summary>
	/// Converter controls how values are shown and parsed in property grids.
	/// </summary>
	[TypeConverter(typeof(SoundSourceConverter))]
	public enum SoundSource{
		File,
		AudioCD,
		Live,
		Record,
		Probe,
		// names the vsm sound control (524) uses
		LiveAudio = Live,
		Recorded = Record
	}
}
