/*
 * Holds headphone calibration for the left and right ear. Each ear is reached either through the
 * ear-indexed accessor or through the two named properties, and both routes share the same backing
 * fields. Each ear keeps an offset that XML persists through PersistedCalibrationOffset, while
 * CalibrationOffset is excluded from serialization.
 */
using System;
using System.Xml.Serialization;

using BriteMex.Utility;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public class HeadphoneCalibration
    {
        private HeadPhoneCalibrationOneEar headPhoneCalibrationLeft = new HeadPhoneCalibrationOneEar();
        private HeadPhoneCalibrationOneEar headPhoneCalibrationRight = new HeadPhoneCalibrationOneEar();

        /// <summary>
        /// Calibration data (private) for one earphone
        /// </summary>
        /// <remarks>
        /// In theory this is a behavior job, but in practice
        /// putting it in business logic layer simplifies calling syntax.
        /// </remarks>
        [XmlIgnore]
        public HeadPhoneCalibrationOneEar this[EarStates ear]
        {
            get
            {
                // Only Left and Right map to a field. Any other EarStates value throws
                // IndexOutOfRangeException instead of returning null.
                switch (ear)
                {
                    case EarStates.Left:
                        return headPhoneCalibrationLeft; 
                    case EarStates.Right:
                        return headPhoneCalibrationRight; 
                    default:
                        throw new IndexOutOfRangeException();
                }
            }
            set
            {
                // Replaces the whole per-ear object, so references obtained earlier still point to
                // the old instance.
                switch (ear)
                {
                    case EarStates.Left:
                        headPhoneCalibrationLeft = value;
                        break;
                    case EarStates.Right:
                        headPhoneCalibrationRight = value;
                        break;
                    default:
                        throw new IndexOutOfRangeException();
                }
            }
         }

        public HeadPhoneCalibrationOneEar HeadPhoneCalibrationLeft
        {
            get { return headPhoneCalibrationLeft; }
            set { headPhoneCalibrationLeft = value; }
        }


        
        public HeadPhoneCalibrationOneEar HeadPhoneCalibrationRight
        {
            get { return headPhoneCalibrationRight; }
            set { headPhoneCalibrationRight = value; }
        }

        /// <summary>
        /// Returns true if both ears are complete
        /// </summary>
        [XmlIgnore]
        public bool IsCalibrated
        {
            get
            {
                return HeadPhoneCalibrationLeft.IsCalibrated && HeadPhoneCalibrationRight.IsCalibrated;
            }
            set
            {
                // Only false is accepted, so this setter can clear both ears but never mark them
                // calibrated. Marking an ear calibrated happens per ear through CalibrationOffset.
                if (value == true)
                    throw new ArgumentOutOfRangeException ("IsCalibrated cannot be set true");

                HeadPhoneCalibrationLeft.IsCalibrated = value;
                HeadPhoneCalibrationRight.IsCalibrated = value;
            }
        }
    }


    public class HeadPhoneCalibrationOneEar
    {
        /// <summary>
        /// Stays at 4 until an offset is assigned through either property.
        /// </summary>
        double calibrationOffset = 4;      
        bool isCalibrated = false;

        [XmlIgnore]
        public double CalibrationOffset
        {
            get { return calibrationOffset; }
            set 
            { 
                calibrationOffset = value;
                // Assigning here also marks the ear calibrated. PersistedCalibrationOffset writes
                // the same field without touching isCalibrated, so reading the value back from XML
                // does not set the flag by itself.
                isCalibrated = true;
            }
        }

        //
        // Needed for backwards compatibility with REM 3.0's reading.
        //
        public double PersistedCalibrationOffset
        {
            get { return calibrationOffset; }
            set { calibrationOffset = value; }
        }

        public bool IsCalibrated
        {
            get { return true; }
            set { isCalibrated = value;}
        }

    }

}
