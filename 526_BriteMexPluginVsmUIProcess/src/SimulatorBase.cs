/*
 * Connects one test modality's simulator view (simulatorBase) to the shared logic layer reached
 * through LogicSingleton: it draws audiogram curves and overlays, keeps the menus in step with the
 * player and control panel, and routes user actions back to the logic layer. GetUi wires things up
 * once, and its finally block runs the first full redraw. After that, LogicSingleton's
 * AddEventListeners and RemoveAllEventListeners events call EnableTestModality or
 * DisableTestModality, but only when they name this instance's modality. Configuration values are
 * copied into shadow fields and compared with their *Old copies so that only changed settings
 * reach the view, and UpdateAll redraws the graphs after HL/SPL conversion. Live FFT data arrives
 * through DataReady and is drawn on the view's thread by BeginInvoke, with one Interlocked flag
 * per graph slot.
 */
#region Using Directives
using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.UI;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Vsm.UI.Components;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Plugin.Vsm.UI.ConfigurationCalibration;

using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Vsm.UI.ConfigurationWizards;
using BriteMex.Utility;
using IPlayerControl = BriteMex.Plugin.Vsm.Logic.ServiceInterface.IPlayerControl;
using BriteMex.GuiTools;

#endregion Using Directives

namespace BriteMex.Plugin.Vsm.UI.Process
{
    // the draw action of the graphs: inside the namespace, as BriteMex.Plugin.Action (an enclosing
    // namespace's type) wins over a file-level alias
    using Action = BriteMex.Plugin.Shared.Vsm.Types.Action;

    /// <summary>
    /// Used by all simulators as the common base simulator towards the plugin framework
    /// </summary>
    public abstract class SimulatorBase : SimulatorSpeechBase
    {
        #region delegates and events

        /// <summary>
        /// Parameterless delegate that ServiceInterface_DataReady passes to
        /// simulatorBase.BeginInvoke, so DataReady1 and DataReady2 run on the thread that owns the
        /// view control.
        /// </summary>
        delegate void AudDataReadyEventHandler();

        #endregion delegates and events

        #region fields

        /// <summary>
        /// Holds every subscription made by AddEventListeners and AddPlayerConfigurationEvents,
        /// each given as source object, event name and handler, so that RemoveEventListeners can
        /// drop all of them with one RemoveAll call.
        /// </summary>
        internal EventContainer eventContainer = new EventContainer();

        /// <summary>
        /// Resource keys that UpdateHeadlineText looks up for the graph headlines; both stay
        /// "strEmpty" unless a derived simulator assigns its own keys.
        /// </summary>
        protected string simulatingStringResource = "strEmpty";
        protected string notSimulatingStringResource = "strEmpty";
        /// <summary>
        /// The modality this instance serves; LogicSingleton_AddEventListeners,
        /// LogicSingleton_RemoveAllEventListeners and the audiogram data lookups all key on it.
        /// </summary>
        protected TestModality myType;

        /// <summary>
        /// Ear currently being measured. It is copied from iRuntimeState.CurrentEarSelection and
        /// decides which curves are editable, which side gets detect-mode zero curves and which
        /// headline shows the simulating text.
        /// </summary>
        protected EarStates measurementEar = EarStates.Left;

        /* per default no ear is selected to set an audiogram point*/
        EarStates selectedEar = EarStates.None;

        /// <summary>
        /// Every verbose or info trace in this class that checks this flag runs only when it is
        /// true; nothing in this class sets it.
        /// </summary>
        bool debugOn = false;

        /// <summary>
        /// The view component for this modality. It stays null until GetUi runs, and GetUi uses
        /// that null to tell a first call from a repeated one.
        /// </summary>
        protected BriteMex.Plugin.Vsm.UI.Components.SimulatorBase simulatorBase;
        CommonView viewSettings;
        /// <summary>
        /// One converter object per live curve kind and ear. UpdateLiveFftDataLeft and
        /// UpdateLiveFftDataRight pass the average and falling-peak ones to HlSplConvert(IFftCurve,
        /// FftHlSplConversion).
        /// </summary>
        FftHlSplConversion hlSplconverterAverageLeft = new FftHlSplConversion(HlSplConversionType.Ascending);
        FftHlSplConversion hlSplconverterAverageRight = new FftHlSplConversion(HlSplConversionType.Ascending);
        FftHlSplConversion hlSplconverterPeakLeft = new FftHlSplConversion(HlSplConversionType.Ascending);
        FftHlSplConversion hlSplconverterPeakRight = new FftHlSplConversion(HlSplConversionType.Ascending);
        FftHlSplConversion hlSplconverterFallingPeakLeft = new FftHlSplConversion(HlSplConversionType.Ascending);
        FftHlSplConversion hlSplconverterFallingPeakRight = new FftHlSplConversion(HlSplConversionType.Ascending);

        /// <summary>
        /// Live falling-peak curves are drawn only while this is true; this class reads it but
        /// never sets it.
        /// </summary>
        protected bool showFallingPeakCurve;

        /// <summary>
        /// Service objects taken from LogicSingleton.ServiceInterface in GetUi; anything that reads
        /// them before GetUi runs sees null.
        /// </summary>
        IAudiogramData iAudiogramData;
        Vsm.Data.Configuration.IRuntimeState iRuntimeState;
        protected Data.Configuration.Configuration configuration;
        /// <summary>
        /// Overlay choices shared with viewSettings. The selection handlers write into it,
        /// LoadConfiguration copies it into the shadow fields, and DataReady checks its
        /// VisibleSpeech flag to decide whether live curves are processed at all.
        /// </summary>
        protected OverlaySelection currentOverlaySelection;

        /// <summary>
        /// Trace prefix built in the constructor; for example, the modality Hls gives "[Hls] ".
        /// </summary>
        string testModalityString;
        /// <summary>
        /// Set or cleared by ServiceInterface_DataReady from the DataReady bit mask, then read and
        /// cleared by UpdateLiveFftDataLeft/Right on the view thread. A curve is therefore redrawn
        /// once per reported update, not on every queued call.
        /// </summary>
        bool dataReadyFftAverageLeft;
        bool dataReadyFftAverageRight;
        bool dataReadyFftFallingPeakLeft;
        bool dataReadyFftFallingPeakRight;

        /// <summary>
        /// Baseline scaling compared with simulatorBase.CurrentAutoScaleDimensions when the speaker
        /// calibration wizard opens; the ratio between the two scales the wizard pages.
        /// </summary>
        SizeF autoScaleDimensions = new System.Drawing.SizeF(96f, 96f);

        /// <summary>
        /// True only while GetUi runs its setup. UpdateAll returns at once while it is set, so the
        /// nested EnableTestModality call cannot redraw early.
        /// </summary>
        bool initializing;
        /// <summary>
        /// UpdateMeasurementMenuItemsEnabledState enables measurement menu items only when this is
        /// true; this class starts it at false and never sets it.
        /// </summary>
        protected bool isTMLicensed = false;

        #endregion fields

        #region shadowfields

        // view configuration shadow fields
        bool showNormalAudiogramOverlay;
        bool showPicturesOverlay;
        bool showPersonalSpeechBananaOverlay;
        bool showSeverityOverlay;
        bool showSpeechBananaOverlay;
        bool showSpeechLettersOverlay;
        bool showUnusableAreaOverlay;
        bool showVisibleSpeechOverlay;
        /// <summary>
        /// LoadConfiguration always sets this to false, so the only change
        /// GenerateConfigurationChangedEvents can report for it is to false, which removes the live
        /// peak curves.
        /// </summary>
        bool displayLivePeakCurve;
        BinauralMode dualGraphView;
        /// <summary>
        /// Compared with outputSelectionOld in GenerateConfigurationChangedEvents, and a difference
        /// is passed to the abstract outputSelection_Changed; LoadConfiguration does not load it.
        /// </summary>
        internal OutputSelection outputSelection;
        bool broadbandCorrection;

        /// <summary>
        /// Values the last GenerateConfigurationChangedEvents call saw. They start at the language
        /// defaults (false or the zero enum value), so the first call fires change handlers only
        /// for settings that differ from those defaults.
        /// </summary>
        bool showNormalAudiogramOverlayOld;
        bool showPicturesOverlayOld;
        bool showPersonalSpeechBananaOverlayOld;
        bool showSeverityOverlayOld;
        bool showSpeechBananaOverlayOld;
        bool showSpeechLettersOverlayOld;
        bool showUnusableAreaOverlayOld;
        bool showVisibleSpeechOverlayOld;
        bool displayLivePeakCurveOld;
        BinauralMode dualGraphViewOld;
        internal OutputSelection outputSelectionOld;
        bool broadbandCorrectionOld;

        /// <summary>
        /// View mode and HL/SPL graph type from viewSettings; every HlSplConvert overload converts
        /// into graphType, so a change here affects every curve the next UpdateAll draws.
        /// </summary>
        ViewMode viewMode;
        ViewMode viewModeOld;
        GraphType graphType;
        GraphType graphTypeOld;

        /// <summary>
        /// When set, UpdateEntireAudiogram also draws the predicted aided curve during simulation,
        /// UpdateHeadlineText uses the predicted aided headline, and GetSpeechBananaShowModeNormal
        /// returns normal mode while simulating in AudiometryHis.
        /// </summary>
        protected bool showPredictedAidedAudiogram;
        bool showPredictedAidedAudiogramOld;

        /// <summary>
        /// Live curve presentation and resolution from VsmViewSettings; broadbandCorrection_Changed
        /// also checks the resolution, because the offset applies only at Octave1.
        /// </summary>
        FftPresentationMode liveCurveType;
        FftPresentationMode liveCurveTypeOld;
        FftResolution liveCurveResolution;
        FftResolution liveCurveResolutionOld;

        //GuiColors
        Color graphBackgroundColor;
        /// <summary>
        /// Colors read once from GuiColors in GetUi and passed to the view on every overlay and
        /// live-curve update; later changes to GuiColors are not picked up.
        /// </summary>
        Color demoLabelColor;
        Color demoPeriodLabelColor;
        Color livePeakCurveColor;
        Color liveFallingPeakCurveColor;
        Color liveAverageCurveColor;
        Color liveAverageCurveFillColor;
        Color barCurveColor;
        Color unheardAreaColor;
        Color speechBananaColor;
        Color speechBananaFillColor;
        Color speechLettersColor;
        Color normalAudiogramCurveColor;

        /// <summary>
        /// Set by EnableTestModality and cleared by DisableTestModality, so the setup part of
        /// EnableTestModality runs once per enable/disable cycle.
        /// </summary>
        bool isSetup;

        /// <summary>
        /// Lazily fetched live FFT data: a non-null result is cached in localLiveFftData, while a
        /// null result is fetched again on the next access.
        /// </summary>
        ILiveFftData iLiveFftData
        {
            get
            {
                if (localLiveFftData != null)
                {
                    return localLiveFftData;
                }
                else
                {
                    localLiveFftData = LogicSingleton.ServiceInterface.VsmData.LiveFftData;
                    return localLiveFftData;
                }
            }
        }
        ILiveFftData localLiveFftData;

        /// <summary>
        /// Player configuration of a derived simulator; it may be null, so stopping the player and
        /// adding its events check it first.
        /// </summary>
        protected PlayerConfiguration localPlayerConfiguration;

        /* used for trace form */
        JalvetroNotePad jalvetroPad;


        // synchronization variables
        int sync1 = 0;
        /// <summary>
        /// One busy flag per graph slot: ServiceInterface_DataReady changes 0 to 1 with
        /// Interlocked.CompareExchange before queueing DataReady1 or DataReady2, and those methods
        /// set it back to 0 in finally. At most one draw per slot is queued at a time, and data
        /// that arrives meanwhile is skipped.
        /// </summary>
        int sync2 = 0;

        /// <summary>
        /// Results of the pending BeginInvoke per slot; ServiceInterface_DataReady calls EndInvoke
        /// and clears them once IsCompleted is true.
        /// </summary>
        System.IAsyncResult asyncResult1;
        System.IAsyncResult asyncResult2;
        #endregion shadowfields

        #region abstract members

        /// <summary>
        /// Implemented by each simulator to draw a threshold curve of the given type for one side;
        /// the parameterless overloads below pass the Normal or PredictedAided curve of this
        /// modality.
        /// </summary>
        protected abstract void UpdateSimulatorBaseHtlCurve(EarStates side, IToneAudiogramCurve curve, AudiogramCurveType type);

        /// <summary>
        /// Called by GenerateConfigurationChangedEvents when outputSelection differs from the value
        /// it last saw.
        /// </summary>
        protected abstract void outputSelection_Changed(OutputSelection outputSelection);

        #endregion abstract members

        #region Constructor/Disposer

        /// <summary>
        /// Instantiates a SimulatorBase.
        /// </summary>
        /// <param name="myType">The test modality</param>
        /// <param name="viewSettings">All measurement view settings</param>
        public SimulatorBase(TestModality myType, CommonView viewSettings)
        {
            // Built once, so every trace line of this instance carries the modality in brackets.
            testModalityString = '[' + myType.ToString() + "] ";
            this.myType = myType;


            this.viewSettings = viewSettings;
        }

        /// <summary>
        /// Attaches the view component and performs all one-time setup; once simulatorBase is set,
        /// later calls only write the trace line.
        /// </summary>
        public void GetUi(BriteMex.Plugin.Vsm.UI.Components.SimulatorBase simulatorBase)
        {
            OdsTrace.Instance.WriteInfo(testModalityString + "GetUi");
            if (this.simulatorBase == null)
            {//ignore if already called
                try
                {
                    // While this is true, UpdateAll does nothing, including the call inside
                    // EnableTestModality below; the finally block clears it and runs the single
                    // full redraw.
                    this.initializing = true;

                    if (this.debugOn)
                    {
                        OdsTrace.Instance.WriteInfo(testModalityString + "SimulatorBase() constructor called");
                    }
                    this.iAudiogramData = LogicSingleton.ServiceInterface.AudiogramData;
                    this.iRuntimeState = LogicSingleton.ServiceInterface.RuntimeState;
                    this.configuration = LogicSingleton.ServiceInterface.Configuration;
                    this.simulatorBase = simulatorBase;
                    // Devices may be null here, in which case the view keeps its SingleSpeaker
                    // value until UpdateAll assigns it.
                    if (LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices != null)
                        this.simulatorBase.SingleSpeaker = LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices.SingleSpeaker;
                    // Kept for the lifetime of the instance and removed only in Dispose, so
                    // modality switches can re-enable this simulator after DisableTestModality.
                    LogicSingleton.AddEventListeners += new TestModalityEventHandler(LogicSingleton_AddEventListeners);

                    LogicSingleton.SetActiveEar(EarStates.None);

                    this.currentOverlaySelection = this.viewSettings.CurrentOverlaySelection;

                    // Called with false so it runs InitializeSimulatorProperties to push the
                    // loaded configuration into the view; its own UpdateAll is skipped because
                    // initializing is set.
                    EnableTestModality(false);

                    // Subscribed directly rather than through eventContainer, so
                    // RemoveEventListeners leaves it in place and the connection state is still
                    // tracked while the modality is inactive; Dispose removes it.
                    this.iRuntimeState.ConnectionStatesChanged += new ConnectionStatesEventHandler(this.iRuntimeState_ControlPanelConnectionChanged);

                    IGuiColors guiColors = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors;
                    this.graphBackgroundColor = guiColors[GuiElement.GraphBackground];
                    this.demoLabelColor = guiColors[GuiElement.DemoLabel];
                    this.demoPeriodLabelColor = guiColors[GuiElement.DemoPeriodLabel];
                    this.liveAverageCurveColor = guiColors[GuiElement.AverageCurve];
                    this.liveAverageCurveFillColor = guiColors[GuiElement.AverageCurveFill];
                    this.barCurveColor = guiColors[GuiElement.BarCurve];
                    this.liveFallingPeakCurveColor = guiColors[GuiElement.FallingPeakCurve];
                    this.livePeakCurveColor = guiColors[GuiElement.PeakCurve];
                    this.normalAudiogramCurveColor = guiColors[GuiElement.NormalAudiogram];
                    this.speechBananaColor = guiColors[GuiElement.SpeechBanana];
                    this.speechBananaFillColor = guiColors[GuiElement.SpeechBananaFill];
                    this.speechLettersColor = guiColors[GuiElement.SpeechLetters];
                    this.unheardAreaColor = guiColors[GuiElement.UnheardArea];

                    this.simulatorBase.GraphBackgroundColor = this.graphBackgroundColor;
                    this.simulatorBase.DemoLabelColor = this.demoLabelColor;
                    this.simulatorBase.DemoPeriodLabelColor = this.demoPeriodLabelColor;

                    // Unlicensed modalities show the demo label with the remaining trial count: a
                    // counter of 12 gives 18, and a counter of 35 gives -5, which the next line
                    // clamps to 0.
                    if (!LogicSingleton.ServiceInterface.RuntimeState.IsTestModalityLicensed(myType))
                    {
                        this.simulatorBase.ShowDemoLabel = true;
                        this.simulatorBase.RemainingTrialPeriod = 30 - License.TrialCounter.Count;
                        if (this.simulatorBase.RemainingTrialPeriod < 0) this.simulatorBase.RemainingTrialPeriod = 0;
                    }
                    else
                    {
                        this.simulatorBase.ShowDemoLabel = false;
                    }

                    // Reads valid ears for the runtime state's current modality, which may differ
                    // from myType.
                    this.UpdateValidEarStates();

                    // currentOverlaySelection was taken from viewSettings just above; the default
                    // selection is applied afterwards.
                    this.viewSettings.SetOverlaySelectionToDefault();

                    this.simulatorBase.GetControlPanel().HelpNamespace = LogicSingleton.GetHelpFileNameAndPath();
                    this.simulatorBase.GetControlPanel().HelpKeyword = HelpInfo.strHelpKeywordControlPanel;
                }
                finally
                {
                    // Runs even if setup throws, so the flag is cleared and one full redraw is
                    // tried before the exception propagates.
                    this.initializing = false;
                    UpdateAll(EarStates.Both);
                }
            }
        }
        #endregion Constructor/Disposer

        #region event handling


        /// <summary>
        /// Reverses EnableTestModality when another modality becomes active: it stops the player,
        /// disables media keys, drops all listeners and hides the graphs.
        /// </summary>
        private void DisableTestModality()
        {
            // Cleared first so the next EnableTestModality runs its full setup again.
            this.isSetup = false;

            if (localPlayerConfiguration != null)
            {
                playerConfiguration.StopPlayer();
            }

            this.simulatorBase.GetControlPanel().MediaKeysEnabled = false;

            // A delegate built from the same target and method compares equal, so this removes the
            // handler EnableTestModality added.
            LogicSingleton.RemoveAllEventListeners -= new TestModalityEventHandler(this.LogicSingleton_RemoveAllEventListeners);
            RemoveEventListeners();

            this.simulatorBase.GraphAreaVisible = false;
        }

        /// <summary>
        /// Activates this modality's view. The guarded part (listeners, configuration, player
        /// start) runs once per enable/disable cycle; the zoom reset, redraw and audiogram reload
        /// run on every call unless the setup check fails.
        /// </summary>
        private void EnableTestModality(bool updateAll)
        {
            if (!this.isSetup)
            {//ignore if already called
                this.isSetup = true;

                // Ear selection is taken from the runtime state before listeners and configuration
                // are applied, so the first redraw uses the current ear.
                this.simulatorBase.EarSelection = this.iRuntimeState.CurrentEarSelection;

                // Paired with the removal in DisableTestModality; both are tied to isSetup, so at
                // most one such handler is attached through this path.
                LogicSingleton.RemoveAllEventListeners += new TestModalityEventHandler(LogicSingleton_RemoveAllEventListeners);
                AddEventListeners();

                this.measurementEar = this.iRuntimeState.CurrentEarSelection;

                // Only the first call from GetUi passes false; calls from
                // LogicSingleton_AddEventListeners pass true and rely on UpdateAll below to
                // refresh the view.
                if (!updateAll)
                {
                    this.InitializeSimulatorProperties();
                }

                // Loads the configuration and fires change handlers only for settings that differ
                // from the last call; the first time, that is whatever differs from the field
                // defaults.
                this.GenerateConfigurationChangedEvents();

                UpdateHeadlineText(LogicSingleton.ServiceInterface.PlayerControl.Simulation);

                if (LogicSingleton.ControlPanelConnectionState == ConnectionStates.Connected)
                {
                    // If the base setup or license check fails, the panel is disabled and the
                    // method returns at once: no player start, no redraw, no reload, and the graph
                    // area is not made visible. isSetup stays true, so a later call skips straight
                    // to the tail.
                    if (!CheckSetup(this.simulatorBase))
                    {
                        this.simulatorBase.GetControlPanel().PanelEnabled = false;
                        return;
                    }

                    // The player is started only when the control panel is connected and the setup
                    // check has passed.
                    playerConfiguration.StartPlayer(this.simulatorBase); //because this Control was invisible in the beginning and TestModalitySetupRequired will be dispatched in SetActiveTestModality (was not called!)

                    this.simulatorBase.GetControlPanel().PanelEnabled = true;

                    UpdateMeasurementMenuItemsEnabledState(true);
                }
                else
                {
                    // Without a connection a running player configuration is stopped and Start is
                    // disabled; the menu update below then disables the rest.
                    if (localPlayerConfiguration != null)
                    {
                        playerConfiguration.StopPlayer();

                        this.simulatorBase.simulatorMnuMeasurementStart.Enabled = false;
                    }

                    UpdateMeasurementMenuItemsEnabledState(false);
                }

                // Media keys are enabled only for a connected control panel; DisableTestModality
                // turns them off again.
                if (LogicSingleton.ControlPanelConnectionState == ConnectionStates.Connected)
                {
                    this.simulatorBase.GetControlPanel().MediaKeysEnabled = true;
                }
            }

            // Zoom is reset on every enable, including repeated calls that skip the setup block.
            this.simulatorBase.ResetZoom();

            if (!this.initializing)//During initialization the UpdateAll is called within GetUi two times!, so prevent this here
            {
                UpdateAll(EarStates.Both);
            }

            // Asks the logic layer to reload the simulation audiogram after the view has been
            // redrawn.
            this.ReloadAudiogram();

            this.simulatorBase.GraphAreaVisible = true;
        }

        /// <summary>
        /// Curve type used for the threshold part of the unheard-area overlay; this base returns
        /// Normal for both ears and derived simulators may choose another per side.
        /// </summary>
        protected virtual AudiogramCurveType GetHtlCurveindex(EarStates side)
        {
            return AudiogramCurveType.Normal;
        }

        /// <summary>
        /// Adds the license check for this modality on top of the base check; it is called again
        /// whenever the control panel connects.
        /// </summary>
        protected override bool CheckSetup(IWin32Window owner)
        {
            if (!base.CheckSetup(owner))
            {
                return false;
            }

            return this.IsAuricalLicensed(this.iRuntimeState.CurrentTestModality, this.myType);
        }

        /// <summary>
        /// Registers every handler this simulator needs while its modality is active; all go into
        /// eventContainer, so one RemoveAll in RemoveEventListeners undoes the whole set.
        /// </summary>
        protected virtual void AddEventListeners()
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "AddEventListeners()");
            }

            // Any change of this modality's audiogram curve sets triggers a redraw of one ear or
            // both.
            this.eventContainer.Add(this.iAudiogramData[this.myType], "AudiogramCurveSetPairChanged", new EventHandler(this.simulatorBase_AudiogramCurveSetPairChanged));//EventArgs

            // Live FFT notifications; only ServiceInterface_DataReady processes them, and only
            // while the visible speech overlay is on.
            this.eventContainer.Add(LogicSingleton.ServiceInterface, "DataReady", new BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DataReadyEventHandler(ServiceInterface_DataReady));//DataReadyEventArgs

            // Clicks on the graph are turned back into HL values and sent to the logic layer as
            // audiogram edits.
            this.eventContainer.Add(this.simulatorBase, "AudiogramClick", new BriteMex.Plugin.Shared.Vsm.UI.AudiogramClickEventHandler(this.simulatorBase_AudiogramClick));//AudiogramClickEventArgs

            this.eventContainer.Add(this.simulatorBase, "MnuEditReloadAudiogram_Click", new EventHandler(this.simulatorBase_MnuEditReloadAudiogram_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuViewHL_Click", new EventHandler(this.simulatorBase_MnuViewHL_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuViewSPL_Click", new EventHandler(this.simulatorBase_MnuViewSPL_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuViewLeft_Click", new EventHandler(this.simulatorBase_MnuViewLeft_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuViewRight_Click", new EventHandler(this.simulatorBase_MnuViewRight_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuViewLeftRight_Click", new EventHandler(this.simulatorBase_MnuViewLeftRight_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuViewShowText_Click", new EventHandler(this.simulatorBase_MnuViewShowText_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuMeasurementStart_Click", new EventHandler(this.simulatorBase_MnuMeasurementStart_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuMeasurementStop_Click", new EventHandler(this.simulatorBase_MnuMeasurementStop_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuMeasurementRecord_Click", new EventHandler(this.simulatorBase_MnuMeasurementRecord_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuMeasurementRepeat_Click", new EventHandler(this.simulatorBase_MnuMeasurementRepeat_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuMeasurementSimulate_Click", new EventHandler(this.simulatorBase_MnuMeasurementSimulate_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuMeasurementResetPeakHold_Click", new EventHandler(this.simulatorBase_MnuMeasurementResetPeakHold_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuMeasurementFile_Click", new EventHandler(this.simulatorBase_MnuMeasurementFile_Click));
            this.eventContainer.Add(this.simulatorBase, "MnuMeasurementCdPlayer_Click", new EventHandler(this.simulatorBase_MnuMeasurementCdPlayer_Click));
            this.eventContainer.Add(this.simulatorBase, "MnuMeasurementLive_Click", new EventHandler(this.simulatorBase_MnuMeasurementLive_Click));
            this.eventContainer.Add(this.simulatorBase, "MnuMeasurementRecording_Click", new EventHandler(this.simulatorBase_MnuMeasurementRecording_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuMeasurementTalkOver_Click", new EventHandler(this.simulatorBase_MnuMeasurementTalkOver_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuMeasurementReferenceAudiogram_Click", new EventHandler(this.simulatorBase_MnuMeasurementReferenceAudiogram_Click));

            // The headphone calibration handler is inherited from SimulatorSpeechBase; the speaker
            // system handler below belongs to this class.
            this.eventContainer.Add(this.simulatorBase, "MnuToolsCalibrationHeadphones_Click", new EventHandler(this.SimulatorSpeechBase_MnuToolsCalibrationHeadphones_Click));

            this.eventContainer.Add(this.simulatorBase, "MnuToolsCalibrationSpeakerSystem_Click", new EventHandler(this.simulatorBase_MnuToolsCalibrationSpeakerSystem_Click));

            // The overlay toggle handlers only write into currentOverlaySelection; the view picks
            // up the change through the configuration path.
            this.eventContainer.Add(this.simulatorBase, "PicturesSelection_Changed", new EventHandler<Plugin.EventArgs<bool>>(this.simulatorBase_PicturesSelection_Changed));//EventArgs<bool>

            this.eventContainer.Add(this.simulatorBase, "SpeechBananaSelection_Changed", new EventHandler<Plugin.EventArgs<bool>>(this.simulatorBase_SpeechBananaSelection_Changed));

            this.eventContainer.Add(this.simulatorBase, "SpeechLettersSelection_Changed", new EventHandler<Plugin.EventArgs<bool>>(this.simulatorBase_SpeechLettersSelection_Changed));

            this.eventContainer.Add(this.simulatorBase, "SeveritySelection_Changed", new EventHandler<Plugin.EventArgs<bool>>(this.simulatorBase_SeveritySelection_Changed));

            this.eventContainer.Add(this.simulatorBase, "NormalAudiogramSelection_Changed", new EventHandler<Plugin.EventArgs<bool>>(this.simulatorBase_NormalAudiogramSelection_Changed));

            this.eventContainer.Add(this.simulatorBase, "PersonalSpeechBananaSelection_Changed", new EventHandler<Plugin.EventArgs<bool>>(this.simulatorBase_PersonalSpeechBananaSelection_Changed));

            this.eventContainer.Add(this.simulatorBase, "UnusableAreaSelection_Changed", new EventHandler<Plugin.EventArgs<bool>>(this.simulatorBase_UnusableAreaSelection_Changed));

            this.eventContainer.Add(this.simulatorBase, "VisibleSpeechSelection_Changed", new EventHandler<Plugin.EventArgs<bool>>(this.simulatorBase_VisibleSpeechSelection_Changed));

            this.eventContainer.Add(this.simulatorBase, "DefaultOverlaySettings_Click", new EventHandler(this.simulatorBase_DefaultOverlaySettings_Click));

            this.eventContainer.Add(this.simulatorBase, "OverlaySelectionChanged", new EventHandler(this.simulatorBase_OverlaySelectionChanged));

            // A single-speaker change updates the view's valid ears and toolbar buttons without a
            // full redraw.
            this.eventContainer.Add(this.configuration.PersistedConfiguration, "SingleSpeakerChanged", new EventHandler<Plugin.EventArgs<bool>>(this.persistedConfiguration_SingleSpeakerChanged));

            // Ear selection flows both ways: a view change is written into the runtime state, and
            // a runtime state change updates the view, the simulation flag and the graphs.
            this.eventContainer.Add(this.simulatorBase, "EarSelectionChange", new EventHandler(this.simulatorBase_EarSelectionHandler));

            this.eventContainer.Add(this.iRuntimeState, "EarSelectionChanged", new EarSelectionEventHandler(this.iRuntimeState_EarSelectionChanged));

            this.eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "SimulationModeChanged", new EventHandler<Plugin.EventArgs<bool>>(this.PlayerControl_SimulationModeChanged));

            this.eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "SoundSourceSelectionChanged", new EventHandler<Plugin.EventArgs<BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource>>(this.PlayerControl_SoundSourceSelectionChanged));

            this.eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "RepeatPlayingChanged", new EventHandler<Plugin.EventArgs<bool>>(this.PlayerControl_RepeatPlayingChanged));

            // Subscribes to the synchronous play-state event; its handler updates zoom,
            // calibration menus and measurement menus at every state change.
            this.eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "PlayStateChangedSync", new EventHandler<Plugin.EventArgs<BriteMex.SoundUtility.PlayState>>(this.PlayerControl_PlayStateChanged));

            this.eventContainer.Add(LogicSingleton.ServiceInterface.RuntimeState, "TalkOverEnableChanged", new BoolEventHandler(this.RuntimeState_TalkOverEnableChanged));

            this.eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "TalkOverStateChanged", new EventHandler<Plugin.EventArgs<bool>>(this.PlayerControl_TalkOverStateChanged));

            this.eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "TestModalitySetupRequired", new EventHandler(this.playerControl_TestModalitySetupRequired));

            this.eventContainer.Add(LogicSingleton.ServiceInterface.RuntimeState, "LiveSourceEnableChanged", new BoolEventHandler(RuntimeState_LiveSourceEnableChanged));

            // Player configuration events are added here only if a derived simulator has already
            // created the configuration; AddPlayerConfigurationEvents lets it add them later.
            if (this.localPlayerConfiguration != null)
            {
                AddPlayerConfigurationEvents();
            }

            this.eventContainer.Add(this.configuration, "SeverityOverlayConfigurationChanged", new EventHandler(this.SeverityOverlay_SeverityOverlayDataChanged));
        }

        /// <summary>
        /// Adds the player configuration's enable-state and play/stop events to the same container,
        /// so RemoveEventListeners drops them with everything else; localPlayerConfiguration must
        /// not be null.
        /// </summary>
        protected void AddPlayerConfigurationEvents()
        {
            this.eventContainer.Add(this.localPlayerConfiguration, "CheckBoxRepeatEnabledChanged", new EventHandler(this.playerConfiguration_CheckBoxRepeatEnabledChanged));
            this.eventContainer.Add(this.localPlayerConfiguration, "ButtonSignalRecordingEnabledChanged", new EventHandler(this.playerConfiguration_ButtonSignalRecordingEnabledChanged));
            this.eventContainer.Add(this.localPlayerConfiguration, "ButtonSignalPlayPauseEnabledChanged", new EventHandler(this.playerConfiguration_ButtonSignalPlayPauseEnabledChanged));

            this.eventContainer.Add(this.localPlayerConfiguration, "SignalPlayChange", new EventHandler(this.localPlayerConfiguration_SignalPlayChange));
        }

        /// <summary>
        /// Removes every subscription in eventContainer; the LogicSingleton and connection-state
        /// subscriptions are handled separately.
        /// </summary>
        protected virtual void RemoveEventListeners()
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteInfo(testModalityString + "RemoveEventListeners()");
            }

            this.eventContainer.RemoveAll();
        }

        /// <summary>
        /// Builds a flat curve over the source curve's frequencies with the same per-point
        /// visibility: level 0 for Normal and 1100 for every other type. For source points at 250,
        /// 1000 and 4000 with the middle one hidden, the result has the same three frequencies with
        /// the middle one hidden. An empty source gives an empty curve.
        /// </summary>
        IToneAudiogramCurve GetZeroAudiogram(IToneAudiogramCurve sourceCurve, AudiogramCurveType curveType)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "GetZeroAudiogram: " + curveType.ToString());
            }

            ToneAudiogramCurve zeroCurve = new ToneAudiogramCurve();

            for (int i = 0; i < sourceCurve.Count; i++)
            {
                if (curveType == AudiogramCurveType.Normal)
                {
                    zeroCurve.SetPoint(sourceCurve[i].Frequency, 0);
                }
                else
                {
                    zeroCurve.SetPoint(sourceCurve[i].Frequency, 1100);
                }

                ((TonePoint)zeroCurve[i]).Visible = sourceCurve[i].Visible;
            }

            return zeroCurve;
        }

        /// <summary>
        /// Locks zero threshold and UCL curves on both ears. In Hls it also puts the ear that is
        /// not measured into detect mode; for example, measurementEar Right affects only the left
        /// curves, and None affects both. The parameter is used only in the trace.
        /// </summary>
        void UpdateZeroAudiogram(bool simulationState)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "UpdateZeroAudiogram: " + simulationState.ToString());
            }

            // Frequencies and visibility come from this modality's stored curves, converted into
            // the current graph type.
            IToneAudiogramCurve zeroHLLeft = this.HlSplConvert(GetZeroAudiogram(this.iAudiogramData[this.myType][EarStates.Left][AudiogramCurveType.Normal], AudiogramCurveType.Normal));
            IToneAudiogramCurve zeroHLRight = this.HlSplConvert(GetZeroAudiogram(this.iAudiogramData[this.myType][EarStates.Right][AudiogramCurveType.Normal], AudiogramCurveType.Normal));

            IToneAudiogramCurve zeroUCLLeft = this.HlSplConvert(GetZeroAudiogram(this.iAudiogramData[this.myType][EarStates.Left][AudiogramCurveType.Ucl], AudiogramCurveType.Ucl));
            IToneAudiogramCurve zeroUCLRight = this.HlSplConvert(GetZeroAudiogram(this.iAudiogramData[this.myType][EarStates.Right][AudiogramCurveType.Ucl], AudiogramCurveType.Ucl));

            this.simulatorBase.ZeroAudiogramCurve(zeroHLLeft, AudiogramCurveType.Normal, EarStates.Left, Action.Lock);
            this.simulatorBase.ZeroAudiogramCurve(zeroHLRight, AudiogramCurveType.Normal, EarStates.Right, Action.Lock);
            this.simulatorBase.ZeroAudiogramCurve(zeroUCLLeft, AudiogramCurveType.Ucl, EarStates.Left, Action.Lock);
            this.simulatorBase.ZeroAudiogramCurve(zeroUCLRight, AudiogramCurveType.Ucl, EarStates.Right, Action.Lock);

            // Detect mode is set only when the runtime state's modality is Hls, whatever myType
            // is.
            if (this.iRuntimeState.CurrentTestModality == TestModality.Hls)
            {
                if (this.measurementEar == EarStates.Right || this.measurementEar == EarStates.None)
                {
                    this.simulatorBase.ZeroAudiogramCurve(zeroHLLeft, AudiogramCurveType.Normal, EarStates.Left, Action.Detect);
                    this.simulatorBase.ZeroAudiogramCurve(zeroUCLLeft, AudiogramCurveType.Ucl, EarStates.Left, Action.Detect);
                }

                if (this.measurementEar == EarStates.Left || this.measurementEar == EarStates.None)
                {
                    this.simulatorBase.ZeroAudiogramCurve(zeroHLRight, AudiogramCurveType.Normal, EarStates.Right, Action.Detect);
                    this.simulatorBase.ZeroAudiogramCurve(zeroUCLRight, AudiogramCurveType.Ucl, EarStates.Right, Action.Detect);
                }
            }
        }

        /// <summary>
        /// Draws the unheard-area overlay for one side and curve type. The real curve is used while
        /// simulating or in AudiometryHis; in Hls it is used only for the measured ear or when both
        /// are measured. Every other case gets a zero curve, so no real data is shown.
        /// </summary>
        void UpdateUnusableAreaOverlay(AudiogramCurveType curveType, bool draw, EarStates side)
        {
            if (this.debugOn) OdsTrace.Instance.WriteVerbose(testModalityString + "UpdateUnusableAreaOverlay: " + curveType.ToString() + ", " + draw.ToString() + ", " + side.ToString());

            // A disabled UnheardArea selection forces draw off while the curve is still computed
            // and passed on.
            if (!this.currentOverlaySelection.UnheardArea)
            {
                draw = false;
            }

            IToneAudiogramCurve curve = null;

            if (this.SimulationState || this.iRuntimeState.CurrentTestModality == TestModality.AudiometryHis)
            {
                if (this.iRuntimeState.CurrentTestModality == TestModality.Hls)
                {
                    if (this.measurementEar == side || this.measurementEar == EarStates.Both)
                    {
                        curve = this.HlSplConvert((IToneAudiogramCurve)this.iAudiogramData[this.myType][side][curveType]);
                    }
                    else
                    {
                        // Example: Hls, simulating, measurementEar Left and side Right gives a
                        // zero curve over the right Normal frequencies, with the levels
                        // GetZeroAudiogram uses for curveType.
                        curve = HlSplConvert(GetZeroAudiogram(this.iAudiogramData[this.myType][side][AudiogramCurveType.Normal], curveType));
                    }
                }
                else
                {
                    curve = this.HlSplConvert((IToneAudiogramCurve)this.iAudiogramData[this.myType][side][curveType]);
                }
            }
            else
            {
                curve = HlSplConvert(GetZeroAudiogram(this.iAudiogramData[this.myType][side][AudiogramCurveType.Normal], curveType));
            }

            this.simulatorBase.UpdateUnusableAreaOverlay(curve, this.unheardAreaColor, curveType, draw, side);
        }

        /// <summary>
        /// Draws the threshold part and then the UCL part of the unheard area for each ear. An ear
        /// whose UCL curve has no visible point uses the predicted UCL instead, and the view's
        /// PredictedUcl flag for that ear records which was used.
        /// </summary>
        void UpdateUnusableAreaOverlays(bool draw)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "UpdateUnusableAreaOverlays:" + draw.ToString());
            }

            this.UpdateUnusableAreaOverlay(this.GetHtlCurveindex(EarStates.Left), draw, EarStates.Left);
            this.UpdateUnusableAreaOverlay(this.GetHtlCurveindex(EarStates.Right), draw, EarStates.Right);

            if (!this.containsVisibleAudiogramPoints(this.iAudiogramData[this.myType][EarStates.Left][AudiogramCurveType.Ucl]))
            {
                this.UpdateUnusableAreaOverlay(AudiogramCurveType.UclPredicted, draw, EarStates.Left);
                this.simulatorBase.PredictedUclLeft = true;
            }
            else
            {
                this.UpdateUnusableAreaOverlay(AudiogramCurveType.Ucl, draw, EarStates.Left);
                this.simulatorBase.PredictedUclLeft = false;
            }

            if (!this.containsVisibleAudiogramPoints(this.iAudiogramData[this.myType][EarStates.Right][AudiogramCurveType.Ucl]))
            {
                this.UpdateUnusableAreaOverlay(AudiogramCurveType.UclPredicted, draw, EarStates.Right);
                this.simulatorBase.PredictedUclRight = true;
            }
            else
            {
                this.UpdateUnusableAreaOverlay(AudiogramCurveType.Ucl, draw, EarStates.Right);
                this.simulatorBase.PredictedUclRight = false;
            }
        }

        /// <summary>
        /// funktion that checks VOLLSTÄNDIG if any Point of a whole Curve is true
        /// </summary>
        /// <param name="curve">curveset</param>
        /// <returns></returns>
        bool containsVisibleAudiogramPoints(IToneAudiogramCurve curve)
        {
            bool test = false;
            for (int i = 0; i < curve.Count; i++) if (curve[i].Visible) test = true;
            return test;
        }

        /// <summary>
        /// Clears one ear's curves and redraws them in a fixed order: the reference Normal curve of
        /// the Audiogram modality (split), this modality's threshold curve, the predicted aided
        /// curve while simulating, then the measured UCL or the predicted UCL. UpdateAll calls it
        /// with Left or Right only.
        /// </summary>
        void UpdateEntireAudiogram(IAudiogramData iAudiogramData, EarStates ear)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "UpdateEntireAudiogram:" + ear.ToString());
            }

            this.simulatorBase.ClearAllAudiogramCurves(ear);

            // The first curve always comes from the Audiogram modality, not from myType.
            TestModality testModality = TestModality.Audiogram;

            IToneAudiogramCurve curve = this.HlSplConvert((IToneAudiogramCurve)iAudiogramData[testModality][ear][AudiogramCurveType.Normal]);

            // With Both no curve would be drawn here, and the UCL part below would set only the
            // right flag.
            if (ear != EarStates.Both)
            {
                // Split breaks the converted curve into the parts the view draws; the flags mark
                // it as not editable.
                this.simulatorBase.UpdateCurve((Shared.Vsm.Logic.DSPLibrary.AudiogramCurveSplitter.Split(curve)), testModality, ear, AudiogramCurveType.Normal, false, false, true);
            }

            this.UpdateSimulatorBaseHtlCurve(ear);

            if (this.showPredictedAidedAudiogram && SimulationState)
            {
                this.UpdateSimulatorBasePredictedAidedHtlCurve(ear);
            }

            // The measured UCL is preferred; only when none of its points is visible is the
            // predicted UCL drawn and flagged.
            if (!this.containsVisibleAudiogramPoints(iAudiogramData[this.myType][ear][AudiogramCurveType.Ucl]))
            {
                this.UpdateSimulationPredictedUclCurve(ear);

                if (ear == EarStates.Left)
                {
                    this.simulatorBase.PredictedUclLeft = true;
                }
                else
                {
                    this.simulatorBase.PredictedUclRight = true;
                }
            }
            else
            {
                this.UpdateSimulatorBaseUclCurve(ear);

                if (ear == EarStates.Left)
                {
                    this.simulatorBase.PredictedUclLeft = false;
                }
                else
                {
                    this.simulatorBase.PredictedUclRight = false;
                }
            }
        }

        /// <summary>
        /// Updates the audiogram graph.
        /// </summary>
        public void ReloadAudiogram()
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "ReloadAudiogram()");
            }

            LogicSingleton.ServiceInterface.ReloadSimulationAudiogram();
        }

        /// <summary>
        /// Returns the HL<-->SPL converst curve used to compile the audiogram
        /// </summary>
        /// <param name="curve">Input curve that is to be converted.</param>
        /// <returns>The converted curve</returns>
        protected IToneAudiogramCurve HlSplConvert(IToneAudiogramCurve curve)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "HlSplConvert: IToneAudiogramCurve");
            }

            IToneAudiogramCurve convertedCurve = AudiogramHlSplConversion.HlSplCurveConversion(curve, curve.DBWeighting, this.graphType, HlSplConversionType.Ascending);

            return convertedCurve;
        }

        /// <summary>
        /// Returns the HL<-->SPL converst curve used to compile the picture audiogram
        /// </summary>
        /// <param name="curve">Input curve that is to be converted.</param>
        /// <returns>The converted curve</returns>
        ISymbolPoints HlSplConvert(ISymbolPoints curve, GraphType graphType)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "HlSplConvert: ISymbolPoints" + graphType.ToString());
            }


            ISymbolPoints convertedCurve = AudiogramHlSplConversion.HlSplCurveConversion(curve, GraphType.Hl, graphType, HlSplConversionType.Ascending);

            return convertedCurve;
        }

        /// <summary>
        /// Returns the HL<-->SPL converst curve used to compile the images
        /// </summary>
        /// <param name="curve">Input curve that is to be converted.</param>
        /// <returns>The converted curve</returns>
        ISeverityBands HlSplConvert(ISeverityBands curve)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "HlSplConvert: ISeverityBands");
            }

            ISeverityBands convertedCurve = AudiogramHlSplConversion.HlSplCurveConversion(curve, GraphType.Hl, graphType, HlSplConversionType.Ascending);

            return convertedCurve;
        }

        /// <summary>
        /// Returns the HL<-->SPL converst curve used for a live FFTCurve
        /// </summary>
        /// <param name="curve">Input curve that is to be converted.</param>
        /// <param name="converter">Conversion method</param>
        /// <returns>The converted curve</returns>
        IFftCurve HlSplConvert(IFftCurve curve, FftHlSplConversion converter)
        {
            IFftCurve convertedCurve = converter.CalculateCurve(curve, GraphType.Spl, this.graphType);

            return convertedCurve;
        }

        /// <summary>
        /// Updates the graphs in the current form.
        /// </summary>
        void RefreshSimulatorView()
        {
            //to allow redraw of entire view
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "RefreshSimulatorView()");
            }

            this.ReloadAudiogram();
        }

        /// <summary>
        /// Loads all configuration parameters related to 
        /// persisted and runtime configuration
        /// </summary>
        protected virtual void LoadConfiguration()
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "LoadConfiguration()");
            }

            this.dualGraphView = this.configuration.VsmViewSettings.DualGraphView;

            this.viewMode = this.viewSettings.ViewMode;
            this.graphType = this.viewSettings.GraphType;
            this.showNormalAudiogramOverlay = this.currentOverlaySelection.NormalAudiogram;
            this.showPicturesOverlay = this.currentOverlaySelection.Pictures;
            this.showSeverityOverlay = this.currentOverlaySelection.Severity;
            this.showPersonalSpeechBananaOverlay = this.currentOverlaySelection.PersonalSpeechBanana;
            this.showSpeechBananaOverlay = this.currentOverlaySelection.SpeechBanana;
            this.showSpeechLettersOverlay = this.currentOverlaySelection.SpeechLetters;
            this.showUnusableAreaOverlay = this.currentOverlaySelection.UnheardArea;
            this.showVisibleSpeechOverlay = this.currentOverlaySelection.VisibleSpeech;

            this.liveCurveType = this.configuration.VsmViewSettings.CurveType;
            this.liveCurveResolution = this.configuration.VsmViewSettings.FftResolutionCurves;
            this.displayLivePeakCurve = false; // To remove the display command

            this.broadbandCorrection = this.configuration.VsmViewSettings.BroadbandCorrection;
        }

        /// <summary>
        /// Initializes component on Load.
        /// </summary>
        protected virtual void InitializeSimulatorProperties()
        {
            LoadConfiguration();

            if (this.dualGraphView != this.simulatorBase.DualGraphView)
            {
                this.simulatorBase.DualGraphView = dualGraphView;
            }

            if (this.viewMode != this.simulatorBase.GraphViewMode)
            {
                this.simulatorBase.GraphViewMode = this.viewMode;
            }

            if (this.graphType != this.simulatorBase.GraphType)
            {
                this.simulatorBase.GraphType = graphType;
            }

            if (this.showNormalAudiogramOverlay != this.simulatorBase.NormalAudiogram)
            {
                this.simulatorBase.NormalAudiogram = showNormalAudiogramOverlay;
            }
            if (this.showPicturesOverlay != this.simulatorBase.Pictures)
            {
                this.simulatorBase.Pictures = showPicturesOverlay;
            }
            if (this.showPersonalSpeechBananaOverlay != this.simulatorBase.PersonalSpeechBanana)
            {
                this.simulatorBase.PersonalSpeechBanana = this.showPersonalSpeechBananaOverlay;
            }
            if (this.showSeverityOverlay != this.simulatorBase.Severity)
            {
                this.simulatorBase.Severity = this.showSeverityOverlay;
            }
            if (this.showSpeechBananaOverlay != this.simulatorBase.SpeechBanana)
            {
                this.simulatorBase.SpeechBanana = this.showSpeechBananaOverlay;
            }
            if (this.showSpeechLettersOverlay != this.simulatorBase.SpeechLetters)
            {
                this.simulatorBase.SpeechLetters = showSpeechLettersOverlay;
            }
            if (this.showUnusableAreaOverlay != this.simulatorBase.UnusableArea)
            {
                this.simulatorBase.UnusableArea = showUnusableAreaOverlay;
            }
            if (this.showVisibleSpeechOverlay != this.simulatorBase.VisibleSpeech)
            {
                this.simulatorBase.VisibleSpeech = showVisibleSpeechOverlay;
            }

            if (this.liveCurveType != this.simulatorBase.LiveCurveType)
            {
                this.simulatorBase.LiveCurveType = this.liveCurveType;
            }
            if (this.liveCurveResolution != this.simulatorBase.LiveCurveResolution)
            {
                this.simulatorBase.LiveCurveResolution = this.liveCurveResolution;
            }

            if (this.measurementEar != this.simulatorBase.MeasurementEar)
            {
                this.simulatorBase.MeasurementEar = this.measurementEar;
            }
        }

        /// <summary>
        /// If dual graph view is set then the left is lying to the right and the right is lying to the left.
        /// The order of commands is the same but the side has to be registered in the opposite order.
        /// If dual graph view is not set then the order remains
        /// </summary>
        /// <param name="side">The actually requested changing side</param>
        /// <returns></returns>
        EarStates VirtualSide(EarStates side)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "VirtualSide: " + side.ToString());
            }

            EarStates tempSide;

            if (this.configuration.VsmViewSettings.DualGraphView == BinauralMode.Off)
            {
                switch (side)
                {
                    case EarStates.Left:
                        tempSide = EarStates.Left;
                        break;
                    case EarStates.Right:
                        tempSide = EarStates.Right;
                        break;
                    default:
                        tempSide = side;
                        break;
                }
            }
            else // Dual view
            {
                switch (side)
                {
                    case EarStates.Left:
                        tempSide = EarStates.Right;
                        break;
                    case EarStates.Right:
                        tempSide = EarStates.Left;
                        break;
                    default:
                        tempSide = side;
                        break;
                }
            }

            return tempSide;
        }

        /// <summary>
        /// Converts the configured picture symbols once per side and draws them with the current
        /// visibility flag.
        /// </summary>
        void UpdatePictures()
        {
            ISymbolPoints basicCurve = this.configuration.ReadOnlyConfiguration.Pictures;

            this.simulatorBase.UpdateAxisPictures(this.HlSplConvert(basicCurve, this.graphType), this.showPicturesOverlay, EarStates.Left);
            this.simulatorBase.UpdateAxisPictures(this.HlSplConvert(basicCurve, this.graphType), this.showPicturesOverlay, EarStates.Right);
        }

        /// <summary>
        /// Same as UpdatePictures, but with visibility false on both sides; the HL and SPL menu
        /// handlers call it before the graph type changes.
        /// </summary>
        void RemovePictures()
        {
            ISymbolPoints basicCurve = this.configuration.ReadOnlyConfiguration.Pictures;

            this.simulatorBase.UpdateAxisPictures(this.HlSplConvert(basicCurve, this.graphType), false, EarStates.Left);
            this.simulatorBase.UpdateAxisPictures(this.HlSplConvert(basicCurve, this.graphType), false, EarStates.Right);
        }

        /// <summary>
        /// Copies each configured severity band into a new set, using 8000 in place of the band's
        /// own value, then converts and draws it on both sides. A null severity configuration gives
        /// an empty set.
        /// </summary>
        void UpdateSeverity()
        {
            SeverityBands basicSeverity = new SeverityBands(false, 8000);

            if (this.configuration.SeverityOverlay != null)
            {
                for (int i = 0; i < this.configuration.SeverityOverlay.Count; i++)
                {
                    SeverityBand severityBand8k = new SeverityBand(this.configuration.SeverityOverlay[i].LowerBoundary,
                                                                   this.configuration.SeverityOverlay[i].UpperBoundary,
                                                                   8000,
                                                                   this.configuration.SeverityOverlay[i].Color,
                                                                   this.configuration.SeverityOverlay[i].HeadlinePosition.X,
                                                                   this.configuration.SeverityOverlay[i].HeadlinePosition.Y,
                                                                   this.configuration.SeverityOverlay[i].Headline);
                    basicSeverity.Add(severityBand8k);
                }
            }

            this.simulatorBase.UpdateSeverityOverlay(this.HlSplConvert(basicSeverity), this.showSeverityOverlay, EarStates.Left);
            this.simulatorBase.UpdateSeverityOverlay(this.HlSplConvert(basicSeverity), this.showSeverityOverlay, EarStates.Right);
        }

        void UpdateUnusableArea()
        {
            this.UpdateUnusableAreaOverlays(this.showUnusableAreaOverlay);
        }

        /// <summary>
        /// Uses the valid ears of the runtime state's current modality, not necessarily myType.
        /// </summary>
        internal void UpdateValidEarStates()
        {
            this.simulatorBase.ValidEarstates = LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates[this.iRuntimeState.CurrentTestModality];
        }

        /// <summary>
        /// Full redraw of one ear or both: headline, graph setup, player controls, audiogram
        /// curves, zero curves, then every overlay and finally an invalidate. It returns at once
        /// while GetUi is initializing.
        /// </summary>
        protected virtual void UpdateAll(EarStates side)
        {
            if (this.initializing)
            {
                return;
            }

            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "UpdateAll");
            }

            //Override vsm.configuration.singlespeaker if the device is only single speaker
            simulatorBase.SingleSpeaker = LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices.SingleSpeaker;

            this.UpdateHeadlineText(this.SimulationState);
            this.simulatorBase.InitializeAudiogramGraphs(this.viewMode);
            this.simulatorBase.UpdateViewModeToolbarButtons(this.viewMode, this.measurementEar);
            // playerConfiguration is used without a null check here, unlike
            // localPlayerConfiguration in the enable and disable paths.
            this.playerConfiguration.UpdateSimulationRadioButtons();
            this.playerConfiguration.SetSlider();
            
            // Both redraws both ears; Left or Right redraws only that ear's curves, while the
            // overlays below are refreshed for both.
            if (side == EarStates.Left || side == EarStates.Both)
            {
                this.UpdateEntireAudiogram(this.iAudiogramData, EarStates.Left);
            }
            if (side == EarStates.Right || side == EarStates.Both)
            {
                this.UpdateEntireAudiogram(this.iAudiogramData, EarStates.Right);
            }

            // Zero curves are set after the real curves, so the lock and detect actions apply on
            // top of the freshly drawn graph.
            this.UpdateZeroAudiogram(this.SimulationState);

            this.UpdateNormalAudiogramOverlay();
            this.UpdateSpeechBanana();
            this.UpdateSpeechLetters();
            this.UpdatePictures();
            this.UpdateSeverity();
            this.UpdateUnusableArea();

            this.simulatorBase.InvalidateAudiogramGraph(side);

            // AudiogramClick sets selectedEar. Any UpdateAll clears it, so at most the first
            // curve-set change after a click is limited to the clicked ear.
            this.selectedEar = EarStates.None;
        }

        /// <summary>
        /// Redraws only the clicked ear if a click set selectedEar; otherwise redraws both.
        /// </summary>
        private void Audiogram_AudiogramCurveSetPairChanged(object sender, EventArgs e)
        {
            if (this.selectedEar != EarStates.None)
            {
                this.UpdateAll(this.selectedEar);
                return;
            }

            this.UpdateAll(EarStates.Both);
        }

        /// <summary>
        /// Handler registered for this modality's AudiogramCurveSetPairChanged; it applies the same
        /// ear choice as the method above.
        /// </summary>
        void simulatorBase_AudiogramCurveSetPairChanged(object sender, EventArgs e)
        {
            if (this.selectedEar != EarStates.None)
            {
                this.UpdateAll(this.selectedEar);
                return;
            }

            this.UpdateAll(EarStates.Both);
        }

        /// <summary>
        /// Passes this modality's Normal curve for the side to the derived drawing code.
        /// </summary>
        void UpdateSimulatorBaseHtlCurve(EarStates side)
        {
            IToneAudiogramCurve curve = this.iAudiogramData[this.myType][side][AudiogramCurveType.Normal];
            this.UpdateSimulatorBaseHtlCurve(side, curve, AudiogramCurveType.Normal);
        }

        /// <summary>
        /// Passes this modality's PredictedAided curve to the same derived drawing code;
        /// UpdateEntireAudiogram calls it only while simulating with showPredictedAidedAudiogram
        /// set.
        /// </summary>
        void UpdateSimulatorBasePredictedAidedHtlCurve(EarStates side)
        {
            IToneAudiogramCurve curve = this.iAudiogramData[this.myType][side][AudiogramCurveType.PredictedAided];
            this.UpdateSimulatorBaseHtlCurve(side, curve, AudiogramCurveType.PredictedAided);
        }


        /// <summary>
        /// Draws the measured UCL only if it has a visible point. It is editable while simulating
        /// or in AudiometryHis, and then only for the measured ear or when both are measured; for
        /// example, measurementEar Left makes the right UCL read-only.
        /// </summary>
        void UpdateSimulatorBaseUclCurve(EarStates side)
        {
            // add ucl curve
            IToneAudiogramCurve uclCurve = this.iAudiogramData[this.myType][side][AudiogramCurveType.Ucl];
            bool editable = false;
            if (this.SimulationState || this.iRuntimeState.CurrentTestModality == TestModality.AudiometryHis)
            {
                if (this.measurementEar == side || this.measurementEar == EarStates.Both)
                {
                    editable = true;
                }
            }
            if (this.containsVisibleAudiogramPoints(uclCurve))
            {
                this.simulatorBase.UpdateCurve((Shared.Vsm.Logic.DSPLibrary.AudiogramCurveSplitter.Split(this.HlSplConvert(uclCurve))), this.myType, side, AudiogramCurveType.Ucl, editable, true, false);
                if (side == EarStates.Left)
                {
                    this.simulatorBase.PredictedUclLeft = false;
                }
                else
                {
                    this.simulatorBase.PredictedUclRight = false;
                }
            }
        }

        /// <summary>
        /// Called when a ucl point is dragged
        /// </summary>
        void simulatorBase_PredictedUclLeftChanged(object sender, AudiogramCurveChangedEventArgs e)
        {
            this.UpdateAll(EarStates.Left);
        }

        /// <summary>
        /// Called when a ucl point is dragged
        /// </summary>
        void simulatorBase_PredictedUclRightChanged(object sender, AudiogramCurveChangedEventArgs e)
        {
            this.UpdateAll(EarStates.Right);
        }


        /// <summary>
        /// Draws the predicted UCL only when the measured UCL has no visible point, using the same
        /// editability rule as the measured UCL, and sets the predicted flag for that side.
        /// </summary>
        void UpdateSimulationPredictedUclCurve(EarStates side)
        {
            IToneAudiogramCurve uclCurve = this.iAudiogramData[this.myType][side][AudiogramCurveType.UclPredicted];
            uclCurve = this.HlSplConvert(uclCurve);

            bool editable = false;

            if (this.SimulationState || this.iRuntimeState.CurrentTestModality == TestModality.AudiometryHis)
            {
                if (this.measurementEar == side || this.measurementEar == EarStates.Both)
                {
                    editable = true;
                }
            }

            if (!this.containsVisibleAudiogramPoints(this.iAudiogramData[this.myType][side][AudiogramCurveType.Ucl]))
            {
                this.simulatorBase.UpdateCurve((Shared.Vsm.Logic.DSPLibrary.AudiogramCurveSplitter.Split(uclCurve)), this.myType, side, AudiogramCurveType.UclPredicted, editable, true, false);
                if (side == EarStates.Left)
                {
                    this.simulatorBase.PredictedUclLeft = true;
                }
                else
                {
                    this.simulatorBase.PredictedUclRight = true;
                }
            }
        }

        /// <summary>
        /// Records the clicked ear for the redraw that follows, converts the click from the
        /// displayed graph type back to HL, and sends the edit to the logic layer.
        /// </summary>
        void simulatorBase_AudiogramClick(object sender, AudiogramClickEventArgs e)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(this.testModalityString + "simulatorBase_AudiogramClick()");
            }

            this.selectedEar = e.ear;

            // convert back from hl2spl
            ITonePoint hlPt = AudiogramHlSplConversion.HlSplPointConversion(new Shared.Vsm.Data.Configuration.Point(e.frequency, e.level),
                                                                           this.graphType, GraphType.Hl,
                                                                           HlSplConversionType.Ascending);

            LogicSingleton.ServiceInterface.ChangeAudiogram(e.ear, e.curveType, hlPt.Frequency, hlPt.Level, e.operation);
        }

        /// <summary>
        /// Only stores the new visibility in the shared selection; nothing is redrawn here.
        /// </summary>
        void simulatorBase_PicturesSelection_Changed(object sender, Plugin.EventArgs<bool> e)
        {
            this.currentOverlaySelection.Pictures = e.Value;
        }

        void simulatorBase_SpeechBananaSelection_Changed(object sender, Plugin.EventArgs<bool> e)
        {
            this.currentOverlaySelection.SpeechBanana = e.Value;
        }

        void simulatorBase_SpeechLettersSelection_Changed(object sender, Plugin.EventArgs<bool> e)
        {
            this.currentOverlaySelection.SpeechLetters = e.Value;
        }

        void simulatorBase_SeveritySelection_Changed(object sender, Plugin.EventArgs<bool> e)
        {
            this.currentOverlaySelection.Severity = e.Value;
        }

        void simulatorBase_NormalAudiogramSelection_Changed(object sender, Plugin.EventArgs<bool> e)
        {
            this.currentOverlaySelection.NormalAudiogram = e.Value;
        }

        void simulatorBase_PersonalSpeechBananaSelection_Changed(object sender, Plugin.EventArgs<bool> e)
        {
            this.currentOverlaySelection.PersonalSpeechBanana = e.Value;
        }

        void simulatorBase_UnusableAreaSelection_Changed(object sender, Plugin.EventArgs<bool> e)
        {
            this.currentOverlaySelection.UnheardArea = e.Value;
        }

        void simulatorBase_VisibleSpeechSelection_Changed(object sender, Plugin.EventArgs<bool> e)
        {
            this.currentOverlaySelection.VisibleSpeech = e.Value;
        }

        void simulatorBase_DefaultOverlaySettings_Click(object sender, System.EventArgs e)
        {
            this.viewSettings.SetOverlaySelectionToDefault();
        }

        void simulatorBase_OverlaySelectionChanged(object sender, System.EventArgs e)
        {
        }

        #endregion event handling

        #region EventHandling
        /// <summary>
        /// Adopts the runtime ear selection, turns simulation on for any ear other than None,
        /// switches to comparison view when both ears are selected, and redraws everything.
        /// </summary>
        void iRuntimeState_EarSelectionChanged(object sender, EarSelectionEventArgs e)
        {
            this.measurementEar = e.EarSelection;
            this.simulatorBase.EarSelection = this.measurementEar;

            try
            {
                // An InvalidOperationException from the player control is ignored, so the ear
                // selection and redraw still take effect.
                LogicSingleton.ServiceInterface.PlayerControl.Simulation = (this.measurementEar == EarStates.None) ? false : true;
            }
            catch (InvalidOperationException)
            {
                /* ignore */
            }


            if (this.measurementEar == EarStates.Both)
            {
                this.viewSettings.ViewMode = ViewMode.Comparison;
            }

            this.UpdateAll(EarStates.Both);
        }

        /// <summary>
        /// On connect, a failed setup or license check disables the panel and the menus and marks
        /// the macro run as failed; a passed check enables the panel and, if this modality is
        /// active, starts the player. On disconnect, auto-connect is requested and the player
        /// stops.
        /// </summary>
        void iRuntimeState_ControlPanelConnectionChanged(object sender, ConnectionStatesEventArgs e)
        {
            if (e.ConnectionStates == ConnectionStates.Connected)
            {
                if (!CheckSetup(this.simulatorBase))
                {
                    // The panel's single-speaker flag is synced only when HIS output goes to
                    // phones.
                    if (this.configuration.HisMeasurementSettings.OutputDestination == OutputSelection.Phones)
                    {
                        this.simulatorBase.GetControlPanel().SingleSpeaker = this.configuration.PersistedConfiguration.Devices.SingleSpeaker;
                    }

                    this.simulatorBase.GetControlPanel().PanelEnabled = false;

                    this.UpdateMeasurementMenuItemsEnabledState(false);
                    // Media keys are touched only when this instance's modality is the active one,
                    // so inactive simulators do not override it.
                    if (this.iRuntimeState.CurrentTestModality == this.myType)
                    {
                        this.simulatorBase.GetControlPanel().MediaKeysEnabled = false;
                    }

                    // Both macro flags are set on failure; success only clears MacroPlayerFailed.
                    LogicSingleton.PreviousMacroStepSucceeded = false;
                    LogicSingleton.MacroPlayerFailed = true;

                    return;
                }
                else
                {
                    LogicSingleton.MacroPlayerFailed = false;
                }

                // modality licensed
                this.simulatorBase.GetControlPanel().PanelEnabled = true;

                if (this.iRuntimeState.CurrentTestModality == this.myType)
                {
                    this.simulatorBase.GetControlPanel().MediaKeysEnabled = true;

                    playerConfiguration.StartPlayer(this.simulatorBase);

                    this.UpdateMeasurementMenuItemsEnabledState(true);
                }
            }
            else
            {
                LogicSingleton.ControlPanelAutoConnect = true;

                playerConfiguration.StopPlayer();

                this.UpdateMeasurementMenuItemsEnabledState(false);
                if (this.iRuntimeState.CurrentTestModality == this.myType)
                {
                    this.simulatorBase.GetControlPanel().MediaKeysEnabled = false;
                }
            }
        }

        /// <summary>
        /// update measurement menu item enabled state when control panel connected
        /// </summary>
        private void UpdateMeasurementMenuItemsEnabledState(bool controlPanelConnected)
        {
            if (controlPanelConnected && this.isTMLicensed)
            {
                this.simulatorBase.simulatorMnuMeasurementRecord.Enabled = playerConfiguration.signal.RecordBtnEnabled;
                this.simulatorBase.simulatorMnuMeasurementRepeat.Enabled = playerConfiguration.signal.RepeatPlayingButtonEnabled;
                this.simulatorBase.simulatorMnuMeasurementSimulate.Enabled = true;

                // While anything other than Stop is playing, Start is disabled and reset peak hold
                // is enabled; when stopped, the reverse holds.
                if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState != BriteMex.SoundUtility.PlayState.Stop)
                {
                    this.simulatorBase.simulatorMnuMeasurementResetPeakHold.Enabled = true;
                    this.simulatorBase.simulatorMnuMeasurementStart.Enabled = false;
                }
                else
                {
                    this.simulatorBase.simulatorMnuMeasurementResetPeakHold.Enabled = false;
                    this.simulatorBase.simulatorMnuMeasurementStart.Enabled = playerConfiguration.signal.PlayPauseBtnEnabled;
                }

                this.simulatorBase.simulatorMnuMeasurementFile.Enabled = true;
                this.simulatorBase.simulatorMnuMeasurementCdPlayer.Enabled = true;
                this.simulatorBase.simulatorMnuMeasurementLive.Enabled = playerConfiguration.signal.LiveEnabled;
                this.simulatorBase.simulatorMnuMeasurementRecording.Enabled = true;

                this.simulatorBase.simulatorMnuMeasurementTalkOver.Enabled = playerConfiguration.simulation.TalkoverEnabled;//it will be updated after the GetPlayerControlSimulation() call
            }
            else
            {
                this.simulatorBase.simulatorMnuMeasurementStart.Enabled = false;

                this.simulatorBase.simulatorMnuMeasurementRecord.Enabled = false;
                this.simulatorBase.simulatorMnuMeasurementRepeat.Enabled = false;
                this.simulatorBase.simulatorMnuMeasurementSimulate.Enabled = false;
                this.simulatorBase.simulatorMnuMeasurementResetPeakHold.Enabled = false;

                this.simulatorBase.simulatorMnuMeasurementFile.Enabled = false;
                this.simulatorBase.simulatorMnuMeasurementCdPlayer.Enabled = false;
                this.simulatorBase.simulatorMnuMeasurementLive.Enabled = false;
                this.simulatorBase.simulatorMnuMeasurementRecording.Enabled = false;

                this.simulatorBase.simulatorMnuMeasurementTalkOver.Enabled = false;
            }
        }

        /// <summary>
        /// The event args must be an EarSelectionEventArgs, or the cast throws; the ear is stored
        /// locally and written into the runtime state.
        /// </summary>
        void simulatorBase_EarSelectionHandler(object sender, EventArgs e)
        {
            this.measurementEar = ((EarSelectionEventArgs)e).EarSelection;
            this.iRuntimeState.CurrentEarSelection = this.measurementEar;
        }

        void RuntimeState_TalkOverEnableChanged(object sender, BoolEventArgs e)
        {
            this.simulatorBase.simulatorMnuMeasurementTalkOver.Enabled = e.State;
        }

        void PlayerControl_TalkOverStateChanged(object sender, Plugin.EventArgs<bool> e)
        {
            this.simulatorBase.simulatorMnuMeasurementTalkOver.Checked = e.Value;
        }

        void RuntimeState_LiveSourceEnableChanged(object sender, BoolEventArgs e)
        {
            this.simulatorBase.simulatorMnuMeasurementLive.Enabled = e.State;
        }

        /// <summary>
        /// A disabled panel means setup was not completed, so the player is started and the panel
        /// enabled. Otherwise an unstarted player configuration is started and the current ear
        /// selection is written back to itself.
        /// </summary>
        void playerControl_TestModalitySetupRequired(object sender, EventArgs e)
        {
            if (!this.simulatorBase.GetControlPanel().PanelEnabled)
            {
                playerConfiguration.StartPlayer(this.simulatorBase);

                this.simulatorBase.GetControlPanel().PanelEnabled = true;
            }
            else
            {
                if (this.localPlayerConfiguration != null)
                {
                    if (!localPlayerConfiguration.Started)
                    {
                        localPlayerConfiguration.StartPlayer(this.simulatorBase);
                    }

                    this.iRuntimeState.CurrentEarSelection = this.iRuntimeState.CurrentEarSelection;
                }
            }
        }

        /// <summary>
        /// Expects Plugin.EventArgs&lt;bool&gt; inside plain EventArgs; any other type makes the
        /// cast throw.
        /// </summary>
        void playerConfiguration_CheckBoxRepeatEnabledChanged(object sender, System.EventArgs e)
        {
            this.simulatorBase.simulatorMnuMeasurementRepeat.Enabled = ((Plugin.EventArgs<bool>)e).Value;
        }

        void playerConfiguration_ButtonSignalRecordingEnabledChanged(object sender, System.EventArgs e)
        {
            this.simulatorBase.simulatorMnuMeasurementRecord.Enabled = playerConfiguration.signal.RecordBtnEnabled;
        }

        void playerConfiguration_ButtonSignalPlayPauseEnabledChanged(object sender, System.EventArgs e)
        {
            this.simulatorBase.simulatorMnuMeasurementStart.Enabled = playerConfiguration.signal.PlayPauseBtnEnabled;
        }

        /// <summary>
        /// Play resets zoom and disables the calibration menus; Stop also removes the live curves
        /// and enables them again; Record changes nothing. The measurement menu is refreshed as
        /// connected in every case.
        /// </summary>
        void PlayerControl_PlayStateChanged(object sender, Plugin.EventArgs<BriteMex.SoundUtility.PlayState> e)
        {
            switch (e.Value)
            {
                case BriteMex.SoundUtility.PlayState.Play:
                    this.simulatorBase.ResetZoom();
                    this.EnableMeasurementDependentMenuItems(false);
                    break;

                case BriteMex.SoundUtility.PlayState.Stop:
                    this.RemoveLiveCurves();
                    this.simulatorBase.ResetZoom();
                    this.EnableMeasurementDependentMenuItems(true);
                    break;

                case BriteMex.SoundUtility.PlayState.Record:
                    break;
            }

            UpdateMeasurementMenuItemsEnabledState(true);
        }

        /// <summary>
        /// Turns all calibration menu entries on or off together, so calibration cannot be opened
        /// while playing.
        /// </summary>
        public void EnableMeasurementDependentMenuItems(bool enable)
        {
                this.simulatorBase.simulatorMnuToolsCalibration.Enabled = enable;
                this.simulatorBase.simulatorMnuToolsCalibrationHeadphones.Enabled = enable;
                this.simulatorBase.simulatorMnuToolsCalibrationReferenceMicrophone.Enabled = enable;
                this.simulatorBase.simulatorMnuToolsCalibrationSpeakerSystem.Enabled = enable;
                this.simulatorBase.simulatorMnuToolsCalibrationTube.Enabled = enable;
        }

        /// <summary>
        /// Switching simulation on or off changes editability, zero curves and headlines, hence the
        /// full redraw.
        /// </summary>
        void PlayerControl_SimulationModeChanged(object sender, Plugin.EventArgs<bool> e)
        {
            this.simulatorBase.simulatorMnuMeasurementSimulate.Checked = e.Value;
            this.UpdateAll(EarStates.Both);
        }

        /// <summary>
        /// Reads the value from the player control instead of the event argument.
        /// </summary>
        void PlayerControl_RepeatPlayingChanged(object sender, Plugin.EventArgs<bool> e)
        {
            this.simulatorBase.simulatorMnuMeasurementRepeat.Checked = LogicSingleton.ServiceInterface.PlayerControl.RepeatPlaying;
        }

        /// <summary>
        /// Clears all four source checks and then checks the one matching the new source; any other
        /// source leaves all four unchecked.
        /// </summary>
        void PlayerControl_SoundSourceSelectionChanged(object sender, Plugin.EventArgs<BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource> e)
        {
            this.simulatorBase.simulatorMnuMeasurementFile.Checked = false;
            this.simulatorBase.simulatorMnuMeasurementCdPlayer.Checked = false;
            this.simulatorBase.simulatorMnuMeasurementLive.Checked = false;
            this.simulatorBase.simulatorMnuMeasurementRecording.Checked = false;
            switch (e.Value)
            {
                case BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.File:
                    this.simulatorBase.simulatorMnuMeasurementFile.Checked = true;
                    break;
                case BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.CdPlayer:
                    this.simulatorBase.simulatorMnuMeasurementCdPlayer.Checked = true;
                    break;
                case BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.LiveSound:
                    this.simulatorBase.simulatorMnuMeasurementLive.Checked = true;
                    break;
                case BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.Recording:
                    this.simulatorBase.simulatorMnuMeasurementRecording.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Read live from the player control on every access, never cached.
        /// </summary>
        protected bool SimulationState
        {
            get { return LogicSingleton.ServiceInterface.PlayerControl.Simulation; }
        }

        /// <summary>
        /// While simulating, the measured ear gets the simulating headline, or the predicted aided
        /// one when that is enabled, and the other ear gets the non-simulating text; Both puts it
        /// on both sides. With measurementEar None and simulation on, neither headline changes.
        /// </summary>
        protected void UpdateHeadlineText(bool simulationState)
        {
            if (simulationState == true)
            {
                string sStringResource;
                if (this.showPredictedAidedAudiogram)
                {
                    sStringResource = "strPredictedAidedWithHearingInstrument";
                }
                else
                {
                    sStringResource = this.simulatingStringResource;
                }

                switch (this.measurementEar)
                {
                    case EarStates.Left:
                        this.simulatorBase.SetHeadlineText(OdsResourceManager.Instance.GetString(sStringResource), EarStates.Left);
                        this.simulatorBase.SetHeadlineText(OdsResourceManager.Instance.GetString(this.notSimulatingStringResource), EarStates.Right);
                        break;
                    case EarStates.Right:
                        this.simulatorBase.SetHeadlineText(OdsResourceManager.Instance.GetString(sStringResource), EarStates.Right);
                        this.simulatorBase.SetHeadlineText(OdsResourceManager.Instance.GetString(this.notSimulatingStringResource), EarStates.Left);
                        break;
                    case EarStates.Both:
                        this.simulatorBase.SetHeadlineText(OdsResourceManager.Instance.GetString(sStringResource), EarStates.Left);
                        this.simulatorBase.SetHeadlineText(OdsResourceManager.Instance.GetString(sStringResource), EarStates.Right);
                        break;
                }
            }
            else
            {
                this.simulatorBase.SetHeadlineText(OdsResourceManager.Instance.GetString(this.notSimulatingStringResource), EarStates.Left);
                this.simulatorBase.SetHeadlineText(OdsResourceManager.Instance.GetString(this.notSimulatingStringResource), EarStates.Right);
            }
        }

        /// <summary>
        /// Reloads the configuration, passes each changed setting to the view, then redraws both
        /// ears.
        /// </summary>
        protected void configuration_ViewSettingsChanged(object sender, System.EventArgs e)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "configuration_ViewSettingsChanged");
            }

            this.GenerateConfigurationChangedEvents();
            this.UpdateAll(EarStates.Both);
        }

        /// <summary>
        /// Updates the view's single-speaker state and the ears that may be selected, without a
        /// full redraw.
        /// </summary>
        protected void persistedConfiguration_SingleSpeakerChanged(object sender, Plugin.EventArgs<bool> e)
        {
            this.simulatorBase.SingleSpeaker = e.Value;
            this.UpdateValidEarStates();
            this.simulatorBase.SetViewModeToolbarButtonEnabledState();
        }

        void SeverityOverlay_SeverityOverlayDataChanged(object sender, System.EventArgs e)
        {
            this.UpdateAll(EarStates.Both);
        }

        /// <summary>
        /// Reloads the configuration, calls the change handler for every setting that differs from
        /// its *Old copy, then stores all current values as the new *Old copies. A setting
        /// therefore reaches the view once per change, and a second call with the same
        /// configuration fires nothing.
        /// </summary>
        void GenerateConfigurationChangedEvents()
        {
            this.LoadConfiguration();

            // Handlers fire in this fixed order, so dual view, output and view mode reach the view
            // before graph type and overlays.
            if (this.dualGraphView != this.dualGraphViewOld)
            {
                this.dualGraphView_Changed(this.dualGraphView);
            }
            if (this.outputSelection != this.outputSelectionOld)
            {
                this.outputSelection_Changed(this.outputSelection);
            }
            if (this.viewMode != this.viewModeOld)
            {
                this.ViewMode_Changed(this.viewMode);
            }

            if (this.graphType != this.graphTypeOld)
            {
                this.GraphType_Changed(this.graphType);
            }
            if (this.showPredictedAidedAudiogram != this.showPredictedAidedAudiogramOld)
            {
                showPredictedAidedAudiogram_Changed(this.showPredictedAidedAudiogram);
            }
            if (this.showNormalAudiogramOverlay != this.showNormalAudiogramOverlayOld)
            {
                this.showNormalAudiogramOverlay_Changed(this.showNormalAudiogramOverlay);
            }
            if (this.showPicturesOverlay != this.showPicturesOverlayOld)
            {
                this.showPicturesOverlay_Changed(this.showPicturesOverlay, this.graphType);
            }
            if (this.showPersonalSpeechBananaOverlay != this.showPersonalSpeechBananaOverlayOld)
            {
                this.showPersonalSpeechBananaOverlay_Changed(this.showPersonalSpeechBananaOverlay);
            }
            if (this.showSeverityOverlay != this.showSeverityOverlayOld)
            {
                this.showSeverityOverlay_Changed(this.showSeverityOverlay);
            }
            if (this.showSpeechBananaOverlay != this.showSpeechBananaOverlayOld)
            {
                this.showSpeechBananaOverlay_Changed(this.showSpeechBananaOverlay);
            }
            if (this.showSpeechLettersOverlay != this.showSpeechLettersOverlayOld)
            {
                this.showSpeechLettersOverlay_Changed(this.showSpeechLettersOverlay, this.graphType);
            }
            if (this.showUnusableAreaOverlay != this.showUnusableAreaOverlayOld)
            {
                this.showUnusableAreaOverlay_Changed(this.showUnusableAreaOverlay);
            }
            if (this.showVisibleSpeechOverlay != this.showVisibleSpeechOverlayOld)
            {
                this.showVisibleSpeechOverlay_Changed(this.showVisibleSpeechOverlay);
            }
            if (this.liveCurveType != this.liveCurveTypeOld)
            {
                this.liveCurveType_Changed(this.liveCurveType);
            }
            if (this.liveCurveResolution != this.liveCurveResolutionOld)
            {
                this.liveCurveResolution_Changed(this.liveCurveResolution);
            }
            if (this.displayLivePeakCurve != this.displayLivePeakCurveOld)
            {
                this.displayLivePeakCurve_Changed(this.displayLivePeakCurve);
            }
            if (this.broadbandCorrection != this.broadbandCorrectionOld)
            {
                this.broadbandCorrection_Changed(this.broadbandCorrection);
            }

            // set the configuration state as the old state (needed for compare)
            this.showNormalAudiogramOverlayOld = this.showNormalAudiogramOverlay;
            this.showPicturesOverlayOld = this.showPicturesOverlay;
            this.showPersonalSpeechBananaOverlayOld = this.showPersonalSpeechBananaOverlay;
            this.showSeverityOverlayOld = this.showSeverityOverlay;
            this.showSpeechBananaOverlayOld = this.showSpeechBananaOverlay;
            this.showSpeechLettersOverlayOld = this.showSpeechLettersOverlay;
            this.showUnusableAreaOverlayOld = this.showUnusableAreaOverlay;
            this.showVisibleSpeechOverlayOld = this.showVisibleSpeechOverlay;
            this.viewModeOld = this.viewMode;
            this.graphTypeOld = this.graphType;
            this.showPredictedAidedAudiogramOld = this.showPredictedAidedAudiogram;
            this.liveCurveTypeOld = this.liveCurveType;
            this.liveCurveResolutionOld = this.liveCurveResolution;
            this.displayLivePeakCurveOld = this.displayLivePeakCurve;
            this.dualGraphViewOld = this.dualGraphView;
            this.outputSelectionOld = this.outputSelection;
            this.broadbandCorrectionOld = this.broadbandCorrection;
        }

        /// <summary>
        /// Only toggles the view's pictures flag; the graph type argument is not used for the
        /// toggle.
        /// </summary>
        void showPicturesOverlay_Changed(bool state, GraphType graphType)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showPicturesOverlay_Changed: " + state.ToString());
            }

            this.simulatorBase.Pictures = state;
        }

        /// <summary>
        /// Returns true when the normal speech banana should be shown for the side, and false for
        /// the personal one. In AudiometryHis the personal banana is used when its overlay is on,
        /// except while simulating with predicted aided enabled. Otherwise normal mode is used if
        /// the overlay is off, no ear is measured or the side is the opposite of the measured ear;
        /// for example, measuring Left with the overlay on gives personal on Left and normal on
        /// Right.
        /// </summary>
        bool GetSpeechBananaShowModeNormal(EarStates side)
        {
            bool showModeNormal;

            //EarStates.Both will never come here!!
            if (this.iRuntimeState.CurrentTestModality == TestModality.AudiometryHis)
            {
                if (!this.SimulationState)
                {
                    if (this.showPersonalSpeechBananaOverlay)
                    {
                        showModeNormal = false;
                    }
                    else
                    {
                        showModeNormal = true;
                    }
                }
                else
                {
                    if (this.showPredictedAidedAudiogram)
                    {
                        showModeNormal = true;
                    }
                    else
                    {
                        if (this.showPersonalSpeechBananaOverlay)
                        {
                            showModeNormal = false;
                        }
                        else
                        {
                            showModeNormal = true;
                        }
                    }
                }
            }
            else //This is called a few times within a second during measurement
            {
                if ((!this.showPersonalSpeechBananaOverlay) || (measurementEar == EarStates.None) || (measurementEar == Opposite(side)))
                {
                    showModeNormal = true;
                }
                else
                {
                    showModeNormal = false;
                }
            }

            return showModeNormal;
        }

        /// <summary>
        /// Swaps Left and Right; Both and None map to None, so a measured Both never equals the
        /// opposite of a side.
        /// </summary>
        EarStates Opposite(EarStates ear)
        {
            if (ear == EarStates.Left)
            {
                return EarStates.Right;
            }
            else if (ear == EarStates.Right)
            {
                return EarStates.Left;
            }
            else
            {
                return EarStates.None;
            }
        }

        /// <summary>
        /// Asks the logic layer for each side's banana in the mode chosen above, converts it into
        /// the graph type and draws it with the configured colors.
        /// </summary>
        void UpdateSpeechBanana()
        {
            bool showModeNormal = this.GetSpeechBananaShowModeNormal(EarStates.Left);
            IToneAudiogramCurve basicCurve = LogicSingleton.ServiceInterface.GetSpeechBanana(showModeNormal, EarStates.Left);
            this.simulatorBase.UpdateSpeechBananaOverlay(HlSplConvert(basicCurve), this.speechBananaColor, this.speechBananaFillColor, this.showSpeechBananaOverlay, EarStates.Left);

            showModeNormal = this.GetSpeechBananaShowModeNormal(EarStates.Right);
            basicCurve = LogicSingleton.ServiceInterface.GetSpeechBanana(showModeNormal, EarStates.Right);
            this.simulatorBase.UpdateSpeechBananaOverlay(HlSplConvert(basicCurve), this.speechBananaColor, this.speechBananaFillColor, this.showSpeechBananaOverlay, EarStates.Right);
        }

        void showSpeechBananaOverlay_Changed(bool state)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showSpeechBananaOverlay_Changed: " + state.ToString());
            }

            this.simulatorBase.SpeechBanana = state;
        }

        /// <summary>
        /// Same per-side mode choice as the speech banana, applied to the speech letter symbols.
        /// </summary>
        void UpdateSpeechLetters()
        {
            bool showModeNormal = this.GetSpeechBananaShowModeNormal(EarStates.Left);
            ISymbolPoints basicCurve = LogicSingleton.ServiceInterface.GetSpeechLetters(showModeNormal, EarStates.Left);
            this.simulatorBase.UpdateSpeechLettersOverlay(this.HlSplConvert(basicCurve, this.graphType), this.speechLettersColor, this.showSpeechLettersOverlay, EarStates.Left);

            showModeNormal = this.GetSpeechBananaShowModeNormal(EarStates.Right);
            basicCurve = LogicSingleton.ServiceInterface.GetSpeechLetters(showModeNormal, EarStates.Right);
            this.simulatorBase.UpdateSpeechLettersOverlay(this.HlSplConvert(basicCurve, this.graphType), this.speechLettersColor, this.showSpeechLettersOverlay, EarStates.Right);
        }

        void showSpeechLettersOverlay_Changed(bool state, GraphType graphType)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showSpeechLettersOverlay_Changed: " + state.ToString());
            }

            this.simulatorBase.SpeechLetters = state;
        }

        void showSeverityOverlay_Changed(bool state)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showSeverityOverlay_Changed: " + state.ToString());
            }

            this.simulatorBase.Severity = state;
        }

        /// <summary>
        /// The normal audiogram reference is a single curve drawn for the whole view, not per ear.
        /// </summary>
        void UpdateNormalAudiogramOverlay()
        {
            this.simulatorBase.UpdateNormalAudiogramOverlay(HlSplConvert((IToneAudiogramCurve)this.iAudiogramData.NormalAudiogram[AudiogramCurveType.Normal]), this.normalAudiogramCurveColor, this.showNormalAudiogramOverlay);
        }

        void showNormalAudiogramOverlay_Changed(bool state)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showNormalAudiogramOverlay_Changed: " + state.ToString());
            }

            this.simulatorBase.NormalAudiogram = state;
        }

        void showPersonalSpeechBananaOverlay_Changed(bool state)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showPersonalSpeechBananaOverlay_Changed: " + state.ToString());
            }

            this.simulatorBase.PersonalSpeechBanana = state;
        }

        void showUnusableAreaOverlay_Changed(bool state)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showUnusableAreaOverlay_Changed: " + state.ToString());
            }

            this.simulatorBase.UnusableArea = state;
        }

        /// <summary>
        /// Turning visible speech off also removes any live curves still on screen, but only if
        /// live FFT data is available.
        /// </summary>
        void showVisibleSpeechOverlay_Changed(bool state)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showVisibleSpeechOverlay_Changed: " + state.ToString());
            }

            this.simulatorBase.VisibleSpeech = state;
            if (state == false && iLiveFftData != null)
            {
                this.RemoveLiveCurves();
            }
        }

        /// <summary>
        /// Removes average, peak and falling-peak live curves on both sides and invalidates both
        /// graphs once.
        /// </summary>
        void RemoveLiveCurves()
        {
            this.simulatorBase.RemoveLiveAverageCurve(EarStates.Left);
            this.simulatorBase.RemoveLivePeakCurve(EarStates.Left);
            this.simulatorBase.RemoveLiveFallingPeakCurve(EarStates.Left);

            this.simulatorBase.RemoveLiveAverageCurve(EarStates.Right);
            this.simulatorBase.RemoveLivePeakCurve(EarStates.Right);
            this.simulatorBase.RemoveLiveFallingPeakCurve(EarStates.Right);

            this.simulatorBase.InvalidateAudiogramGraph(EarStates.Both);
        }

        void ViewMode_Changed(ViewMode viewMode)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "ViewMode_Changed: " + viewMode.ToString());
            }

            this.simulatorBase.GraphViewMode = viewMode;
        }

        /// <summary>
        /// Zoom is reset before the graph type changes, so the new scale starts unzoomed.
        /// </summary>
        void GraphType_Changed(GraphType graphType)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "GraphType_Changed: " + graphType.ToString());
            }

            this.simulatorBase.ResetZoom();

            this.simulatorBase.GraphType = graphType;
        }

        /// <summary>
        /// Derived simulators override this to react to the predicted aided setting; the base does
        /// nothing.
        /// </summary>
        protected virtual void showPredictedAidedAudiogram_Changed(bool state) { }

        void liveCurveType_Changed(FftPresentationMode liveCurveType)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "liveCurveType_Changed: " + liveCurveType.ToString());
            }

            this.simulatorBase.LiveCurveType = liveCurveType;
        }

        /// <summary>
        /// A resolution change also reapplies broadband correction, because the offset applies only
        /// at Octave1; for example, switching to Octave1 with correction on sets the offsets to 90.
        /// </summary>
        void liveCurveResolution_Changed(FftResolution liveCurveResolution)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "liveCurveResolution_Changed: " + liveCurveResolution.ToString());
            }

            this.simulatorBase.LiveCurveResolution = liveCurveResolution;
            this.broadbandCorrection_Changed(this.broadbandCorrection);
        }

        /// <summary>
        /// Only a change to false does anything: both live peak curves are removed.
        /// </summary>
        void displayLivePeakCurve_Changed(bool state)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "displayLivePeakCurve_Changed: " + state.ToString());
            }

            if (state == false)
            {
                this.simulatorBase.RemoveLivePeakCurve(EarStates.Left);
                this.simulatorBase.RemoveLivePeakCurve(EarStates.Right);
            }
        }

        /// <summary>
        /// Sets the view offset of all six live curves: 90 when correction is on and the configured
        /// resolution is Octave1, otherwise 0. Accesses iLiveFftData, which triggers its lazy
        /// fetch.
        /// </summary>
        void broadbandCorrection_Changed(bool state)//do not make it protected else errors will occur while initializing
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "broadbandCorrection_Changed: " + state.ToString());
            }

            if (state && this.configuration.VsmViewSettings.FftResolutionCurves == FftResolution.Octave1)
            {
                this.iLiveFftData[EarStates.Left].PeakCurve.ViewOffset = 90;
                this.iLiveFftData[EarStates.Right].PeakCurve.ViewOffset = 90;
                this.iLiveFftData[EarStates.Left].AverageCurve.ViewOffset = 90;
                this.iLiveFftData[EarStates.Right].AverageCurve.ViewOffset = 90;

                this.iLiveFftData[EarStates.Left].FallingPeakCurve.ViewOffset = 90;
                this.iLiveFftData[EarStates.Right].FallingPeakCurve.ViewOffset = 90;
            }
            else
            {
                this.iLiveFftData[EarStates.Left].PeakCurve.ViewOffset = 0;
                this.iLiveFftData[EarStates.Right].PeakCurve.ViewOffset = 0;
                this.iLiveFftData[EarStates.Left].AverageCurve.ViewOffset = 0;
                this.iLiveFftData[EarStates.Right].AverageCurve.ViewOffset = 0;

                this.iLiveFftData[EarStates.Left].FallingPeakCurve.ViewOffset = 0;
                this.iLiveFftData[EarStates.Right].FallingPeakCurve.ViewOffset = 0;
            }
        }

        void dualGraphView_Changed(BinauralMode dualGraphViewMode)
        {
            if (this.debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "dualGraphView_Changed: " + dualGraphViewMode.ToString());
            }

            this.simulatorBase.DualGraphView = dualGraphViewMode;
        }

        void simulatorBase_MnuEditReloadAudiogram_Click(object sender, System.EventArgs e)
        {
            this.ReloadAudiogram();
        }

        /// <summary>
        /// Pictures are removed while the old graph type is still set; the new type is then written
        /// to viewSettings.
        /// </summary>
        void simulatorBase_MnuViewHL_Click(object sender, System.EventArgs e)
        {
            this.RemovePictures();
            this.viewSettings.GraphType = GraphType.Hl;
        }

        void simulatorBase_MnuViewSPL_Click(object sender, System.EventArgs e)
        {
            this.RemovePictures();
            this.viewSettings.GraphType = GraphType.Spl;
        }

        /// <summary>
        /// Selects the left ear in both the local field and the runtime state, and switches to the
        /// separate view.
        /// </summary>
        void simulatorBase_MnuViewLeft_Click(object sender, System.EventArgs e)
        {
            this.measurementEar = EarStates.Left;
            this.iRuntimeState.CurrentEarSelection = this.measurementEar;
            this.viewSettings.ViewMode = ViewMode.Separate;
        }

        void simulatorBase_MnuViewRight_Click(object sender, System.EventArgs e)
        {
            this.measurementEar = EarStates.Right;
            this.iRuntimeState.CurrentEarSelection = this.measurementEar;
            this.viewSettings.ViewMode = ViewMode.Separate;
        }

        /// <summary>
        /// Only changes the view mode; the ear selection stays as it is.
        /// </summary>
        void simulatorBase_MnuViewLeftRight_Click(object sender, System.EventArgs e)
        {
            this.viewSettings.ViewMode = ViewMode.Comparison;
        }

        void simulatorBase_MnuMeasurementStart_Click(object sender, System.EventArgs e)
        {
            LogicSingleton.ServiceInterface.PlayerControl.Play(BriteMex.SoundUtility.PlayState.Play);
        }

        /// <summary>
        /// Stop is sent only if the player is not already stopped.
        /// </summary>
        void simulatorBase_MnuMeasurementStop_Click(object sender, System.EventArgs e)
        {
            if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState != BriteMex.SoundUtility.PlayState.Stop)
            {
                LogicSingleton.ServiceInterface.PlayerControl.Play(BriteMex.SoundUtility.PlayState.Stop);
            }
        }

        void simulatorBase_MnuMeasurementRecord_Click(object sender, System.EventArgs e)
        {
            LogicSingleton.ServiceInterface.PlayerControl.Record(BriteMex.SoundUtility.PlayState.Play);
        }

        /// <summary>
        /// Toggles the current value; the RepeatPlayingChanged handler then updates the check mark.
        /// </summary>
        void simulatorBase_MnuMeasurementRepeat_Click(object sender, System.EventArgs e)
        {
            LogicSingleton.ServiceInterface.PlayerControl.RepeatPlaying = !LogicSingleton.ServiceInterface.PlayerControl.RepeatPlaying;
        }

        /// <summary>
        /// Toggles simulation; PlayerControl_SimulationModeChanged then updates the check mark and
        /// redraws.
        /// </summary>
        void simulatorBase_MnuMeasurementSimulate_Click(object sender, System.EventArgs e)
        {
            LogicSingleton.ServiceInterface.PlayerControl.Simulation = !LogicSingleton.ServiceInterface.PlayerControl.Simulation;


        }

        void simulatorBase_MnuMeasurementResetPeakHold_Click(object sender, System.EventArgs e)
        {
            LogicSingleton.ServiceInterface.ResetPeakHold();
        }

        void simulatorBase_MnuMeasurementFile_Click(object sender, System.EventArgs e)
        {
            this.SetSoundSource(Shared.Vsm.Logic.SoundControl.SoundSource.File);
        }

        void simulatorBase_MnuMeasurementCdPlayer_Click(object sender, System.EventArgs e)
        {
            this.SetSoundSource(Shared.Vsm.Logic.SoundControl.SoundSource.CdPlayer);
        }

        void simulatorBase_MnuMeasurementLive_Click(object sender, System.EventArgs e)
        {
            this.SetSoundSource(Shared.Vsm.Logic.SoundControl.SoundSource.LiveSound);
        }

        void simulatorBase_MnuMeasurementRecording_Click(object sender, System.EventArgs e)
        {
            this.SetSoundSource(Shared.Vsm.Logic.SoundControl.SoundSource.Recording);
        }

        /// <summary>
        /// Stores the sound source in the measurement settings of the runtime state's current
        /// modality; any modality other than Hls, AudiometryHis and AudiometryPlay is ignored.
        /// </summary>
        private void SetSoundSource(BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource newSoundSource)
        {
            switch (LogicSingleton.ServiceInterface.RuntimeState.CurrentTestModality)
            {
                case TestModality.Hls:
                    LogicSingleton.ServiceInterface.Configuration.HlsMeasurementSettings.SoundSourceSelection = newSoundSource;
                    break;
                case TestModality.AudiometryHis:
                    LogicSingleton.ServiceInterface.Configuration.HisMeasurementSettings.SoundSourceSelection = newSoundSource;
                    break;
                case TestModality.AudiometryPlay:
                    LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SoundSourceSelection = newSoundSource;
                    break;
            }
        }

        /// <summary>
        /// Creates the text pad on first use with the help settings and the saved font, file and
        /// position, then shows it if hidden; repeated clicks reuse the same open pad.
        /// </summary>
        void simulatorBase_MnuViewShowText_Click(object sender, System.EventArgs e)
        {
            if (this.jalvetroPad == null)
            {
                this.jalvetroPad = new JalvetroNotePad();
                this.jalvetroPad.HelpNamespace = LogicSingleton.GetHelpFileNameAndPath();
                this.jalvetroPad.HelpKeyword = HelpInfo.strHelpKeywordTextToRead;
                this.jalvetroPad.Closed += new System.EventHandler(this.jalvetroPad_Closed);

                this.jalvetroPad.TextFont = LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.DefaultTextFont;
                this.jalvetroPad.ActualFile = LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.DefaultTextFile;
                this.jalvetroPad.Rectangle = LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.TextPosition;
            }

            if (!this.jalvetroPad.Visible)
            {
                this.jalvetroPad.Show(this.simulatorBase);
            }
        }

        /// <summary>
        /// Saves the pad's file only when it changed, always saves font and position, then disposes
        /// the pad and clears the field, so the next click builds a new one.
        /// </summary>
        void jalvetroPad_Closed(object sender, System.EventArgs e)
        {
            if (this.jalvetroPad.ActualFile != LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.DefaultTextFile)
            {
                LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.DefaultTextFile = this.jalvetroPad.ActualFile;
            }

            LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.DefaultTextFont = this.jalvetroPad.TextFont;
            LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.TextPosition = this.jalvetroPad.Rectangle;

            this.jalvetroPad.Dispose();
            this.jalvetroPad = null;

            // Forces a full garbage collection right after the pad is disposed, then returns focus
            // to the simulator view.
            System.GC.Collect();
            this.simulatorBase.Focus();
            return;
        }

        /// <summary>
        /// Sends the opposite of the current talk-over state, as held by the player configuration.
        /// </summary>
        void simulatorBase_MnuMeasurementTalkOver_Click(object sender, System.EventArgs e)
        {
            LogicSingleton.ServiceInterface.PlayerControl.TalkOver(!this.playerConfiguration.simulation.TalkOver);
        }

        void simulatorBase_MnuMeasurementReferenceAudiogram_Click(object sender, System.EventArgs e)
        {
            SetMeasurementReferenceAudiogram(this.simulatorBase);
        }

        /// <summary>
        /// Shows the reference audiogram dialog. Retry creates a new normal audiogram action and
        /// shows a freshly built dialog once more. Only OK applies the choice, and for each ear
        /// only the first selected action, if any, becomes the reference.
        /// </summary>
        static internal void SetMeasurementReferenceAudiogram(System.Windows.Forms.Control parent)
        {
            ReferenceAudiogramSelection audiogramReference = InitializeReferenceAudiogramSelection();

            DialogResult discard = audiogramReference.ShowDialog(parent);

            if (discard == DialogResult.Retry)
            {//Retry stands for new
                LogicSingleton.ServiceInterface.CreateNewAction(NorsaVel.NoahDataTypeCodes.DataType.AudiogramNormal, true, true);

                audiogramReference = InitializeReferenceAudiogramSelection();

                discard = audiogramReference.ShowDialog(parent);
            }

            if (discard != DialogResult.OK) return;

            // Multi-select is off, so at most one action per ear is expected; an empty array
            // leaves that ear's reference unchanged.
            IAction[] HLAction = audiogramReference.GetReferencedAudiograms(EarStates.Left);
            if (HLAction.GetLength(0) > 0)
            {
                LogicSingleton.ServiceInterface.SetReferenceAudiogram(HLAction[0], EarStates.Left);
            }

            HLAction = audiogramReference.GetReferencedAudiograms(EarStates.Right);
            if (HLAction.GetLength(0) > 0)
            {
                LogicSingleton.ServiceInterface.SetReferenceAudiogram(HLAction[0], EarStates.Right);
            }
        }

        /// <summary>
        /// Builds the selection dialog. With no single measurement both ears are editable;
        /// otherwise the data handler decides. The current left and right references are
        /// preselected.
        /// </summary>
        static ReferenceAudiogramSelection InitializeReferenceAudiogramSelection()
        {
            EarStates EdtableEars;

            if (LogicSingleton.ServiceInterface.VsmData[MeasurementType.Single].Count < 1)
            {
                EdtableEars = EarStates.Both;
            }
            else
            {
                EdtableEars = LogicSingleton.ServiceInterface.IDataHandler.GetEditableEars(EarStates.Both);
            }

            ReferenceAudiogramSelection audiogramReferenceSelection = new ReferenceAudiogramSelection();

            audiogramReferenceSelection.Mulitselect = false;
            audiogramReferenceSelection.EditableEars = EdtableEars;
            audiogramReferenceSelection.AddAudiogramActions(LogicSingleton.ServiceInterface.AudiogramActions);
            audiogramReferenceSelection.CanReturnNone = false;
            audiogramReferenceSelection.Description = OdsResourceManager.Instance.GetString("strSelectReferenceAudiogramToUse");
            audiogramReferenceSelection.HelpKeyword = HelpInfo.strHelpKeywordSelectReferenceAudiogram;
            audiogramReferenceSelection.HelpNamespace = LogicSingleton.GetHelpFileNameAndPath();

            // One single-element array is reused for both ears: its slot is set to the left
            // reference, passed on, then overwritten with the right one.
            IAction[] referencedAudiogram = new IAction[1];
            NorsaVel.NoahDataTypeCodes.DataType refType;
            referencedAudiogram[0] = LogicSingleton.ServiceInterface.GetReferenceAudiogram(EarStates.Left, out refType);
            audiogramReferenceSelection.SetReferencedAudiograms(referencedAudiogram, EarStates.Left);
            referencedAudiogram[0] = LogicSingleton.ServiceInterface.GetReferenceAudiogram(EarStates.Right, out refType);
            audiogramReferenceSelection.SetReferencedAudiograms(referencedAudiogram, EarStates.Right);

            return audiogramReferenceSelection;
        }


        /// <summary>
        /// Opens the speaker calibration wizard only after the setup and license check passes,
        /// scaling its pages when a non-empty factor is given.
        /// </summary>
        void SpeakerCalib(IWin32Window owner, SizeF factor)
        {
            if (this.CheckSetup(this.simulatorBase))
            {
                ConfigurationCalibration.SpeakerCalibrationWizard wizard = new ConfigurationCalibration.SpeakerCalibrationWizard(LogicSingleton.ServiceInterface.Configuration, LogicSingleton.ServiceInterface.PlayerControl, LogicSingleton.ServiceInterface);
                wizard.HelpNameSpace = LogicSingleton.GetHelpFileNameAndPath();
                wizard.HelpKeyWord = HelpInfo.strHelpKeywordCalibrationSpeakerSystem;

                BriteMex.Utility.ControlCollection pages = wizard.GetWizardPages(false);

                // An empty SizeF means the view uses the baseline scaling, so the pages are left
                // unchanged.
                if (!factor.IsEmpty)
                {
                    pages.ScaleControls(factor);
                }

                //Calibration Dat ändern
                SpeakerCalibrationWizard.ShowDialog(owner, pages, wizard);
            }
        }

        /// <summary>
        /// Computes the page scale as the view's current auto-scale dimensions divided by the
        /// baseline: 120 by 120 against 96 by 96 gives 1.25 by 1.25. Equal dimensions leave the
        /// factor empty.
        /// </summary>
        void simulatorBase_MnuToolsCalibrationSpeakerSystem_Click(object sender, System.EventArgs e)
        {
            SizeF scalingFactors = new SizeF();
            if (this.simulatorBase.CurrentAutoScaleDimensions != this.autoScaleDimensions)
            {
                scalingFactors.Width = this.simulatorBase.CurrentAutoScaleDimensions.Width / this.autoScaleDimensions.Width;
                scalingFactors.Height = this.simulatorBase.CurrentAutoScaleDimensions.Height / this.autoScaleDimensions.Height;
            }

            this.SpeakerCalib(this.simulatorBase, scalingFactors);
        }

        /// <summary>
        /// Expects Plugin.EventArgs&lt;bool&gt;: true plays through the player configuration, false
        /// stops it.
        /// </summary>
        void localPlayerConfiguration_SignalPlayChange(object sender, System.EventArgs e)
        {
            bool play = ((Plugin.EventArgs<bool>)e).Value;

            if (play)
            {
                localPlayerConfiguration.Play(BriteMex.SoundUtility.PlayState.Play);
            }
            else
            {
                localPlayerConfiguration.Stop();
            }
        }
        #endregion EventHandling

        #region dataReady

        /// <summary>
        /// Runs only while the visible speech overlay is on. It ends finished BeginInvoke calls,
        /// records which curves the bit mask reports as ready, and queues one draw per graph slot
        /// for each ear with valid data and a new average.
        /// </summary>
        void ServiceInterface_DataReady(object sender, Plugin.Shared.Vsm.Data.DeviceHandling.DataReadyEventArgs e)
        {
            if (this.currentOverlaySelection.VisibleSpeech)
            {
                // Only completed calls are ended and cleared; a call still pending keeps its
                // result until a later notification.
                if (asyncResult1 != null)
                {
                    if (asyncResult1.IsCompleted)
                    {
                        this.simulatorBase.EndInvoke(asyncResult1);
                        asyncResult1 = null;
                    }
                }

                if (asyncResult2 != null)
                {
                    if (asyncResult2.IsCompleted)
                    {
                        this.simulatorBase.EndInvoke(asyncResult2);
                        asyncResult2 = null;
                    }
                }

                // Each flag is set or cleared from its bit on every notification, so a
                // notification without the bit cancels a draw the previous one requested but that
                // has not run yet.
                if ((e.DataReady & BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DataReadyState.VsmFftLeftAverage) > 0)
                {
                    this.dataReadyFftAverageLeft = true;
                }
                else
                {
                    this.dataReadyFftAverageLeft = false;
                }

                if ((e.DataReady & BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DataReadyState.VsmFftLeftFallingPeak) > 0)
                {
                    this.dataReadyFftFallingPeakLeft = true;
                }
                else
                {
                    this.dataReadyFftFallingPeakLeft = false;
                }

                // The slot follows the graph: with dual view on, left data goes to slot 2
                // (DataReady2), because VirtualSide(Left) is Right.
                if (this.iLiveFftData[EarStates.Left].Valid && this.dataReadyFftAverageLeft)
                {
                    if (this.VirtualSide(EarStates.Left) == EarStates.Left)
                    {
                        // Queues the draw only if the slot was free; otherwise a draw is already
                        // pending and this notification adds nothing.
                        if (Interlocked.CompareExchange(ref this.sync1, 1, 0) == 0)
                        {
                            this.asyncResult1 = this.simulatorBase.BeginInvoke(new AudDataReadyEventHandler(DataReady1));
                        }
                    }
                    else
                    {
                        if (Interlocked.CompareExchange(ref this.sync2, 1, 0) == 0)
                        {
                            this.asyncResult2 = this.simulatorBase.BeginInvoke(new AudDataReadyEventHandler(DataReady2));
                        }
                    }
                }

                if ((e.DataReady & BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DataReadyState.VsmFftRightAverage) > 0)
                {
                    this.dataReadyFftAverageRight = true;
                }
                else
                {
                    this.dataReadyFftAverageRight = false;
                }

                if ((e.DataReady & BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DataReadyState.VsmFftRightFallingPeak) > 0)
                {
                    this.dataReadyFftFallingPeakRight = true;
                }
                else
                {
                    this.dataReadyFftFallingPeakRight = false;
                }

                if (this.iLiveFftData[EarStates.Right].Valid && this.dataReadyFftAverageRight)
                {
                    if (this.VirtualSide(EarStates.Right) == EarStates.Right)
                    {
                        if (Interlocked.CompareExchange(ref this.sync2, 1, 0) == 0)
                        {
                            this.asyncResult2 = this.simulatorBase.BeginInvoke(new AudDataReadyEventHandler(DataReady2));
                        }
                    }
                    else
                    {
                        if (Interlocked.CompareExchange(ref this.sync1, 1, 0) == 0)
                        {
                            this.asyncResult1 = this.simulatorBase.BeginInvoke(new AudDataReadyEventHandler(DataReady1));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the view's thread for slot 1, and draws only if visible speech is still on and
        /// the player is playing. The finally block frees the slot even when drawing throws.
        /// </summary>
        void DataReady1()
        {
            try
            {
                if (this.currentOverlaySelection.VisibleSpeech == true)
                {
                    if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState == BriteMex.SoundUtility.PlayState.Play)
                    {
                        // VirtualSide undoes the slot swap: with dual view on, slot 1 receives
                        // right data and VirtualSide(Left) gives Right, so each ear's data is
                        // drawn on its own side.
                        this.UpdateLiveFftData(this.VirtualSide(EarStates.Left));
                    }
                }
            }
            finally
            {
                this.sync1 = 0;
            }
        }

        /// <summary>
        /// Slot 2 counterpart of DataReady1, with the same checks, releasing sync2.
        /// </summary>
        void DataReady2()
        {
            try
            {
                if (this.currentOverlaySelection.VisibleSpeech == true)
                {
                    if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState == BriteMex.SoundUtility.PlayState.Play)
                    {
                        this.UpdateLiveFftData(this.VirtualSide(EarStates.Right));
                    }
                }
            }
            finally
            {
                this.sync2 = 0;
            }
        }

        /// <summary>
        /// Any side other than Left, including Both or None, is treated as Right.
        /// </summary>
        void UpdateLiveFftData(EarStates side)
        {
            if (side == EarStates.Left)
            {
                this.UpdateLiveFftDataLeft();
            }
            else
            {
                this.UpdateLiveFftDataRight();
            }
        }

        /// <summary>
        /// Draws the left average and, if enabled, the falling peak from the ready flags, clears
        /// each flag it used, and invalidates the left graph only if something was drawn.
        /// </summary>
        void UpdateLiveFftDataLeft()
        {
            bool doUpdate = false;

            if (this.dataReadyFftAverageLeft)
            {
                this.simulatorBase.UpdateLiveAverageCurve(this.HlSplConvert(this.iLiveFftData[EarStates.Left].AverageCurve, this.hlSplconverterAverageLeft),
                                                         this.liveAverageCurveColor, this.barCurveColor, this.liveAverageCurveFillColor, EarStates.Left, Action.Detect);
                this.dataReadyFftAverageLeft = false;
                doUpdate = true;
            }
            if (this.showFallingPeakCurve && this.dataReadyFftFallingPeakLeft)
            {
                this.simulatorBase.UpdateLiveFallingPeakCurve(this.HlSplConvert(this.iLiveFftData[EarStates.Left].FallingPeakCurve, this.hlSplconverterFallingPeakLeft),
                                                             this.liveFallingPeakCurveColor, EarStates.Left, Action.Detect);
                this.dataReadyFftFallingPeakLeft = false;
                doUpdate = true;
            }

            if (doUpdate)
            {
                this.simulatorBase.InvalidateAudiogramGraph(EarStates.Left);
            }
        }

        /// <summary>
        /// Right-side counterpart of UpdateLiveFftDataLeft, using the right converters and flags.
        /// </summary>
        void UpdateLiveFftDataRight()
        {
            bool doUpdate = false;

            if (this.dataReadyFftAverageRight)
            {
                this.simulatorBase.UpdateLiveAverageCurve(this.HlSplConvert(this.iLiveFftData[EarStates.Right].AverageCurve, this.hlSplconverterAverageRight),
                                                         this.liveAverageCurveColor, this.barCurveColor, this.liveAverageCurveFillColor, EarStates.Right, Action.Detect);
                this.dataReadyFftAverageRight = false;
                doUpdate = true;
            }
            if (this.showFallingPeakCurve && this.dataReadyFftFallingPeakRight)
            {
                this.simulatorBase.UpdateLiveFallingPeakCurve(this.HlSplConvert(this.iLiveFftData[EarStates.Right].FallingPeakCurve, this.hlSplconverterFallingPeakRight),
                                                             this.liveFallingPeakCurveColor, EarStates.Right, Action.Detect);
                this.dataReadyFftFallingPeakRight = false;
                doUpdate = true;
            }

            if (doUpdate)
            {
                this.simulatorBase.InvalidateAudiogramGraph(EarStates.Right);
            }
        }

        #endregion dataReady

        #region modality context switching

        /// <summary>
        /// Disables this simulator only when the event names its own modality.
        /// </summary>
        void LogicSingleton_RemoveAllEventListeners(object sender, TestModalityEventArgs e)
        {
            if (e.CurrentTestModality == this.myType)
            {
                this.DisableTestModality();
            }
        }

        /// <summary>
        /// Re-enables with updateAll true, so the configuration is pushed through change events and
        /// UpdateAll rather than InitializeSimulatorProperties.
        /// </summary>
        void LogicSingleton_AddEventListeners(object sender, TestModalityEventArgs e)
        {
            if (e.CurrentTestModality == this.myType)
            {
                this.EnableTestModality(true);
            }
        }

        /// <summary>
        /// Removes the LogicSingleton handlers, every container subscription and the
        /// connection-state handler; after this, modality switches no longer reach the instance.
        /// </summary>
        public virtual void Dispose()
        {
            // unhook events that are actively built up
            LogicSingleton.AddEventListeners -= new TestModalityEventHandler(this.LogicSingleton_AddEventListeners);
            LogicSingleton.RemoveAllEventListeners -= new TestModalityEventHandler(this.LogicSingleton_RemoveAllEventListeners);
            this.RemoveEventListeners();

            // iRuntimeState is null if GetUi never ran.
            if (this.iRuntimeState != null)
            {
                this.iRuntimeState.ConnectionStatesChanged -= new ConnectionStatesEventHandler(this.iRuntimeState_ControlPanelConnectionChanged);
            }
        }
        #endregion modality context switching
    }
}
