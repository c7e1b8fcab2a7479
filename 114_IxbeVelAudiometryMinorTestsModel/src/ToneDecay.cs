/*
 * Records tone decay results for each ear, mapping each tested frequency to its result.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    [DataContract]
    public class ToneDecay
    {
        [DataMember]
        public IDictionary<ToneDecayTestFreqency, ToneDecayTestResult> LeftTest { get; private set; }

        [DataMember]
        public IDictionary<ToneDecayTestFreqency, ToneDecayTestResult> RightTest { get; private set; }

        public ToneDecay()
        { }

        public ToneDecay(IDictionary<ToneDecayTestFreqency, ToneDecayTestResult> leftTest,
                         IDictionary<ToneDecayTestFreqency, ToneDecayTestResult> rightTest)
        {
            // Both maps are stored as passed, without any check, and either may be null. A
            // frequency with no entry in a map has no recorded result for that ear.
            LeftTest = leftTest;
            RightTest = rightTest;
        }
    }
}
