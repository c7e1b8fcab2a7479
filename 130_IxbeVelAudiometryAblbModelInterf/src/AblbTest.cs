/*
 * Bundles one test's per-frequency ablb collections with the ear and transducer conditions they
 * were measured under, as one data contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.AblbModel.Interface 
{
    [DataContractAttribute]
    public class AblbTest
    {
        public AblbTest(IEnumerable<AblbCollection> measurements, MeasurementConditions
        measurementConditions)
        {
            Measurements = measurements;
            MeasurementConditions = measurementConditions;
        }

        /// <summary>
        /// Protected setters let derived classes replace these values after construction.
        /// </summary>
        [DataMember]
        public MeasurementConditions MeasurementConditions { get; protected set; }

        [DataMember]
        public IEnumerable<AblbCollection> Measurements { get; protected set; }
    }
}
