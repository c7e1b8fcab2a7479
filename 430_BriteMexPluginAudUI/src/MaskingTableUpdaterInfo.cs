using BriteMex.Plugin.Aud.Logic;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_5;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The state of the tone view that the masking table updaters read: taken once by
    /// ToneView.GetMaskingTableUpdaterInfo and shared by the updaters of one refresh (both ears in the
    /// split view), so that all tables of a refresh show the same state.
    /// </summary>
    internal class MaskingTableUpdaterInfo
    {
        public MaskingTableUpdaterInfo(AidedCondition aidedCondition, bool bsaMode, bool audiometerCanBeControlled, IAudioMeasurement currentAudiograms,
                                       TSignalOutput currentSignalOutput, ERAConversionSelection eraConversionSelection, bool manualEntry,
                                       ManualEntryType? manualEntryType, short[] maskingTableFrequencies, bool showMaskingLevel, bool useMaskingThreshold)
        {
            AidedCondition = aidedCondition;
            BsaMode = bsaMode;
            AudiometerCanBeControlled = audiometerCanBeControlled;
            CurrentAudiograms = currentAudiograms;
            CurrentSignalOutput = currentSignalOutput;
            ERAConversionSelection = eraConversionSelection;
            ManualEntry = manualEntry;
            ManualEntryType = manualEntryType;
            MaskingTableFrequencies = maskingTableFrequencies;
            ShowMaskingLevel = showMaskingLevel;
            UseMaskingThreshold = useMaskingThreshold;
        }

        public AidedCondition AidedCondition { get; private set; }
        public bool BsaMode { get; private set; }
        public bool AudiometerCanBeControlled { get; private set; }
        public IAudioMeasurement CurrentAudiograms { get; private set; }
        public TSignalOutput CurrentSignalOutput { get; private set; }
        public ERAConversionSelection ERAConversionSelection { get; private set; }
        public bool ManualEntry { get; private set; }
        public ManualEntryType? ManualEntryType { get; private set; }
        public short[] MaskingTableFrequencies { get; private set; }
        public bool ShowMaskingLevel { get; private set; }
        public bool UseMaskingThreshold { get; private set; }
    }
}
