using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;

namespace IxbeVel.Immittance.TestModel.Interface.Tymp
{
    /// <summary>
    /// Most values come in Screener and Diagnostic pairs; only one of each pair is used by a given
    /// measurement.
    /// </summary>
    public interface ITympDeviceSettings: IDeviceSettings
    {
        int CurveNumber { get; }
        /// <summary>
        /// The Ear
        /// </summary>
        Ear Ear  { get; }
        /// <summary>
        /// In Hz, as in the other probe tone values.
        /// </summary>
        int ProbeToneFrequency { get; }
        /// <summary>
        /// Pressure pump setting.
        /// </summary>
        int PumpSpeedScreener { get; }
        /// <summary>
        /// Pressure pump setting.
        /// </summary>
        int PumpSpeedDiagnostic { get; }
        /// <summary>
        /// SweepDirection
        /// </summary>
        SweepDirection SweepDirectionScreener { get; }
        /// <summary>
        /// SweepDirection
        /// </summary>
        SweepDirection SweepDirectionDiagnostic { get; }
        /// <summary>
        /// The pressure the measurement will end at at the minimum
        /// unit is daPa 
        /// </summary>
        int MinimumPressureScreener { get; }
        /// <summary>
        /// The pressure the measurement will end at at the minimum
        /// unit is daPa 
        /// </summary>
        int MinimumPressureDiagnostic { get; }
        /// <summary>
        /// The pressure the measurement will end at at the maximum
        /// unit is daPa 
        /// </summary>
        int MaximumPressureScreener { get; }
        /// <summary>
        /// The pressure the measurement will end at at the maximum
        /// unit is daPa 
        /// </summary>
        int MaximumPressureDiagnostic { get; }
        /// <summary>
        /// The norm data to use (Probe check  etc)
        /// </summary>
        TympNormData Norm { get; }
        /// <summary>
        /// The boundarys for the measurements to stop.
        /// </summary>
        TympMeasurementStopCriteria TympMeasurementStopCriteriaScreener { get; }
        /// <summary>
        /// The boundarys for the measurements to stop.
        /// </summary>
        TympMeasurementStopCriteria TympMeasurementStopCriteriaDiagnostic { get; }

        bool TympTypeCalculationEnabledScreener { get; }

        bool TympTypeCalculationEnabledDiagnostic { get; }

        /// <summary>
        /// Sets whether a manual tymp returns the pressure to its start value afterwards.
        /// </summary>
        bool ManualTympResetPressure { get; }

        /// <summary>
        /// Clone this instance to an ITympDeviceSettings
        /// </summary>
        /// <returns></returns>
        ITympDeviceSettings TypedClone();
    }
}
