/*
 * Loads an object of a given type from an XML file that sits next to the executing assembly,
 * returning null and logging a warning when the file is missing.
 */
using System;
using System.IO;
using System.Reflection;
using NorsaVel.GenericXmlSerializer;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.UI
{
    internal class XmlHelper
    {
        private XmlHelper()
        {
        }

        internal static object GetObject(string partFileName, Type type)
        {
            object anObject = null;

            string fileName = "";
            fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), partFileName);

            if (File.Exists(fileName))
            {
                // Opened for reading with no sharing; the finally block closes it even if
                // deserialization throws, and the exception still reaches the caller.
                var configurationStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                try
                {
                    anObject = GenericXmlSerializer.ReadObjectFromStream(type, configurationStream);
                }
                finally
                {
                    configurationStream.Close();
                }
            }
            else
            {
                OdsTrace.Instance.WriteWarning("File not found. Filename = " + fileName);
            }

            return anObject;
        }
    }
}
