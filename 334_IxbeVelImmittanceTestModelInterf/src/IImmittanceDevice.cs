/*
 * Core device contract that the tymp, reflex, ETFP, sequence and firmware interfaces extend. A
 * device connects and disconnects, takes ear, probe tone and sound options, and pushes its state
 * to the single sink passed to SetStatusSink. That state covers connection changes, live
 * admittance values, probe status and errors. ProbeStatus lists the probe states that sink
 * receives.
 */
using System;
using System.Numerics;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    /// <summary>
    /// Several names share one value: Leaked and Leaking equal Leak (2), and Occlusion equals
    /// Occluded (4). Values that are equal compare equal, a switch can label each value only once,
    /// and ToString of a shared value may return any of its names.
    /// </summary>
    public enum ProbeStatus
    {
        AcousticSeal = 0,
        PumpSeal,
        Leak,
        Idle,
        Occluded,
        Ready = 10,
        Unknown = -1,
        // Members of the version the callers use.
        OK = Ready + 1,
        Active,
        Ignore,
        NotUsed,
        // Members of the version the callers use (imm).
        Sealed,
        Blocked,
        Misconnection,
        // Members of the version the callers use.
        Done,
        InsertProbe,
        ProbeOK,
        // Members of the version the presentation (331) uses.
        Leaked = Leak,
        Occlusion = Occluded,
        /// <summary>
        /// Values from 36864 up stay clear of the sequential range above, which ends at 20 with
        /// ProbeOK.
        /// </summary>
        KlNoised = 36864,
        ManualTymOpposite = 36865,
        SealedNonPure = 36866,
        SealedPure = 36867,
        SweepingPressureResetPressure = 36868,
        Leaking = Leak,
        Good = OK,
        Normal = OK,
        /// <summary>
        /// NotInsertedInEar and IdleRemoved both resolve to InsertProbe (19).
        /// </summary>
        NotInsertedInEar = InsertProbe,
        NoSeal = 36869,
        IntermittentProbeFit = 36870,
        LeakLowFrequency = 36871,
        PositivePressureError = 36872,
        // Members of the version 339 (the Zodiac device) uses.
        IdleRemoved = NotInsertedInEar,
        GoodSeal = Good,
        IdleNoEar = 36873,
        IdleInEar = 36874,
        EarCanalEmpty = 36875,
        TertiaryTymp = 36876,
        Invalid = 36877,
    }

    public interface IImmittanceDevice
    {
        bool IsConnected { get; }
        bool IsPresent { get; }
        DeviceInfo DeviceInfo { get; }
        bool Connect();
        void Disconnect();
        void SetStatusSink(IImmittanceStatusSink sink);
        void SetEar(Ear ear);
        void SetProbeToneFrequency(int probeToneFrequency);
        HardwareInfo HardwareInfo { get; }
        void Abort();
        void UpdateDeviceSoundOptions(DeviceSoundOptions deviceSoundOptions);

        void UpdateAutoStartHighSensitivityEnabled(bool autoStartHighSensitivityEnabled);
    }

    /// <summary>
    /// Sink interface for any object that asks for the ImmittanceDevice.
    /// </summary>
    public interface IImmittanceDeviceSink
    {
        void SetImmittanceDevice(IImmittanceDevice device);
        bool HoldsImmittanceDevice();
    }

    public interface IImmittanceStatusSink
    {
        void Connected();
        void Connecting();
        void Disconnected();
        void ErrorOccurred(Exception exception, bool stopMeasurement);
        /// <summary>
        /// Delivers one live reading: the complex baseline admittance, one admittance-pressure
        /// point, and the time it was taken.
        /// </summary>
        void CurrentValuesChanged(Complex admittanceBaseLine,
            AdmittancePressurePoint admittancePressurePoint, DateTime time);
        void ProbeStatusChanged(ProbeStatus probeStatus);
        void EarChanged(Ear ear);
        void Wakeup();
        void StartRequested();
        void ActiveMeasurementTypeChanged(MeasurementType measurementType);
        void HardwareInfoChanged(HardwareInfo hardwareInfo);
        void FirmwareUpgradeIsNeeded();
        void MeasurementAborted();
        void DeviceInfoChanged(DeviceInfo deviceInfo);
    }
}
