/*
 * Plain data holders for what a device reports about itself, its two probes and an optional contra
 * phone. None of them validates or parses anything; callers fill the settable properties after
 * construction.
 */
using System;

namespace NorsaVel.Devices.ZodiacRaw.Types
{
    /// <summary>
    /// What the device tells of itself, its probes and its contra phone.
    /// </summary>
    public class DeviceInformation
    {
        public string SerialNumber { get; set; }
        public string KeyboardType { get; set; }
        public Probe QuickCheckProbe { get; set; }
        public Probe DiagnosticProbe { get; set; }
        public ContraPhone ContraPhone { get; set; }
        /// <summary>
        /// Derived, not stored: it turns true as soon as ContraPhone is assigned a non-null value,
        /// so setting ContraPhone back to null is the only way to make it false.
        /// </summary>
        public bool ContraPhoneAvailable { get { return ContraPhone != null; } }
        public int DeviceInstrumentType { get; set; }
        public string DeviceSegment { get; set; }
        public DateTime ProductionDate { get; set; }
        public Version FirmwareVersion { get; set; }
        public string HardwareVersion { get; set; }
        public DateTime PressureCalibrationDate { get; set; }
        public string PressureCalibrationOperatorId { get; set; }
    }

    /// <summary>
    /// A probe as the firmware numbers it: type 0 quick check, 1 diagnostic.
    /// </summary>
    public class Probe
    {
        public Probe(int probeType)
        {
            ProbeType = probeType;
        }

        /// <summary>
        /// Fixed by the constructor; the setter is private, so a Probe cannot switch between quick
        /// check and diagnostic after it is created.
        /// </summary>
        public int ProbeType { get; private set; }
        public int Port { get; set; }
        public string SerialNumber { get; set; }
        public DateTime ProductionDate { get; set; }
        public string HardwareVersion { get; set; }
        public DateTime AdmittanceCalibrationDate { get; set; }
        public DateTime CalibrationDate { get; set; }
        public string CalibrationId { get; set; }
        public int CalibrationStandard { get; set; }
    }

    public class ContraPhone
    {
        public ContraPhone(string serialNumber, DateTime productionDate, int type)
        {
            SerialNumber = serialNumber;
            ProductionDate = productionDate;
            Type = type;
        }

        public string SerialNumber { get; private set; }
        public DateTime ProductionDate { get; private set; }
        public int Type { get; private set; }
        /// <summary>
        /// Unlike the serial number, production date and type, which only the constructor sets, the
        /// calibration details may be filled in or replaced later.
        /// </summary>
        public DateTime CalibrationDate { get; set; }
        public string CalibrationId { get; set; }
        public int CalibrationStandard { get; set; }
    }
}
