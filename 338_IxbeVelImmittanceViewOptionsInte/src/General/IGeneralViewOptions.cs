/*
 * Exposes the admittance unit setting, which may be null.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.General
{
    public interface IGeneralViewOptions : ISettings
    {
        AdmittanceUnit? Unit { get; }
    }
}
