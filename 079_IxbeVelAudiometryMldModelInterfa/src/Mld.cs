/*
 * Holds the sequence of MLD tests as a data contract. The parameterless constructor leaves Tests
 * null, and the other stores the given sequence reference without copying it.
 */
namespace IxbeVel.Audiometry.MldModel.Interface
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class Mld
    {
        #region Constructors

        public Mld()
        {
        }

        public Mld(IEnumerable<MldTest> tests)
        {
            this.Tests = tests;
        }

        #endregion

        #region Properties

        [DataMember]
        public IEnumerable<MldTest> Tests { get; private set; }

        #endregion
    }
}
