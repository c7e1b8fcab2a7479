using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Solnotia.SyraRix.Interface
{
    /// <summary>
    /// A global singleton, so data loaded through one instance is shared by all of its users.
    /// </summary>
    public interface ISolnotiaDataHandler : IGlobalSingletonDependency
    {
        /// <summary>
        /// Loads the syrarix string data
        /// </summary>
        /// <param name="xmlStringData">The xml data</param>
        void Load(string xmlStringData);
    }
}
