/*
 * Attaches list names to lip read results for XML form by pairing each Aud200_10 LipRead with a
 * LipReadListName whose DateTime is equal. The implicit operators convert between this XML session
 * and Aud200_10.TAudioSession. Each first delegates to the Aud200_9XML conversion for all
 * inherited data, then moves lip reads between the plain LipReadList and the extended
 * LipReadExtList. On the XML object the lip reads end up only in LipReadExtList, because Noah2Xml
 * empties LipReadList after copying. Convert from IFriendlyConverter runs the conversion back to
 * Aud200_10.
 */
using System;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.Aud200;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Audiogram.Aud200_10XML
{
    /// <summary>
    ///<para>Version 2.10.0: Added in Version 4.12.0.0 - Contains the names of the LipRead lists.</para>
    /// </summary>
    [System.Xml.Serialization.XmlType(Namespace = NameSpace)]
    [System.Xml.Serialization.XmlRoot(Namespace = NameSpace)]
    public class TAudioSession :
    BriteMex.Data.Audiogram.Aud200_9XML.TAudioSession, IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter
    {
        /// <summary>
        /// Holds the lip reads together with their list names. It is filled by Noah2Xml and read
        /// back by Xml2Noah.
        /// </summary>
        private VarList<LipReadExt> lipReadExtList = new VarList<LipReadExt>();


        /// <summary>The namespace for the XML Serialization of this class</summary>
        public const string NameSpace = "urn:schemas-jaldera-com:Aud200_10XML";

        /// <summary>
        /// Written as a LipReadList array of LipRead elements, each element being a LipReadExt.
        /// </summary>
        [System.Xml.Serialization.XmlArray(ElementName = "LipReadList")]
        [System.Xml.Serialization.XmlArrayItem(typeof(LipReadExt), ElementName = "LipRead")]
        public VarList<LipReadExt> LipReadExtList
        {
            get { return lipReadExtList; }
            set { lipReadExtList = value; }
        }

        /// <summary>
        /// XmlSerializer calls this by naming convention and leaves the element out when the list
        /// is null or empty.
        /// </summary>
        public bool ShouldSerializeLipReadExtList()
        {
            return lipReadExtList != null && lipReadExtList.Count > 0;
        }


        /// <summary>
        /// Converts an Aud200_10 TAudioSession to an Aud200_10XML TAudioSession
        /// </summary>
        /// <param name="audioSession">The Aud200_10 version of TAudioSession</param>
        /// <returns>An Aud200_10XML TAudioSession</returns>
        public static implicit operator TAudioSession(Aud200_10.TAudioSession audioSession)
        {
            TAudioSession result = new TAudioSession();
            Noah2Xml(audioSession,result);
            return result;
        }

        protected static void Noah2Xml(Aud200_10.TAudioSession audioSession, TAudioSession audioSessionXML)
        {
            BriteMex.Data.Audiogram.Aud200_9XML.TAudioSession.Noah2Xml(audioSession, audioSessionXML);

            // Walks the lip reads that the base conversion placed in LipReadList, so the base call
            // on the line above must run first.
            foreach (Aud200_8.LipRead lipRead in audioSessionXML.LipReadList)
            {
                string listName = "";
                // Linear search for each lip read, where the first name with an equal DateTime
                // wins. If two names share a DateTime, every matching lip read gets the first
                // name. A lip read with no match keeps the empty string.
                for (int i = 0; i < audioSession.LipReadListNames.Count; i++)
                {
                    Aud200_10.LipReadListName lipReadListName = audioSession.LipReadListNames[i];
                    if (lipRead.DateTime.Equals(lipReadListName.DateTime))
                    {
                        listName = lipReadListName.ListName;
                        break;
                    }
                }
                audioSessionXML.lipReadExtList.Add(LipReadExt.FromLipRead(lipRead, listName));
            }
            // Clearing after the copy leaves each lip read held only in LipReadExtList on the XML
            // object.
            audioSessionXML.LipReadList.Clear();
        }


        /// <summary>
        /// Converts an Aud200_10XML TAudioSession to an Aud200_10 TAudioSession
        /// </summary>
        /// <param name="audioSessionXML">The Aud200_10XML version of TAudioSession</param>
        /// <returns>An Aud200_10 TAudioSession</returns>
        public static implicit operator Aud200_10.TAudioSession(TAudioSession audioSessionXML)
        {
            Aud200_10.TAudioSession result = new Aud200_10.TAudioSession();
            Xml2Noah(audioSessionXML,result);
            return result;
        }

        protected static void Xml2Noah(TAudioSession audioSessionXML, Aud200_10.TAudioSession audioSession200_10)
        {
            // The base conversion runs first, and the lip reads are then appended to whatever
            // LipReadList and LipReadListNames the target already has.
            BriteMex.Data.Audiogram.Aud200_9XML.TAudioSession.Xml2Noah(audioSessionXML, audioSession200_10);


            foreach (LipReadExt lipReadExt in audioSessionXML.LipReadExtList)
            {
                audioSession200_10.LipReadList.Add(lipReadExt.ToLipRead());
                // Rebuilds the name table keyed by DateTime, which is how Noah2Xml pairs names and
                // lip reads again on the way back. A lip read saved with an empty name gets an
                // entry with an empty ListName.
                audioSession200_10.LipReadListNames.Add(new Aud200_10.LipReadListName
                {
                    DateTime = lipReadExt.DateTime,
                    ListName = lipReadExt.ListName
                });
            }
        }


        #region IFriendlyConverter Members

        object IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter.Convert()
        {
            // The cast invokes the implicit operator above, so Convert returns a new Aud200_10
            // object rather than this instance.
            return (BriteMex.Data.Audiogram.Aud200_10.TAudioSession) this;
        }

        #endregion
    }
}
