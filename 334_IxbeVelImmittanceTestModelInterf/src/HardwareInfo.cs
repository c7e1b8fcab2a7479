/*
 * Snapshot of the connected hardware: the screener and diagnostic probes, capabilities, firmware
 * and hardware versions, and production data. Probe availability comes from null checks on the
 * probe references. The contra phone is reached only through the diagnostic probe. Only the
 * pressure calibration date and operator id can change after construction.
 */
using System;
using System.Collections.Generic;
using NorsaVel.FeatureLicense.Util;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public sealed class HardwareInfo
    {
        public HardwareInfo(Probe screenerProbe,
            Probe diagnosticProbe,
            IList<Capability> capabilities = null,
            Version firmwareVersion = null,
            DateTime productionDate = new DateTime(),
            string deviceSegment = "",
            string hardwareVersion = "",
            int deviceInstrumentType = 0)
        {
            ScreenerProbe = screenerProbe;
            DiagnosticProbe = diagnosticProbe;
            Capabilities = capabilities ?? new List<Capability>();
            FirmwareVersion = firmwareVersion ?? new Version(0, 0, 0, 0);
            ProductionDate = productionDate;
            DeviceSegment = deviceSegment;
            HardwareVersion = hardwareVersion;
            DeviceInstrumentType = deviceInstrumentType;
        }

        public string DeviceSegment { get; private set; }
        public int DeviceInstrumentType { get; private set; }

        public bool ScreenerProbeAvailable
        {
            get { return ScreenerProbe != null; }
        }

        public bool DiagnosticProbeAvailable
        {
            get { return DiagnosticProbe != null; }
        }

        /// <summary>
        /// True only when a diagnostic probe exists and carries a contra phone; a contra phone
        /// attached to the screener probe is ignored.
        /// </summary>
        public bool ContraPhoneAvailable
        {
            get { return DiagnosticProbe != null && DiagnosticProbe.ContraPhone != null; }
        }

        /// <summary>
        /// Any value other than ProbeType.Screener is answered with the diagnostic probe's
        /// availability.
        /// </summary>
        public bool IsProbeAvailable(ProbeType probe)
        {
            return probe == ProbeType.Screener ? ScreenerProbeAvailable : DiagnosticProbeAvailable;
        }

        public Probe ScreenerProbe { get; private set; }
        public Probe DiagnosticProbe { get; private set; }

        /// <summary>
        /// Returns null rather than throwing when no diagnostic probe is present.
        /// </summary>
        public ContraPhone ContraPhone
        {
            get { return DiagnosticProbeAvailable ? DiagnosticProbe.ContraPhone : null; }
        }

        public IList<Capability> Capabilities { get; private set; }
        public DateTime PressureCalibrationDate { get; set; }
        public string PressureCalibrationOperatorId { get; set; }
        public DateTime ProductionDate { get; private set; }
        public Version FirmwareVersion { get; private set; }
        public string HardwareVersion { get; private set; }
    }
}
