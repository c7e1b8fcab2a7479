/*
 * Records the Stenger result for the tone test and the speech test.
 */
using IxbeVel.Audiometry.MinorTestsModel.Interface.Enums;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    [DataContract]
    public class Stenger
    {
        [DataMember]
        public Result Tone { get; private set; }

        [DataMember]
        public Result Speech { get; private set; }

        public Stenger()
        { }

        /// <summary>
        /// Aliases such as Positive and Normal both equal Plus, so they are stored the same.
        /// </summary>
        public Stenger(Result tone, Result speech)
        {
            Tone = tone;
            Speech = speech;
        }
    }
}
