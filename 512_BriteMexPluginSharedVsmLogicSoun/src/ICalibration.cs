using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl{
	public interface ICalibration{

		/// <summary>
		/// While true, the graph is in calibration mode and CalibrationOffset applies.
		/// </summary>
		bool Calibrating{get;set;}
		
		/// <summary>
		/// Offset added to levels so output matches the calibrated reference.
		/// </summary>
		Volume CalibrationOffset{get; set;}

		///<summary>
		///Sets or gets the amount that the input signals will
		///be attenuated.  Values are in soundsystem.
		/// -96 <= value <= 0
		/// -96 -> attenuation and 0 gain
		///</summary>
		double InputAttenuation{get;set;}
	}
}
