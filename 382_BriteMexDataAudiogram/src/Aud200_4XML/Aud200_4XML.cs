namespace BriteMex.Data.Audiogram.Aud200_4XML
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using NorsaVel.BinarySerializer;
    using BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.Data.Common;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The length comes from Aud200_2.Constants.TotalOf for the element type, as in 200_2XML: the
    /// public slots and the extra slots of one audiogram kind together.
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

    public class TSpeechSRTAudiograms : SizedArrayOf<TSpeechSRTAudiogram>
    {
    }

    /// <summary>
    /// MCL and UCL speech keep the twelve audiograms of the 200 session.
    /// </summary>
    public class TSpeechMCLAudiograms : ArrayOf<TSpeechMCLAudiogram>
    {
        protected override int GetSize()
        {
            return 12;
        }
    }

    public class TSpeechUCLAudiograms : ArrayOf<TSpeechUCLAudiogram>
    {
        protected override int GetSize()
        {
            return 12;
        }
    }

    [XmlRoot(Namespace="urn:schemas-jaldera-com:aud200_4XML")]
    public class TToneTHRAudiogram : Aud200.IAudiogram, IBaseElement
    {
        private Aud200.TMeasCond _MeasCond = new Aud200.TMeasCond();
        private TTonePoint24 _Curve = new TTonePoint24();

        /// <summary>
        /// An empty string as the default value lets the serializer treat an untouched MeasCond as
        /// the default.
        /// </summary>
        [DefaultValue(typeof(Aud200.TMeasCond), "")]
        public Aud200.TMeasCond MeasCond
        {
            get { return _MeasCond; }
            set { _MeasCond = value; }
        }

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
        /// Validity depends only on the measurement conditions. A curve with points but empty
        /// conditions counts as invalid.
        /// </summary>
        public bool IsValid()
        {
            return _MeasCond.IsValid();
        }

        /// <summary>
        /// Each access builds a new 200 audiogram. MeasCond is passed on as the same reference, not
        /// as a copy.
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
        /// Both projections walk _Curve in the same order, so index i in the public curve lines up
        /// with index i in the secondary curve.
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

    [XmlRoot(Namespace="urn:schemas-jaldera-com:aud200_4XML")]
    public class TTonePoint24 : ArrayOf<TTonePoint>, IBaseElement
    {
        protected override int GetSize()
        {
            return 24;
        }
    }

    /// <summary>
    /// Combines a public tone point with the 200_2 secondary data. The secondary fields are written
    /// as attributes and are left out when they hold their defaults.
    /// </summary>
    [XmlRoot(Namespace="urn:schemas-jaldera-com:aud200_4XML")]
    [XmlType(Namespace="urn:schemas-jaldera-com:aud200_4XML")]
    public class TTonePoint : AudCommon.TTonePoint, IBaseElement
    {
        private TPointStatus _secondaryStatus;
        private Int16 _intensitySecondary = -32767;
        private Int16 _maskingThreshold = -32767;

        public TTonePoint() : base()
        {
        }

        /// <summary>
        /// If secondaryPoint is null, the secondary fields keep the -32767 markers and the default
        /// status.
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

        /// <summary>
        /// Returns this instance itself, so changes made through the result also change this point.
        /// </summary>
        internal AudCommon.TTonePoint PublicPoint
        {
            get { return this; }
        }

        /// <summary>
        /// A new object is built on each access, so changes made to it do not reach this point.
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

        bool IBaseElement.IsValid()
        {
            return base.IsValid();
        }
    }


    /// <summary>
    /// -32767 marks an unset SNR or Index. CommonDescr is written as a fixed block of 30 Unicode
    /// characters in the binary form.
    /// </summary>
    public class TWRSMeasCond : Aud200.TMeasCond
    {
        private string _CommonDescr = string.Empty;
        private Int16 sNR = -32767;
        private Int16 index = -32767;

        [XmlAttribute]
        [DefaultValue("")]
        [ConstantString(30, CharSet.Unicode)]
        public string CommonDescr
        {
            get { return _CommonDescr; }
            set { _CommonDescr = value; }
        }

        [XmlAttribute]
        [DefaultValue((short)-32767)]
        public Int16 SNR
        {
            get { return sNR; }
            set { sNR = value; }
        }

        /// <summary>
        /// This property has no DefaultValue, unlike SNR, so Index is always written to XML, even
        /// when it holds -32767.
        /// </summary>
        [XmlAttribute]
        public Int16 Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// The conditions count as valid if any single field is set. For example, SNR = 5 with
        /// every other field unset is enough.
        /// </summary>
        internal override bool IsValid()
        {
            return base.IsValid() ||
                   CommonDescr != string.Empty ||
                   SNR != -32767 ||
                   index != -32767;
        }
    }

    /// <summary>
    /// A speech point with the status that 200_3 keeps in its own table beside the curve.
    /// </summary>
    [XmlType(Namespace="urn:schemas-jaldera-com:aud200_4XML")]
    public class TSpeechStatusPoint : TSpeechPoint, IBaseElement, ICloneable
    {
        public TSpeechStatusPoint()
        {
            Status = TPointStatus.ps_Unknown;
        }

        internal TSpeechStatusPoint(TSpeechPoint noahPoint, TPointStatus status)
            : base(noahPoint.Intensity1, noahPoint.Intensity2, noahPoint.ScorePct, noahPoint.Words)
        {
            Status = status;
        }

        [XmlAttribute]
        [DefaultValue(TPointStatus.ps_Unknown)]
        public TPointStatus Status { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class TSpeechStatusPoint24 : ArrayOf<TSpeechStatusPoint>
    {
        protected override int GetSize()
        {
            return 24;
        }

        /// <summary>
        /// The points without their statuses, as the 200 session holds them.
        /// </summary>
        public static implicit operator TSpeechPoint24(TSpeechStatusPoint24 xml)
        {
            TSpeechPoint24 noah = new TSpeechPoint24();
            for (int i = 0; i < xml.Count; i++)
                noah[i] = new TSpeechPoint(xml[i].Intensity1, xml[i].Intensity2, xml[i].ScorePct, xml[i].Words);
            return noah;
        }

        public static implicit operator TSpeechStatusPoint24(TSpeechPoint24 noah)
        {
            TSpeechStatusPoint24 xml = new TSpeechStatusPoint24();
            for (int i = 0; i < noah.Count; i++)
                xml[i] = new TSpeechStatusPoint(noah[i], TPointStatus.ps_Unknown);
            return xml;
        }
    }

    public class TSpeechStatusPoint1 : ArrayOf<TSpeechStatusPoint>
    {
        protected override int GetSize()
        {
            return 1;
        }

        public static implicit operator TSpeechPoint1(TSpeechStatusPoint1 xml)
        {
            TSpeechPoint1 noah = new TSpeechPoint1();
            for (int i = 0; i < xml.Count; i++)
                noah[i] = new TSpeechPoint(xml[i].Intensity1, xml[i].Intensity2, xml[i].ScorePct, xml[i].Words);
            return noah;
        }

        public static implicit operator TSpeechStatusPoint1(TSpeechPoint1 noah)
        {
            TSpeechStatusPoint1 xml = new TSpeechStatusPoint1();
            for (int i = 0; i < noah.Count; i++)
                xml[i] = new TSpeechStatusPoint(noah[i], TPointStatus.ps_Unknown);
            return xml;
        }
    }

    /// <summary>
    /// Word recognition audiogram: the WRS conditions of 200_2XML and points with status.
    /// </summary>
    [XmlRoot(Namespace="urn:schemas-jaldera-com:aud200_4XML")]
    public class TSpeechDLAudiogram : IBaseElement
    {
        private TWRSMeasCond _MeasCond = new TWRSMeasCond();
        private TSpeechStatusPoint24 _Curve = new TSpeechStatusPoint24();

        public TWRSMeasCond MeasCond
        {
            get { return _MeasCond; }
            set { _MeasCond = value; }
        }

        public TSpeechStatusPoint24 Curve
        {
            get { return _Curve; }
            set { _Curve = value; }
        }

        public bool IsValid()
        {
            return _MeasCond.IsValid();
        }

        /// <summary>
        /// Only the Aud200.TMeasCond members are copied; CommonDescr, SNR and Index come from the
        /// WRS extension, which the caller sets.
        /// </summary>
        public static implicit operator TSpeechDLAudiogram(Aud200.TSpeechDLAudiogram noah)
        {
            TSpeechDLAudiogram xml = new TSpeechDLAudiogram() { Curve = noah.Curve };
            Helper.CopyElements(xml.MeasCond, noah.MeasCond, typeof(Aud200.TMeasCond));
            return xml;
        }
    }

    [XmlRoot(Namespace="urn:schemas-jaldera-com:aud200_4XML")]
    public class TSpeechSRTAudiogram : IBaseElement
    {
        private Aud200.TMeasCond _MeasCond = new Aud200.TMeasCond();
        private TSpeechStatusPoint24 _Curve = new TSpeechStatusPoint24();

        public Aud200.TMeasCond MeasCond
        {
            get { return _MeasCond; }
            set { _MeasCond = value; }
        }

        public TSpeechStatusPoint24 Curve
        {
            get { return _Curve; }
            set { _Curve = value; }
        }

        public bool IsValid()
        {
            return _MeasCond.IsValid();
        }

        public static implicit operator Aud200.TSpeechSRTAudiogram(TSpeechSRTAudiogram xml)
        {
            return new Aud200.TSpeechSRTAudiogram() { Curve = xml.Curve, MeasCond = xml.MeasCond };
        }

        public static implicit operator TSpeechSRTAudiogram(Aud200.TSpeechSRTAudiogram noah)
        {
            return new TSpeechSRTAudiogram() { Curve = noah.Curve, MeasCond = noah.MeasCond };
        }
    }

    /// <summary>
    /// MCL speech: one point with status.
    /// </summary>
    [XmlRoot(Namespace="urn:schemas-jaldera-com:aud200_4XML")]
    public class TSpeechMCLAudiogram : IBaseElement
    {
        private Aud200.TMeasCond _MeasCond = new Aud200.TMeasCond();
        private TSpeechStatusPoint1 _Curve = new TSpeechStatusPoint1();

        public Aud200.TMeasCond MeasCond
        {
            get { return _MeasCond; }
            set { _MeasCond = value; }
        }

        public TSpeechStatusPoint1 Curve
        {
            get { return _Curve; }
            set { _Curve = value; }
        }

        public bool IsValid()
        {
            return _MeasCond.IsValid();
        }

        public static implicit operator Aud200.TSpeechMCLAudiogram(TSpeechMCLAudiogram xml)
        {
            return new Aud200.TSpeechMCLAudiogram() { Curve = xml.Curve, MeasCond = xml.MeasCond };
        }

        public static implicit operator TSpeechMCLAudiogram(Aud200.TSpeechMCLAudiogram noah)
        {
            return new TSpeechMCLAudiogram() { Curve = noah.Curve, MeasCond = noah.MeasCond };
        }
    }

    /// <summary>
    /// UCL speech: one point with status.
    /// </summary>
    [XmlRoot(Namespace="urn:schemas-jaldera-com:aud200_4XML")]
    public class TSpeechUCLAudiogram : IBaseElement
    {
        private Aud200.TMeasCond _MeasCond = new Aud200.TMeasCond();
        private TSpeechStatusPoint1 _Curve = new TSpeechStatusPoint1();

        public Aud200.TMeasCond MeasCond
        {
            get { return _MeasCond; }
            set { _MeasCond = value; }
        }

        public TSpeechStatusPoint1 Curve
        {
            get { return _Curve; }
            set { _Curve = value; }
        }

        public bool IsValid()
        {
            return _MeasCond.IsValid();
        }

        public static implicit operator Aud200.TSpeechUCLAudiogram(TSpeechUCLAudiogram xml)
        {
            return new Aud200.TSpeechUCLAudiogram() { Curve = xml.Curve, MeasCond = xml.MeasCond };
        }

        public static implicit operator TSpeechUCLAudiogram(Aud200.TSpeechUCLAudiogram noah)
        {
            return new TSpeechUCLAudiogram() { Curve = noah.Curve, MeasCond = noah.MeasCond };
        }
    }
}
