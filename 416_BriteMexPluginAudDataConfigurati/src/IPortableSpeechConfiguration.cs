using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Drivers;
using BriteMex.Plugin;
using BriteMex.Utility;

// All the interfaces and class used for options and configurations saving
// and loading
namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// Calibration and output setup for portable speech, with separate calibration values for the
	/// left and right channels.
	/// </summary>
	public interface IPortableSpeechConfiguration
	{
		ChannelCalibration ChannelLeftCalibration { get; set; }
		ChannelCalibration ChannelRightCalibration { get; set; }

		FreeFieldOutputSelection FreeFieldOutputSelection { get; set; }

		bool LockStimulusToChannel1 { get; set; }

		PatientOrientation PatientOrientation { get; set; }

		RetSplStandard RetSplStandard { get; set; }
	}
}
