/*
 * Accepts platform notifications, each one identified only by a PlatformEventId value.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.ExternalPort.Interface
{
    public interface IPlatformClient : ISingletonInScopeDependency
    {
        void Process(PlatformEventId id);
    }
}
