/*
 * Value sets that trail marks carry. The trail converter stores enum values by member name and
 * reads them back with Enum.Parse, so renaming a member breaks reading trails already stored.
 */
namespace BriteMex.Plugin.Aud.Audiotrail.Interface
{
    public enum TestMode { None, PureTone, BekesySweep, BekesyManual, Sisi, Tdt, UserResponseControlled, BoneConduction, Mld, Dli, Search, Ucl }

    /// <summary>
    /// TrailWalker.ToRouting maps left to Ch1 and right to Ch2, so a Ch1Ch2 presentation matches
    /// neither ear.
    /// </summary>
    public enum Routing { Ch1, Ch2, Ch1Ch2 }

    /// <summary>
    /// TrailWalker counts presentations as Air until a transducer change mark arrives.
    /// </summary>
    public enum Transducer { Air, Bone, Freefield, Extended }

    public enum Status { None, Normal, DataStored, DeletePlotData, ClearHughsonWestlakeTestData, ClearOperationalData, DeleteStimulus }

    public enum ModifyType { Unknown, Store, DeletePlotData, ClearOperationalData, ClearHughsonWestlakeTestData, DeleteToneCurve, DeleteSpeechCurve, DeleteData, DeleteCurve, DeleteAll }

    public enum SpeechTestType { None, Sisi, SpeechAudiometry, Adaptive, CustomSpeechAudiometry, Live }

    public enum DataUpdateReason { Save, TwoCcOnLevelChanged, FrequencyCalibrationChanged, OpenedTrail, DeviceAvaiabilityChange, UncalibratedModeChanged, AutoSweepSummaryId, AutoSweepUserId, MasterVolumeMode }
}
