/*
 * Data contract describing how one measurement was taken: the tested ear, the aided ears, the
 * method, the signal and the transducer, each settable only through the constructor.
 */
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingModel.Interface
{
    [DataContract]
    public class MeasurementConditions
    {
        /// <summary>
        /// Parameter order differs from property order: aidedEars comes before targetEar, and
        /// signalType before transducer.
        /// </summary>
        public MeasurementConditions(Ears aidedEars, Ear targetEar, MeasurementMethod measurementMethod, SignalType signalType, Transducer transducer)
        {
            MeasurementEar = targetEar;
            AidedEars = aidedEars;
            MeasurementMethod = measurementMethod;
            Transducer = transducer;
            SignalType = signalType;
        }

        [DataMember]
        public Ear MeasurementEar { get; private set; }

        [DataMember]
        public Ears AidedEars { get; private set; }

        [DataMember]
        public MeasurementMethod MeasurementMethod { get; private set; }

        [DataMember]
        public Transducer Transducer { get; private set; }

        [DataMember]
        public SignalType SignalType { get; private set; }
    }
}
