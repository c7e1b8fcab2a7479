using System;

namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	/// <summary>
	/// ITalkOverGraph - Interface that defines the behavior necessary to
	/// add talk over to an audio stream.
	/// </summary>
	public interface ITalkOverGraph : IVolumeControl, ICalibration, ICaptureGraph, IDisposable
	{
		/// <summary>
		/// Reads back the state last set with SetTalkOver.
		/// </summary>
		bool GetTalkOver();
		/// <summary>
		/// True mixes the talk-over microphone into the stream; false removes it.
		/// </summary>
		void SetTalkOver(bool on);

		///<summary>
		/// Event that fires when specific (talk over microphone) device is lost.
		///</summary>
		event EventHandler DeviceLost;
	}
}
