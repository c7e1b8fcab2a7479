/*
 * Interface combining a get-only UseAutoScale with three writable display flags, registered as
 * ISingletonInScopeDependency rather than plain IDependency.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.Interface
{
    public interface IImmittanceMenuAndToolBarVm : ISingletonInScopeDependency
    {
        /// <summary>
        /// Only this flag lacks a setter, so callers can read it but not change it through this
        /// interface.
        /// </summary>
        bool UseAutoScale { get; }
        bool ShowTympAutoScale { get; set; }
        bool ShowTympBinauralView { get; set; }
        bool UseTymp { get; set; }
    }
}
