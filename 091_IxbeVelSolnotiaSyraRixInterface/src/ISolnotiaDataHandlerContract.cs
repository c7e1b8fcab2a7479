/*
 * Implements ISolnotiaDataHandler.Load explicitly as a method that ignores its XML string.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Solnotia.SyraRix.Interface
{
    abstract class ISolnotiaDataHandlerContract : ISolnotiaDataHandler, IGlobalSingletonDependency
    {
        void ISolnotiaDataHandler.Load(string xmlStringData) { }
    }
}
