/*
 * Interface with three methods, each taking one bool; the names match the three settable flags of
 * IImmittanceMenuAndToolBarVm, here set by calls instead of properties.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    public interface IImmittanceToolBar : IDependency
    {
        void SetUseTymp(bool useTymp);
        void ShowTympAutoScale(bool visible);
        void ShowTympBinauralView(bool visible);
    }
}
