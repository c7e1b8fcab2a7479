/*
 * Defines the 200-format session data. SOaeSession holds a fixed-size TSOAECurve6 array of
 * MaxMeasNo (6) TSOAECurve records, and each record carries measurement counts, a frequency range,
 * ten marked indices in MarkIdx10 and an Int1024 sample block. Every Int16 field starts at
 * TValue.tvUndefined, and the matching DefaultValue attributes let XmlSerializer leave out any
 * field still at that value. TProbeMicCurve is a separate curve with the same range and sample
 * fields and its own validity test. Derived session formats override Initialize to fill themselves
 * from an existing 200 session.
 */
using System;
using System.ComponentModel;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.TeSeCommon;
using NorsaVel.BinarySerializer;
using NorsaVel.NoahDataTypeCodes;
using System.Xml.Serialization;

namespace BriteMex.Data.Oae.SOae200
{
    // ============================================================
    // MarkIdx10
    // --------------------------------
    public class MarkIdx10
        : ArrayOfInt16
    {        
        /// <summary>
        /// GetSize returns 10 as this array's size, the same count as
        /// TSOAECurve.markedFrequenciesCount, which is declared separately and not used here.
        /// </summary>
        protected override int GetSize() { return 10; }        
    };

    // ============================================================
    // TSOAECurve6
    // --------------------------------
    public class TSOAECurve6
        : ArrayOf<TSOAECurve>
    {        
        /// <summary>
        /// The size comes from SOaeSession.MaxMeasNo, so one session holds 6 curves. The 200_1
        /// TSOae6Ext and the XML SOae6 hard-code 6, and both are indexed alongside this array.
        /// </summary>
        protected override int GetSize() { return SOaeSession.MaxMeasNo; }        
    };

    // ============================================================
    // TProbeMicCurve
    // --------------------------------
    public class TProbeMicCurve
    {
        /// <summary>
        /// XmlSerializer omits MinFreq while it equals this default, that is, while it has not been
        /// set.
        /// </summary>
        [DefaultValue((Int16)TValue.tvUndefined)]
        public Int16 MinFreq
        {
            get { return minFreq; }
            set { minFreq = value; }
        }

        [DefaultValue((Int16)TValue.tvUndefined)]
        public Int16 MaxFreq
        {
            get { return maxFreq; }
            set { maxFreq = value; }
        }

        [DefaultValue((Int16)TValue.tvUndefined)]
        public Int16 ValidSamples
        {
            get { return validSamples; }
            set { validSamples = value; }
        }

        /// <summary>
        /// Samples produced by the measurement
        /// </summary>
        public Int1024 Sample
        {
            get { return sample; }
            set { sample = value; }
        }

        /// <summary>
        /// This follows the ShouldSerialize{Property} pattern. Sample is written only when its
        /// first element is set, so a block whose element 0 is tvUndefined is treated as empty even
        /// if later elements hold values.
        /// </summary>
        public Boolean ShouldSerializeSample()
        {
            return sample[0] != TValue.tvUndefined;
        }

        /// <summary>
        /// Validity depends on ValidSamples alone and not on the sample contents, whereas
        /// TSOAECurve asks its Int1024 block instead.
        /// </summary>
        public Boolean IsValid()
        {
            return ValidSamples != TValue.tvUndefined;
        }

        Int16 minFreq = TValue.tvUndefined;
        Int16 maxFreq = TValue.tvUndefined;
        Int16 validSamples = TValue.tvUndefined;
        Int1024 sample = new Int1024();
    };

    // ============================================================
    // TSOAECurve
    // --------------------------------
    public class TSOAECurve : TTeSOAECurve, IBaseElement
    {
        public const int markedFrequenciesCount = 10;

        [DefaultValue((short)TValue.tvUndefined)]
        public Int16 AccMeas
        {
            get { return accMeas; }
            set { accMeas = value; }
        }

        [DefaultValue((short)TValue.tvUndefined)]
        public Int16 RejMeas
        {
            get { return rejMeas; }
            set { rejMeas = value; }
        }

        /// <summary>
        /// Unlike its neighbours, NrLevel has no DefaultValue attribute, so XmlSerializer writes it
        /// even while it still holds tvUndefined.
        /// </summary>
        public Int16 NrLevel
        {
            get { return nrLevel; }
            set { nrLevel = value; }
        }

        /// <summary>
        /// Marked frequencies
        /// </summary>
        public MarkIdx10 MarkIdx
        {
            get { return markIdx; }
            set { markIdx = value; }
        }

        [DefaultValue((short)TValue.tvUndefined)]
        public Int16 MinFreq
        {
            get { return minFreq; }
            set { minFreq = value; }
        }

        [DefaultValue((short)TValue.tvUndefined)]
        public Int16 MaxFreq
        {
            get { return maxFreq; }
            set { maxFreq = value; }
        }

        /// <summary>
        /// Samples produced by the measurement
        /// </summary>
        public Int1024 Sample
        {
            get { return sample; }
            set { sample = value; }
        }

        [DefaultValue((short)TValue.tvUndefined)]
        public Int16 ValidSamples
        {
            get { return validSamples; }
            set { validSamples = value; }
        }

        private Int16 accMeas = TValue.tvUndefined;
        private Int16 rejMeas = TValue.tvUndefined;
        private Int16 nrLevel = TValue.tvUndefined;
        private Int16 minFreq = TValue.tvUndefined;
        private Int16 maxFreq = TValue.tvUndefined;
        private Int16 validSamples = TValue.tvUndefined;
        private Int1024 sample = new Int1024();
        private MarkIdx10 markIdx = new MarkIdx10();

        /// <summary>
        /// This is an explicit interface implementation, reachable only through an IBaseElement
        /// reference. A curve counts as valid when its sample block reports itself valid.
        /// </summary>
        Boolean IBaseElement.IsValid()
        {
            return sample.IsValid();
        }
    };

    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    [Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
    public class SOaeSession
    {
        public const string nameSpace = "urn:schemas-jaldera-com:SOae200";
        public const int MaxMeasNo = 6;
        public TSOAECurve6 SOAECurve
        {
            get { return sOAECurve; }
            set { sOAECurve = value; }
        }

        /// <summary>
        /// Fills this session from another 200-format session through Helper.CopyElements, passing
        /// the 200 SOaeSession type. The 200_1 session overrides this method so that it also
        /// handles a source that is already in 200_1 form.
        /// </summary>
        protected internal virtual void Initialize(SOaeSession format200)
        {
            Helper.CopyElements(this, format200, typeof(SOaeSession));
        }
        TSOAECurve6 sOAECurve = new TSOAECurve6();
    };

}
