/*
 * Carries one sentence with its signal-to-noise ratio, scoreable and scored word arrays, and a
 * defined flag. All five are set once by the constructor and serialized.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.Interface
{
    [DataContract]
    public class SentenceData
    {
        public SentenceData(string sentence, double snr, int[] scorableWords, int[] scoredWords, bool isDefined)
        {
            Sentence = sentence;
            Snr = snr;
            // The arrays are stored by reference, so the caller's later changes to their elements
            // show through these properties.
            ScoreableWords = scorableWords;
            ScoredWords = scoredWords;
            IsDefined = isDefined;
        }

        [DataMember]
        public string Sentence { get; private set; }

        [DataMember]
        public double Snr { get; private set; }

        [DataMember]
        public int[] ScoreableWords { get; private set; }

        [DataMember]
        public int[] ScoredWords { get; private set; }

        [DataMember]
        public bool IsDefined { get; private set; }
    }
}
