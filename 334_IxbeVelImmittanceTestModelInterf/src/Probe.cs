/*
 * Describes a probe: a fixed type, settable serial number, calibration, production and hardware
 * details, and an optional contra phone.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class Probe
    {
        /// <summary>
        /// Calibration standard, dates and id are not set here and keep their defaults until
        /// assigned.
        /// </summary>
        public Probe(ProbeType probetype, string serialNumber, ContraPhone contraPhone)
        {
            ProbeType = probetype;
            SerialNumber = serialNumber;
            ContraPhone = contraPhone;
        }

        public ProbeType ProbeType { get; private set; }
        public string SerialNumber { get; set; }
        public CalibrationStandard CalibrationStandard { get; set; }
        public DateTime CalibrationDate { get; set; }
        public string CalibrationId { get; set; }
        /// <summary>
        /// Derived from the ContraPhone reference, so assigning null to ContraPhone makes it false
        /// at once.
        /// </summary>
        public bool ContraPhoneAvailable { get { return ContraPhone != null; } }
        public ContraPhone ContraPhone { get; set; }
        public DateTime AdmittanceCalibrationDate { get; set; }
        public DateTime ProductionDate { get; set; }
        public string HardwareVersion { get; set; }
    }
}
