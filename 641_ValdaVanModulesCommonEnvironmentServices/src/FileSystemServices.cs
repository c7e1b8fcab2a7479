using System.IO;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;

namespace ValdaVan.Modules.Common.EnvironmentServices
{
    /// <summary>
    /// The program's file system (IFileService), through which the modules look for their
    /// configuration files (e.g. the required-measurement configurations): System.IO.File.
    /// </summary>
    [RegisterType(typeof(IFileService))]
    public class FileService : IFileService
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }
    }

    /// <summary>
    /// The program's folders (IDirectoryService), through which the modules list their
    /// configuration folders: System.IO.Directory.
    /// </summary>
    [RegisterType(typeof(IDirectoryService))]
    public class DirectoryService : IDirectoryService
    {
        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.GetFiles(path, searchPattern, searchOption);
        }
    }
}
