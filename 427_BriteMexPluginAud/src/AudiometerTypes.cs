using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Every value other than Yes gives the reason the control panel cannot be used; No_Undefined
    /// is the default 0.
    /// </summary>
    public enum ControlPanelSupport 
    {
        No_Undefined,
        Yes,
        No_DisconnectedAudiometer,
        No_UncontrollableAudiometer,
        No_HFphoneLeftMissing,
        No_HFphoneRightMissing,
        No_TestRunning,
        No_NotSupportedAudiometer,
        No_ManualEntryNotSupported,
        // names 423 uses (other version)
        Aud100And200CanBeControlled = 12288, DeviceCanNotBeControlled = 12289, DeviceNotConnected = 12290, Ok = 12291, OtherTestIsRunning = 12292,
        // names 432 uses (other version)
        Supported = Yes,
        // names 432 uses (other version)
        DPOAENotSupported = 28672, TestmodeNotSupported = 28673,
        // the name 433's control panel accepts
        Full = Yes
    }
    /// <summary>
    /// Only Yes enables the panel; the others name why it stays off, and the default 0 is
    /// No_Undefined.
    /// </summary>
    public enum AudiometerPanelEnabled 
    {
        No_Undefined,
        Yes,
        No_ManualEntry,
        No_NoLicense,
        No_NoConnection,
        No_NotSupported,
        // names 433's loudness scaling panel uses: connected (enabled) or not; the LS licence missing
        // (the controller passes ConnectedBelongsToAnotherVendorDisabled when the licence does not allow LS);
        // manual entry; a device that cannot run the test (pure tone or routing only: MODE, "not supported")
        Connected = Yes, Disconnected = No_NoConnection, LICENSE = No_NoLicense, ConnectedBelongsToAnotherVendorDisabled = No_NoLicense,
        MANUAL_ENTRY = No_ManualEntry, MODE = No_NotSupported, ConnectedCapabilityOnlyPuretone = No_NotSupported, ConnectedCapabilityOnlyRouting = No_NotSupported
    }
}
