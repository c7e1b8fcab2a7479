using System.Diagnostics;
using System.IO;
using System.Xml.Linq;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class ConfigFileAccess : IConfigFileAccess, IFileHelper
    {
        /// <summary>
        /// Constructor that takes the file helper for injection / setup.
        /// </summary>
        /// <param name="fileHelper"></param>
        public ConfigFileAccess(IFileHelper fileHelper)
        {
            _fileHelper = fileHelper;
        }

        /// <summary>
        /// Load the file into an Xml structure.
        /// </summary>
        /// <param name="filename">Filename of the file to load.</param>
        /// <returns>The Xml element that represents the data in the file.</returns>
        public XElement Load(string filename)
        {
            Trace.WriteLine(string.Format("ZALRORIO. ConfigFileAccess.Load(). filename = {0}.", filename));
            // Null filename returns null without touching the file helper; a missing file returns
            // null as well.
            if (filename != null)
            {
                XElement bootstrapperApplicationData = null;

                // The existence check goes through the injected helper, while the read itself uses
                // the real file system.
                if (_fileHelper.Exists(filename))
                {
                    using (StreamReader sr = new StreamReader(filename))
                    {
                        string contents = sr.ReadToEnd();
                        // Returns null when the root is not BootstrapperApplicationData in the
                        // manifest namespace. Malformed XML throws from Parse.
                        bootstrapperApplicationData = XDocument.Parse(contents).Element(ZalriVioBA.ManifestNamespace + "BootstrapperApplicationData");
                    }
                }

                return bootstrapperApplicationData;
            }
            return null;
        }
        /// <summary>
        /// Save the file into an Xml structure.
        /// </summary>
        /// <param name="filename">Filename of the file to save.</param>
        public void Save(string filename, XElement bootstrapperApplicationData)
        {
            // Overwrites any existing file. A null element throws before anything is written.
            bootstrapperApplicationData.Save(filename);
        }


        /// <summary>
        /// Determines wether the file exists
        /// </summary>
        /// <param name="filename">Physical filename of the file.</param>
        /// <returns>True if the exists, false otherwise.</returns>
        public bool Exists(string path)
        {
            // Returns false for null, empty or inaccessible paths instead of throwing.
            return File.Exists(path);
        }

        private readonly IFileHelper _fileHelper;
    }
}
