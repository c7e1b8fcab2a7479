/*
 * Holds speaker calibration for the left and right ear, each a SpeakerCalibrationOneEar that pairs
 * an offset with a calibrated flag. Assigning CalibrationOffset marks that ear calibrated.
 * PersistedCalibrationOffset is the form XML serialization writes and reads, and it restores the
 * value without touching the flag. Each ear's flag is serialized through its own IsCalibrated,
 * while the combined IsCalibrated here is excluded.
 */
using System;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public class SpeakerCalibration
    {
        private SpeakerCalibrationOneEar speakerCalibrationLeft = new SpeakerCalibrationOneEar();
        private SpeakerCalibrationOneEar speakerCalibrationRight = new SpeakerCalibrationOneEar();

        public SpeakerCalibrationOneEar this[EarStates ear]
        {
            get
            {
                if (ear == EarStates.Left)
                {
                    return speakerCalibrationLeft;
                }
                else if (ear == EarStates.Right)
                {
                    return speakerCalibrationRight;
                }
                else
                {
                    // Both the getter and the setter reject any EarStates value other than Left or
                    // Right.
                    throw new IndexOutOfRangeException();
                }
            }
            set
            {
                if (ear == EarStates.Left)
                {
                    speakerCalibrationLeft = value;
                }
                else if (ear == EarStates.Right)
                {
                    speakerCalibrationRight = value;
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }

        public SpeakerCalibrationOneEar SpeakerCalibrationLeft
        {
            get { return speakerCalibrationLeft; }
            set { speakerCalibrationLeft = value; }
        }

        public SpeakerCalibrationOneEar SpeakerCalibrationRight
        {
            get { return speakerCalibrationRight; }
            set { speakerCalibrationRight = value; }
        }

        [XmlIgnore]
        public bool IsCalibrated
        {
            get
            {
                // True only when both ears are calibrated; a single calibrated ear still reports
                // false.
                return speakerCalibrationLeft.IsCalibrated && speakerCalibrationRight.IsCalibrated;
            }
            set
            {
                // Only false is accepted, and it resets both ears at once; an ear becomes
                // calibrated only by assigning its CalibrationOffset.
                if (value == true)//can never be set true
                {
                    throw new ArgumentOutOfRangeException("IsCalibrated cannot be set true");
                }
                speakerCalibrationLeft.IsCalibrated = value;
                speakerCalibrationRight.IsCalibrated = value;
            }
        }
    }

    public class SpeakerCalibrationOneEar
    {
        #region CONSTANTS

        /// <summary>
        /// Used until an offset is assigned, so an uncalibrated ear still returns -21 dB.
        /// </summary>
        private const double DEFAULT_CALIBR_OFFSET = -21.0; // dB

        #endregion

        #region MEMBERS

        private bool isCalibrated;
        private double calibrationOffset = DEFAULT_CALIBR_OFFSET;

        #endregion

        #region PROPERTIES

        [XmlIgnore]
        public double CalibrationOffset
        {
            get { return calibrationOffset; }
            set
            {
                calibrationOffset = value;
                // Any assignment marks this ear calibrated, even one that repeats the default
                // offset.
                isCalibrated = true;
            }
        }

        public double PersistedCalibrationOffset
        {
            get { return calibrationOffset; }
            set { calibrationOffset = value; }
        }

        public bool IsCalibrated
        {
            get { return isCalibrated; }
            set { isCalibrated = value; }
        }

        #endregion
    }
}
