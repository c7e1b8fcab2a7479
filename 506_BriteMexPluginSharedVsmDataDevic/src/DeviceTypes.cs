namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	public enum DeviceType
	{
		SpeechLink100,
		Eagle,
		VSM1,
		// The REM device manager's device; it scans for "Eagle;FreeFit;"
		FreeFit = Eagle
	}

	/// <summary>
	/// Memory areas addressed by the upload and download commands.
	/// </summary>
	public enum MemoryType
	{
		X,
		Y,
		P,
		Flash,
	}

	public enum StimulusType
	{
		Sinus,
		Unknown
	}

	public enum FWEarStates
	{
		None,
		Left,
		Right,
		Both,
		// firmware ear states as the REM device manager (481) names them
		Empty = None,
		Undefined = None,
		Unknown = None,
		LeftProbeConnected = Left,
		RightProbeConnected = Right,
		BothProbesConnected = Both,
		LeftBuds = Left,
		RightBuds = Right,
		// "LRear" measures both ears; "Rear" is taken for the left ear and "R2ear" for the right
		LRear = Both,
		Rear = Left,
		R2ear = Right,
		// data played from a file: both sides are accepted
		File = 32768
	}
}
