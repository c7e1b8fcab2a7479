/*
 * Defines the XML form of format 200_2 audiograms and converts it to and from the split form used
 * by the Aud200 and Aud200_2 types. A threshold audiogram keeps one 24-point curve. Each point
 * carries both the common tone values and a secondary intensity, masking threshold and status.
 * PublicAudiogram and SecondaryAudiogram split that curve into two parallel lists, and the
 * internal TTonePoint constructor joins one entry of each back into a point. Speech DL audiograms
 * convert implicitly in both directions.
 */
namespace BriteMex.Data.Audiogram.Aud200_2XML
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using NorsaVel.BinarySerializer;
    using IxbeVel.XmlActionSerializer.Interface;
    using BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.Data.Common;
    using TWRSMeasCond = BriteMex.Data.Audiogram.Aud200_4XML.TWRSMeasCond;

    /// <summary>
    /// Fixed-length collection whose length is looked up per element type in
    /// Aud200_2.Constants.TotalOf instead of being written as a literal.
    /// </summary>
    public class SizedArrayOf<T> : ArrayOf<T> where T : IBaseElement, new()
    {
        protected override int GetSize()
        {
            return Aud200_2.Constants.TotalOf(typeof(T));
        }
    }

    public class TToneTHRAudiograms : SizedArrayOf<TToneTHRAudiogram>
    {
    }

    public class TToneMCLAudiograms : SizedArrayOf<Aud200.TToneMCLAudiogram>
    {
    }

    public class TToneUCLAudiograms : SizedArrayOf<Aud200.TToneUCLAudiogram>
    {
    }

    public class TSpeechDLAudiograms : SizedArrayOf<TSpeechDLAudiogram>
    {
    }

    public class TSpeechSRTAudiograms : SizedArrayOf<Aud200.TSpeechSRTAudiogram>
    {
    }

    [XmlRoot(Namespace="urn:schemas-jaldera-com:aud200_2XML")]
    public class TToneTHRAudiogram : Aud200.IAudiogram, IBaseElement
    {
        private Aud200.TMeasCond _MeasCond = new Aud200.TMeasCond();
        private TTonePoint24 _Curve = new TTonePoint24();

        [DefaultValue(typeof(Aud200.TMeasCond), "")]
        public Aud200.TMeasCond MeasCond
        {
            get { return _MeasCond; }
            set { _MeasCond = value; }
        }

        /// <summary>
        /// The explicit implementations expose the XML-typed MeasCond and Curve to code that works
        /// through IAudiogramCommon.
        /// </summary>
        IMeasCond IAudiogramCommon.MeasCond
        {
            get { return MeasCond; }
        }

        [DefaultValue(typeof(TTonePoint24), "")]
        public TTonePoint24 Curve
        {
            get { return _Curve; }
            set { _Curve = value; }
        }

        ListHelperBase IAudiogramCommon.Curve
        {
            get { return _Curve; }
        }

        /// <summary>
        /// Only the measurement conditions are checked; the curve points play no part in validity.
        /// </summary>
        public bool IsValid()
        {
            return _MeasCond.IsValid();
        }

        /// <summary>
        /// Builds a new Aud200 audiogram on each read. It is handed this object's own MeasCond and,
        /// for each point, the point itself via PublicPoint; no copy is made here.
        /// </summary>
        internal Aud200.TToneTHRAudiogram PublicAudiogram
        {
            get
            {
                Aud200.TToneTHRAudiogram audiogram = new Aud200.TToneTHRAudiogram();
                audiogram.MeasCond = this._MeasCond;
                for (int i = 0, n = _Curve.Count; i < n; i++)
                    audiogram.Curve.Add(_Curve[i].PublicPoint);
                return audiogram;
            }
        }

        /// <summary>
        /// Builds one secondary point per curve point in the same order, so index i here and index
        /// i in PublicAudiogram's curve refer to the same point.
        /// </summary>
        internal Aud200_2.TToneTHRAudiogramSecondaryCurve SecondaryAudiogram
        {
            get
            {
                Aud200_2.TToneTHRAudiogramSecondaryCurve audiogram = new Aud200_2.TToneTHRAudiogramSecondaryCurve();
                for (int i = 0, n = _Curve.Count; i < n; i++)
                    audiogram.Add(_Curve[i].SecondaryPoint);
                return audiogram;
            }
        }
    }

    [XmlRoot(Namespace="urn:schemas-jaldera-com:aud200_2XML")]
    public class TTonePoint24 : ArrayOf<TTonePoint>, IBaseElement
    {
        protected override int GetSize()
        {
            return 24;
        }
    }

    /// <summary>
    /// Tone point with secondary values; IntensitySecondary and MaskingThreshold both start at
    /// -32767.
    /// </summary>
    [XmlRoot(Namespace="urn:schemas-jaldera-com:aud200_2XML")]
    public class TTonePoint : AudCommon.TTonePoint, IBaseElement
    {
        private TPointStatus _secondaryStatus;
        private Int16 _intensitySecondary = -32767;
        private Int16 _maskingThreshold = -32767;

        public TTonePoint() : base()
        {
        }

        /// <summary>
        /// Rejoins a point from its two halves. A null secondaryPoint leaves the secondary fields
        /// at their initial values, so a curve without secondary data still yields complete points.
        /// </summary>
        internal TTonePoint(AudCommon.TTonePoint publicPoint, Aud200_2.TToneSecondaryPoint secondaryPoint)
        {
            this.Freq1 = publicPoint.Freq1;
            this.Freq2 = publicPoint.Freq2;
            this.Intensity1 = publicPoint.Intensity1;
            this.Intensity2 = publicPoint.Intensity2;
            this.Status = publicPoint.Status;

            if (secondaryPoint != null)
            {
                IntensitySecondary = secondaryPoint.Intensity;
                MaskingThreshold = secondaryPoint.MaskingThreshold;
                SecondaryStatus = secondaryPoint.Status;
            }
        }


        [XmlAttribute]
        [DefaultValue(TPointStatus.psNormal)]
        public TPointStatus SecondaryStatus
        {
            get { return _secondaryStatus; }
            set { _secondaryStatus = value; }
        }

        /// <summary>
        /// DefaultValue matches the field's initial value, so XmlSerializer omits the attribute
        /// while the value is still -32767; change both together.
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)-32767)]
        public Int16 IntensitySecondary
        {
            get { return _intensitySecondary; }
            set { _intensitySecondary = value; }
        }

        [XmlAttribute]
        [DefaultValue((short)-32767)]
        public Int16 MaskingThreshold
        {
            get { return _maskingThreshold; }
            set { _maskingThreshold = value; }
        }

        internal AudCommon.TTonePoint PublicPoint
        {
            get { return this; }
        }

        /// <summary>
        /// Returns a new object on every read, so edits to the result do not reach this point.
        /// </summary>
        internal Aud200_2.TToneSecondaryPoint SecondaryPoint
        {
            get
            {
                return new Aud200_2.TToneSecondaryPoint()
                {
                    Intensity = _intensitySecondary,
                    MaskingThreshold = _maskingThreshold,
                    Status = _secondaryStatus
                };
            }
        }

        /// <summary>
        /// Validity comes from the base point alone; the secondary fields are not checked.
        /// </summary>
        bool IBaseElement.IsValid()
        {
            return base.IsValid();
        }
    }

    [XmlRoot(Namespace="urn:schemas-jaldera-com:aud200_2XML")]
    public class TSpeechDLAudiogram : IBaseElement
    {
        private TWRSMeasCond _MeasCond = new TWRSMeasCond();
        private TSpeechPoint24 _Curve = new TSpeechPoint24();

        public TWRSMeasCond MeasCond
        {
            get { return _MeasCond; }
            set { _MeasCond = value; }
        }

        public TSpeechPoint24 Curve
        {
            get { return _Curve; }
            set { _Curve = value; }
        }

        public bool IsValid()
        {
            return _MeasCond.IsValid();
        }

        public static implicit operator Aud200.TSpeechDLAudiogram(TSpeechDLAudiogram xml)
        {
            Aud200.TSpeechDLAudiogram noah = new Aud200.TSpeechDLAudiogram()
            {
                Curve = xml.Curve,
                MeasCond = xml.MeasCond,
            };

            return noah;
        }

        /// <summary>
        /// Curve is assigned directly. MeasCond is filled in place by copying the members defined
        /// by Aud200.TMeasCond into the new TWRSMeasCond.
        /// </summary>
        public static implicit operator TSpeechDLAudiogram(Aud200.TSpeechDLAudiogram noah)
        {
            TSpeechDLAudiogram xml = new TSpeechDLAudiogram() { Curve = noah.Curve };
            Helper.CopyElements(xml.MeasCond, noah.MeasCond, typeof(Aud200.TMeasCond));
            return xml;
        }
    }
}
