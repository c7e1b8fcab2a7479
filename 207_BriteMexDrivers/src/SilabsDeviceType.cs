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
		// Names 508 SparcRemDevice uses: the Sparc ("AURICAL Aud") and Dragonfly (A450 firmware) controllers.
		EZ_C = AURICAL_AUD,
		EZ_C_A450 = A450,
		// aud-ui: names the Sparc/Dragonfly driver (420) uses
		Sparc = AURICAL_AUD,
		Dragonfly = A450,
		// aud-logic: the controller types the Alligator uploader (411) tells apart
		DG2 = 12288, Noah5 = 12289, X6x5 = 12290, Beagle = 12291, Galaxy = 12292, Helix = 12293,
		// aud-logic: the controller type the service window (412) asks the bone position for
		Calculus = 12294,
	}
}
