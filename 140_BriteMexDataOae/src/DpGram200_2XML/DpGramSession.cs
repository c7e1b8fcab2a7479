/*
 * Adds a calibration date to the 200_1 XML session and converts to and from the binary 200_2
 * session. Both implicit operators reuse the base ConvertToXML or ConvertToNoah for the curves.
 * This works because each 200_2 type derives from its 200_1 counterpart. Each operator then copies
 * the calibration date, which the base converters do not touch. The date is written to XML only
 * when it is valid.
 */
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpGram200;
using System.Xml.Serialization;
using BriteMex.Data.Oae.DpGram200_2;

namespace BriteMex.Data.Oae.DpGram200_2XML
{
    [XmlType(Namespace = DpGramSession.nameSpace)]
    [XmlRoot(Namespace = DpGramSession.nameSpace)]
    public class DpGramSession : DpGram200_1XML.DpGramSession, IFriendlyConverter
    {
        #region Constants and Fields

        public const string nameSpace = "urn:schemas-jaldera-com:DpGram200_2XML";
        
        private TNOAHDateAndTime calibrationDate = new TNOAHDateAndTime();

        #endregion Constants and Fields

        #region Public Properties

        public TNOAHDateAndTime CalibrationDate
        {
            get
            {
                return this.calibrationDate;
            }

            set 
            {
                this.calibrationDate = value;
            }
        }

        #endregion

        #region Public Methods

        public bool ShouldSerializeCalibrationDate()
        {
            return this.calibrationDate.IsValid();
        }

        #endregion

        #region Explicit Interface Methods

        object IFriendlyConverter.Convert()
        {
            return (DpGram200_2.DpGramSession)this;
        }

        #endregion

        #region Operators

        /// <summary>
        /// Casting DpGram200_2.DpGramSession to Xml
        /// </summary>
        static public implicit operator DpGramSession(DpGram200_2.DpGramSession dpGramSession200_2)
        {
            var dpGramSessionXml = new DpGramSession();
            DpGramSession.ConvertToXML(dpGramSession200_2, dpGramSessionXml);
            // The calibration date is set after the curve conversion, since ConvertToXML only
            // knows the 200_1 fields.
            dpGramSessionXml.CalibrationDate = dpGramSession200_2.CalibrationDate;
            return dpGramSessionXml;
        }

        /// <summary>
        /// Casting Xml to DpGram200_2.DpGramSession
        /// </summary>
        static public implicit operator DpGram200_2.DpGramSession(DpGramSession dpGramSessionXml)
        {
            var dpGramSession200_2 = new DpGram200_2.DpGramSession();
            DpGramSession.ConvertToNoah(dpGramSessionXml, dpGramSession200_2);
            // Same step in reverse: the binary 200_2 session gets its calibration date after the
            // curves are filled.
            dpGramSession200_2.CalibrationDate = dpGramSessionXml.CalibrationDate;
            return dpGramSession200_2;
        }

        #endregion Operators
    }
}
