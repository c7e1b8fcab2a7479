using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
	/// <summary>
	/// The volume part of a VSM control panel (left and right level, the single-speaker level and
	/// the microphone sensitivity), as the player configurations (500, 526) drive it. Setting a
	/// value from code raises none of the panel's change events.
	/// </summary>
	public interface IVolume
	{
		bool PanelEnabled { get; set; }

		bool CompactMode { get; set; }

		/// <summary>The left and right levels in dB.</summary>
		Volume Volume { get; set; }

		/// <summary>The level of the single (master) speaker in dB.</summary>
		double SingleSpeakerVolume { get; set; }

		double Microphone { get; set; }

		bool MicrophoneEnabled { get; set; }

		/// <summary>Whether the left and right sliders take input.</summary>
		bool SliderLREnabled { get; set; }

		/// <summary>Whether the left/right levels apply (two speakers).</summary>
		bool VolumeEnabled { get; set; }

		/// <summary>Whether the single-speaker level applies.</summary>
		bool VolumeMasterEnabled { get; set; }

		/// <summary>
		/// Range, values, the reference mark (a tick is drawn there) and the step in dB of the
		/// level sliders; linked moves both ears together.
		/// </summary>
		void SetVolumeSliders(double minimum, double maximum, double left, double right, double reference, double step, bool linked);

		/// <summary>Range, value, reference mark and step of the microphone sensitivity slider.</summary>
		void SetMicrophoneSlider(double minimum, double maximum, double value, double reference, double step);

		void VolumeUp();

		void VolumeDown();
	}
}
