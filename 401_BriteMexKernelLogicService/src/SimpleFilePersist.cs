/*
 * Stores a single string as a UTF-16 text file, reading from Path and writing to the file name the
 * caller passes in.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace BriteMex.Kernel.Logic.Service
{
    public class SimpleFilePersist : ExportElement
    {
        public SimpleFilePersist(string path) : base(null, null, path) {
            Load = FileLoad;
            Save = FileSave;
        }

        private object FileLoad()
        {
            // A missing file loads as an empty string rather than throwing, so a first load
            // succeeds.
            if (!File.Exists(Path))
            {
                return string.Empty;
            }
            return File.ReadAllText(Path, Encoding.Unicode);
        }

        private void FileSave(string fileName, object obj, XmlAttributeOverrides xmlAttributeOverrides)
        {
            // Any object that is not a string is skipped without writing and without an error.
            if (obj is string)
            {
                File.WriteAllText(fileName, obj as string, Encoding.Unicode);
            }
        }
    }
}
