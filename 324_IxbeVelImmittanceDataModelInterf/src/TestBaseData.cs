/*
 * Serializable value object holding a test's ear, probe type, data level, device name and serial
 * number, which only its constructors set.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface
{
    [DataContract]
    public class TestBaseData
    {
        public TestBaseData(Ear ear, ProbeType probe, int dataLevel, string device, string serialNo)
        {
            Ear = ear;
            ProbeType = probe;
            DataLevel = dataLevel;
            DeviceName = device;
            SerialNo = serialNo;
        }

        /// <summary>
        /// Ear-only shortcut: probe type Type226, data level 0, and a null device name and serial
        /// number.
        /// </summary>
        public TestBaseData(Ear ear) : this(ear, ProbeType.Type226, 0, null, null)
        {
        }

        /// <summary>
        /// Leaves every property at its default value.
        /// </summary>
        [Obsolete]
        public TestBaseData()
        {            
        }

        [DataMember]
        public Ear Ear { get; private set; }

        [DataMember]
        public ProbeType ProbeType { get; private set; }

        [DataMember]
        public int DataLevel { get; private set; }

        [DataMember]
        public string DeviceName { get; private set; }

        [DataMember]
        public string SerialNo { get; private set; }
    }
}
