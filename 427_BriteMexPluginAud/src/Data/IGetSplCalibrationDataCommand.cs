using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	/// <summary> GetDlCalibrationDataCommand returns the calibration information for a supplied frequency</summary>
	public interface IGetSplCalibrationDataCommand : IDeviceCommand
	{
		/// <summary>socket to get calibration information for.</summary>
		SocketId SocketId { get; set; }
		
		/// <summary>frequency in Hertz to retrieve the calibration transfer data for</summary>
		int Frequency { get; set; }
		
		/// <summary>NBN DL SPL Offset for the set frequency</summary>
		int NbnSplOffset { get; }

		/// <summary>NBStim DL SPL Offset for the set frequency</summary>
		int NbStimSplOffset { get; }

		/// <summary>SpeechNoise DL SPL Offset for the set frequency</summary>
		int SpeechNoiseSplOffset { get; }

		/// <summary>Speech DL SPL Offset for the set frequency</summary>
		int SpeechSplOffset { get; }

		/// <summary>Tone DL SPL Offset for the set frequency</summary>
		int ToneSplOffset { get; }

		/// <summary>WhiteNoise DL SPL Offset for the set frequency</summary>
		int WhiteNoiseSplOffset { get; }
	}
}
