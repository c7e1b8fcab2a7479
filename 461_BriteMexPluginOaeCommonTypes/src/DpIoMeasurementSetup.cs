/*
 * Extends the common DP setup with minimum, maximum and step values for L1 and L2 and one test
 * frequency; nothing here checks that a minimum lies below its maximum.
 */
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    [DataContract]
    public class DpIoMeasurementSetup : DpMeasurementSetup
    {
        [DataMember]
        public double L1Minimum { get; set; }

        [DataMember]
        public double L1Maximum { get; set; }

        [DataMember]
        public double L1Step { get; set; }

        [DataMember]
        public double L2Minimum { get; set; }

        [DataMember]
        public double L2Maximum { get; set; }

        [DataMember]
        public double L2Step { get; set; }

        [DataMember]
        public double TestFrequency { get; set; }
    }
}
