/*
 * Holds the persisted annual-calibration options: free-text fields, report display flags, logo
 * path and height, and two microphone correction sets. The copy constructor, used by CloneTyped,
 * copies every property, but the two MicrophoneCorrections objects are assigned by reference, so
 * the copy and the source share them. Equals compares every scalar property by value and, for the
 * microphone corrections, only whether each one is present.
 */
using System;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    public class PersistedCalibrationSettings
    {
        public PersistedCalibrationSettings()
        {
        }

        /// <summary>
        /// The source must be non-null; reading the first property of a null argument throws
        /// NullReferenceException.
        /// </summary>
        public PersistedCalibrationSettings(PersistedCalibrationSettings a)
        {
            Comments = a.Comments;
            Environment = a.Environment;
            Equipment = a.Equipment;
            IncludeComments = a.IncludeComments;
            IncludeEnvironment = a.IncludeEnvironment;
            LogoFilePath = a.LogoFilePath;
            LogoHeight = a.LogoHeight;
            MicrophoneCorrectionInsert = a.MicrophoneCorrectionInsert;
            MicrophoneCorrectionSupra = a.MicrophoneCorrectionSupra;
            ShowFinalReading = a.ShowFinalReading;
            ShowFrequencyReading = a.ShowFrequencyReading;
            Technician = a.Technician;
            ReflexHL_ContraInsert = a.ReflexHL_ContraInsert;
            ReflexHL_ContraSupra = a.ReflexHL_ContraSupra;
            ReflexHL_Ipsi = a.ReflexHL_Ipsi;
        }

        public bool IncludeComments { get; set; }
        public bool IncludeEnvironment { get; set; }
        public string Comments { get; set; }
        public string Environment { get; set; }
        public string Equipment { get; set; }
        public string Technician { get; set; }
        public MicrophoneCorrections MicrophoneCorrectionInsert { get; set; }
        public MicrophoneCorrections MicrophoneCorrectionSupra { get; set; }
        public bool ShowFinalReading { get; set; }
        public bool ShowFrequencyReading { get; set; }
        public bool ReflexHL_Ipsi { get; set; }
        public bool ReflexHL_ContraInsert { get; set; }
        public bool ReflexHL_ContraSupra { get; set; }
        public string LogoFilePath { get; set; }
        public int LogoHeight { get; set; }
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // For any object that is not a PersistedCalibrationSettings, the as-cast yields null
            // and the result is false.
            var rhs = obj as PersistedCalibrationSettings;
            if (rhs == null)
            {
                return false;
            }
            // String properties compare by value with ==. For the microphone corrections, both
            // null or both non-null counts as a match: two settings whose insert corrections hold
            // different points still compare equal.
            return IncludeComments == rhs.IncludeComments
                && IncludeEnvironment == rhs.IncludeEnvironment
                && Technician == rhs.Technician
                && Equipment == rhs.Equipment
                && Environment == rhs.Environment
                && Comments == rhs.Comments
                && LogoFilePath == rhs.LogoFilePath
                && LogoHeight == rhs.LogoHeight
                && ShowFinalReading == rhs.ShowFinalReading
                && ShowFrequencyReading == rhs.ShowFrequencyReading
                && ReflexHL_ContraInsert == rhs.ReflexHL_ContraInsert
                && ReflexHL_ContraSupra == rhs.ReflexHL_ContraSupra
                && ReflexHL_Ipsi == rhs.ReflexHL_Ipsi
                && ((MicrophoneCorrectionInsert != null) == (rhs.MicrophoneCorrectionInsert != null))
                && ((MicrophoneCorrectionSupra != null) == (rhs.MicrophoneCorrectionSupra != null));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public PersistedCalibrationSettings CloneTyped()
        {
            return new PersistedCalibrationSettings(this);
        }
    }
}
