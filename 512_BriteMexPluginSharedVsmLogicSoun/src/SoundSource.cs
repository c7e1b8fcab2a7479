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
		Recorded = Record,
		// names the REM configuration (477) uses: the audio CD, the live device input, the
		// RECD and REOR/RECD sources and no source
		CD = AudioCD,
		Device = Live,
		Recd = 32768,
		ReorRecd = 32769,
		None = 32770,
		// Names the REM sound control (490) uses
		Recording = Record,
		SoundFile = File,
		// Names the vsm configuration (520) uses: music (a sound file), the microphone (the
		// live input), the line input, the PC's own sound, noise, the test signal and the ccggss signal
		Music = File,
		Microphone = Live,
		LineIn = 32771,
		PC = 32772,
		Noise = 32773,
		TestSignal = 32774,
		Ccggss = 32775,
		// Names the vsm service (523) and process (526) use: the live input, the recording
		// (played back only once one exists), the audio CD and the selected file
		LiveSource = Live,
		LiveSound = Live,
		Mic = Live,
		Bus = Record,
		Cd = AudioCD,
		CdPlayer = AudioCD,
		AudioCd = AudioCD,
		SelectedFile = File,
		// sources the vsm service (523) names with no counterpart: a tone, and the
		// calibration speech (plays nothing)
		Tone = 24576,
		CalibrationSpeech = 24577,
		// The static speech mapping's source (vsm process 526; no counterpart)
		Static = 24578,
		// The source the REM calibration (481) plays its stimulus file from
		Stereo = 32776,
		// Names the IMC command handler (486) uses
		PlayerControlSound = 40960,
		TubeCalibrationSound = 40961,
		// The REM service interface's (489) names: the external input (line in), the microphone (live), the internal media (file); key emulation no counterpart
		ExternalInput = LineIn,
		ExternalSource = LineIn,
		FromMicrophone = Live,
		InternalMedia = File,
		KeyEmulation = 53248,
		// The REM process's (500) title of a sound-preset button (no counterpart)
		SoundPreset = 57344,
	}
}
