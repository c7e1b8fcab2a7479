/*
 * Builds a Plugin whose CanCreate list holds Result and Session, then writes it as XML to a fixed
 * file path.
 */
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Kernel.Data.Types
{
    public class TestCode
    {
        public void Test()
        {
            Plugin plugin = new Plugin();
            plugin.CanCreate = new DataTypeCollection();
            plugin.CanCreate.Add(DataType.Result);
            plugin.CanCreate.Add(DataType.Session);
            using (Stream stream = new FileStream(@"c:\test", FileMode.OpenOrCreate, FileAccess.Write))
            {
                // The using block disposes the stream, which flushes the serialized XML.
                new XmlSerializer(typeof(Plugin)).Serialize(stream, plugin);
            }
        }
    }
}
