/*
 * Holds a snapshot of tymp measurement parameters for the device, built only through the static
 * CreateFrom factories. One factory assembles it from tymp, manual tymp and general measurement
 * settings. The other two copy an existing instance via TypedClone and change only the ear or the
 * curve number. Most parameters are kept twice, once for the screening probe and once for the
 * diagnostic probe. Equality and hash code cover only a subset of the properties.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;

namespace IxbeVel.Immittance.TestModel.Tymp
{
    /// <summary>
    /// The settings which get send to the T&M.
    /// </summary>
    public sealed class TympDeviceSettings : ITympDeviceSettings
    {
        /// <summary>
        /// Setters are private, so values change only inside this class: in the CreateFrom object
        /// initializer and on fresh clones.
        /// </summary>
        public int CurveNumber { get; private set; }
        public Ear Ear { get; private set; }
        public int ProbeToneFrequency { get; private set; }
        /// <summary>
        /// Each Screener/Diagnostic pair holds the same parameter, taken from
        /// tympMs.ScreeningProbeSettings and tympMs.DiagnosticProbeSettings respectively.
        /// </summary>
        public int PumpSpeedScreener { get; private set; }
        public int PumpSpeedDiagnostic { get; private set; }
        public SweepDirection SweepDirectionScreener { get; private set; }
        public SweepDirection SweepDirectionDiagnostic { get; private set; }
        public int MinimumPressureScreener { get; private set; }
        public int MinimumPressureDiagnostic { get; private set; }
        public int MaximumPressureScreener { get; private set; }
        public int MaximumPressureDiagnostic { get; private set; }
        /// <summary>
        /// The settings-based CreateFrom always sets this to the Jerger norm data.
        /// </summary>
        public TympNormData Norm { get; private set; }
        public TympMeasurementStopCriteria TympMeasurementStopCriteriaScreener { get; private set; }
        public TympMeasurementStopCriteria TympMeasurementStopCriteriaDiagnostic { get; private set; }
        public bool TympTypeCalculationEnabledScreener { get; private set; } 
        public bool TympTypeCalculationEnabledDiagnostic { get; private set; }
        
        /// <summary>
        /// Copied from the manual tymp settings' ResetPressure.
        /// </summary>
        public bool ManualTympResetPressure { get; private set; }

        /// <summary>
        /// Internal, so code outside this assembly gets instances only from the static CreateFrom
        /// methods.
        /// </summary>
        internal TympDeviceSettings()
        {
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: value-typed properties are copied, while any
        /// reference-typed property value is shared with the original rather than duplicated.
        /// </summary>
        public ITympDeviceSettings TypedClone()
        {
            return (ITympDeviceSettings) MemberwiseClone();
        }

        #region Equality

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type check; the class is sealed, so this only rejects objects of other types.
            if (obj.GetType() != typeof (TympDeviceSettings)) return false;
            return Equals((TympDeviceSettings) obj);
        }

        public bool Equals(TympDeviceSettings other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Compares curve number, ear, probe tone, pump speeds, sweep directions, pressure
            // limits and norm. Stop criteria, the tymp type calculation flags and
            // ManualTympResetPressure take no part, so instances differing only in those are
            // equal.
            return other.CurveNumber == CurveNumber && Equals(other.Ear, Ear) &&
                   Equals(other.ProbeToneFrequency, ProbeToneFrequency) &&
                   Equals(other.PumpSpeedScreener, PumpSpeedScreener) &&
                   Equals(other.PumpSpeedDiagnostic, PumpSpeedDiagnostic) &&
                   Equals(other.SweepDirectionScreener, SweepDirectionScreener) &&
                   Equals(other.SweepDirectionDiagnostic, SweepDirectionDiagnostic) &&
                   Equals(other.MinimumPressureScreener, MinimumPressureScreener) &&
                   Equals(other.MinimumPressureDiagnostic, MinimumPressureDiagnostic) &&
                   Equals(other.MaximumPressureScreener, MaximumPressureScreener) &&
                   Equals(other.MaximumPressureDiagnostic, MaximumPressureDiagnostic) &&
                   other.Norm.Equals(Norm);
        }

        public override int GetHashCode()
        {
            // Uses exactly the properties Equals compares, so equal instances hash alike.
            // unchecked lets the multiply-and-XOR wrap on overflow instead of throwing in a
            // checked context; e.g. with CurveNumber 2 the first step gives 2*397 = 794, which is
            // then XORed with the ear hash.
            unchecked
            {
                int result = CurveNumber;
                result = (result*397) ^ Ear.GetHashCode();
                result = (result*397) ^ ProbeToneFrequency.GetHashCode();
                result = (result*397) ^ PumpSpeedScreener.GetHashCode();
                result = (result*397) ^ PumpSpeedDiagnostic.GetHashCode();
                result = (result*397) ^ SweepDirectionScreener.GetHashCode();
                result = (result*397) ^ SweepDirectionDiagnostic.GetHashCode();
                result = (result*397) ^ MinimumPressureScreener.GetHashCode();
                result = (result*397) ^ MinimumPressureDiagnostic.GetHashCode();
                result = (result*397) ^ MaximumPressureScreener.GetHashCode();
                result = (result*397) ^ MaximumPressureDiagnostic.GetHashCode();
                result = (result*397) ^ Norm.GetHashCode();
                return result;
            }
        }
        #endregion

       public static ITympDeviceSettings CreateFrom(Ear newEar, ITympDeviceSettings oldSettings)
        {
            // The cast succeeds only if TypedClone returns a TympDeviceSettings; otherwise it
            // throws InvalidCastException. Setting Ear on the clone leaves oldSettings unchanged.
            var newSettings = (TympDeviceSettings) oldSettings.TypedClone();
            newSettings.Ear = newEar;
            return newSettings;
        }

        public static ITympDeviceSettings CreateFrom(int newCurveNumber, ITympDeviceSettings oldSettings)
        {
            // Same clone-then-modify pattern as the ear overload, here replacing only CurveNumber.
            var newSettings = (TympDeviceSettings) oldSettings.TypedClone();
            newSettings.CurveNumber = newCurveNumber;
            return newSettings;
        }


        public static ITympDeviceSettings CreateFrom(ITympMeasurementSettings tympMs, IManualTympMeasurementSettings manualTympMs, IGeneralMeasurementSettings genMs,
            IDeviceDetails deviceDetails, int curveNumber)
        {
            // curveNumber is the only value not read from a settings object. genMs supplies ear
            // and probe tone, manualTympMs the reset flag, and tympMs all per-probe values.
            return new TympDeviceSettings
                       {
                           CurveNumber = curveNumber,
                           Ear = genMs.Ear,
                           ProbeToneFrequency = genMs.ProbeToneFrequency,
                           MaximumPressureDiagnostic = tympMs.DiagnosticProbeSettings.MaximumPressure,
                           MaximumPressureScreener = tympMs.ScreeningProbeSettings.MaximumPressure,
                           MinimumPressureDiagnostic = tympMs.DiagnosticProbeSettings.MinimumPressure,
                           MinimumPressureScreener = tympMs.ScreeningProbeSettings.MinimumPressure,
							PumpSpeedDiagnostic = tympMs.DiagnosticProbeSettings.PumpSpeed,
                           PumpSpeedScreener = tympMs.ScreeningProbeSettings.PumpSpeed,
                           SweepDirectionDiagnostic = tympMs.DiagnosticProbeSettings.SweepDirection,
                           SweepDirectionScreener = tympMs.ScreeningProbeSettings.SweepDirection,
                           TympMeasurementStopCriteriaDiagnostic = tympMs.DiagnosticProbeSettings.StopCriterium,
                           TympMeasurementStopCriteriaScreener = tympMs.ScreeningProbeSettings.StopCriterium,
                           TympTypeCalculationEnabledScreener = tympMs.ScreeningProbeSettings.TympTypeCalculationEnabled,
                           TympTypeCalculationEnabledDiagnostic = tympMs.DiagnosticProbeSettings.TympTypeCalculationEnabled,
                           ManualTympResetPressure = manualTympMs.ResetPressure,
                           Norm = TympNormData.GetJergerData()
                       };
        }
    }

}
