// Stand-in for the native MSSCommon type library: the common enums and the action id the immittance interop passes to and from the native logic.
namespace MSSCommon
{
    /// <summary>Ear selection of the native logic. The TE_/ees names are the same values under the names other callers use.</summary>
    public enum TEarSelection
    {
        esBinaural = 0,
        esLeftEar = 1,
        esRightEar = 2,
        esMonaural = 3,
        esLeftOnLeftOS = 4,
        esLeftOnRightOD = 5,
        esRightOnLeftOS = 6,
        esRightOnRightOS = 7,
        TE_NONE = 8,
        TE_BOTH = esBinaural,
        TE_LEFT = esLeftEar,
        TE_RIGHT = esRightEar,
        eesRight = esRightEar
    }

    /// <summary>Test modality (order) of the native logic; the TMOID_ names are the same values under the names the logic service uses.</summary>
    public enum t_TMOrderID
    {
        TMTestOrderNormal = 0,
        TMTestOrderThresholdMode = 1,
        TMTestOrderDecayMode = 2,
        TMTestOrderETFP = 3,
        TMOID_TYMP = TMTestOrderNormal,
        TMOID_RC_REFLEX = TMTestOrderThresholdMode,
        TMOID_RC_DECAY = TMTestOrderDecayMode,
        TMOID_ETFP = TMTestOrderETFP
    }

    /// <summary>Gender as the native client info carries it; the callers cast it to the host's Gender codes.</summary>
    public enum enumGender
    {
    }

    public enum e_BatteryState
    {
        BS_Normal = 0,
        BS_NormalLow = 1,
        BS_CriticallyLow = 2,
        BS_BatteryEmpty = 3,
        BS_PoweredOff = 4
    }

    public enum e_ChargerState
    {
        CS_Charging = 1
    }

    /// <summary>Command the control panel carries out (DoAction).</summary>
    public enum t_CPCommand
    {
    }

    /// <summary>Id of a stored action (measurement) on the native side.</summary>
    public struct TActionID
    {
    }
}
