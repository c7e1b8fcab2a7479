/*
 * Fits version-aware serialize and deserialize delegates to the ExportElement load/save shape. It
 * keeps the version read on load and passes it back on save.
 */
using System;
using System.Xml.Serialization;

namespace BriteMex.Kernel.Logic.Service
{
    public class FilePersist : ExportElement
    {
        public FilePersist(string path, Action<string, object, XmlAttributeOverrides, string> serialize, DeserialiseWithVersion deserialize ): base(null, null, path)
        {
            _serialize = serialize;
            _deserialize = deserialize;
            Load = FileLoad;
            Save = FileSave;
        }

        private Action<string, object, XmlAttributeOverrides, string> _serialize;

        private DeserialiseWithVersion _deserialize;

        private object FileLoad()
        {
            // Save passes _version, which stays null until Load has run at least once.
            return _deserialize(Path, out _version);
        }

        private string _version;

        private void FileSave(string fileName, object obj, XmlAttributeOverrides xmlAttributeOverrides)
        {
            _serialize(fileName, obj, xmlAttributeOverrides, _version);
        }
    }
}
