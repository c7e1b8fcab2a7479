using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    /// <summary>
    /// The values follow declaration order from zero: Insert 0, TDH39 1, None 2, Unknown 3.
    /// </summary>
    public enum ContraPhoneType
    {
        Insert, 
        TDH39,
        None,
        Unknown,
        // Members of the version the callers use.
        HDA200,
        // Members of the version the callers use (imm).
        Arm,
        // Members of the version 339 (the Zodiac device) uses.
        NoContraphone = None,
        HCContraphone = 6,
        LCContraphone = 7,
        Ipsi = 8,
        // Members of the version the presentation (341) uses.
        InsertContraPhone = Insert,
        InsertContra = Insert,
        InsertEarphone = Insert,
        Supra = TDH39,
        Soft = 9,
        Hard = 10,
        CUP2CUP3 = 11,
    }
}

namespace IxbeVel.Immittance.TestModel.Interface.Reflex
{
    public interface IReflexDevice : IImmittanceDevice
    {
        void StartReflexMeasurement(IReflexDeviceSettings settings);
        /// <summary>
        /// Continues or ends a run after a pause; isHighSoundPause tells which kind of pause is
        /// being answered.
        /// </summary>
        void ResumeReflexMeasurement(bool resume, bool isHighSoundPause);
        void SetReflexDataSink(IReflexDataSink sink);
        
        // this function communicates with the device to get the maximum allowed stimulus levels given contra phone type and pulsed stimulus
        Dictionary<ReflexSignalType, int> GetMaxStimulusLevel(ContraPhoneType contraPhoneType, bool pulsedStimulus);

    }
}
