namespace BriteMex.Drivers
{
	/// <summary>
	/// Explicit values keep the numbers stable when stored.
	/// </summary>
	public enum SilabsDeviceType : int
	{
		ASTERA = 0,
		AURICAL_AUD = 1,
		ACP = 2,
		A450 = 3,
	}
}
