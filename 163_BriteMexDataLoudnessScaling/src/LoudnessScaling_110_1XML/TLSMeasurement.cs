/*
 * Describes one measurement in XML form: its signal output, signal type and weighting, each left
 * out of the XML while Unknown, plus a list of its frequencies. It counts as valid once it has at
 * least one frequency, and it clones itself deeply through the DeepClone library.
 */
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using NorsaVel.DeepClone;
using BriteMex.Data.Common;
using System.ComponentModel;
using System;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML
{
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:LoudnessScaling_110_1XML")]
    public class TLSMeasurement : IBaseElement, ICloneable
    {
        public TLSMeasurement()
        {
            // Starts empty; Noah2Xml adds only frequencies that have a set value.
            Data = new VarList<TLSMeasurementOneFreq>();
        }

        [XmlAttribute]
        [DefaultValue(LoudnessScaling_100.TLSSignalOutput.Unknown)]
        public LoudnessScaling_100.TLSSignalOutput SignalOutput { get; set; }

        [XmlAttribute]
        [DefaultValue(LoudnessScaling_100.TLSSignalType.Unknown)]
        public LoudnessScaling_100.TLSSignalType Signal { get; set; }

        [XmlAttribute]
        [DefaultValue(LoudnessScaling_100.TLSdBWeighting.Unknown)]
        public LoudnessScaling_100.TLSdBWeighting dBWeighting { get; set; }

        public VarList<TLSMeasurementOneFreq> Data { get; set; }

        public bool IsValid()
        {
            return Data.Count > 0;
        }


        public object Clone()
        {
            return NorsaVel.DeepClone.Clone.DeepClone(this);
        }

    }
}
