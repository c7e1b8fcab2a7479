using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Common.ApplicationConfiguration.Interface
{
    ///<summary>Data files shipped with the program (normative data, definitions), per
    ///configuration folder and language.</summary>
    public interface IApplicationDataConfiguration : IGlobalSingletonDependency
    {
        ///<summary>Reads the file (or the folder's first file) of the configuration; default(T) when there is none.</summary>
        T GetConfiguration<T>(string configuration, string file = null);

        ///<summary>The file names the configuration offers.</summary>
        string[] GetConfigurationOptions(string configuration);
    }
}
