using System;

namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	/// <summary>
	/// Enables the use of the Mixer component (MCaptureMixer)
	/// </summary>
	public interface ICaptureGraph
	{
		//////////////////////////////
		// mixer
		///////////////////////////////
		/// <summary>
		/// Level of the Mixer Object when in use.
		/// 0 = microphone
		/// 1 = soundfile
		/// </summary>
		double MixerLevel {set;get;}
	}
}
