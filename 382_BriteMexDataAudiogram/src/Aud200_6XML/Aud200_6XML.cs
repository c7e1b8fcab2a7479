/*
 * Wraps two Aud200 audiogram collections, one of TSiSiAudiogram elements and one of TDLIAudiogram
 * elements, in XML-serializable classes that add a left and a right comment string. Each wrapper
 * can be built empty, or from an existing Aud200 collection by copying its elements index by
 * index. Each can also be turned back into a new Aud200 collection through an implicit conversion.
 * The two classes repeat the same pattern and differ only in element type.
 */
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.ComponentModel;
using NorsaVel.NoahDataTypeCodes;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.Aud100;
using BriteMex.Data.Audiogram.Aud200;

namespace BriteMex.Data.Audiogram.Aud200_6XML
{
    /// <summary>
    /// XmlRoot puts the serialized root element in this namespace, so XML read back must use the
    /// same namespace URI.
    /// </summary>
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:Aud200_6XML")]
    public class TSiSiAudiogram2
    {
        public BriteMex.Data.Audiogram.Aud200.TSiSiAudiogram2 Audiograms = new BriteMex.Data.Audiogram.Aud200.TSiSiAudiogram2();

        public TSiSiAudiogram2()
        {
            CommentLeft = "";
            CommentRight = "";

            // Fills each slot the collection reports at construction with a new TSiSiAudiogram
            // instance.
            for (int i = 0; i < Audiograms.Count; i++)
            {
                Audiograms[i] = new BriteMex.Data.Audiogram.Aud200.TSiSiAudiogram();
            }
        }

        public TSiSiAudiogram2(BriteMex.Data.Audiogram.Aud200.TSiSiAudiogram2 siSiAudiogram2)
        {
            CommentLeft = "";
            CommentRight = "";

            // Position i of the source goes to position i here, and the comments start empty.
            for (int i = 0; i < siSiAudiogram2.Count; i++)
            {
                Audiograms[i] = siSiAudiogram2[i]; 
            }
        }

        /// <summary>
        /// Builds a new Aud200 collection and appends the elements in order; CommentLeft and
        /// CommentRight are not carried over, so converting drops them.
        /// </summary>
        public static implicit operator BriteMex.Data.Audiogram.Aud200.TSiSiAudiogram2(BriteMex.Data.Audiogram.Aud200_6XML.TSiSiAudiogram2 siSiAudiogram)
        {
            BriteMex.Data.Audiogram.Aud200.TSiSiAudiogram2 aSiSiAudiogram = new BriteMex.Data.Audiogram.Aud200.TSiSiAudiogram2();

            for (int i = 0; i < siSiAudiogram.Audiograms.Count; i++)
            {
                aSiSiAudiogram.Add(siSiAudiogram.Audiograms[i]);
            }

            return aSiSiAudiogram;
        }

        /// <summary>
        /// DefaultValue("") lets XmlSerializer leave out this element when the comment is empty;
        /// the constructors set "", so an untouched comment matches the default.
        /// </summary>
        [ConstantStringAttribute(20 * 2, CharSet.Unicode)]
        [DefaultValue("")]
        public string CommentRight
        {
            get;
            set;
        }

        [ConstantStringAttribute(20 * 2, CharSet.Unicode)]
        [DefaultValue("")]
        public string CommentLeft
        {
            get;
            set;
        }
    }

    [XmlRoot(Namespace = "urn:schemas-jaldera-com:Aud200_6XML")]
    public class TDLIAudiogram2
    {
        public BriteMex.Data.Audiogram.Aud200.TDLIAudiogram2 Audiograms = new BriteMex.Data.Audiogram.Aud200.TDLIAudiogram2();

        public TDLIAudiogram2()
        {
            CommentLeft = "";
            CommentRight = "";

            // Same fill as the TSiSi constructor, with new TDLIAudiogram instances.
            for (int i = 0; i < Audiograms.Count; i++)
            {
                Audiograms[i] = new BriteMex.Data.Audiogram.Aud200.TDLIAudiogram();
            }
        }

        public TDLIAudiogram2(BriteMex.Data.Audiogram.Aud200.TDLIAudiogram2 dliAudiogram2)
        {
            CommentLeft = "";
            CommentRight = "";

            for (int i = 0; i < dliAudiogram2.Count; i++)
            {
                Audiograms[i] = dliAudiogram2[i]; 
            }
        }

        /// <summary>
        /// As with TSiSi, the elements go in order into a new collection and both comments are left
        /// behind.
        /// </summary>
        public static implicit operator BriteMex.Data.Audiogram.Aud200.TDLIAudiogram2(BriteMex.Data.Audiogram.Aud200_6XML.TDLIAudiogram2 DLIAudiogram)
        {
            BriteMex.Data.Audiogram.Aud200.TDLIAudiogram2 aDLIAudiogram = new BriteMex.Data.Audiogram.Aud200.TDLIAudiogram2();

            for (int i = 0; i < DLIAudiogram.Audiograms.Count; i++)
            {
                aDLIAudiogram.Add(DLIAudiogram.Audiograms[i]);                
            }

            return aDLIAudiogram;
        }

        [ConstantStringAttribute(20 * 2, CharSet.Unicode)]
        [DefaultValue("")]
        public string CommentRight
        {
            get;
            set;
        }

        [ConstantStringAttribute(20 * 2, CharSet.Unicode)]
        [DefaultValue("")]
        public string CommentLeft
        {
            get;
            set;
        }
    }
}
