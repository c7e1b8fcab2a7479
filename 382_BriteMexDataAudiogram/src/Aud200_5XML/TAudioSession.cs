/*
 * Version 5 of the XML audio session adds the ERA conversion table, the three ERA settings and the
 * Weber audiogram to the version 4 XML session. Implicit operators turn binary sessions of
 * versions 3, 4 and 5 into this type. They do this through Noah2Xml, which runs the version 4
 * mapping and then copies the version 5 members. The reverse operator builds a binary version 5
 * session through the inherited Xml2Noah and copies the same members back. Those members are class
 * instances, so both objects end up holding the same table and Weber objects.
 */
using System;
using System.Text;
using System.Xml.Serialization;

using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;

namespace BriteMex.Data.Audiogram.Aud200_5XML
{
    [XmlType(Namespace = "urn:schemas-jaldera-com:aud200_5XML")]
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:aud200_5XML")]
    public class TAudioSession : Aud200_4XML.TAudioSession, IFriendlyConverter
    {
        public const string NameSpace = "urn:schemas-jaldera-com:aud200_5XML";

        /// <summary>
        /// The XML form keeps its own ERA table and Weber objects. The conversions below assign
        /// these by reference, so both objects share them afterwards.
        /// </summary>
        private Aud200_5.Int19 eraConversionTable = new Aud200_5.Int19();

        private Aud200_5.ERAConversionSelection eraConversionSelection;
        private Aud200_5.ManualEntryType manualEntryType;
        private Aud200_5.ERAType eraType;
        private Aud200_5.TWeberAudiogram weberAudiogram = new Aud200_5.TWeberAudiogram();

        public TAudioSession() { }
        public Aud200_5.Int19 EraConversionTable
        {
            get { return eraConversionTable; }
            set { eraConversionTable = value; }
        }
        /// <summary>
        /// XmlSerializer calls this by naming convention before it writes EraConversionTable, and
        /// leaves the element out when the table holds no items.
        /// </summary>
        public virtual bool ShouldSerializeEraConversionTable()
        {
            return EraConversionTable.Count > 0;
        }
        /// <summary>
        /// XmlSerializer skips writing these values when they equal the declared default.
        /// </summary>
        [System.ComponentModel.DefaultValue(Aud200_5.ERAConversionSelection.None)]
        public Aud200_5.ERAConversionSelection ERAConversionSelection
        {
            get { return eraConversionSelection; }
            set { eraConversionSelection = value; }
        }
        [System.ComponentModel.DefaultValue(Aud200_5.ManualEntryType.Standard)]
        public Aud200_5.ManualEntryType ManualEntryType
        {
            get { return manualEntryType; }
            set { manualEntryType = value; }
        }
        [System.ComponentModel.DefaultValue(Aud200_5.ERAType.ABR)]
        public Aud200_5.ERAType EraType
        {
            get { return eraType; }
            set { eraType = value; }
        }
        public Aud200_5.TWeberAudiogram WeberAudiogram
        {
            get { return weberAudiogram; }
            set { weberAudiogram = value; }
        }

        #region IFriendly Members

        object IFriendlyConverter.Convert()
        {
            return (Aud200_5.TAudioSession)this;
        }

        #endregion
        #region Convert Class
        /// <summary>
        /// The version 3 source is first raised to version 4. A version 4 argument cannot bind to
        /// the version 5 Noah2Xml below, so the inherited version 4 mapping runs. The ERA and Weber
        /// members keep their fresh defaults.
        /// </summary>
        public static implicit operator TAudioSession(Aud200_3.TAudioSession audioSession)
        {
            TAudioSession audioSessionXML = new TAudioSession();
            TAudioSession.Noah2Xml(Aud200_4.TAudioSession.FromFormat200_3(audioSession), audioSessionXML);
            return audioSessionXML;
        }
        /// <summary>
        /// Same as above: only the version 4 mapping applies, and the version 5 members are not
        /// filled.
        /// </summary>
        public static implicit operator TAudioSession(Aud200_4.TAudioSession audioSession)
        {
            TAudioSession audioSessionXML = new TAudioSession();
            TAudioSession.Noah2Xml(audioSession, audioSessionXML);
            return audioSessionXML;
        }
        public static implicit operator TAudioSession(Aud200_5.TAudioSession audioSession)
        {
            TAudioSession audioSessionXML = new TAudioSession();
            Noah2Xml(audioSession, audioSessionXML);
            return audioSessionXML;
        }
        /// <summary>
        /// The base mapping runs first, and then the five version 5 members are assigned on top.
        /// </summary>
        protected static void Noah2Xml(Aud200_5.TAudioSession audioSession, TAudioSession audioSessionXML)
        {
            Aud200_4XML.TAudioSession.Noah2Xml(audioSession, audioSessionXML);
            audioSessionXML.EraConversionTable = audioSession.EraConversionTable;
            audioSessionXML.ERAConversionSelection = audioSession.ERAConversionSelection;
            audioSessionXML.ManualEntryType = audioSession.ManualEntryType;
            audioSessionXML.EraType = audioSession.EraType;
            audioSessionXML.WeberAudiogram = audioSession.WeberAudiogram;
        }
        /// <summary>
        /// Xml2Noah fills the inherited members first. The version 5 members are then assigned
        /// directly, sharing the table and Weber objects with the XML session.
        /// </summary>
        public static implicit operator Aud200_5.TAudioSession(TAudioSession audioSessionXML)
        {
            Aud200_5.TAudioSession audioSession = new Aud200_5.TAudioSession();
            TAudioSession.Xml2Noah(audioSessionXML, audioSession);
            audioSession.EraConversionTable = audioSessionXML.EraConversionTable;
            audioSession.ERAConversionSelection = audioSessionXML.ERAConversionSelection;
            audioSession.ManualEntryType = audioSessionXML.ManualEntryType;
            audioSession.EraType = audioSessionXML.EraType;
            audioSession.WeberAudiogram = audioSessionXML.WeberAudiogram;
            return audioSession;
        }
        #endregion
    }
}
