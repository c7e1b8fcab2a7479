/*
 * Pairs a file path with load and save delegates, so callers can read and write an item without
 * knowing how it is stored.
 */
using System;
using System.Xml.Serialization;

namespace BriteMex.Kernel.Logic.Service
{
    public class ExportElement
    {
        public ExportElement(Func<object> load, Action<string, object, XmlAttributeOverrides> save, string path)
        {
            Load = load;
            Save = save;
            Path = path;
        }
        public Func<object> Load { get; protected set; }
        public Action<string, object, XmlAttributeOverrides> Save { get; protected set; }
        public string Path { get; private set; }
    }
}
