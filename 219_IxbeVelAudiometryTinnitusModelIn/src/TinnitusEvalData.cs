/*
 * Groups the left, right and binaural results of one tinnitus evaluation with a note and a test
 * time. All of them are serialized as data members and are fixed once the constructor sets them.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.TinnitusModel.Interface
{


    [DataContract]
    public class TinnitusEvalData
    {
        [DataMember]
        public TinnitusEvalSingle Left { get; private set; }
        [DataMember]
        public TinnitusEvalSingle Right { get; private set; }
        [DataMember]
        public TinnitusEvalSingle Binaural { get; private set; }
        [DataMember]
        public String Note { get; private set; }
        [DataMember]
        public DateTime testdate { get; private set; }

        /// <summary>
        /// Stores each argument as given with no checks, so any of the three results may be null.
        /// </summary>
        public TinnitusEvalData(TinnitusEvalSingle left, TinnitusEvalSingle right, TinnitusEvalSingle binaural, String note, DateTime testDateTime)
        {
            Left = left;
            Right = right;
            Binaural = binaural;
            Note = note;
            testdate = testDateTime;
        }
    }
}
