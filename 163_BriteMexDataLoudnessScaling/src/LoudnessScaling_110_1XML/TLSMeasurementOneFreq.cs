/*
 * Holds one frequency of a measurement in XML form: its value, the norm and scaling-result points,
 * a comment, and its raw points, each flagged as kept or excluded. A Frequency of -32767 marks the
 * entry as unset; IsValid checks for it and Noah2Xml uses that check to drop the entry.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using NorsaVel.DeepClone;
using BriteMex.Data.Common;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML
{
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:LoudnessScaling_110_1XML")]
    public class TLSMeasurementOneFreq:ICloneable
    {
        public TLSMeasurementOneFreq()
        {
            Frequency = -32767;
            Norm = new LoudnessScaling_100.TLSPoint3();
            ScalingResult = new LoudnessScaling_100.TLSPoint3();
            RawData = new VarList<TLSPointExt>();
        }
        [XmlAttribute]
        [DefaultValue((short)-32767)]
        public short Frequency { get; set; }

        public LoudnessScaling_100.TLSPoint3 ScalingResult { get; set; }

        public LoudnessScaling_100.TLSPoint3 Norm { get; set; }

        private string comment;
        public string Comment
        {
            get { return comment; }
            set
            {
                comment = value;
            }
        }
        
        /// <summary>
        /// Each flagged point is written as an element named TLSPoint.
        /// </summary>
        [XmlArrayItem(typeof(TLSPointExt), ElementName = "TLSPoint")]
        public VarList<TLSPointExt> RawData { get; set; }

        public bool IsValid()
        {
            return Frequency != -32767;
        }

        public object Clone()
        {
            // Norm, ScalingResult and RawData go through their own Clone methods, while the
            // comment string is reused because strings are immutable.
            TLSMeasurementOneFreq meas = new TLSMeasurementOneFreq();

            meas.Frequency = Frequency;
            meas.Norm = (LoudnessScaling_100.TLSPoint3)Norm.Clone();
            meas.ScalingResult = (LoudnessScaling_100.TLSPoint3)ScalingResult.Clone();
            meas.RawData = (VarList<TLSPointExt>)RawData.Clone();
            meas.Comment = Comment;
            return meas;
        }

    }
}
