/*
 * Immutable key describing when a tone symbol applies: ear, transducer, level type, response, aid
 * state, and four flags for masking, BSA, same level and legend no-response. The constructor sets
 * all nine values, and each is a serialized data member.
 */
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Common;
using Ears = IxbeVel.Audiometry.Interface.Ears;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
    [DataContract]
    public class ToneSymbolCondition
    {
        [DataMember]
        public Ears TargetEar { get; private set; }
        [DataMember]
        public TransducerType Transducer { get; private set; }
        [DataMember]
        public LevelType LevelType { get; private set; }
        [DataMember]
        public Response Response { get; private set; }
        [DataMember]
        public Aided Aid { get; private set; }
        [DataMember]
        public bool IsMasked { get; private set; }
        [DataMember]
        public bool IsBsa { get; private set; }
        [DataMember]
        public bool IsSameLevel { get; private set; }
        [DataMember]
        public bool IsLegendNoResponse { get; private set; }

        public ToneSymbolCondition(Ears ear, TransducerType transducer, LevelType level, Response response, Aided aid,
            bool isMasked, bool isBsa, bool isSameLevel, bool isLegendNoResponse)
        {
            TargetEar = ear;
            Transducer = transducer;
            LevelType = level;
            Response = response;
            Aid = aid;
            IsMasked = isMasked;
            IsBsa = isBsa;
            IsSameLevel = isSameLevel;
            IsLegendNoResponse = isLegendNoResponse;
        }
    }
}
