/*
 * Read-only view of the device-details state: connection, active probe, identity, hardware,
 * controllability, per-signal stimulus limits and counts of each test type.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    public interface IDeviceDetails
    {
        bool Connected { get; }

        ProbeType ActiveProbe { get; }

        string DeviceName { get; }
        string SerialNumber { get; }
        DeviceType DeviceType{ get; }
        DeviceSubType DeviceSubType { get; }
        HardwareInfo HardwareInfo { get; }
        Boolean Controllable { get; }
        /// <summary>
        /// Each stimulus dictionary maps a ReflexSignalType to an int maximum level, with separate
        /// tables for IpsiPulsed, IpsiSteady and Contra.
        /// </summary>
        Dictionary<ReflexSignalType, int> MaxStimulusLevelIpsiPulsed { get; }
        Dictionary<ReflexSignalType, int> MaxStimulusLevelIpsiSteady { get; }
        Dictionary<ReflexSignalType, int> MaxStimulusLevelContra { get; }
        int NumberOfTymps { get; }
        int NumberOfReflexScreenings { get; }
        int NumberOfReflexThresholds { get; }
        int NumberOfReflexDecays { get; }
        int NumberOfProbeChecks { get; }
        int NumberOfAdmittanceCalibrations { get; }
    }
}
