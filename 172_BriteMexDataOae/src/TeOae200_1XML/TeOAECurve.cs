/*
 * Defines the XML-side data shapes for the 200_1 format. TEOAECurve merges three sources into one
 * element: the base curve fields, the extension curve fields and the measurement setup, together
 * with band statistics. TeOaeSession fills these curves property by property when converting to
 * XML and reads them back the same way. The empty subclasses at the end reuse the 200_1 setup,
 * criteria and statistics types unchanged and only add IBaseElement, so the same data can sit in
 * the XML tree.
 */
using System.ComponentModel;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.TeOae200;
using BriteMex.Data.Oae.TeOae200_1;
using BriteMex.Data.Oae.TeSeCommon200_1;

namespace BriteMex.Data.Oae.TeOae200_1XML
{
    /// <summary>
    /// Eight-entry array of the XML acceptance-criteria subclass.
    /// </summary>
    public class AcceptanceCriteriaPerBand8 : ArrayOf<AcceptanceCriteriaPerBand>
    {
        protected override int GetSize() {
            return 8;
        }
    }

    public class Samples256 : ArrayOfInt16
    {
        protected override int GetSize() {
            return 256;
        }
    }

    /// <summary>
    /// Six XML curves, matched by index to the six base and six extension curves of a 200_1
    /// session.
    /// </summary>
    public class TeOaeCurve6 : ArrayOf<TEOAECurve>
    {
        protected override int GetSize() {
            return 6;
        }
    }

    /// <summary>
    /// Eight statistics entries; the conversion fills them slot by slot.
    /// </summary>
    public class TeBandStatistics8 : ArrayOf<TeBandStatistic>
    {
        protected override int GetSize() {
            return 8;
        }
    }

    /// <summary>   Derivative of TTEOAECurve from TeOae200. Added methods for serialization that
    ///             imitates serialization in TeOae200_1xml format.
    ///             </summary>
    public class TEOAECurve : TeSeCommon200_1XML.TeSOAECurve, IBaseElement
    {

        /// <summary>
        /// Short fields start at -32767, the same value as their DefaultValue, so XmlSerializer
        /// writes them only once they are assigned.
        /// </summary>
        private short accMeas = -32767;
        private short rejMeas = -32767;
        private short nrLevel = -32767;
        private TTEOAEStimPar stimPar = new TTEOAEStimPar();
        private short stimLevel = -32767;
        private TStimAdjust stimAdj = TStimAdjust.sa_UndefInt;
        private float stimSuppress = -32767;
        private TBool linAquisMode = TBool.bl_Undefined;
        /// <summary>
        /// These hold the extension curve's SampleA and SampleB. The base curve's samples go to the
        /// inherited SampleA and SampleB, so both pairs survive a round trip.
        /// </summary>
        private Samples1024 sampleA1024 = new Samples1024();
        private Samples1024 sampleB1024 = new Samples1024();
        /// <summary>
        /// A four-float array; the session conversion does not touch it.
        /// </summary>
        private Qualifier qualifier = new Qualifier();
        /// <summary>
        /// Filled by the session's CopyMeasurementSetup; it is created here so that copy always has
        /// a target.
        /// </summary>
        private TeMeasurementSetup teMeasurementSetup = new TeMeasurementSetup();
        private TeBandStatistics8 teBandStatistics8 = new TeBandStatistics8();
        private TeBandStatistic overAllStatistics = new TeBandStatistic();

        /// <summary>   Overall hit results. </summary>
        [DefaultValue((short)-32767)]
        public short AccMeas
        {
            get { return accMeas;}
            set { accMeas = value;}
        }
        /// <summary>   The overall status of the client-specified internal noise level condition. </summary>
        [DefaultValue((short)-32767)]
        public short RejMeas
        {
            get { return rejMeas;}
            set { rejMeas = value;}
        }
        /// <summary>
        /// NrLevel has no DefaultValue, so the serializer writes it even while it holds -32767.
        /// </summary>
        public short NrLevel
        {
            get { return nrLevel; }
            set { nrLevel = value; }
        }
        public TTEOAEStimPar StimPar
        {
            get { return stimPar; }
            set { stimPar = value; }
        }
        /// <summary>   A reference value in dB peSPL for the sound level requested(?) </summary>
        [DefaultValue((short)-32767)]
        public short StimLevel
        {
            get { return stimLevel; }
            set { stimLevel = value; }
        }
        /// <summary>
        /// StimAdj also has no DefaultValue, so sa_UndefInt is written out too.
        /// </summary>
        public TStimAdjust StimAdj
        {
            get { return stimAdj; }
            set { stimAdj = value; }
        }
        [DefaultValue((short)-32767)]
        public float StimSuppress  /*-32767*/
        {
            get { return stimSuppress; }
            set {stimSuppress = value;}
        }
        /// <summary>   Linear acquisition mode? </summary>
        [DefaultValue(TBool.bl_Undefined)]
        public TBool LinAquisMode
        {
            get { return linAquisMode; }
            set { linAquisMode = value; }
        }
        public Samples1024 SampleA1024
        {
            get { return sampleA1024; }
            set { sampleA1024 = value; }
        }
        public Samples1024 SampleB1024
        {
            get { return sampleB1024; }
            set { sampleB1024 = value; }
        }
        public Qualifier Qualifier
        {
            get {return qualifier;}
            set {qualifier = value;}
        }
        /// <summary>
        /// Exposed as MeasurementSetup. The concrete type is the XML subclass, so a 200_1
        /// TTeMeasurementSetup cannot be assigned here directly; the session copies it field by
        /// field.
        /// </summary>
        public TeMeasurementSetup MeasurementSetup
        {
            get { return teMeasurementSetup; }
            set { teMeasurementSetup = value; }
        }
        // Call by serializer to see if it should serialize some elements.
        // Primitive elements that must serialize somehow are not possible to NOT serialize.
        public bool ShouldSerializeTECurveMeasurementSetup()
        {
            // When the setup reports itself invalid, the serializer is told to skip it rather than
            // write a block of undefined values.
            return teMeasurementSetup.IsValid();
        }
        // Band statistics
        public TeBandStatistics8 BandStatistics
        {
            // Built by converting each common TBandStatistics into a TeBandStatistic; it is not
            // shared with the 200_1 session.
            get { return teBandStatistics8; }
            set { teBandStatistics8 = value; }
        }
        // Should an overall statistics be included?
        public TeBandStatistic OverAllStatistics
        {
            // A single statistics entry, converted the same way as each band entry.
            get { return overAllStatistics; }
            set { overAllStatistics = value; }
        }
        public bool ShouldSerializeTECurveOverAllStatistics()
        {
            // Overall statistics are written only when the entry reports itself valid.
            return overAllStatistics.IsValid();
        }
    }

    /// <summary>
    /// The body is empty, so all fields, defaults and validity come from the 200_1 setup type.
    /// </summary>
    public class TeMeasurementSetup : TTeMeasurementSetup, IBaseElement { }

    public class AcceptanceCriteriaPerBand : TAcceptanceCriteriaPerBand, IBaseElement { }

    /// <summary>
    /// Lets band statistics serialize under this XML schema without redefining their fields.
    /// </summary>
    public class TeBandStatistic : TBandStatistics, IBaseElement { }
}
