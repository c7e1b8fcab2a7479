using System.Collections.ObjectModel;
using Jaltatec.Bootstrapper.Configuration.Interfaces;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// One public row of a package's Directory table, with the path it resolves to (example) and
    /// the parent directories above it.
    /// </summary>
    public class DirectoryRecord
    {
        public DirectoryRecord(string directory, string directoryParent, string defaultDir, string example)
        {
            this.directory = directory;
            this.directory_parent = directoryParent;
            this.defaultDir = defaultDir;
            this.example = example;
            PathPropertyVariables = new ObservableCollection<IPathPropertyVariable>();
        }

        public string directory { get; }

        public string directory_parent { get; }

        public string defaultDir { get; }

        /// <summary>
        /// DefaultDir under its parent's reference, e.g. "[APPDIR]\Bin".
        /// </summary>
        public string defaultValue { get; set; }

        public string example { get; }

        public ObservableCollection<IPathPropertyVariable> PathPropertyVariables { get; }
    }
}
