using System.IO;

namespace Jaltatec.Bootstrapper
{
    /// <summary>
    /// Provide basic file access functionality through a System.IO.File instance.
    /// </summary>
    public class FileHelper : IFileHelper
    {
        public bool Exists(string path)
        {
            // Returns false for an invalid or inaccessible path instead of throwing.
            return File.Exists(path);
        }
    }
}
