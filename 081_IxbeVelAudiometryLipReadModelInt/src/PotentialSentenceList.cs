/*
 * Pairs a numeric list id with a sequence of sentence data for data-contract serialization, both
 * set by the constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.LipReadModel.Interface
{
    [DataContract]
    public class PotentialSentenceList
    {
        public PotentialSentenceList(int listid, IEnumerable<SentenceData> sentenceData)
        {
            // Stores the given sequence itself, so changes to the collection behind it show
            // through.
            RawSentenceList = sentenceData;
            ListId = listid;
        }

        [DataMember]
        public IEnumerable<SentenceData> RawSentenceList
        {
            get; private set;
        }
        [DataMember]
        public int ListId
        {
            get; private set;
        }
    }
}
