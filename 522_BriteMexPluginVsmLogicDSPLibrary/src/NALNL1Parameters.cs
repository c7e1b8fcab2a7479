using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using System;

namespace BriteMex.Plugin.Vsm.Logic.DSPLibrary
{
    /// <summary>
    /// Parameter class to store the parameters for the NALNL1Algorthm
    /// </summary>
    public class NALNL1Parameters
    {
        private System.DateTime dateOfBirth;
        private int inputLeveldB10;
        private HAType hAType;
        private bool binaural;
        private int channels;
        private Tubing tubing;
        private Vent vent;
        private TargetType targetType;
        private int wideBandCompressionThreshold;
        private Limiting limiting;
        private MicrophoneReferencePosition microphoneReferencePosition;
        private Orientation orientation;
        private bool useDiscrimination;
        private bool autoRecalculateCrossOverFrequency;
        private bool autoRecalculateTestFrequency;
        private bool autoRecalculateCompressionThreshold;

        public NALNL1Parameters() //Default constructor
        {
            SetToDefault();
        }

        /// <summary>
        /// Set the Parameters to defaults
        /// </summary>
        public void SetToDefault()
        {
            // These defaults are also what the constructor produces, so any change here changes
            // every new parameter set.
            dateOfBirth = new System.DateTime(1970, 1, 1);
            // The value is in tenths of a dB, so 400 means 40 dB.
            inputLeveldB10 = 400;
            hAType = HAType.TypicalHearingAid;
            binaural = true;
            // Four is the largest channel count the Channels setter accepts.
            channels = 4;
            tubing = Tubing.Closed;
            vent = Vent.NoVent;
            targetType = TargetType.REAG;
            // This threshold is stored as given without a unit suffix, unlike inputLeveldB10; no
            // range check is applied to it.
            wideBandCompressionThreshold = 52;
            limiting = Limiting.Undefined;
            microphoneReferencePosition = MicrophoneReferencePosition.TopWearEars;
            orientation = Orientation.FigureStraight;
            useDiscrimination = true;
            autoRecalculateCrossOverFrequency = true;
            autoRecalculateTestFrequency = true;
            autoRecalculateCompressionThreshold = true;
        }

        #region properties:
        /// <summary>
        /// Patients date of birth. Used for UCL calculation
        /// </summary>
        public System.DateTime DateOfBirth
        {
            get
            {
                return dateOfBirth;
            }
            // Any date is accepted, including dates in the future.
            set
            {
                dateOfBirth = value;
            }
        }

        /// <summary>
        /// Input level in dB10 used for UCL calculation
        /// </summary>
        public int InputLeveldB10
        {
            get
            {
                return inputLeveldB10;
            }
            // No range check is made here, unlike Channels.
            set
            {
                inputLeveldB10 = value;
            }
        }
        
        /// <summary>
        /// Hearing aid model number
        /// </summary>
        public HAType HAType
        {
            get
            {
                return hAType;
            }
            set
            {
                hAType = value;
            }
        }

        /// <summary>
        /// Bilateral hearing aid fitting or not.
        /// </summary>
        public bool Binaural
        {
            get
            {
                return binaural;
            }
            set
            {
                binaural = value;
            }
        }

        /// <summary>
        /// Number of channels to be used:
        /// 1 - Will set the hardware to only one channel, thus no pure tone will be presented, only narrow or wideband
        /// 2-4 - Will seth the hardware to 2, 3 or 4 channels
        /// </summary>
        public int Channels
        {
            get
            {
                return channels;
            }

            set
            {
                // Values outside 1..4 throw and leave the previous channel count in place.
                if (value >= 1 && value <= 4)
                {
                    channels = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("Channels", "Channels must be in range: 1..4");
                }
            }
        }

        /// <summary>
        /// Hearing aid tubing, closed or open used for calculation of full on gain.
        /// </summary>
        public Tubing Tubing
        {
            get
            {
                return tubing;
            }
            set
            {
                tubing = value;
            }
        }

        /// <summary>
        /// Hearing aid vent, 
        /// </summary>
        public Vent Vent
        {
            get
            {
                return vent;
            }
            set
            {
                vent = value;
            }
        }

        /// <summary>
        /// Target type, either a Real Ear Aided Gain (REAG) or a Real Ear Insertion Gain (REIG) can be used
        /// </summary>
        public TargetType TargetType
        {
            get
            {
                return targetType;
            }
            set
            {
                // Only REAG and REIG are accepted; any other TargetType throws and leaves the
                // earlier value unchanged.
                if (value == TargetType.REAG || value == TargetType.REIG)
                {
                    targetType = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("TargetType", "Unsupported Target type, must be: REAG or REIG");
                }
            }
        }

        /// <summary>
        /// The level the wideband compression shall start compressing.
        /// This level has an impact on the wideband gain, the full on gain is input dependant so also
        /// an input level must be set as well.
        /// </summary>
        public int WideBandCompressionThreshold
        {
            get
            {
                return wideBandCompressionThreshold;
            }
            // This setter takes any value, so a caller needs to keep the threshold consistent with
            // InputLeveldB10 as the summary describes.
            set
            {
                wideBandCompressionThreshold = value;
            }
        }

        /// <summary>
        /// Limiting - wideband limiting or peak limitng.
        /// </summary>
        public Limiting Limiting
        {
            get
            {
                return limiting;
            }
            set
            {
                limiting = value;
            }
        }

        /// <summary>
        /// Referene position for the reference microphone. Is used for calculations of:
        /// The RECD
        /// The REUR
        /// The level at 2000Hz
        /// </summary>
        public MicrophoneReferencePosition MicrophoneReferencePosition
        {
            get
            {
                return microphoneReferencePosition;
            }
            set
            {
                microphoneReferencePosition = value;
            }
        }

        /// <summary>
        /// Orientation of the patient. Is used for calculations of:
        /// The RECD
        /// The REUR
        /// The level at 2000Hz
        /// </summary>
        public Orientation Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                orientation = value;
            }
        }

        /// <summary>
        /// If discriminatoin shall be a group warming for patients with noise disturbances
        /// and low hearing threshold for high frequencies in a bilateral hearing aid fitting
        /// </summary>
        public bool UseDiscrimination
        {
            get
            {
                return useDiscrimination;
            }
            set
            {
                useDiscrimination = value;
            }
        }

        /// <summary>
        /// If cross over frequencies shall be recalculated. This shifts the calculations towards 
        /// higher ft with hearing loss. When the parameter is set to false this feature is disabled
        /// and a default fc=1500Hz is used
        /// </summary>
        public bool AutoRecalculateCrossOverFrequency
        {
            get
            {
                return autoRecalculateCrossOverFrequency;
            }
            set
            {
                autoRecalculateCrossOverFrequency = value;
            }
        }

        /// <summary>
        /// If test frequenies shall be recalculated. This shifts the calculations towards 
        /// higher ft with hearing loss. When the parameter is set to false this feature is disabled
        /// and a default ft=2050Hz is used
        /// </summary>
        public bool AutoRecalculateTestFrequency
        {
            get
            {
                return autoRecalculateTestFrequency;
            }
            set
            {
                autoRecalculateTestFrequency = value;
            }
        }

        /// <summary>
        /// If compression thresholds shall be recalculated. This shifts the calculations for high frequencies towards 
        /// higher ft with hearing loss in the 2000-8000Hz or alternatively 3000-8000Hz band. 
        /// When the parameter is set to false this feature is disabled and a default is used
        /// </summary>
        public bool AutoRecalculateCompressionThreshold
        {
            get
            {
                return autoRecalculateCompressionThreshold;
            }
            set
            {
                autoRecalculateCompressionThreshold = value;
            }
        }
        #endregion
    }
}
