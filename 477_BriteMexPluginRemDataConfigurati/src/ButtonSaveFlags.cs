namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System;

    /// <summary>Flags for each button indicating if and when the measurement data shall get stored to furter reference</summary>
    [Flags]
    public enum ButtonSaveFlags
    {
        /// <summary>Used as reply for test automation on IsSavedOnButton test for button that should not store data</summary>
        SaveNothing = 0x00,

        /// <summary>Long Time calculations and retains level RMS Spectrum - Long Term Average Speech Spectrum (LTASS)</summary>
        SaveOnStopAndLTASS = 0x01,

        /// <summary>Long Time calculations and retains level RMS Spectrum - Long Term Average Speech Spectrum (LTASS)</summary>
        SaveOnAutostopAndLTASS = 0x02,

        /// <summary>Short Time calculations and retains level RMS Spectrum - Short Term Average Speech Spectrum (STASS)</summary>
        SaveOnStopAndSTASS = 0x04,

        /// <summary>Short Time calculations and retains level RMS Spectrum - Short Term Average Speech Spectrum (STASS)</summary>
        SaveOnAutostopAndSTASS = 0x08,

        /// <summary>Monitors and retains level RMS Spectrum Max values - Maximum Amplitude Spectrum (MAS)</summary>
        SaveOnAutostopAndPeak = 0x10,
        // the REM service interface's (489) names (its SaveFlags): save on sound end (autostop) and manual save (stop) of the frequency (LTASS), time (STASS) and UTTFOT (peak) spectra
        OnSoundEndSaveFreq = SaveOnAutostopAndLTASS,
        OnSoundEndSaveTime = SaveOnAutostopAndSTASS,
        OnSoundEndSaveUTTFOT = SaveOnAutostopAndPeak,
        ManualSaveFreq = SaveOnStopAndLTASS,
        ManualSaveTime = SaveOnStopAndSTASS,
    }
}
