/*
 * Adds the RECD coupler adapter and earpiece to the 200_3 XML session. Each conversion to or from
 * Rem200_4.RemSession first runs the inherited 200_3 conversion with fromExt1to3 set to false,
 * then copies these two fields.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Rem_200;

namespace BriteMex.Data.RemHit.Rem200_4XML
{
    [XmlRoot(Namespace = nameSpace)] // Needed to match namespace for XmlElement
    public class RemSession : Rem200_3XML.RemSession, IFriendlyConverter
    {
        public const string nameSpace = "urn:schemas-jaldera-com:rem200_4XML";

        #region Authorable

        /// <summary>
        /// The initializer matches DefaultValue. HA2 is then left out when written and comes back
        /// as HA2 when the element is absent.
        /// </summary>
        private Rem200_4.TCouplerAdapter recdCouplerAdapter = Rem200_4.TCouplerAdapter.HA2;

        [DefaultValue(Rem200_4.TCouplerAdapter.HA2)]
        public Rem200_4.TCouplerAdapter RecdCouplerAdapter
        {
            get { return recdCouplerAdapter; }
            set { recdCouplerAdapter = value; }
        }

        /// <summary>
        /// Same pairing as the adapter, here with Tip.
        /// </summary>
        private Rem200_4.TEarpiece recdEarpiece = Rem200_4.TEarpiece.Tip;

        [DefaultValue(Rem200_4.TEarpiece.Tip)]
        public Rem200_4.TEarpiece RecdEarpiece
        {
            get { return recdEarpiece; }
            set { recdEarpiece = value; }
        }

        #endregion

        #region IFriendlyConverter

        object IFriendlyConverter.Convert()
        {
            return (Rem200_4.RemSession) this;
        }

        #endregion

        #region Conversions

        #region To XML

        public static implicit operator RemSession(Rem200_4.RemSession remSession200_4)
        {
            var remSessionXml = new RemSession();
            ConvertToXML(remSession200_4, remSessionXml);
            return remSessionXml;
        }

        protected internal static void ConvertToXML(Rem200_4.RemSession remSession200_4, RemSession remSessionXml)
        {
            // The named third argument makes this call resolve to the inherited three-parameter
            // overload. A two-argument call would bind to this method again and recurse without
            // end.
            ConvertToXML(remSession200_4, remSessionXml, fromExt1to3: false);
            remSessionXml.RecdCouplerAdapter = remSession200_4.RecdCouplerAdapter;
            remSessionXml.RecdEarpiece = remSession200_4.RecdEarpiece;
        }

        #endregion

        #region From XML

        /// <summary>
        /// Creates a fresh Rem200_4 session, so fields this conversion does not set keep that
        /// type's own defaults.
        /// </summary>
        public static implicit operator Rem200_4.RemSession(RemSession remSessionXml)
        {
            var remSession200_4 = new Rem200_4.RemSession();
            ConvertToNoah(remSessionXml, remSession200_4);
            return remSession200_4;
        }

        protected internal static void ConvertToNoah(RemSession remSessionXml, Rem200_4.RemSession remSession200_4)
        {
            // Same overload choice as in ConvertToXML, and the two 200_4 fields are copied after
            // the inherited 200_3 step.
            ConvertToNoah(remSessionXml, remSession200_4, fromExt1to3: false);
            remSession200_4.RecdCouplerAdapter = remSessionXml.RecdCouplerAdapter;
            remSession200_4.RecdEarpiece = remSessionXml.RecdEarpiece;
        }

        #endregion

        #endregion
    }
}
