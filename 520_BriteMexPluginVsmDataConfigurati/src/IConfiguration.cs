using System;
using BriteMex.Plugin.Shared.Vsm.Logic;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Central access point for each measurement's and view's settings, their persistence and the
    /// read-only configuration.
    /// </summary>
    internal interface IConfiguration
    {
        // Measurement settings
        VsmMeasurement VsmMeasurementSettings { get; set; }
        HisMeasurement HisMeasurementSettings { get; set; }
        HlsMeasurement HlsMeasurementSettings { get; set; }
        SpeechMappingMeasurement SpeechMappingMeasurementSettings { get; set; }
        OcclusionMeasurement OcclusionMeasurementSettings { get; set; }
        AudiogramMeasurement AudiogramMeasurementSettings { get; set; }

        // View settings
        VsmView VsmViewSettings { get; set; }
        HisView HisViewSettings { get; set; }
        HlsView HlsViewSettings { get; set; }
        SpeechMappingView SpeechMappingViewSettings { get; set; }
        OcclusionView OcclusionViewSettings { get; set; }
        AudiogramView AudiogramViewSettings { get; set; }

        // Persistence
        PersistedConfiguration PersistedConfiguration { get; }

        // ReadOnly configuration
        IReadOnlyConfiguration ReadOnlyConfiguration { get; }

        // Value that can be used, when ever the severity overlay is needed
        ISeverityOverlay SeverityOverlay { get; }

        /// <summary>
        /// Change events exist for these view settings; none is declared here for the VSM view.
        /// </summary>
        event EventHandler HisViewSettingsChanged;
        event EventHandler HlsViewSettingsChanged;
        event EventHandler SpeechMappingViewSettingsChanged;
        event EventHandler OcclusionViewSettingsChanged;        
        event EventHandler AudiogramViewSettingsChanged;
        event NotificationEventHandler SendNotification;
    }


    public interface IRuntimeState : BriteMex.Plugin.Shared.Vsm.Types.IRuntimeState
    {
        event TestModalityEventHandler TestModalityChanged;
        /// <summary>
        /// The new modifier hides the base interface's member, so callers see a different member
        /// depending on which interface type they hold.
        /// </summary>
        new TestModality CurrentTestModality { get; set; }

        /// <summary>
        /// Helper properties, that translates between EarSelection and ear state fields, and between licensed and which
        /// ear states are valid for the current test modality.
        /// </summary>
        IEarStates ValidEarStates { get; }

        // LicensedObjectLists.
        // These are copies of the fixed length arrays in LicensedObjectLists (in measurement options). They are the easiest way to access the information, but 
        // are of course cached copies. Local changes to these will not be reflected in the actual license information (in the VsmApi assembly)
        bool IsTestModalityLicensed(TestModality testModality);
        /// <summary>
        /// Like the other licensing members, this reads a cached copy; it does not touch the
        /// license source.
        /// </summary>
        bool IsTestModalityTrial(TestModality testModality);
        Type GetTestModalityLicensedObjectType(TestModality testModality);
        /// <summary>
        /// Only the cached copy changes; the actual license information is not updated.
        /// </summary>
        void SetTestModalityLicensedObjectType(TestModality testModality, Type licensedObjectType, bool isLicensed, bool isTrial);        
    }

    internal enum Overlay
    {
        /// <summary>
        /// All sits first and so has the value 0.
        /// </summary>
        All,
        Pictures,
        SpeechBanana,
        SpeechLetters,
        Severity,
        NormalAudiogram,
        UnheardArea,
        PersonalSpeechBanana,
        VisibleSpeech
    }

    internal delegate void OverlayEventHandler(object sender, OverlayEventArgs e);

    public delegate void ViewModeChangedEventHandler(object sender, ViewModeChangedEventArgs e);

    /// <summary>
    /// The values step by 30 and do not run 0..4; code that stores or compares them sees 0, 30, 60,
    /// 90 or 120.
    /// </summary>
    public enum EnvironmentCompensationLevels
    {
        None = 0,
        Mild = 30,
        Moderate = 60,
        Strong = 90,
        VeryStrong = 120
    }

    /// <summary>
    /// Returns each drive as a single character.
    /// </summary>
    public delegate char[] GetAvailableCdDrivesDelegate();
}
