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
        /// NaN means no start gain has been found yet, and Perform_Calibration uses that to decide
        /// whether to run FindStartVolumeGainPC first.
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

    }
}
