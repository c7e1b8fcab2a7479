/*
 * Holds the settings that Configuration reads from and writes to its XML file through
 * XmlSerializer, which handles each public property that has both a getter and a setter. The field
 * initializers give the defaults when no file exists yet, and also for any element the file leaves
 * out.
 */
using System;

namespace Jalvetro.AURICALCalibSoundCard.Logic
{
    public class PersistedConfiguration
    {
        private  bool _enable = true;
        public   bool Enable
        { 
            get { return _enable;}
            set { _enable = value;} 
        }

        /// <summary>
        /// NaN means no start gain has been found yet. Perform_Calibration checks it with
        /// Double.IsNaN, so a stored number skips FindStartVolumeGainPC unless DoRunFullCalibration
        /// is set.
        /// </summary>
        private double _volumeGainPC = Double.NaN;
        public double VolumeGainPC
        { 
            get { return _volumeGainPC;}
            set { _volumeGainPC = value;} 
        }

        private bool _isCorrectMicChecked = false;
        public bool IsCorrectMicChecked 
        {
            get { return _isCorrectMicChecked; }
            set { _isCorrectMicChecked = value; }
        }
        private double _maxCorrection_dB = 24;
        public double MaxCorrection_dB
        {
            get { return _maxCorrection_dB; }
            set { _maxCorrection_dB = value; }
        }

        // What was last written to the AURICAL's speaker mode, which the driver cannot read back (Communication):
        // the speaker set-up, each speaker's equalizer valid flag, the equalization date, the microphone offset and
        // its date.
        private SpeakerConfig _speakerConfig = SpeakerConfig.None;
        public SpeakerConfig SpeakerConfig
        {
            get { return _speakerConfig; }
            set { _speakerConfig = value; }
        }

        /// <summary>
        /// Starts as two false entries.
        /// </summary>
        private bool[] _eqValid = new bool[2];
        public bool[] EqValid
        {
            get { return _eqValid; }
            set { _eqValid = value; }
        }

        private string _calibDateTime = "-";
        public string CalibDateTime
        {
            get { return _calibDateTime; }
            set { _calibDateTime = value; }
        }

        /// <summary>
        /// NaN until an offset has been stored.
        /// </summary>
        private double _micOffset = Double.NaN;
        public double MicOffset
        {
            get { return _micOffset; }
            set { _micOffset = value; }
        }

        private string _micCalibDate = "-";
        public string MicCalibDate
        {
            get { return _micCalibDate; }
            set { _micCalibDate = value; }
        }

    }
}
