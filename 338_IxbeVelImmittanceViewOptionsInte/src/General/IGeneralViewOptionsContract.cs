/*
 * Abstract explicit implementation of the general options interface; its Unit always returns
 * AdmittanceUnit.Ml.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.General
{
    internal abstract class IGeneralViewOptionsContract : IGeneralViewOptions
    {
        AdmittanceUnit? IGeneralViewOptions.Unit
        {
            get { return AdmittanceUnit.Ml; }
        }
    }
}
