/*
 * Version 6 of the session adds four free-text comments, one per ear for the SISI and DLI tests,
 * to the version 5 session. Each comment is written as an XML attribute, left out while it equals
 * the empty default, and carries a fixed-length Unicode string layout of 40 for the binary form.
 * Conversion raises any older session to version 5 through Aud200_5 and then copies it into a new
 * version 6 instance. The friendly conversion returns the version 6 XML type.
 */
using System;

using System.Text;
using System.ComponentModel;

using System.Xml;
using System.Xml.Serialization;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Audiogram.Aud200_5XML;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;




namespace BriteMex.Data.Audiogram.Aud200_6
{
    [XmlType(Namespace = "urn:schemas-jaldera-com:aud200_6")]
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:aud200_6")]
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    public class TAudioSession : Aud200_5.TAudioSession, IFriendlyConverter
    {
        #region Global SSAT:
        public const string nameSpace = "urn:schemas-jaldera-com:aud200_6";
        #endregion

        #region Bin sizes
        public const int BinSize = 66774+24;
        #endregion

        /// <summary>
        /// All four comments start as the empty string, which matches DefaultValue(""), so a new
        /// session writes none of these attributes.
        /// </summary>
        private string sisiCommentRight = string.Empty;
        [XmlAttribute]
        [DefaultValue("")]
        [ConstantStringAttribute(40, System.Runtime.InteropServices.CharSet.Unicode)]
        public string SISICommentRight
        {
            get { return sisiCommentRight; }
            set { sisiCommentRight = value; }
        }
        private string sisiCommentLeft = string.Empty;
        [XmlAttribute]
        [DefaultValue("")]
        [ConstantStringAttribute(40, System.Runtime.InteropServices.CharSet.Unicode)]
        public string SISICommentLeft
        {
            get { return sisiCommentLeft; }
            set { sisiCommentLeft = value; }
        }

        private string dliCommentRight = string.Empty;
        [XmlAttribute]
        [DefaultValue("")]
        [ConstantStringAttribute(40, System.Runtime.InteropServices.CharSet.Unicode)]
        public string DLICommentRight
        {
            get { return dliCommentRight; }
            set { dliCommentRight = value; }
        }
        private string dliCommentLeft = string.Empty;
        [XmlAttribute]
        [DefaultValue("")]
        [ConstantStringAttribute(40, System.Runtime.InteropServices.CharSet.Unicode)]
        public string DLICommentLeft
        {
            get { return dliCommentLeft; }
            set { dliCommentLeft = value; }
        }


        #region "Convertion Definition"

        /// <summary>
        /// The tone threshold extension is cleared after the copy, matching the format-200
        /// converters of the earlier versions.
        /// </summary>
        public static TAudioSession FromFormat200(Aud200.TAudioSession audioSession_)
        {
            TAudioSession newAudioSession = new TAudioSession();
            newAudioSession.Initialize(audioSession_);
            newAudioSession.ToneTHRAudiogramExtension = null;

            return newAudioSession;
        }
        public static TAudioSession FromFormat200_5(Aud200_5.TAudioSession audioSession_5)
        {
            TAudioSession newAudioSession = new TAudioSession();
            newAudioSession.Initialize(audioSession_5);
            return newAudioSession;
        }
        /// <summary>
        /// A version 6 source is returned as the same instance. Any source older than version 5
        /// goes through Aud200_5's dispatcher first, which returns null for a null input, so that
        /// null then reaches FromFormat200_5.
        /// </summary>
        public static TAudioSession FromFormat200_X(Aud200.TAudioSession audioSession_X)
        {
            if (audioSession_X is TAudioSession)
                return (TAudioSession)audioSession_X;
            if (audioSession_X is Aud200_5.TAudioSession)
                return FromFormat200_5((Aud200_5.TAudioSession)audioSession_X);
            else
                return FromFormat200_5(Aud200_5.TAudioSession.FromFormat200_X(audioSession_X));
        }
        /// <summary>
        /// The copy goes through Helper.CopyElements, with the version 6 type passed as the type
        /// argument.
        /// </summary>
        protected void Initialize(TAudioSession initialObject)
        {
            Helper.CopyElements(this, initialObject, typeof(TAudioSession));
        }
        #endregion // Convertion Definition

        #region IFriendly Members

        /// <summary>
        /// This relies on a conversion from this type to the version 6 XML session.
        /// </summary>
        object IFriendlyConverter.Convert()
        {
            return (Aud200_6XML.TAudioSession)this;
        }
        #endregion
    }
}
