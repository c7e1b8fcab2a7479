/*
 * Holds the XML-serializable Aud200_11 audiogram types. They extend the Aud200_4XML tone and
 * speech points with an ambient-noise status, which is written to XML only when it is valid. A
 * tone point is built from a public point, a secondary point and a noise status. TToneTHRAudiogram
 * later splits its curve back into a public Aud200 audiogram and a secondary curve.
 * TSpeechAudiogram holds a variable-length speech curve and converts to Aud200_4XML DL and SRT
 * audiograms by copying the measurement conditions and cloning up to 24 points. Stenger results
 * carry the noise evaluation, the noise peak and its frequency, and the standard as XML
 * attributes.
 */
namespace BriteMex.Data.Audiogram.Aud200_11XML
{
    using BriteMex.Data.Common;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using Aud200 = BriteMex.Data.Audiogram.Aud200;
    using Aud200_2 = BriteMex.Data.Audiogram.Aud200_2;
    using Aud200_11 = BriteMex.Data.Audiogram.Aud200_11;
    using BriteMex.Data.Audiogram.Aud200_4XML;
    using BriteMex.Data.Audiogram.AudCommon;

    [XmlRoot(Namespace = "urn:schemas-jaldera-com:Aud200_11XML")]
    public class TTonePoint : Aud200_4XML.TTonePoint, IBaseElement
    {
        /// <summary>
        /// Starts as a new instance rather than null, so ShouldSerializeAmbientNoiseStatus and
        /// IsValid can be called on a point made by the parameterless constructor, which is the one
        /// XmlSerializer uses.
        /// </summary>
        private Aud200_11.TAmbientNoiseStatus _ambientNoiseStatus = new BriteMex.Data.Audiogram.Aud200_11.TAmbientNoiseStatus();

        public TTonePoint() { }

        /// <summary>
        /// Joins the two halves that PublicAudiogram and SecondaryAudiogram split apart later: the
        /// base class receives the public and secondary points, and this class keeps the noise
        /// status passed in.
        /// </summary>
        internal TTonePoint(BriteMex.Data.Audiogram.AudCommon.TTonePoint publicPoint, Aud200_2.TToneSecondaryPoint secondaryPoint, Aud200_11.TAmbientNoiseStatus ambientNoiseStatus)
            : base(publicPoint, secondaryPoint)
        {
            this._ambientNoiseStatus = ambientNoiseStatus;
        }

        public Aud200_11.TAmbientNoiseStatus AmbientNoiseStatus
        {
            get { return this._ambientNoiseStatus; }
            set { this._ambientNoiseStatus = value; }
        }

        /// <summary>
        /// XmlSerializer calls this by naming convention. The AmbientNoiseStatus element is written
        /// only when the status reports IsValid, so an unset status leaves no trace in the XML.
        /// </summary>
        public bool ShouldSerializeAmbientNoiseStatus()
        {
            return _ambientNoiseStatus.IsValid();
        }

        /// <summary>
        /// Forwards to the base class check only, so a point counts as valid through IBaseElement
        /// whatever its ambient-noise status holds.
        /// </summary>
        bool IBaseElement.IsValid()
        {
            return base.IsValid();
        }
    }

    public class TTonePoint24 : ArrayOf<TTonePoint>, IBaseElement
    {
        /// <summary>
        /// Gives ArrayOf a size of 24 for the tone curve.
        /// </summary>
        protected override int GetSize() { return 24; }
    }

    [XmlRoot(Namespace = "urn:schemas-jaldera-com:Aud200_11XML")]
    public class TToneTHRAudiogram : Aud200.IAudiogram, IBaseElement
    {
        private Aud200.TMeasCond _MeasCond = new Aud200.TMeasCond();
        private TTonePoint24 _Curve = new TTonePoint24();

        [DefaultValue(typeof(Aud200.TMeasCond), "")]
        public Aud200.TMeasCond MeasCond
        {
            get
            {
                return this._MeasCond;
            }
            set
            {
                this._MeasCond = value;
            }
        }

        /// <summary>
        /// These explicit members expose the measurement conditions and curve through the
        /// IAudiogramCommon types, so common code can read them without knowing this XML class.
        /// </summary>
        IMeasCond IAudiogramCommon.MeasCond
        {
            get { return this.MeasCond; }
        }

        [DefaultValue(typeof(TTonePoint24), "")]
        public TTonePoint24 Curve
        {
            get
            {
                return this._Curve;
            }
            set
            {
                this._Curve = value;
            }
        }

        NorsaVel.BinarySerializer.ListHelperBase IAudiogramCommon.Curve
        {
            get { return this._Curve; }
        }

        /// <summary>
        /// Validity depends only on the measurement conditions; the curve is not inspected.
        /// </summary>
        public bool IsValid()
        {
            return this._MeasCond.IsValid();
        }


        /// <summary>
        /// Конвертирует расширенную аудиограмму в публичную расширенную аудиограмму.
        /// </summary>
        /// <returns>Публичная расширенная аудиограмма.</returns>
        internal Aud200.TToneTHRAudiogram PublicAudiogram
        {
            get
            {
                Aud200.TToneTHRAudiogram audiogram = new BriteMex.Data.Audiogram.Aud200.TToneTHRAudiogram();

                // The new audiogram is given the value held in _MeasCond directly, by plain
                // assignment.
                audiogram.MeasCond = this._MeasCond;

                // The count is read once into i and j walks from 0 up to it, so points go out in
                // curve order. For example, a count of 24 adds PublicPoint of items 0 through 23.
                for (int i = this._Curve.Count, j = 0; j < i; j++)
                {
                    audiogram.Curve.Add(this._Curve[j].PublicPoint);
                }

                return audiogram;
            }
        }


        /// <summary>
        /// Конвертирует расширенную аудиограмму во внутреннюю расширенную аудиограмму.
        /// </summary>
        /// <returns>Внутренняя расширенная аудиограмма.</returns>
        internal Aud200_2.TToneTHRAudiogramSecondaryCurve SecondaryAudiogram
        {
            get
            {
                Aud200_2.TToneTHRAudiogramSecondaryCurve audiogram = new BriteMex.Data.Audiogram.Aud200_2.TToneTHRAudiogramSecondaryCurve();

                // Same walk as in PublicAudiogram, but it collects each point's SecondaryPoint. No
                // measurement conditions are set, because the secondary curve object carries only
                // points.
                for (int i = this._Curve.Count, j = 0; j < i; j++)
                {
                    audiogram.Add(this._Curve[j].SecondaryPoint);
                }

                return audiogram;
            }
        }
    }

    public class TToneTHRAudiograms : Aud200_4XML.SizedArrayOf<TToneTHRAudiogram> { }

    /// <summary>
    /// SpeechStatusPoint
    /// </summary>
    public class TSpeechStatusPoint : Aud200_4XML.TSpeechStatusPoint, IBaseElement, System.ICloneable
    {
        private Aud200_11.TAmbientNoiseStatus _ambientNoiseStatus = new BriteMex.Data.Audiogram.Aud200_11.TAmbientNoiseStatus();

        public TSpeechStatusPoint() { }

        /// <summary>
        /// Passes the common speech point and its status to the base class and stores the noise
        /// status as given.
        /// </summary>
        internal TSpeechStatusPoint(BriteMex.Data.Audiogram.AudCommon.TSpeechPoint noahPoint, TPointStatus status, Aud200_11.TAmbientNoiseStatus ambientNoiseStatus)
            : base(noahPoint, status)
        {
            this._ambientNoiseStatus = ambientNoiseStatus;
        }

        public Aud200_11.TAmbientNoiseStatus AmbientNoiseStatus
        {
            get { return this._ambientNoiseStatus; }
            set { this._ambientNoiseStatus = value; }
        }

        /// <summary>
        /// Follows the same XmlSerializer convention as the tone point: the noise status element is
        /// emitted only when it is valid.
        /// </summary>
        public bool ShouldSerializeAmbientNoiseStatus()
        {
            return _ambientNoiseStatus.IsValid();
        }
    }

    /// <summary>
    /// SpeechAudiogram
    /// </summary>
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:Aud200_11XML")]
    public class TSpeechAudiogram : System.ICloneable, System.IComparable<TSpeechAudiogram>
    {
        Aud200_9.TSpeechMeasCond _MeasCond = new Aud200_9.TSpeechMeasCond();

        NorsaVel.BinarySerializer.VarList<TSpeechStatusPoint> curve = new NorsaVel.BinarySerializer.VarList<TSpeechStatusPoint>();

        public Aud200_9.TSpeechMeasCond MeasCond
        {
            get
            {
                return this._MeasCond;
            }
            set
            {
                this._MeasCond = value;
            }
        }

        /// <summary>
        /// Speech Status Points
        /// </summary>
        public NorsaVel.BinarySerializer.VarList<TSpeechStatusPoint> Curve
        {
            get
            {
                return curve;
            }
            set
            {
                curve = value;
            }
        }

        public object Clone()
        {
            // MemberwiseClone copies the fields as they are, so the curve is replaced next with a
            // clone of the list; otherwise the copy and the original would add and remove points
            // in the same list. MeasCond is left as MemberwiseClone copied it.
            TSpeechAudiogram sa = (TSpeechAudiogram)MemberwiseClone();

            sa.Curve = (NorsaVel.BinarySerializer.VarList<TSpeechStatusPoint>)this.Curve.Clone();

            return sa;
        }

        public BriteMex.Data.Audiogram.Aud200_4XML.TSpeechDLAudiogram ToTSpeechDLAudiogram()
        {
            BriteMex.Data.Audiogram.Aud200_4XML.TSpeechDLAudiogram audiogram_12 = new BriteMex.Data.Audiogram.Aud200_4XML.TSpeechDLAudiogram();

            // Copies the members described by Aud200.TMeasCond. The description, index and SNR are
            // then set explicitly from the speech conditions, with the description going into
            // CommonDescr.
            BriteMex.Data.Common.Helper.CopyElements(audiogram_12.MeasCond, this.MeasCond, typeof(Aud200.TMeasCond));

            audiogram_12.MeasCond.CommonDescr = this.MeasCond.Description;
            audiogram_12.MeasCond.Index = this.MeasCond.Index;
            audiogram_12.MeasCond.SNR = this.MeasCond.SNR;

            // At most 24 points go across, each cloned into the same index. With 30 points, only
            // indices 0 to 23 are filled; with 5, only 0 to 4 are written and the later slots keep
            // what the new audiogram already held.
            for (int i = 0; i < System.Math.Min(24, this.Curve.Count); i++)
            {
                audiogram_12.Curve[i] = (TSpeechStatusPoint)this.Curve[i].Clone();
            }

            return audiogram_12;
        }

        public BriteMex.Data.Audiogram.Aud200_4XML.TSpeechSRTAudiogram ToTSpeechSRTAudiogram()
        {
            BriteMex.Data.Audiogram.Aud200_4XML.TSpeechSRTAudiogram audiogram_12 = new BriteMex.Data.Audiogram.Aud200_4XML.TSpeechSRTAudiogram();

            // Copies only what Aud200.TMeasCond describes. Unlike the DL conversion, no
            // description, index or SNR is carried over.
            BriteMex.Data.Common.Helper.CopyElements(audiogram_12.MeasCond, this.MeasCond, typeof(Aud200.TMeasCond));

            for (int i = 0; i < System.Math.Min(24, this.Curve.Count); i++)
            {
                audiogram_12.Curve[i] = (TSpeechStatusPoint)this.Curve[i].Clone();
            }

            return audiogram_12;
        }

        public int CompareTo(TSpeechAudiogram other)
        {
            // The sign comes from the difference of the two MeasCond hash codes, so the order
            // follows those hash values rather than any field of the conditions.
            return this.MeasCond.GetHashCode() - other.MeasCond.GetHashCode();
        }

        public override string ToString()
        {
            // Gives a short label: the point count, then the measurement type, first condition,
            // first signal output and index. For example, it starts with "12 Points @" for a
            // 12-point curve.
            return Curve.Count + " Points @" + this.MeasCond.SpeechMeasurementType + " " + this.MeasCond.Condition1 + " " + this.MeasCond.SignalOutput1 + " " + this.MeasCond.Index;
        }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:schemas-jaldera-com:Aud200_11XML")]
    public class StengerResultWithAmbientNoise
    {
        Aud200_2.StengerResult _value;
        Aud200_11.TAmbientNoiseEvaluation _status;
        Aud200_11.TMpanlStandard _standard;

        /// <summary>
        /// Value becomes the element's text, and every other member is written as an attribute of
        /// the same element.
        /// </summary>
        [XmlText()]
        public Aud200_2.StengerResult Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// XmlSerializer leaves out an attribute whose value equals its DefaultValue. So Unknown
        /// noise evaluations and standards, and zero levels and frequencies, do not appear in the
        /// XML.
        /// </summary>
        [DefaultValue(Aud200_11.TAmbientNoiseEvaluation.Unknown)]
        [XmlAttribute()]
        public Aud200_11.TAmbientNoiseEvaluation AmbientNoiseStatus
        {
            get { return _status; }
            set { _status = value; }
        }

        [DefaultValue(0)]
        [XmlAttribute()]
        public int MaximumRelativeAmbientNoiseLevel
        { get; set; }

        [DefaultValue(0)]
        [XmlAttribute()]
        public int FrequencyOfMaximumRelativeAmbientNoiseLevel
        { get; set; }

        [DefaultValue(Aud200_11.TMpanlStandard.Unknown)]
        [XmlAttribute()]
        public Aud200_11.TMpanlStandard Standard
        {
            get { return _standard; }
            set { _standard = value; }
        }
    }
}
