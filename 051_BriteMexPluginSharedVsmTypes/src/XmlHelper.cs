/*
 * Loads an object of a given type from an XML file next to the installation's base directory,
 * using the generic XML serializer. It returns null, after logging a warning, when the file does
 * not exist.
 */
using System;
using NorsaVel.GenericXmlSerializer;
using System.IO;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.Plugin.Shared.Vsm.Types
{
    public class XmlHelper
    {
        /// <summary>
        /// The private constructor prevents instances, so the class is used only through its static
        /// method.
        /// </summary>
        private XmlHelper()
        {}

        public static object GetObject(string partFileName, Type type)
        {
            object dataObject = null;
            string fileName = "";

            fileName = Path.Combine(Path.GetDirectoryName(InstalledInfo.BaseDirectory), partFileName);

            if (File.Exists(fileName))
            {
                OdsTrace.Instance.WriteVerbose("XmlHelper.GetObject says: Trying to read the file " + fileName);
                // FileShare.None blocks other opens while the file is read, and the finally block
                // closes the stream even if reading throws.
                FileStream xmlFileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                try
                {
                    dataObject = GenericXmlSerializer.ReadObjectFromStream(type, xmlFileStream);
                }
                finally
                {
                    xmlFileStream.Close();
                }
            }
            else
            {
                OdsTrace.Instance.WriteWarning("File not found. Filename = " + fileName);
            }
            return dataObject;
        }

    }
}
