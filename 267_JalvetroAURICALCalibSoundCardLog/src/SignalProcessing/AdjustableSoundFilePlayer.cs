using BriteMex.SoundUtility;

namespace Jalvetro.AURICALCalibSoundCard.Logic.SignalProcessing
{
    /// <summary>
    /// Sound file player whose level (in dB, 0 is full volume) is set when created and adjusted while it plays.
    /// </summary>
    public class AdjustableSoundFilePlayer : SoundFilePlayer
    {
        public AdjustableSoundFilePlayer(DSDevice dsdev, string filename, double dBgain)
            : base(dsdev, filename)
        {
            SetVolume(dBgain);
        }

        public void SetVolume(double dBgain)
        {
            CurrentVolume = new Volume(dBgain, dBgain);
        }
    }
}
