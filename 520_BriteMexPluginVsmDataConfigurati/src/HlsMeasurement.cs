using System;
using System.ComponentModel;
using System.Xml.Serialization;

using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using SoundControl = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Measurement configuration for HLS Measurement
    /// </summary>
    [Serializable]
    public class HlsMeasurement : CommonMeasurement, ICloneable
    {
        /// <summary>
        /// This constant has to equal the field initializer below so that DefaultValue matches the
        /// state of a new object.
        /// </summary>
        private const EnvironmentCompensationLevels environmentCompensationDefault = EnvironmentCompensationLevels.Moderate;

        /// <summary>
        /// The value stays within 0 to 1, as the setter enforces; 1.0 is the default.
        /// </summary>
        private double hearingLossAdaptation = 1.0;
        private EnvironmentCompensationLevels environmentCompensation = EnvironmentCompensationLevels.Moderate;

        /// <summary>
        /// Initializes a new instance of the <see cref="HlsMeasurement"/> class.
        /// </summary>
        public HlsMeasurement():base()
        {
            // A new HLS measurement starts with receiver output, which means Live cannot be chosen
            // as the source until the output changes.
            OutputDestination = OutputSelection.ThroughReceiver;
        }

        /// <summary>
        /// Initializes this object's properties with a copy of another object's
        /// property values.
        /// </summary>
        /// <param name="initialObject">The object from which to copy the
        /// properties.</param>
        public void Initialize(HlsMeasurement initialObject)
        {
            // These two setters raise their change events only when the value actually differs
            // from the current one.
            EnvironmentCompensation = initialObject.EnvironmentCompensation;
            HearingLossAdaptation = initialObject.HearingLossAdaptation;

            // The base copy runs before the source and output pair is reconciled below, so the
            // pair can overwrite whatever the base copied.
            base.Initialize(initialObject);

            // Bewahre vor gemischten Einstellungen ( Dies kommt z.B. bei der Konfiguration aus einer Datei).
            if (initialObject.SoundSourceSelection == SoundControl.SoundSource.Live)
            {
                // Live together with receiver output is rejected by the SoundSourceSelection
                // setter, so a configuration in that state, for example one read from a file, is
                // loaded with Microphone instead of Live.
                if (initialObject.OutputDestination == OutputSelection.ThroughReceiver)
                {
                    SoundSourceSelection = SoundControl.SoundSource.Microphone;
                    OutputDestination = initialObject.OutputDestination;
                }
                else
                {
                    // The backing field is assigned first, without raising an event, so the output
                    // is no longer the receiver when the Live source is checked.
                    outputDestination = initialObject.OutputDestination;
                    SoundSourceSelection = initialObject.SoundSourceSelection;
                }
            }
            else
            {
                // Source first and output second: if the previous output was the receiver and the
                // new source is Live, the setter still throws here.
                SoundSourceSelection = initialObject.SoundSourceSelection;
                outputDestination = initialObject.OutputDestination;
            }
        }

        /// <summary>
        /// Gets or sets the output destination.
        /// </summary>
        [TypeConverter(typeof(OutputSelectionConverter))]
        [DefaultValue(OutputSelection.ThroughReceiver)]
        [GlobalizedProperty("OutputDestination",
            Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
        public override OutputSelection OutputDestination
        {
            get
            {
                return base.OutputDestination;
            }
            set
            {
                base.OutputDestination = value;
            }
        }

        /// <summary>
        /// Notifies about changes to the <i>HearingLossAdaption</i> property.
        /// </summary>
        public event EventHandler<EventArgs<double>> HearingLossAdaptationChanged;

        /// <summary>
        /// Gets or sets the hearing loss adaptation.
        /// </summary>
        /// <value>The hearing loss adaptation.</value>
        [DefaultValue(1.0)]
        [GlobalizedProperty("HearingLossAdaptation",
            Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions",
            Category = "Simulation")]
        public double HearingLossAdaptation
        {
            get
            {
                return hearingLossAdaptation;
            }
            set
            {
                // Values outside 0 to 1 go to ThrowRangeException; the assignment is reached only
                // with a valid value.
                if (value < 0 || value > 1)
                    Configuration.ThrowRangeException("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions",
                        "HearingLossAdaptation", value, 0, 1);
                // Assigning the same value again raises neither event.
                if (hearingLossAdaptation != value)
                {
                    hearingLossAdaptation = value;
                    // The specific event is raised before the general settings notification.
                    OnHearingLossAdaptationChanged(value);
                    OnSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="HearingLossAdaptationChanged"/> event.
        /// </summary>
        /// <param name="value">The new hearing loss adaptation.</param>
        protected void OnHearingLossAdaptationChanged(double value)
        {
            if (HearingLossAdaptationChanged != null)
                HearingLossAdaptationChanged(this, new EventArgs<double>(value));
        }

        /// <summary>
        /// Notifies about changes to the <i>EnvironmentCompensation</i> property.
        /// </summary>
        public event EventHandler<EventArgs<double>> EnvironmentCompensationChanged;

        /// <summary>
        /// Gets or sets the environment compensation level
        /// </summary>
        /// <value>The environment compensation level</value>
        [DefaultValue(environmentCompensationDefault)]
        [GlobalizedProperty("EnvironmentCompensation",
            Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category = "Simulation")]
        [TypeConverter(typeof(EnvironmentCompensationLevelsConverter))]
        public EnvironmentCompensationLevels EnvironmentCompensation
        {
            get
            {
                return environmentCompensation;
            }
            set
            {
                if (environmentCompensation != value)
                {
                    environmentCompensation = value;
                    OnEnvironmentCompensationChanged(value);
                    OnSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Converts the enum's integer value to dB by dividing by ten, for example a member with
        /// value 60 gives 6.0 dB.
        /// </summary>
        double EnvironmentCompensationToDB(EnvironmentCompensationLevels value)
        {
            return ((int)value) / 10.0;
        }

        /// <summary>
        /// Gets the current environment compensation level in dB.
        /// </summary>
        /// <value>The environment compensation level in dB.</value>
        [Browsable(false)]
        public double EnvironmentCompensationDB
        {
            get
            {
                return EnvironmentCompensationToDB(environmentCompensation);
            }
        }

        /// <summary>
        /// Raises the <see cref="EnvironmentCompensationChanged"/> event.
        /// </summary>
        /// <param name="value">The new environment compensation level.</param>
        protected void OnEnvironmentCompensationChanged(EnvironmentCompensationLevels value)
        {
            if (EnvironmentCompensationChanged != null)
                EnvironmentCompensationChanged(this, new EventArgs<double>(EnvironmentCompensationToDB(value)));
        }

        /// <summary>
        /// Gets or sets the sound source selection.
        /// </summary>
        [XmlIgnore]
        public override SoundControl.SoundSource SoundSourceSelection
        {
            get
            {
                return base.SoundSourceSelection;
            }
            set
            {
                // Live is rejected while output goes through the receiver; the output must be set
                // to something else before Live can be selected.
                if ((OutputDestination == OutputSelection.ThroughReceiver)
                    && (value == SoundControl.SoundSource.Live))
                    throw new InvalidOperationException(OdsResourceManager.Instance.GetString("strLiveNotPossibleWithSpeaker"));
                base.SoundSourceSelection = value;
            }
        }

        /// <summary>
        /// Hidden from the property grid for HLS; the stored value and its behaviour come from the
        /// base.
        /// </summary>
        [Browsable(false)]
        public override int PeakFallTimeMS2
        {
            get
            {
                return base.PeakFallTimeMS2;
            }
            set
            {
                base.PeakFallTimeMS2 = value;
            }
        }

        [Browsable(false)]
        public override int PeakHoldTimeMs
        {
            get
            {
                return base.PeakHoldTimeMs;
            }
            set
            {
                base.PeakHoldTimeMs = value;
            }
        }


        [Browsable(false)]
        public override double PeakFallStepdB
        {
            get
            {
                return base.PeakFallStepdB;
            }
            set
            {
                base.PeakFallStepdB = value;
            }
        }


        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public object Clone()
        {
            // A copy made through Initialize goes through the same source and output
            // reconciliation as loading from a file.
            HlsMeasurement newMeasurement = new HlsMeasurement();
            newMeasurement.Initialize(this);
            return (newMeasurement);
        }
    }
}
