using System.IO;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EnvironmentServices.Interface
{
    ///<summary>The file system, through the container so that it can be replaced.</summary>
    public interface IFileService : IGlobalSingletonDependency
    {
        bool Exists(string path);
    }

    public interface IDirectoryService : IGlobalSingletonDependency
    {
        bool Exists(string path);

        string[] GetFiles(string path, string searchPattern, SearchOption searchOption);
    }
}
