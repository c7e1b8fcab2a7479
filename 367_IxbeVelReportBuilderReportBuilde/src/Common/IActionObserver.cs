/*
 * Exposes the IsInStream flag read-only, so it changes only through SetIsInStream.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Common
{
    public interface IActionObserver : IGlobalSingletonDependency
    {
        bool IsInStream { get; }
        void SetIsInStream(bool value);
    }
}
