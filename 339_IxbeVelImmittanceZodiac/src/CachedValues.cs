/*
 * Holds the Zodiac device's cached state (probe, ear, device and hardware info, calibration data
 * and flags), and Reset restores every field to its default "unknown" value.
 */
namespace IxbeVel.Immittance.Zodiac
{
    using System;
    using System.Collections.Generic;
    using IxbeVel.Immittance.Zodiac.Handlers;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.TestModel.Interface;

    internal class CachedValues
    {
        public CachedValues()
        {
            // The constructor calls Reset, so a new instance starts in the same state as one that
            // was just reset.
            Reset();
        }

        public void Reset()
        {
            ActiveProbe = ProbeType.Undefined;
            ProbeStatus = ProbeStatus.Unknown;
            Ear = Ear.Unknown;
            DeviceInfo = new DeviceInfo("Zodiac", "N/A", "N/A", "N/A", DeviceType.Immittance, DeviceSubType.None);
            HardwareInfo = new HardwareInfo(null, null, null, null, default(DateTime), "", "", 0);
            Controllable = false;
            // Both probe-type keys are added with null values, so indexing by Pressure or Compact
            // finds the key even before any data is stored.
            PressureCalDataToBeStored = new Dictionary<ProbeType, SortedDictionary<double, PressureData>>
            {
                { ProbeType.Pressure, null },
                { ProbeType.Compact, null }
            };
            ProbeToneFrequency = 0;
            InitializedSuccessfully = false;
            LevelCalibration = null;
        }

        public LevelCalibration LevelCalibration { get; set; }

        /// <summary>
        /// Only Reset can replace this dictionary, and it builds a new one, so references taken
        /// before a reset keep the old dictionary.
        /// </summary>
        public Dictionary<ProbeType, SortedDictionary<double, PressureData>> PressureCalDataToBeStored { get; private set; }

        public DeviceInfo DeviceInfo { get; set; }

        public ProbeType ActiveProbe { get; set; }
        public ProbeStatus ProbeStatus { get; set; }
        public Ear Ear { get; set; }

        public HardwareInfo HardwareInfo { get; set; }

        public bool Controllable { get; set; }
        public int ProbeToneFrequency { get; set; }
        public bool InitializedSuccessfully { get; set; }
    }
}
