/*
 * Tymp settings holding one probe settings set for screening and one for diagnostic, plus the
 * measurement type; TypedClone is redeclared to return this interface.
 */
#region Using Directives

using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface.Tymp
{
    public interface ITympMeasurementSettings : ISettings, IExpectsSettingsProvider
    {
        ITympProbeSettings ScreeningProbeSettings { get; }
        ITympProbeSettings DiagnosticProbeSettings { get; }

        MeasurementType MeasurementType { get; }

        new ITympMeasurementSettings TypedClone();
    }
}
