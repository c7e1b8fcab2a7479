/*
 * Holds the default key rules per test mode: given a key, the active test mode and the channel,
 * Validate returns whether the key is accepted. Subclasses either reuse these rules, replace them,
 * or combine them with their own checks, as SpeechControllableKeyValidator does.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	abstract class KeyValidator
	{
		internal virtual bool Validate(AcpKeyId keyId, TM activeTM, Channel channel)
		{
			switch (activeTM)
			{
				// UNKNOWN rejects every key, while UNDEFINED and unlisted modes accept every key.
				case TM.UNKNOWN:
					return false;
				case TM.Aurical:
					if (keyId == AcpKeyId.TEST_EXIT || keyId == AcpKeyId.TRACK_CHANGE || keyId == AcpKeyId.STIMULI_CHANGE)
					{
						return false;
					}
					return true;
				case TM.BekesyTone:
				case TM.DLI:
					// In BekesyTone and DLI, the Tone, Nocal, NE, SNR and AR keys are refused only
					// on the Speech channel. For example, SNR on the Tone channel passes this
					// check and goes on to the TEST_EXIT/TRACK_CHANGE/STIMULI_CHANGE check, which
					// it also passes.
					if ((keyId == AcpKeyId.TONE && channel == Channel.Speech) ||
							(keyId == AcpKeyId.NOCAL && channel == Channel.Speech) ||
							(keyId == AcpKeyId.NE && channel == Channel.Speech) ||
							(keyId == AcpKeyId.SNR && channel == Channel.Speech) ||
							(keyId == AcpKeyId.AR && channel == Channel.Speech))
					{
						return false;
					}
					if (keyId == AcpKeyId.TEST_EXIT || keyId == AcpKeyId.TRACK_CHANGE || keyId == AcpKeyId.STIMULI_CHANGE)
					{
						return false;
					}
					return true;
				case TM.MLD:
					if (keyId == AcpKeyId.AR || keyId == AcpKeyId.SNR || keyId == AcpKeyId.TRACK_CHANGE || keyId == AcpKeyId.STIMULI_CHANGE)
					{
						return false;
					}
					return true;
				case TM.QuickSin:
				case TM.LipRead:
					// QuickSin and LipRead refuse only STIMULI_CHANGE and U2.
					if (keyId == AcpKeyId.STIMULI_CHANGE)
					{
						return false;
					}
					if (keyId == AcpKeyId.U2)
					{
						return false;
					}
					return true;
				case TM.BekesySpeech:
					// BekesySpeech refuses this fixed list of keys on any channel and accepts all
					// others.
					switch (keyId)
					{
						case AcpKeyId.True:
						case AcpKeyId.TestExit:
						case AcpKeyId.StartStop:
						case AcpKeyId.ToneOn:
						case AcpKeyId.NocalGreen:
						case AcpKeyId.NocalRed:
						case AcpKeyId.Ear:
						case AcpKeyId.U1:
						case AcpKeyId.U2:
						case AcpKeyId.STIMULI_CHANGE:
						case AcpKeyId.TRACK_CHANGE:
						case AcpKeyId.TEST_EXIT:
						case AcpKeyId.U3:
						case AcpKeyId.U4:
						case AcpKeyId.U5:
						case AcpKeyId.RevertButtonRed:
						case AcpKeyId.NextList:
						case AcpKeyId.Dontyoumean:
						case AcpKeyId.query_pressed:
						case AcpKeyId.Cancel:
						case AcpKeyId.Retry:
						case AcpKeyId.TM11_NEXT_LIST_PRESSED:
							return false;
					}
					return true;
				case TM.LoudnessScaling:
				case TM.ANL:
					return true;
				case TM.UNDEFINED:
				default:
					return true;
			}
		}
	}
}
