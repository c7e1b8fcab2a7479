using NorsaVel.GenericXmlSerializer;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BriteMex.Plugin.Aud.Calibration.CalibratedTransducer
{
    /// <summary>
    /// Provides functionality to save and load a <see cref="CalibratedTransducerSet"/> from/to an xml-file.
    /// </summary>
    public static class FileOperation
    {
        #region Protected

        /// <summary>
        /// Returns the keyed hash of the encoded content as uppercase hex without separators, so a
        /// 32-byte HMAC-SHA256 result becomes a 64-character string.
        /// </summary>
        private static string HashOfContent(string content, byte[] hashkey, Encoding encoding)
        {
            // The encoding must match between saving and opening, otherwise identical text yields
            // different bytes and a different hash.
            byte[] contentBytes = encoding.GetBytes(content);
            HMACSHA256 hasher = new HMACSHA256(hashkey);
            byte[] hashed = hasher.ComputeHash(contentBytes);
            hasher.Dispose();
            // BitConverter yields "AB-CD-..."; removing the dashes keeps the comment line compact
            // and comparable as plain text.
            return BitConverter.ToString(hashed).Replace("-", "");
        }

        #endregion

        #region Public

        /// <summary>
        /// Saves the given <see cref="CalibratedTransducerSet"/> to the given path as a XML-File.
        /// If Hashkey is not null, a <see cref="SHA256"/> hash will be stored at the beginning of the file.
        /// </summary>
        public static void Save(CalibratedTransducerSet data, string path, byte[] hashkey = null)
        {
            // The hash covers exactly this serialized string, so it must be computed from the same
            // text that is written below.
            string fullstr = GenericXmlSerializer.ObjectToXmlString<CalibratedTransducerSet>(data, null);

            // Overwrites any existing file at the path.
            StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8);
            if (hashkey != null)
            {
                string hash = HashOfContent(fullstr, hashkey, Encoding.UTF8);
                // Wrapping the hash in an XML comment lets the plain Open overload still read the
                // file without knowing about the hash.
                string hashLine = "<!--" + hash + "-->";
                // WriteLine puts the hash alone on the first line; the signed Open reads exactly
                // that line back.
                writer.WriteLine(hashLine);
            }
            writer.Write(fullstr);
            writer.Dispose();
        }

        /// <summary>
        /// Opens a <see cref="CalibratedTransducerSet"/> from the given path.
        /// </summary>
        public static CalibratedTransducerSet Open(string path)
        {
            // Does not check any hash line; a leading comment line is passed to the serializer
            // with the rest of the file.
            return GenericXmlSerializer.XmlFileToObject<CalibratedTransducerSet>(path, null);
        }

        public enum OpenResult
        {
            /// <summary>
            /// The File was opened and identified correctly.
            /// </summary>
            Success,
            /// <summary>
            /// The file has a wrong <see cref="SHA256"/> hash. 
            /// </summary>
            WrongHash,
            /// <summary>
            /// Any unknown exception.
            /// </summary>
            UnknownException
        }

        /// <summary>
        /// Provides functionailty to open a file with an <see cref="SHA256"/>-hash with a SW-internal secret to detect
        /// unauthorized data-files. This method opens the <see cref="CalibratedTransducerSet"/> at the desired path, generates an <see cref="SHA256"/>-hash of the data
        /// and compares it with the given hash.
        /// Outputs the opened <see cref="CalibratedTransducerSet"/> to the given variable. 
        /// </summary>
        /// <returns>Returns whether the opening was successful or had issues.</returns>
        public static OpenResult Open(string path, byte[] hashkey, out CalibratedTransducerSet cal)
        {
            // Stays null for every result except Success.
            cal = null;

            try
            {
                StreamReader reader = new StreamReader(path, Encoding.UTF8);
                // The first line must be the hash comment; an unsigned file fails here with
                // WrongHash because its first line is XML.
                string hashLine   = reader.ReadLine();
                // Everything after the first line is hashed, matching what Save wrote after its
                // WriteLine.
                string fullstr    = reader.ReadToEnd();
                reader.Dispose();

                string hash       = HashOfContent(fullstr, hashkey, Encoding.UTF8);
                string hashLine2  = "<!--" + hash + "-->";
                // Comparison is case-sensitive and exact, so any change to the content or the hash
                // line gives WrongHash.
                if (hashLine2 != hashLine)
                {
                    return OpenResult.WrongHash;
                }

                cal = GenericXmlSerializer.XmlStringToObject<CalibratedTransducerSet>(fullstr, null);
                return OpenResult.Success;
            }
            catch
            {
                return OpenResult.UnknownException;
            }
        }
        #endregion

    }
}
