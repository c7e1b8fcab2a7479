using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EnvironmentServices.Interface
{
    ///<summary>Debug checks of the program, through the container so that they can be
    ///replaced.</summary>
    public interface IDebug : IGlobalSingletonDependency
    {
        void Fail(string message);

        void Assert(bool condition, string message);
    }
}
