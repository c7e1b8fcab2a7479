using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;

namespace ValdaVan.Modules.Common.EnvironmentServices
{
    /// <summary>
    /// The program's debug checks (IDebug), which the modules' data and configuration providers
    /// report unexpected values through: they go to System.Diagnostics.Debug, so a debug build
    /// stops at them and a release build passes on.
    /// </summary>
    [RegisterType(typeof(IDebug))]
    public class DebugService : IDebug
    {
        public void Fail(string message)
        {
            System.Diagnostics.Debug.Fail(message);
        }

        public void Assert(bool condition, string message)
        {
            System.Diagnostics.Debug.Assert(condition, message);
        }
    }
}
