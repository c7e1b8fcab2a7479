using BriteMex.Diagnostics;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

namespace Jalvetro.AURICALCalibSoundCard.Logic
{
    public class Common
    {
        public const int Ncoeff = 256;        //Lengh of the Equalization filter
        public const int NcoeffOnLine = 6;    //Number of coefficients saved in the device

        /// <summary>
        /// The trailing comment gives 5 ms per packet, so 43 packets span about 215 ms.
        /// </summary>
        public const int Npackets = 43;      // 16 (alligator) * 5 (ms) = 80 ms // 43 (alligator) * 5 (ms) = 215 ms
        public const int frameLength = 2048; 

        public const int Fs = 48000;
        public const double SLMconvAmp = 104.2;         // 104.2 dB = 1837 RMS pure sinewave 0 dB (Spk1_AmpCorr = 1837/rms(micsig);)
        /// <summary>
        /// 3 dB above SLMconvAmp, which matches the sqrt(2) between the peak and RMS of a sine.
        /// </summary>
        public const double SLMconvRMS = 104.2 + 3;     // 107.2 dB = 1837 RMS pure sinewave 0 dB (Spk1_RmsCorr = 1837/rms(micsig*sqrt(2));)
        public const double micAtten = -10;  //attentuation in pre-amplifier of the microphone 
            
        public const double SPLgoal = 76.0;      // L_iaaf_adjusted value compliant with EIA/ANSI-12.9 Part 4 

        public const double NoMicLimitRMS = -81;     //SPL = 26.2 dB

        /// <summary>
        /// Works out to 107.2 + (-81) = 26.2 dB SPL.
        /// </summary>
        public const double NoMicLimitSPL = SLMconvRMS + NoMicLimitRMS;     //SPL = 26.2 dB


        /// <summary>Sleep for a time, without freezing the UI</summary>
        /// <param name="ms">Time in milliseconds</param>
        public static void MyThreadSleep(int ms)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms)            
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }
        
        /// <summary>Track feature</summary>
        /// <param name="subcategory">Subcategory of feature; e.g. 'Speaker'</param>
        /// <param name="feature">Name of tracked feature; e.g. 'Calibrate'</param>
        /// <remarks>Eventname is automatically prefixed by 'RoomTune'</remarks>
        /// <example>Example: <see cref="TrackFeature(subcategory, feature)"/></example>
        public static void TrackFeature(string subcategory, string feature)
        {
            // No separator follows the prefix, so ("slm", "Open") becomes "RoomTuneslm.Open".
            TrackingAnalyst.Instance.TrackFeature("RoomTune" + subcategory + "." + feature);
        }

    }


}
