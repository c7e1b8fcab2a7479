/*
 * Plays a file through the equalizing player on the render soundcard named by the device's
 * friendly name and USB id. It applies the eq_161_dB curve at the DspLib.IsoR80Fm_161 frequencies
 * with mono output. The level goes only to the channel mapped to the chosen speaker.
 */
using System.Linq;

namespace BriteMex.Drivers.AuricalHit
{
    public class HitBoxEqFilePlayer : EqFilePlayer
    {
        public HitBoxEqFilePlayer(IAuricalHitDevice<IDeviceOptions> device, HitBoxTransducer transducer, string filename, double dBFS, double[] eq_161_dB, int samplerateRequest = 44100, int ntaps = 1024)
            : base(SoundUtility.DSDev.GetRenderDevice(device.SoundCardFriendlyName, device.SoundCardUsbId), filename, samplerateRequest, ntaps)
        {
            FirFilterControl.SetMonoOutput(true);
            FirFilterControl.SetFreqRespInterpolatedBoth(SoundCardIO.DspLib.IsoR80Fm_161.ToArray(), eq_161_dB, true, SoundCardIO.DspLib.TimeWindowType.Blackman);

            double absValue = SoundCardIO.DspLib.dBToAbs(dBFS);
            // Each speaker gets the full level on its mapped channel and zero on the other. For
            // example, FrontSpeaker mapped to Left gives volumes (absValue, 0). Any other
            // transducer leaves SetOutputVolumes uncalled.
            if (transducer == HitBoxTransducer.FrontSpeaker)
            {
                if (device.SoundCardFrontSpeakerChannel == SoundUtility.SpeakerChannels.Left)
                {
                    FirFilterControl.SetOutputVolumes(absValue, 0);
                }
                else
                {
                    FirFilterControl.SetOutputVolumes(0, absValue);
                }
            }
            if (transducer == HitBoxTransducer.BackSpeaker)
            {
                if (device.SoundCardBackSpeakerChannel == SoundUtility.SpeakerChannels.Left)
                {
                    FirFilterControl.SetOutputVolumes(absValue, 0);
                }
                else
                {
                    FirFilterControl.SetOutputVolumes(0, absValue);
                }
            }
        }
    }
}
