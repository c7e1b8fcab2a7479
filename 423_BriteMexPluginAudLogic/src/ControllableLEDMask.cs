/*
 * Picks an LED mask per test mode for a controllable device, and DeviceLEDMask.LEDMask caches each
 * result so every mode keeps one mask instance. MCL and Manual share a mask type, and BekesyTone
 * gets the SiSi mask. UNDEFINED, UNKNOWN and any unlisted mode get a new NoLEDMask, which returns
 * false for everything.
 */
namespace BriteMex.Plugin.Aud.Logic
{
	class ControllableLEDMask : DeviceLEDMask
	{
		internal override LEDMask ProvideLEDMask(TM activeTM)
		{
			switch (activeTM)
			{
				case TM.MCL:
				case TM.Manual:
					return new ControllableToneAndSpeechMask();
				case TM.Tinnitus:
					return new ControllableTinnitusMask();
				case TM.Aurical:
					return new ControllableABLBLEDMask();
				case TM.BekesyTone:
					return new ControllableSiSiLEDMask();
				case TM.MLD:
					return new ControllableMLDLEDMask();
				case TM.DLI:
					return new ControllableDLILEDMask();
				case TM.QuickSin:
					return new ControllableQuickSinMask();
				case TM.LipRead:
					return new ControllableLipReadMask();
				case TM.BekesySpeech:
					return new ControllableBekesyMask();
				case TM.Pediatric:
					return new ControllablePediatricMask();
				case TM.LoudnessScaling:
					return new ControllableLoudnessScalingMask();
				case TM.ANL:
					return new ControllableANLMask();
				case TM.UNDEFINED:
				case TM.UNKNOWN:
				default:
					return new NoLEDMask();
			}
		}
	}
}
