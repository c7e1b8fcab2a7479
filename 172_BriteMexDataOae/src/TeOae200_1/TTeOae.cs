/*
 * Extends the 200 session format with per-curve extension data. Each of six extension curves holds
 * a measurement setup, and each setup can hold eight per-band acceptance criteria. Unset short
 * values use -32767 as a sentinel, and a matching DefaultValue lets XmlSerializer omit them.
 * FromFormat200_X builds a fresh 200_1 session and fills it through Initialize, which takes one of
 * two copy paths depending on the runtime type of the source. Convert hands the session to the XML
 * form through the conversion operator declared on TeOae200_1XML.TeOaeSession.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.TeOae200;
using BriteMex.Data.Oae.TeSeCommon200_1;
using IxbeVel.XmlActionSerializer.Interface;
using TeOaeSessionXml = BriteMex.Data.Oae.TeOae200_1XML.TeOaeSession;

namespace BriteMex.Data.Oae.TeOae200_1
{
    /// <summary>
    /// Six slots; the XML conversion reads entry i here together with entry i of the inherited
    /// TeOae array, so the two line up by index.
    /// </summary>
    public class TTeOae6Ext : ArrayOf<TTEOAECurveExt>
    {
        protected override int GetSize() {
            return 6;
        }
    }

    /// <summary>
    /// Eight entries of per-band statistics.
    /// </summary>
    public class TBandStatistics8 : ArrayOf<TBandStatistics>
    {
        protected override int GetSize() {
            return 8;
        }
    }

    /// <summary>
    /// Eight per-band acceptance criteria, held by TTeMeasurementSetup.
    /// </summary>
    public class TAcceptanceCriteriaPerBand8 : ArrayOf<TAcceptanceCriteriaPerBand>
    {
        protected override int GetSize() {
            return 8;
        }
    }

    public class TTEOAECurveExt : TTeSeCommonCurveExt, IBaseElement
    {
        /// <summary>
        /// Created eagerly so a new curve always has a setup, because the XML conversion reads
        /// TeMeasurementSetup without a null check.
        /// </summary>
        private TTeMeasurementSetup teMeasurementSetup = new TTeMeasurementSetup();

        public TTeMeasurementSetup TeMeasurementSetup
        {
            get { return teMeasurementSetup; }
            set { teMeasurementSetup = value; }
        }
    }

    /// <summary>   From TeOae200. </summary>
    public class TTeMeasurementSetup : TTeSeCommonMeasurementSetup
    {
        /// <summary>
        /// Each field starts at its undefined marker (bl_Undefined or -32767), which matches the
        /// DefaultValue on its property, so an untouched field is left out of the XML.
        /// </summary>
        private TAcceptanceCriteriaPerBand8 acceptanceCriteria = new TAcceptanceCriteriaPerBand8();
        private TBool stopWhenAccepted = TBool.bl_Undefined;
        private short toneBurstFrequency = -32767;

        public TAcceptanceCriteriaPerBand8 AcceptanceCriteria
        {
            get { return acceptanceCriteria; }
            set { acceptanceCriteria = value; }
        }
        public bool ShouldSerializeTEMeasSetupAcceptanceCriteria()
        {
            // True when the criteria array reports at least one element.
            return acceptanceCriteria.Count > 0;
        }

        [DefaultValue(TBool.bl_Undefined)]
        public TBool StopWhenAccepted
        {
            get { return stopWhenAccepted; }
            set { stopWhenAccepted = value; }
        }

        [DefaultValue((short)-32767)]
        public short ToneBurstFrequency
        {
            get { return toneBurstFrequency; }
            set { toneBurstFrequency = value; }
        }
    }

    public class TAcceptanceCriteriaPerBand : IBaseElement
    {
        private short frequency = -32767;
        private short minimumCrossCorrelation = -32767;
        private short snRatio = -32767;

        [DefaultValue((short)-32767)]
        public short Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        [DefaultValue((short)-32767)]
        public short MinimumCrossCorrelation
        {
            get { return minimumCrossCorrelation; }
            set { minimumCrossCorrelation = value; }
        }

        [DefaultValue((short)-32767)]
        public short SnRatio
        {
            get { return snRatio; }
            set { snRatio = value; }
        }

        public bool IsValid()
        {
            // Validity depends on frequency alone; a band with only MinimumCrossCorrelation or
            // SnRatio set still counts as invalid.
            return frequency != -32767;
        }
    }

    /// <summary>
    /// The XML type and root use the 200_1 namespace, and the binary serializer is told to compress
    /// this type.
    /// </summary>
    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    public class TeOaeSession : TeOae200.TeOaeSession, IFriendlyConverter
    {
        /// <summary> TeOae200_1 namespace, making code more readable </summary>
        public const string nameSpace = "urn:schemas-jaldera-com:TeOae200_1";
        /// <summary>
        /// Holds the extension half of each curve; the inherited TeOae array holds the other half.
        /// </summary>
        private TTeOae6Ext teOaeExt = new TTeOae6Ext();

        public TTeOae6Ext TeOaeExt
        {
            get { return teOaeExt; }
            set { teOaeExt = value; }
        }

        public static TeOaeSession FromFormat200_X(TeOae200.TeOaeSession format200)
        {
            TeOaeSession teOaeSessionXml = new TeOaeSession();
            // Initialize fills the new instance; the instance is unusable as a 200_1 session until
            // this runs.
            teOaeSessionXml.Initialize(format200);
            return teOaeSessionXml;
        }
        protected internal override void Initialize(TeOae200.TeOaeSession format200)
        {
            // If the source is already a 200_1 session, every element is copied, including
            // TeOaeExt. Otherwise only the 200 base logic runs, and TeOaeExt keeps its fresh six
            // empty entries.
            if (format200 is TeOaeSession)
                Helper.CopyElements(this, format200, typeof(TeOaeSession));
            else
                base.Initialize(format200);
        }

        
        object IFriendlyConverter.Convert() // See documentation in IFriendlyConverter
        {
            // The cast runs the implicit operator on TeOae200_1XML.TeOaeSession, which flattens
            // each curve pair into one XML curve.
            return (TeOaeSessionXml)this;
        }
    }
}
