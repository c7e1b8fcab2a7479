using System;
using System.Collections.Generic;

namespace Jalvetro.AURICALCalibSoundCard.Logic.SignalProcessing
{
    /// <summary>
    /// Holds the data definning a calibration result for 1 speaker.
    /// </summary>
    public class SpkCalibrationData
    {
        public double EqScaleFactor_dB { get; set; }

        public SpeakerChannel Spk { get; set; }

        public Boolean Valid { get; set; }

        public List<Double> NormalizedCoefs { get; set; }

        public double Normalized_dB { get; set; }

        public double Play_dBFS { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="spk">Speaker channel the calibration result belongs to.</param>
        public SpkCalibrationData(SpeakerChannel spk)
        {
            this.Spk = spk;
            // Valid starts false, so a result only counts once the calibration code sets it;
            // NormalizedCoefs stays null until then.
            this.Valid = false;
        }
    }
}
