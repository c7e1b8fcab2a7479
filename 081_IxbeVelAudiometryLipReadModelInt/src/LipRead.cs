/*
 * Wraps a sequence of lip-read tests for data-contract serialization, keeping the sequence passed
 * to the constructor as is.
 */
using System.Collections.Generic;
using IxbeVel.Audiometry.LipReadModel.Interface.Enums;
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.LipReadModel.Interface
{
    [DataContract]
    public class LipRead
    {
        public LipRead(IEnumerable<LipReadTest> tests)
        {
            LipReadTests = tests;
        }
        [DataMember]
        public IEnumerable<LipReadTest> LipReadTests
        {
            get;
            // Protected so derived types can replace the sequence.
            protected set;
        }
    }
}
