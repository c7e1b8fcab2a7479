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
		// Names the Sparc/Dragonfly driver (420) uses
		Sparc = AURICAL_AUD,
		Dragonfly = A450,
		// The controller types the Alligator uploader (411) tells apart, as the three devices the service
		// window (412) opens report them: the Astera (DG2: its sockets, with two bone positions; Helix) and the
		// AURICAL and A450 (Noah5, X6x5: one bone socket; Beagle, Galaxy: the AURICAL's calibration password)
		DG2 = ASTERA, Helix = ASTERA, Noah5 = AURICAL_AUD, Beagle = AURICAL_AUD, X6x5 = A450, Galaxy = A450,
		// The controller type the service window (412) asks the bone position for: the one whose two bone
		// sockets the uploader tells apart (DG2)
		Calculus = DG2,
	}
}
