/*
 * Holds an audiometer's model, serial number and optional calibration date as a serializable
 * record, set once by the constructor.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.Interface
{
    [DataContract]
    public class AudiometricDevice
    {
        [DataMember]
        public string DeviceModel { get; private set; }

        [DataMember]
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Null when no calibration date was supplied.
        /// </summary>
        [DataMember]
        public DateTime? CalibrationDate { get; private set; }

        public AudiometricDevice(string deviceModel, string serialNumber, DateTime? calibrationDate)
        {
            DeviceModel = deviceModel;
            SerialNumber = serialNumber;
            CalibrationDate = calibrationDate;
        }
    }
}
