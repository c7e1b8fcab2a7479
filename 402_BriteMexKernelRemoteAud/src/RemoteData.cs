/*
 * Serializable data holders for remote audiometry state: two channel sound statuses with a
 * timestamp, VU meter levels for the microphone and both channels, and left and right patient
 * response flags. Each constructor sets a neutral start, with both statuses SoundOff, the
 * timestamp 0 and every nullable reading null.
 */
using BriteMex.Kernel.RemoteAud.Types;

namespace BriteMex.Kernel.RemoteAud
{
    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CSoundStatus
    {
        public BriteMex.Kernel.RemoteAud.Types.SoundStatus soundStatus1;
        public BriteMex.Kernel.RemoteAud.Types.SoundStatus soundStatus2;
        public int timeStamp;

        public CSoundStatus()
        {
            soundStatus1 = BriteMex.Kernel.RemoteAud.Types.SoundStatus.SoundOff;
            soundStatus2 = BriteMex.Kernel.RemoteAud.Types.SoundStatus.SoundOff;
            timeStamp = 0;
        }
    };

    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CVUMeterLevels
    {
        /// <summary>
        /// Nullable so that a level can be absent. All three start as null rather than a numeric
        /// floor.
        /// </summary>
        public float? dBMic;
        public float? dBCh1;
        public float? dBCh2;

        public CVUMeterLevels()
        {
            dBMic = null;
            dBCh1 = null;
            dBCh2 = null;
        }
    };


    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CPatientResponse
    {
        public System.Boolean? LeftResponseOn;
        public System.Boolean? RightResponseOn;

        public CPatientResponse()
        {
            LeftResponseOn = null;
            RightResponseOn = null;
        }
    };
}
