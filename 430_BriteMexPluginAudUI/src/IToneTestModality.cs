using System;
using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The tone audiogram view (430 ToneView, combined or split) as the tone process (432) and the
    /// tone screen drive it: the session's actions and audiograms, the ear and output being
    /// tested, and the stimulus marker and masking disk.
    /// </summary>
    public interface IToneView : IView
    {
        EarStates SelectedEar { get; set; }

        TSignalOutput CurrentSignalOutput { get; set; }

        bool BsaMode { get; set; }

        bool UseMaskingThreshold { get; set; }

        bool DualToneMode { get; set; }

        IAction[] AllActions { get; set; }

        IList<IToneAudiogram> ToneAudiograms { get; set; }

        IAudioMeasurement CurrentAudiograms { get; set; }

        void UpdateView(IMeasCond measCond);

        void SetNewestActionChecked();

        void SetNewestActionCheckedIfNone();

        void DrawStimMarkerAndMaskingDisk(IMeasCond measCond, ITonePoint tonePoint, bool offline);
    }

    /// <summary>
    /// The pure-tone screen (430 ToneTestModality) as its views and the tone process see it: its
    /// view and audiometer panel, and the view options that raise ViewChanged.
    /// </summary>
    public interface IToneTestModality
    {
        IToneView ToneView { get; }

        IAudiometerPanelTone AudiometerPanel { get; }

        bool ShowMeasurementStatusPanel { get; set; }

        bool MaskingAssistant { get; set; }

        FrequencyRange FrequencyRange { get; set; }

        BinauralMode BinauralMode { get; set; }

        string Notes { get; set; }

        GraphViewMode SplitView { get; set; }

        bool ShowMaskingLevel { get; set; }

        event EventHandler ViewChanged;
    }
}

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The test screens that share the screen handling of the plug-in (tone, SISI, DLI, MLD,
    /// ABLB); nothing is called through it.
    /// </summary>
    public interface ICommonTestModality
    {
    }

    /// <summary>
    /// The SISI screen as its view sees it: the audiometer panel it listens to.
    /// </summary>
    public interface ISISITestModality
    {
        IAudiometerPanelSISI AudiometerPanel { get; }

        ISISIView SISIView { get; }

        bool ShowMeasurementStatusPanel { get; set; }
    }

    /// <summary>
    /// The DLI screen as its view sees it: the audiometer panel it listens to.
    /// </summary>
    public interface IDLITestModality
    {
        IAudiometerPanelDLI AudiometerPanel { get; }

        IDLIView IDliView { get; }

        bool ShowMeasurementStatusPanel { get; set; }
    }

    /// <summary>
    /// The ABLB (loudness balance) test screen as its process (432) uses it.
    /// </summary>
    public interface IABLBTestModality
    {
        IAudiometerPanelABLB AudiometerPanel { get; }

        IView ABLBView { get; }

        FrequencyRange FrequencyRange { get; set; }

        bool ShowMeasurementStatusPanel { get; set; }

        void GraphVisible(bool visible);

        void RefreshView();
    }

    /// <summary>
    /// The MLD screen as the MLD process sees it: its view.
    /// </summary>
    public interface IMLDTestModality
    {
        IMLDView MLDView { get; }

        IAudiometerPanelMLD AudiometerPanel { get; }

        bool ShowMeasurementStatusPanel { get; set; }
    }

    /// <summary>
    /// The SISI view (430 SISIView) as the SISI process (432) drives it: the ear, the tone and
    /// SISI audiograms shown, the settings, and its graph (frequency range, visibility, context
    /// menu).
    /// </summary>
    public interface ISISIView : IView
    {
        EarStates SelectedEar { get; set; }

        IList<IToneAudiogram> ToneAudiograms { get; set; }

        SisiAudiograms SisiAudiograms { get; set; }

        FrequencyRange FrequencyRange { get; set; }

        void UpdateControls(IMeasurementSettings meas, IDeltaMeasurementSettings delta);

        void ToneAudiogramChanged(int index);

        void GraphVisible(bool visible);

        void OpenGraphContextMenu(GraphContextMenuMode menuMode);
    }

    /// <summary>
    /// The DLI view (430 DLIView) as the DLI process (432) drives it: the ear and the tone and DLI
    /// audiograms shown.
    /// </summary>
    public interface IDLIView : IView
    {
        EarStates SelectedEar { get; set; }

        IList<IToneAudiogram> ToneAudiograms { get; set; }

        DLIAudiograms DliAudiograms { get; set; }
    }

    /// <summary>
    /// The MLD view (430 MLDView) as the MLD process (432) drives it: the ear.
    /// </summary>
    public interface IMLDView : IView
    {
        EarStates SelectedEar { get; set; }
    }
}

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The tone view's audiogram graph of a side (the only graph on the combined view), for
    /// finding the points near a click.
    /// </summary>
    public interface IGraphGetter
    {
        AudiogramGraph GetGraph(EarStates side);
    }
}
