namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	public enum DeviceType
	{
		SpeechLink100,
		Eagle,
		VSM1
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
		Both
	}
}
