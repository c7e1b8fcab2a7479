/*
 * Runs the speech-mapping test view. GetUi builds the SpeechMapping control once. Audiogram
 * curves, overlays, recorded FFT curves and live FFT curves are converted to the chosen dB HL or
 * dB SPL scale and drawn into that control. EnableTestModality and DisableTestModality attach and
 * drop most listeners through eventContainer when LogicSingleton announces this modality. Settings
 * reach the control through LoadConfiguration and GenerateConfigurationChangedEvents, which push
 * only values that differ from their Old copies. Live data is flagged in
 * ServiceInterface_DataReady and drawn on the service SyncObject, with at most one pending update
 * per slot, and saving or deleting first passes RequestEditPermission.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using NorsaVel.NoahDataTypeCodes;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Vsm.Data.StateStore;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Vsm.UI.Components;
using BriteMex.Plugin.Vsm.UI.ConfigurationCalibration;
using BriteMex.Plugin.Vsm.UI.ConfigurationRouter;
using BriteMex.Plugin.Vsm.UI.ConfigurationWizards;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Plugin.Shared.Vsm.UI.ConfigurationCalibration;
using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Utility;
using BriteMex.License;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    /// <summary>
    /// One instance owns the speech-mapping control and all of its handlers. Nothing is drawn until
    /// GetUi has run, because almost every member dereferences speechMapping, speechMappingView or
    /// the interfaces that GetUi fetches from LogicSingleton.ServiceInterface.
    /// </summary>
    public class SpeechMapping : SimulatorSpeechBase, IDisposable
    {
        /// <summary>
        /// Identifies this modality in three places: the trace prefix built in the constructor, the
        /// comparisons in LogicSingleton_AddEventListeners and
        /// LogicSingleton_RemoveAllEventListeners, and the licence and loaded-modality calls.
        /// Changing it would make those events skip this view.
        /// </summary>
        private TestModality myType = TestModality.SpeechMapping;
        /// <summary>
        /// The ear shown and measured in mono view. It starts as Left. EnableTestModality, the
        /// ear-selection handlers and the Left and Right view menu items update it.
        /// ViewMode_Changed falls back from BinauralLR to Left when the view goes mono.
        /// </summary>
        private EarStates measurementEar = EarStates.Left;
        /// <summary>
        /// int.MaxValue is the "no recorded curve selected" marker. DeleteSelectedCurve does
        /// nothing while it holds that value. Selection and legend edits replace it with the curve
        /// index reported by the control.
        /// </summary>
        private int selectedCurve = int.MaxValue;

        /// <summary>
        /// Subscriptions made with eventContainer.Add are named by event string, so
        /// RemoveEventListeners can drop all of them with one RemoveAll. Handlers added with +=
        /// elsewhere are not in it and must be removed one by one.
        /// </summary>
        private EventContainer eventContainer = new EventContainer();
        /// <summary>
        /// With the default false, every verbose trace guarded by this flag is skipped.
        /// RemoveEventListeners and UpdateAll also trace, but UpdateAll writes its message
        /// unconditionally.
        /// </summary>
        private bool debugOn = false;

        /// <summary>
        /// These three references are filled in GetUi. UpdateAll also re-reads iAudiogramData from
        /// the service before every redraw, so audiogram changes on the service side are picked up
        /// there.
        /// </summary>
        private IAudiogramData iAudiogramData;
        private ILiveFftData iLiveFftData;
        private BriteMex.Plugin.Vsm.Data.Configuration.IRuntimeState iRuntimeState;

        /// <summary>
        /// The configuration object fetched in GetUi. It supplies on-top view settings, read-only
        /// pictures, severity bands, persisted device data and GUI colours, and it raises the
        /// view-settings and severity events this class listens to.
        /// </summary>
        private BriteMex.Plugin.Vsm.Data.Configuration.Configuration configuration;
        /// <summary>
        /// The overlay choices currently in force. GetUi and the on-top switch take it from
        /// speechMappingView. The overlay handlers write single flags into it, LoadConfiguration
        /// copies it into the show…Overlay fields, and the live-data path reads VisibleSpeech from
        /// it directly.
        /// </summary>
        private OverlaySelection currentOverlaySelection;

        /// <summary>
        /// Trace prefix built once in the constructor from the enum name of myType, for example
        /// "[SpeechMapping] ".
        /// </summary>
        private string testModalityString;

        /// <summary>
        /// Settings facade created in GetUi from the runtime state and the configuration. It is the
        /// source for view mode, graph type, curve settings and overlay selection, and menu
        /// handlers write the user's choices back through it.
        /// </summary>
        private SpeechViewSettings speechMappingView;

        /// <summary>
        /// One converter per live curve kind and ear, six in total. HlSplConvert(IFftCurve,
        /// converter) uses them to turn live FFT curves from dB SPL into the current graph type.
        /// Keeping them separate means the left and right updates, which can run in different
        /// queued calls, never share an instance.
        /// </summary>
        private FftHlSplConversion 		hlSplconverterAverageLeft			= new FftHlSplConversion( 	HlSplConversionType.VsmDbSplSpl32bit);
        private FftHlSplConversion 		hlSplconverterAverageRight			= new FftHlSplConversion( 	HlSplConversionType.VsmDbSplSpl32bit);

        private FftHlSplConversion 		hlSplconverterPeakLeft      		= new FftHlSplConversion( 	HlSplConversionType.VsmDbSplSpl32bit);
        private FftHlSplConversion 		hlSplconverterPeakRight      		= new FftHlSplConversion( 	HlSplConversionType.VsmDbSplSpl32bit);

        private FftHlSplConversion      hlSplconverterFallingPeakLeft		= new FftHlSplConversion( 	HlSplConversionType.VsmDbSplSpl32bit);
        private FftHlSplConversion      hlSplconverterFallingPeakRight		= new FftHlSplConversion( 	HlSplConversionType.VsmDbSplSpl32bit);

        /// <summary>
        /// Ready flags for each live curve kind, VU meter and ear. ServiceInterface_DataReady sets
        /// each one from the event's RawDataReadyFlags. UpdateLiveFftDataLeft and
        /// UpdateLiveFftDataRight clear a flag once its curve or meter has been pushed to the
        /// control.
        /// </summary>
        private bool dataReadyFftAverageLeft		= false;
        private bool dataReadyFftAverageRight		= false;

        private bool dataReadyFftPeakLeft			= false;
        private bool dataReadyFftPeakRight			= false;

        private bool dataReadyFftFallingPeakLeft	= false;
        private bool dataReadyFftFallingPeakRight	= false;

        private bool dataReadyVuLeft				= false;
        private bool dataReadyVuRight				= false;

        // Data

        private bool initializing					= false;
        /// <summary>
        /// Recorded VSM data fetched in GetUi. Only its Speechmapping collection is kept, in
        /// speechMappingData, which the rest of the class indexes by curve number and ear.
        /// </summary>
        private IVsmData			 			vsmData						=  null;
        /// <summary>
        /// Recorded speech-mapping curves, indexed first by curve number and then by ear. An ear
        /// entry is null when that curve has no data for that ear. The legend timestamp identifies
        /// a curve when it is deleted or renamed through the service.
        /// </summary>
        private IRecordedFftData speechMappingData;

        // Probe Tube

        public event EventHandler<DialogResultEventArgs> RequestNoOtoairFoundDialog;

        // Children
        private ProbeTubeCalib			 		probeTubeCalib				= null;

        // Configuration changed variables
        private bool showNormalAudiogramOverlay     = false;
        /// <summary>
        /// Current overlay and view flags filled by LoadConfiguration.
        /// GenerateConfigurationChangedEvents compares each of them with its Old copy to decide
        /// which setter of the control to call.
        /// </summary>
        private bool showPicturesOverlay            = false;
        private bool showPersonalSpeechBananaOverlay = false;
        private bool showSeverityOverlay            = false;
        private bool showSpeechBananaOverlay        = false;
        private bool showSpeechLettersOverlay       = false;
        private bool showUnusableAreaOverlay        = false;
        private bool showVisibleSpeechOverlay       = false;
        /// <summary>
        /// Set from the DisplayLivePeakCurve view setting. When false, UpdateLiveFftDataLeft and
        /// UpdateLiveFftDataRight skip the live peak curve even if peak data is flagged ready.
        /// </summary>
        private bool displayLivePeakCurve			= false;
        /// <summary>
        /// LeftRight draws each ear on its own side. Any other value makes VirtualSide swap Left
        /// and Right, which changes which date label and which live-update slot an ear uses.
        /// </summary>
        private BinauralMode dualGraphView			= BinauralMode.LeftRight;
        private MeasurementSubType measurementType	= MeasurementSubType.Peak;

        private bool broadbandCorrection = false;
        private bool showRecordedCurves = false;

        // Saved configuration changed variables
        private bool showNormalAudiogramOverlayOld  = false;
        private bool showPicturesOverlayOld = false;
        private bool showPersonalSpeechBananaOverlayOld = false;
        private bool showSeverityOverlayOld			= false;
        private bool showSpeechBananaOverlayOld		= false;
        private bool showSpeechLettersOverlayOld	= false;
        private bool showUnusableAreaOverlayOld		= false;
        private bool showVisibleSpeechOverlayOld	= false;
        private bool displayLivePeakCurveOld		= false;
        private BinauralMode dualGraphViewOld		= BinauralMode.LeftRight;
        private MeasurementSubType measurementTypeOld= MeasurementSubType.Peak;

        private bool broadbandCorrectionOld			= false;
        private bool showRecordedCurvesOld			= false;

        /// <summary>
        /// Each setting is kept as a current value plus an Old copy.
        /// GenerateConfigurationChangedEvents fires a …_Changed method only where the two differ
        /// and then copies current into Old. The first run therefore pushes only values that differ
        /// from these field defaults, and InitializeSpeechMappingProperties covers the rest.
        /// </summary>
        private ViewMode viewMode		= ViewMode.Mono;
        private ViewMode viewModeOld	= ViewMode.Mono;

        private GraphType graphType		= GraphType.DbHl;
        private GraphType graphTypeOld  = GraphType.DbHl;

        private FftPresentationMode	liveCurveType;
        private FftPresentationMode liveCurveTypeOld;

        private FftResolution		liveCurveResolution;
        private FftResolution		liveCurveResolutionOld;

        /// <summary>
        /// Holds ten times the configured reference level. LoadConfiguration multiplies
        /// speechMappingView.VuMeterReferenceLevel by 10, so a setting of 7 is stored and sent to
        /// the control as 70.
        /// </summary>
        private int  vuMeterReferenceLevel;
        private int  vuMeterReferenceLevelOld;

        /// <summary>
        /// Colours are read once from the read-only GUI colour table in GetUi. The graph and
        /// demo-label colours are then assigned to the control, and the curve colours are passed
        /// with every overlay or live-curve update.
        /// </summary>
        private Color graphBackgroundColor;
        private Color demoLabelColor;
        private Color demoPeriodLabelColor;

        private Color livePeakCurveColor    = new Color();
        private Color liveFallingPeakCurveColor = new Color();
        private Color liveAverageCurveColor = new Color();
        private Color liveAverageCurveFillColor = new Color();
        private Color barCurveColor			= new Color();
        private Color unheardAreaColor      = new Color();

        private Color speechBananaColor     = new Color();
        private Color speechBananaFillColor = new Color();
        private Color speechLettersColor    = new Color();
        private Color normalAudiogramCurveColor = new Color();

        /// <summary>
        /// A field initializer, so LogicSingleton.ServiceInterface must already exist when the
        /// object is constructed. SpeechMappingMeasurementSettings_Changed compares against it so
        /// that it only reacts when the snapshot mode really flips.
        /// </summary>
        private bool oldSnapshotMode = LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode;
        /// <summary>
        /// Baseline scaling of 96 by 96. speechMapping_MnuToolsCalibrationSpeakerSystem_Click
        /// divides the control's current autoscale dimensions by it to scale the
        /// speaker-calibration wizard pages.
        /// </summary>
        private SizeF autoScaleDimensions = new SizeF(96F, 96F);

        /// <summary>
        /// The view control, null until GetUi creates it and again after Dispose. GetUi uses the
        /// null test to build the control only once.
        /// </summary>
        private BriteMex.Plugin.Shared.Vsm.UI.Components.SpeechMapping speechMapping;
        /// <summary>
        /// Backing field for the lazily built playerConfiguration property. Code that must not
        /// create a player configuration tests this field, not the property.
        /// </summary>
        private PlayerConfiguration localPlayerConfiguration;

        /// <summary>
        /// True between the one-time setup in EnableTestModality and the next DisableTestModality,
        /// so repeated enables do not subscribe handlers twice.
        /// </summary>
        private bool isSetup					= false;
        /// <summary>
        /// Set only while DeleteSelectedCurve calls the service. Legend-text events raised as the
        /// control redraws during the deletion are then ignored, not written back to a curve that
        /// is being removed.
        /// </summary>
        private bool deletingCurve				= false;
        /// <summary>
        /// Set while UpdateRecordedFftCurves rebuilds the legends after a refused legend write. It
        /// stops the redraw's own legend events from re-entering
        /// speechMapping_LegendTextChangedEvent.
        /// </summary>
        private bool ignoreLegendTextChangedEvent = false;

        /// <summary>
        /// The device-selection page and its polling timer are rebuilt by each
        /// LaunchDeviceSelectionWizard call. The timer refreshes the page's Bluetooth technology
        /// until the page is deactivated.
        /// </summary>
        private DeviceSelection deviceSelectionPage;
        private System.Windows.Forms.Timer btTechnologyUpdateTimer;
        /// <summary>
        /// Text window created on first use by the show-text menu item. Its Closed handler saves
        /// its font, file and position, disposes it and clears this field, so the next request
        /// builds a fresh one.
        /// </summary>
        private JalvetroNotePad jalvetroPad;

        /// <summary>
        /// Gate for each of the two live-update slots: 0 is idle, and 1 means DataReady1 or
        /// DataReady2 is queued or running. ServiceInterface_DataReady claims a slot with
        /// Interlocked.CompareExchange, and the finally block of the slot's method hands it back.
        /// </summary>
        private int sync1 = 0;
        private int sync2 = 0;
        /// <summary>
        /// Results of the last BeginInvoke per slot. ServiceInterface_DataReady ends each one on
        /// the SyncObject once it reports IsCompleted and then clears it.
        /// </summary>
        private IAsyncResult asyncResult1;
        private IAsyncResult asyncResult2;

        /// <summary>
        /// Signature of DataReady1 and DataReady2 when they are queued on the service SyncObject.
        /// </summary>
        private delegate void AudDataReadyEventHandler();
        private delegate void LaunchProbeCalibCallBack(bool show, bool start);
        private delegate void PlayerControl_PlayStateChangedHandler(object sender, PlayStateEventArgs e);

        /// <summary>
        /// Built on first access around the control panel, so it needs speechMapping to exist. Its
        /// events are registered at that moment. AddEventListeners registers them again after a
        /// RemoveAll only when localPlayerConfiguration is already set, so each enable has exactly
        /// one set.
        /// </summary>
        protected override PlayerConfiguration playerConfiguration
        {
            get
            {
                if (localPlayerConfiguration != null)
                {
                    return localPlayerConfiguration;
                }

                localPlayerConfiguration = new PlayerConfigurationSpeechMapping(speechMapping.GetControlPanel());
                AddPlayerConfigurationEvents();
                return localPlayerConfiguration;
            }
        }

        /// <summary>
        /// Value type pairing a based-on flag with an ear. Both properties simply read and write
        /// the two private fields set by the constructor.
        /// </summary>
        public struct NewActionRequest
        {
            private bool    basedOn;
            private EarStates ear;

            public NewActionRequest(bool basedOn, EarStates ear)
            {
                this.basedOn    = basedOn;
                this.ear        = ear;
            }

            public bool BasedOn
            {
                get { return basedOn; }
                set { basedOn = value; }
            }

            public EarStates Ear
            {
                get { return ear; }
                set { ear = value; }
            }
        }

        /// <summary>
        /// Builds only the trace prefix. The control, data references and listeners are created
        /// later by GetUi, so no other member can be used before that call.
        /// </summary>
        public SpeechMapping()
        {
            testModalityString = "[" + myType.ToString() + "] ";
        }

        /// <summary>
        /// Prepares the view each time it becomes active. The first call after a disable subscribes
        /// listeners, syncs the ear, pushes configuration and restores the connection. With
        /// updateAll, everything is also redrawn and the modality reported as loaded. Recorded
        /// curves and measurement menu items are refreshed on every call.
        /// </summary>
        private void EnableTestModality(bool updateAll)
        {
            // Zoom is reset on every enable, so a returning view starts unzoomed.
            speechMapping.ResetZoom();

            if (!isSetup)
            {
                // Set before the setup runs, so a nested enable triggered from inside this block
                // does not subscribe handlers a second time.
                isSetup = true;

                // The control's ear selection is taken from the runtime state before listeners are
                // attached. Listeners attached first would see the assignment as a user change.
                speechMapping.EarSelection = iRuntimeState.CurrentEarSelection;

                // Add RemoveAllEventListeners
                LogicSingleton.RemoveAllEventListeners += new TestModalityEventHandler(LogicSingleton_RemoveAllEventListeners);

                // Registers all eventContainer handlers, plus the player-configuration handlers if
                // the player already exists.
                AddEventListeners();

                // The mono-view ear follows the runtime state, so
                // InitializeSpeechMappingProperties below maps it correctly.
                measurementEar = iRuntimeState.CurrentEarSelection;

                // In the first call from GetUi, updateAll is false, so the control is configured
                // here and UpdateAll runs later from GetUi's finally block. On re-enable,
                // UpdateAll below does the drawing instead.
                if (!updateAll)
                {
                    InitializeSpeechMappingProperties();
                }

                // Force the correct values for the configuration members and event generation in configuration storage
                GenerateConfigurationChangedEvents();

                // Dropped first so that OpenConnection, which adds this handler, leaves only one
                // subscription.
                LogicSingleton.ServiceInterface.ConnectionFailedSync -= ServiceInterface_ConnectionFailed;
                // When the control panel is switched on, auto-connect opens the device connection.
                // Otherwise the panel only mirrors the current connection state. Media keys are
                // enabled in both cases.
                if (LogicSingleton.ControlPanelConnectionState == ConnectionStates.On)
                {
                    if (LogicSingleton.ControlPanelAutoConnect)
                    {
                        OpenConnection();
                    }
                    else
                    {
                        speechMapping.GetControlPanel().Connected = LogicSingleton.ServiceInterface.RuntimeState.ConnectionState;
                    }
                    speechMapping.GetControlPanel().MediaKeysEnabled = true;
                }
            }

            // Re-enable path: full redraw, then the modality is reported loaded only after the
            // redraw.
            if (updateAll)
            {
                UpdateAll();

                // If the main window was minimized while testspeech was active
                // the recorded curves was removed at OnTop view unload, we need to remove them now!
                if (speechMapping.HideRecordedCurves)
                {
                    // Recorded curves were hidden while the view was away. The live curves of the
                    // measurement ear are removed before the recorded ones are shown again.
                    RemoveLiveCurves();
                    speechMapping.HideRecordedCurves = false;
                }

                LogicSingleton.SetTestModalityLoaded(myType);
            }
            // Runs on every enable, so recorded curves, date labels and legend write protection
            // match the current data.
            UpdateRecordedFftCurves();

            speechMapping.GraphAreaVisible = true;

            // Tube-calibration items are usable only while the service reports a live connection.
            EnableMeasurementDependentMenuItems(LogicSingleton.ServiceInterface.RuntimeState.ConnectionState == ConnectionState.Connected);
        }

        void LogicSingleton_TestModalityLoaded(object sender, TestModalityEventArgs e)
        {
        }

        /// <summary>
        /// Reverse of EnableTestModality: stops playback, cancels a connection still being
        /// requested, disables media keys, drops every listener and hides the graph. Clearing
        /// isSetup lets the next enable run its one-time setup again.
        /// </summary>
        private void DisableTestModality()
        {
            isSetup = false;

            // The field is tested so that a player configuration that was never built is not
            // created just to be stopped.
            if (localPlayerConfiguration != null)
            {
                // Dont save measurement
                playerConfiguration.StopPlayer();

                // A pending connect request is withdrawn. The local handler is called directly
                // with Disconnected so the control and panel leave the connecting state now, and
                // the panel state is then forced to Disconnected as well.
                if (LogicSingleton.ServiceInterface.RuntimeState.ConnectionState == ConnectionState.ConnectRequest)
                {
                    LogicSingleton.ServiceInterface.Connect(ConnectAction.Disconnect, null);

                    iRuntimeState_ConnectionStateChanged(this, new ConnectionStateEventArgs(ConnectionState.Disconnected));
                    speechMapping.GetControlPanel().Connected = ConnectionState.Disconnected;
                }
            }
            speechMapping.GetControlPanel().MediaKeysEnabled = false;

            // Remove RemoveAllEventListeners
            LogicSingleton.RemoveAllEventListeners -= new TestModalityEventHandler(LogicSingleton_RemoveAllEventListeners);

            // Removes every eventContainer handler plus the loaded and save-request events. The
            // RemoveAllEventListeners subscription was already dropped above, and the three +=
            // subscriptions made in GetUi are left for Dispose.
            RemoveEventListeners();

            speechMapping.GraphAreaVisible = false;
        }

        /// <summary>
        /// Asks the service for a new action for the chosen side. BinauralLR uses the left data
        /// type with the final argument true. Any other ear value creates nothing. useExistingData
        /// is passed through from the caller, for example as true when the user answers Yes in
        /// ShowNewActionDialog.
        /// </summary>
        private void CreateNewAction(EarStates side, bool useExistingData)
        {
            switch (side)
            {
                case EarStates.Left:
                    LogicSingleton.ServiceInterface.CreateNewAction(DataType.SpeechMap_L, useExistingData, false);
                    break;
                case EarStates.Right:
                    LogicSingleton.ServiceInterface.CreateNewAction(DataType.SpeechMap_R, useExistingData, false);
                    break;
                case EarStates.BinauralLR:
                    LogicSingleton.ServiceInterface.CreateNewAction(DataType.SpeechMap_L, useExistingData, true);
                    break;
            }
        }

        /// <summary>
        /// Wires the control's menu, overlay, legend and window events, the runtime-state,
        /// configuration, service and player events. All of them go through eventContainer except
        /// the two LogicSingleton events at the end, which RemoveEventListeners removes by hand.
        /// </summary>
        private void AddEventListeners()
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "AddEventListeners()");
            }

            eventContainer.Add(iAudiogramData[TestModality.Audiogram], "AudiogramCurveSetPairChanged", new EventHandler(Audiogram_AudiogramCurveSetPairChanged));
            eventContainer.Add(LogicSingleton.ServiceInterface, "DataReady", new DataReadyEventHandler(ServiceInterface_DataReady));

            // Speech mapping specific
            eventContainer.Add(speechMapping, "AudiogramClick", new AudiogramClickEventHandler(speechMapping_AudiogramClick));

            // Each menu event name must match an event on the control, since eventContainer binds
            // by string. A misspelt name surfaces only when this method runs.
            eventContainer.Add(speechMapping, "MnuFileNewSpeechMap_Click", new EventHandler(speechMapping_MnuFileNewSpeechMap_Click));
            eventContainer.Add(speechMapping, "MnuFileNewSpeechMapLeft_Click", new EventHandler(speechMapping_MnuFileNewSpeechMapLeft_Click));
            eventContainer.Add(speechMapping, "MnuFileNewSpeechMapRight_Click", new EventHandler(speechMapping_MnuFileNewSpeechMapRight_Click));
            eventContainer.Add(speechMapping, "MnuEditDeleteSelectedCurve_Click", new EventHandler(speechMapping_MnuEditDeleteSelectedCurve_Click));

            eventContainer.Add(speechMapping, "MnuViewHL_Click", new EventHandler(speechMapping_MnuViewHL_Click));
            eventContainer.Add(speechMapping, "MnuViewSPL_Click", new EventHandler(speechMapping_MnuViewSPL_Click));
            eventContainer.Add(speechMapping, "MnuViewLeft_Click", new EventHandler(speechMapping_MnuViewLeft_Click));
            eventContainer.Add(speechMapping, "MnuViewRight_Click", new EventHandler(speechMapping_MnuViewRight_Click));
            eventContainer.Add(speechMapping, "MnuViewLeftRight_Click", new EventHandler(speechMapping_MnuViewLeftRight_Click));
            eventContainer.Add(speechMapping, "MnuViewShowText_Click", new EventHandler(speechMapping_MnuViewShowText_Click));
            eventContainer.Add(speechMapping, "MnuToolsSelectDevice_Click", new EventHandler(speechMapping_MnuToolsSelectDevice_Click));
            eventContainer.Add(speechMapping, "MnuViewOnTopWindow_Click", new EventHandler(speechMapping_MnuViewOnTopWindow_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementMicRefLevelAdjust_Click", new EventHandler(speechMapping_MnuMeasurementMicRefLevelAdjust_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementStart_Click", new EventHandler(speechMapping_MnuMeasurementStart_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementSnapshot_Click", new EventHandler(speechMapping_MnuMeasurementSnapshot_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementSnapshotMode_Click", new EventHandler(speechMapping_MnuMeasurementSnapshotMode_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementStop_Click", new EventHandler(speechMapping_MnuMeasurementStop_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementRecord_Click", new EventHandler(speechMapping_MnuMeasurementRecord_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementRepeat_Click", new EventHandler(speechMapping_MnuMeasurementRepeat_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementSimulate_Click", new EventHandler(speechMapping_MnuMeasurementSimulate_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementResetPeakHold_Click", new EventHandler(speechMapping_MnuMeasurementResetPeakHold_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementClearAllCurves_Click", new EventHandler(speechMapping_MnuMeasurementClearAllCurves_Click));
            eventContainer.Add(speechMapping, "MeasurementEar_Click", new EventHandler(speechMapping_MeasurementEar_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementFile_Click", new EventHandler(speechMapping_MnuMeasurementFile_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementCdPlayer_Click", new EventHandler(speechMapping_MnuMeasurementCdPlayer_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementLive_Click", new EventHandler(speechMapping_MnuMeasurementLive_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementRecording_Click", new EventHandler(speechMapping_MnuMeasurementRecording_Click));
            eventContainer.Add(speechMapping, "MnuMeasurementReferenceAudiogram_Click", new EventHandler(speechMapping_MnuMeasurementReferenceAudiogram_Click));
            eventContainer.Add(speechMapping, "MnuToolsStop_Click", new EventHandler(speechMapping_MnuToolsStop_Click));
            eventContainer.Add(speechMapping, "MnuToolsManageDevices_Click", new EventHandler(speechMapping_MnuToolsManageDevices_Click));
            eventContainer.Add(speechMapping, "MnuToolsCalibrationTube_Click", new EventHandler(speechMapping_MnuToolsCalibrationTube_Click));
            eventContainer.Add(speechMapping, "MnuToolsCalibrationSpeakerSystem_Click", new EventHandler(speechMapping_MnuToolsCalibrationSpeakerSystem_Click));
            eventContainer.Add(speechMapping, "MnuToolsCalibrationHeadphones_Click", new EventHandler(SimulatorSpeechBase_MnuToolsCalibrationHeadphones_Click));
            eventContainer.Add(speechMapping, "MnuToolsCalibrationReferenceMicrophone_Click", new EventHandler(speechMapping_MnuToolsCalibrationReferenceMicrophone_Click));
            eventContainer.Add(speechMapping, "MnuToolsDeviceSelection_Click", new EventHandler(speechMapping_MnuToolsDeviceSelection_Click));
            eventContainer.Add(speechMapping, "AboutDevice", new EventHandler(speechMapping_MnuHelpAboutDevice_Click));

            // -- Overlay
            eventContainer.Add(speechMapping, "PicturesSelection_Changed", new EventHandler<EventArgs<bool>>(speechMapping_PicturesSelection_Changed));
            // Overlay events only record the selection in currentOverlaySelection. The
            // default-settings event resets the selection in speechMappingView instead.
            eventContainer.Add(speechMapping, "SpeechBananaSelection_Changed", new EventHandler<EventArgs<bool>>(speechMapping_SpeechBananaSelection_Changed));
            eventContainer.Add(speechMapping, "SpeechLettersSelection_Changed", new EventHandler<EventArgs<bool>>(speechMapping_SpeechLettersSelection_Changed));
            eventContainer.Add(speechMapping, "SeveritySelection_Changed", new EventHandler<EventArgs<bool>>(speechMapping_SeveritySelection_Changed));
            eventContainer.Add(speechMapping, "NormalAudiogramSelection_Changed", new EventHandler<EventArgs<bool>>(speechMapping_NormalAudiogramSelection_Changed));
            eventContainer.Add(speechMapping, "PersonalSpeechBananaSelection_Changed", new EventHandler<EventArgs<bool>>(speechMapping_PersonalSpeechBananaSelection_Changed));
            eventContainer.Add(speechMapping, "UnusableAreaSelection_Changed", new EventHandler<EventArgs<bool>>(speechMapping_UnusableAreaSelection_Changed));
            eventContainer.Add(speechMapping, "VisibleSpeechSelection_Changed", new EventHandler<EventArgs<bool>>(speechMapping_VisibleSpeechSelection_Changed));
            eventContainer.Add(speechMapping, "DefaultOverlaySettings_Click", new EventHandler(speechMapping_DefaultOverlaySettings_Click));
            eventContainer.Add(speechMapping, "OverlaySelectionChanged", new EventHandler(speechMapping_OverlaySelectionChanged));

            // RunTimeState
            eventContainer.Add(iRuntimeState, "EarSelectionChanged", new EarSelectionEventHandler(iRuntimeState_EarSelectionChanged));
            // Ear changes from the runtime state and from the control both end in
            // speechMapping_EarSelectionChanged, so the two sources stay in step.
            eventContainer.Add(speechMapping, "EarSelectionChanged", new EventHandler<EventArgs<EarStates>>(speechMapping_EarSelectionChanged));
            eventContainer.Add(iRuntimeState, "ConnectionStateChanged", new ConnectionStateEventHandler(iRuntimeState_ConnectionStateChanged));

            // ServiceInterface
            eventContainer.Add(LogicSingleton.ServiceInterface, "NewFirmwareAvailableSync",  new NewFWAvailableEventHandler(ServiceInterface_NewFirmwareAvailable));

            // Configuration
            eventContainer.Add(configuration, "SpeechMappingViewSettingsChanged", new EventHandler(configuration_SpeechMappingViewSettingsChanged));

            // PlayerControl Events
            eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "PlayStateChangedSync", new EventHandler<EventArgs<BriteMex.SoundUtility.PlayState>>(PlayerControl_PlayStateChanged));
            // Auto-stop saves the measurement, and recorded-data changes redraw the recorded
            // curves and date labels.
            eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "PlayingAutoStoppedSync", new EventHandler(PlayerControl_PlayingAutoStoppedSync));
            eventContainer.Add(LogicSingleton.ServiceInterface.VsmData, "RecordedSpeechMappingDataChanged", new RecordedSpeechMappingDataChangedEventHandler(VsmData_RecordedSpeechMappingDataChanged));
            eventContainer.Add(speechMapping, "LegendTextChangedEvent", new FftLegendTextChangedEventHandler(speechMapping_LegendTextChangedEvent));
            eventContainer.Add(speechMapping, "RecordedCurveSelectionEvent", new RecordedCurveSelectedEventHandler(speechMapping_RecordedCurveSelectionEvent));
            eventContainer.Add(speechMapping, "RecordedCurveDeleteEvent", new RecordedCurveSelectedEventHandler(speechMapping_RecordedCurveDeleteEvent));
            eventContainer.Add(speechMapping, "OnTopModeChangedEvent", new EventHandler<EventArgs<bool>>(speechMapping_OnTopModeChangedEvent));

            eventContainer.Add(speechMapping, "MinimizeFormEvent", new EventHandler<EventArgs<bool>>(speechMapping_MinimizeFormEvent));
            eventContainer.Add(speechMapping, "onTopModeMainWindowDisplayedEvent", new EventHandler(speechMapping_onTopModeMainWindowDisplayedEvent));

            eventContainer.Add(LogicSingleton.ServiceInterface.RuntimeState, "LiveSourceEnableChanged", new BoolEventHandler(RuntimeState_LiveSourceEnableChanged));
            eventContainer.Add(LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings, "Changed", new EventHandler(SpeechMappingMeasurementSettings_Changed));
            eventContainer.Add(LogicSingleton.ServiceInterface, "RequestNoOtoairFoundDialog", new EventHandler<DialogResultEventArgs>(ServiceInterface_RequestNoOtoairFoundDialog));

            // Re-adds the player-configuration handlers dropped by the last RemoveAll. If the
            // player does not exist yet, the playerConfiguration getter adds them when it builds
            // it.
            if (localPlayerConfiguration != null)
            {
                AddPlayerConfigurationEvents();
            }

            // soundSource
            eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "SoundSourceSelectionChanged", new EventHandler<EventArgs<SoundSource>>(PlayerControl_SoundSourceSelectionChanged));
            eventContainer.Add(LogicSingleton.ServiceInterface.PlayerControl, "RepeatPlayingChanged", new EventHandler<EventArgs<bool>>(PlayerControl_RepeatPlayingChanged));

            // DeviceObjectChanged
            eventContainer.Add(LogicSingleton.ServiceInterface, "DeviceObjectChangedAsync", new DeviceObjectEventHandler(ServiceInterface_DeviceObjectChangedAsync));

            // Added with += outside eventContainer, so RemoveEventListeners and Dispose must
            // remove them explicitly.
            LogicSingleton.TestModalityLoaded += new TestModalityEventHandler(LogicSingleton_TestModalityLoaded);
            LogicSingleton.RequestSaveMeasurementEvent += new EventHandler(LogicSingleton_RequestSaveMeasurementEvent);

            // SeverityOverlayDataChanged
            eventContainer.Add(configuration, "SeverityOverlayConfigurationChanged", new EventHandler(SeverityOverlay_SeverityOverlayDataChanged));
        }

        /// <summary>
        /// The service raises this event to ask the user. The answer is written back into the event
        /// arguments for the raiser to read.
        /// </summary>
        void ServiceInterface_RequestNoOtoairFoundDialog(object sender, DialogResultEventArgs e)
        {
            DialogResult result = ShowNoOtoairFoundDialog(speechMapping);
            e.dialogResult = result;
        }

        /// <summary>
        /// Reacts only when the snapshot mode really changed since the last call. It then ticks the
        /// snapshot-mode menu item, passes the mode to the player, and enables the snapshot item
        /// only if the play/pause button is enabled and snapshot mode is on.
        /// </summary>
        void SpeechMappingMeasurementSettings_Changed(object sender, EventArgs e)
        {
            if (LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode != oldSnapshotMode)
            {
                oldSnapshotMode = LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode;
                speechMapping.mergeMenu.speechMappingMnuMeasurementSnapshotMode.Checked = LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode;
                playerConfiguration.SnapshotMode = LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode;
                speechMapping.mergeMenu.speechMappingMnuMeasurementSnapshot.Enabled = playerConfiguration.signal.PlayPauseBtnEnabled && LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode;
            }
        }


        /// <summary>
        /// Binds the player-configuration events. It is called by the playerConfiguration getter
        /// when the player is built, and by AddEventListeners after a remove, so each enable has
        /// exactly one set.
        /// </summary>
        private void AddPlayerConfigurationEvents()
        {
            eventContainer.Add(localPlayerConfiguration, "PlayerStopStartInitiated", new EventHandler(playerConfiguration_PlayerStopStartInitiated));
            eventContainer.Add(localPlayerConfiguration, "SignalStopButtonPressedPlayerStopped", new EventHandler(playerConfiguration_SignalStopButtonPressedPlayerStopped));

            eventContainer.Add(localPlayerConfiguration, "CheckBoxRepeatEnabledChanged", new EventHandler(playerConfiguration_CheckBoxRepeatEnabledChanged));
            eventContainer.Add(localPlayerConfiguration, "CheckBoxSnapshotModeEnabledChanged", new EventHandler(playerConfiguration_CheckBoxSnapshotModeEnabledChanged));
            eventContainer.Add(localPlayerConfiguration, "SnapshotClick", new EventHandler(playerConfiguration_SnapshotClick));
            eventContainer.Add(localPlayerConfiguration, "ButtonSignalRecordingEnabledChanged", new EventHandler(playerConfiguration_ButtonSignalRecordingEnabledChanged));
            eventContainer.Add(localPlayerConfiguration, "ButtonSignalPlayPauseEnabledChanged", new EventHandler(playerConfiguration_ButtonSignalPlayPauseEnabledChanged));
            eventContainer.Add(localPlayerConfiguration, "CheckBoxSnapshotModeChanged", new EventHandler(playerConfiguration_CheckBoxSnapshotModeChanged));
            eventContainer.Add(localPlayerConfiguration, "MeasurementClearAllCurvesChange", new EventHandler(playerConfiguration_MeasurementClearAllCurvesChange));
            eventContainer.Add(localPlayerConfiguration, "SignalPlayChange", new EventHandler(localPlayerConfiguration_SignalPlayChange));
        }

        /// <summary>
        /// Drops every handler registered through eventContainer, including the
        /// player-configuration ones, and then the two LogicSingleton events added directly in
        /// AddEventListeners.
        /// </summary>
        private void RemoveEventListeners()
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteInfo(iRuntimeState.CurrentTestModality + "RemoveEventListeners()");
            }

            eventContainer.RemoveAll();

            LogicSingleton.TestModalityLoaded -= new TestModalityEventHandler(LogicSingleton_TestModalityLoaded);
            LogicSingleton.RequestSaveMeasurementEvent -= new EventHandler(LogicSingleton_RequestSaveMeasurementEvent);
        }

        /// <summary>
        /// Draws or hides the unheard-area overlay for one ear from one audiogram curve. When the
        /// overlay is not selected in currentOverlaySelection, draw is forced to false whatever the
        /// caller passed. The curve is converted to the current graph type before it is handed to
        /// the control.
        /// </summary>
        private void UpdateUnusableAreaOverlay(AudiogramCurveType curveType, bool draw, EarStates side)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "UpdateUnusableAreaOverlay: " + curveType.ToString() + ", " + draw.ToString() + ", " + side.ToString());
            }

            if (currentOverlaySelection.UnheardArea == false)
            {
                draw = false;
            }

            // Convert
            IToneAudiogramCurve tmp;
            // The stored audiogram curve is converted from its own dB weighting into graphType, so
            // the area lines up with the scale being shown.
            tmp = HlSplConvert((IToneAudiogramCurve)iAudiogramData[TestModality.Audiogram][side][curveType]);

            speechMapping.UpdateUnusableAreaOverlay((IToneAudiogramCurve)tmp, unheardAreaColor, curveType, draw, side);
        }

        /// <summary>
        /// Rebuilds the unheard-area overlay for both ears. The area comes from the air-conduction
        /// curve and a discomfort-level curve: the measured one when it has any visible point,
        /// otherwise the predicted one. The Predicted flags tell the control which variant it is
        /// drawing.
        /// </summary>
        private void UpdateUnusableAreaOverlays(bool draw)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "UpdateUnusableAreaOverlays:" + draw);
            }

            UpdateUnusableAreaOverlay(AudiogramCurveType.AirCond, draw, EarStates.Left);
            UpdateUnusableAreaOverlay(AudiogramCurveType.AirCond, draw, EarStates.Right);

            bool predictedPure = false;

            // Example: a left measured curve whose points are all invisible, or which has no
            // points, makes predictedPure true, so the predicted curve is used and
            // PredictedUclLeft is set.
            if (containsVisibleAudiogramPoints(((IToneAudiogramCurve)iAudiogramData[TestModality.Audiogram][EarStates.Left][AudiogramCurveType.UclMeasured])) == false)
            {
                predictedPure = true;
            }
            if (predictedPure)
            {
                UpdateUnusableAreaOverlay(AudiogramCurveType.UclPredicted, draw, EarStates.Left);
                speechMapping.PredictedUclLeft = true;
            }
            else
            {
                UpdateUnusableAreaOverlay(AudiogramCurveType.UclMeasured, draw, EarStates.Left);
                speechMapping.PredictedUclLeft = false;
            }

            // Reset before the right ear is tested, so the left result does not carry over.
            predictedPure = false;
            if (containsVisibleAudiogramPoints(((IToneAudiogramCurve)iAudiogramData[TestModality.Audiogram][EarStates.Right][AudiogramCurveType.UclMeasured])) == false)
            {
                predictedPure = true;
            }
            if (predictedPure)
            {
                UpdateUnusableAreaOverlay(AudiogramCurveType.UclPredicted, draw, EarStates.Right);
                speechMapping.PredictedUclRight = true;
            }
            else
            {
                UpdateUnusableAreaOverlay(AudiogramCurveType.UclMeasured, draw, EarStates.Right);
                speechMapping.PredictedUclRight = false;
            }
        }

        /// <summary>
        /// Returns true as soon as the scan has seen at least one point with Visible set. The loop
        /// keeps going to the end but the result cannot change back. An empty curve returns false.
        /// </summary>
        private bool containsVisibleAudiogramPoints(IToneAudiogramCurve curve)
        {
            bool result = false;

            for (int i = 0; i < curve.Count; i++)
            {
                if (curve[i].Visible)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Clears one ear's audiogram curves and redraws them in the current graph type: air
        /// conduction first, then the measured discomfort curve when it has visible points,
        /// otherwise the predicted one. For BinauralLR the clear still happens but nothing is
        /// redrawn.
        /// </summary>
        private void UpdateEntireAudiogram(IAudiogramData iAudiogramData, EarStates ear)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "UpdateEntireAudiogram:" + ear);
            }

            try
            {
                // Curves that are in use, write-protected or not supported cannot be cleared.
                // Those three exceptions are ignored so the redraw below still runs.
                speechMapping.ClearAllAudiogramCurves(ear);
            }
            catch (ActionInUseException) { }
            catch (ActionWriteProtedtedException) { }
            catch (ActionNotSupportedException) { }

            IToneAudiogramCurve tmp;
            TestModality tm = TestModality.Audiogram;

            tmp = (IToneAudiogramCurve)iAudiogramData[tm][ear][AudiogramCurveType.AirCond];
            tmp = HlSplConvert(tmp);
            if (ear != EarStates.BinauralLR)
            {
                // AudiogramCurveSplitter.Split divides the converted curve before it is drawn. Air
                // conduction, predicted and measured curves are passed with different combinations
                // of the three boolean flags.
                speechMapping.UpdateCurve(AudiogramCurveSplitter.Split(tmp), ear, AudiogramCurveType.AirCond, false, true, true);
                // Same measured-or-predicted choice as in UpdateUnusableAreaOverlays, so the drawn
                // discomfort curve and the unheard area use the same source.
                if (containsVisibleAudiogramPoints(((IToneAudiogramCurve)iAudiogramData[tm][ear][AudiogramCurveType.UclMeasured])) == false)
                {
                    // Predicted
                    tmp = (IToneAudiogramCurve)iAudiogramData[tm][ear][AudiogramCurveType.UclPredicted];
                    tmp = HlSplConvert(tmp);
                    speechMapping.UpdateCurve(AudiogramCurveSplitter.Split(tmp), ear, AudiogramCurveType.UclPredicted, false, false, false);
                    if (ear == EarStates.Left)
                    {
                        speechMapping.PredictedUclLeft = true;
                    }
                    else
                    {
                        speechMapping.PredictedUclRight = true;
                    }
                }
                else
                {
                    tmp = (IToneAudiogramCurve)iAudiogramData[tm][ear][AudiogramCurveType.UclMeasured];
                    tmp = HlSplConvert(tmp);
                    speechMapping.UpdateCurve(AudiogramCurveSplitter.Split(tmp), ear, AudiogramCurveType.UclMeasured, false, true, false);
                    if (ear == EarStates.Left)
                    {
                        speechMapping.PredictedUclLeft = false;
                    }
                    else
                    {
                        speechMapping.PredictedUclRight = false;
                    }
                }
            }

        }

        /// <summary>
        /// Asks the service to reload the simulation audiogram. The redraw comes from the audiogram
        /// change event, which calls UpdateAll.
        /// </summary>
        private void ReloadAudiogram()
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "ReloadAudiogram()");
            }

            LogicSingleton.ServiceInterface.ReloadSimulationAudiogram();
        }

        /// <summary>
        /// Converts an audiogram curve from its own DBWeighting into the current graphType. When
        /// both are the same scale, the conversion is between equal types.
        /// </summary>
        private IToneAudiogramCurve HlSplConvert(IToneAudiogramCurve curve)
        {
            return (IToneAudiogramCurve)AudiogramHlSplConversion.HlSplCurveConversion(curve, curve.DBWeighting, graphType, HlSplConversionType.VsmDbSplSpl32bit);
        }

        /// <summary>
        /// Converts symbol points that are stored in dB HL into the given graph type. The parameter
        /// hides the field of the same name, so callers decide the target scale.
        /// </summary>
        private ISymbolPoints HlSplConvert(ISymbolPoints curve, GraphType graphType)
        {
            return (ISymbolPoints)AudiogramHlSplConversion.HlSplCurveConversion(curve, GraphType.DbHl, graphType, HlSplConversionType.VsmDbSplSpl32bit);
        }

        /// <summary>
        /// Converts severity bands from dB HL into the current graphType field.
        /// </summary>
        private ISeverityBands HlSplConvert(ISeverityBands curve)
        {
            return (ISeverityBands)AudiogramHlSplConversion.HlSplCurveConversion(curve, GraphType.DbHl, graphType, HlSplConversionType.VsmDbSplSpl32bit);
        }

        /// <summary>
        /// Converts a live or recorded FFT curve from dB SPL into the current graph type, using the
        /// per-curve converter passed in.
        /// </summary>
        private IFftCurve HlSplConvert(IFftCurve curve, FftHlSplConversion converter)
        {
            return converter.CalculateCurve(curve, GraphType.DbSpl, graphType);
        }

        /// <summary>
        /// Currently only redraws the recorded FFT curves and their date labels.
        /// </summary>
        private void RefreshSpeechMappingView()
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "RefreshSpeechMappingView()");
            }

            UpdateRecordedFftCurves();
        }

        /// <summary>
        /// Copies the current view settings and overlay selection into the working fields. In
        /// on-top mode the dual-graph layout comes from the on-top settings and not from the normal
        /// view settings. Nothing is pushed to the control here: callers follow up with
        /// InitializeSpeechMappingProperties or GenerateConfigurationChangedEvents.
        /// </summary>
        protected virtual void LoadConfiguration()
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "LoadConfiguration()");
            }

            if (iRuntimeState.OnTopMode)
            {
                dualGraphView = configuration.SpeechMappingViewSettings.OnTopMode.DualGraphView;
            }
            else
            {
                dualGraphView = speechMappingView.DualGraphView;
            }
            viewMode = speechMappingView.ViewMode;
            graphType = speechMappingView.GraphType;

            showNormalAudiogramOverlay = currentOverlaySelection.NormalAudiogram;
            showPicturesOverlay = currentOverlaySelection.Pictures;
            showPersonalSpeechBananaOverlay = currentOverlaySelection.PersonalSpeechBanana;
            showSeverityOverlay = currentOverlaySelection.Severity;
            showSpeechBananaOverlay = currentOverlaySelection.SpeechBanana;
            showSpeechLettersOverlay = currentOverlaySelection.SpeechLetters;
            showUnusableAreaOverlay = currentOverlaySelection.UnheardArea;
            showVisibleSpeechOverlay = currentOverlaySelection.VisibleSpeech;

            liveCurveType = speechMappingView.CurveType;
            // The stored setting is scaled by ten, so a configured 7 becomes 70.
            vuMeterReferenceLevel = speechMappingView.VuMeterReferenceLevel * 10;
            liveCurveResolution = speechMappingView.FftResolutionCurves;
            displayLivePeakCurve = speechMappingView.DisplayLivePeakCurve;
            measurementType = speechMappingView.MeasurementType;
            broadbandCorrection = speechMappingView.BroadbandCorrection;
            showRecordedCurves = speechMappingView.ShowRecordedCurves;
        }

        /// <summary>
        /// Loads the configuration and pushes it straight onto the control. Each property is
        /// assigned only when it differs from the control's current value, so unchanged settings
        /// cause no setter work. This path is used at first setup and when on-top mode is turned
        /// on.
        /// </summary>
        private void InitializeSpeechMappingProperties()
        {
            LoadConfiguration();

            // Select all
            if (dualGraphView != speechMapping.DualGraphView)
                speechMapping.DualGraphView = dualGraphView;
            if (viewMode != speechMapping.GraphViewMode)
                speechMapping.GraphViewMode = viewMode;
            // A mono view cannot show both ears, so BinauralLR is stored in the runtime state as
            // Left. Left and Right are stored unchanged, and any other ear value leaves the
            // runtime state alone.
            if (viewMode == ViewMode.Mono)
            {
                if (measurementEar == EarStates.Left)
                {
                    iRuntimeState.CurrentEarSelection = EarStates.Left;
                }
                if (measurementEar == EarStates.Right)
                {
                    iRuntimeState.CurrentEarSelection = EarStates.Right;
                }
                if (measurementEar == EarStates.BinauralLR)
                {
                    iRuntimeState.CurrentEarSelection = EarStates.Left;
                }
            }

            if (graphType != speechMapping.GraphType)
                speechMapping.GraphType = graphType;

            if (showNormalAudiogramOverlay != speechMapping.NormalAudiogram)
                speechMapping.NormalAudiogram = showNormalAudiogramOverlay;
            if (showPicturesOverlay != speechMapping.Pictures)
                speechMapping.Pictures = showPicturesOverlay;
            if (showPersonalSpeechBananaOverlay != speechMapping.PersonalSpeechBanana)
                speechMapping.PersonalSpeechBanana = showPersonalSpeechBananaOverlay;
            if (showSeverityOverlay != speechMapping.Severity)
                speechMapping.Severity = showSeverityOverlay;
            if (showSpeechBananaOverlay != speechMapping.SpeechBanana)
                speechMapping.SpeechBanana = showSpeechBananaOverlay;
            if (showSpeechLettersOverlay != speechMapping.SpeechLetters)
                speechMapping.SpeechLetters = showSpeechLettersOverlay;
            if (showUnusableAreaOverlay != speechMapping.UnusableArea)
                speechMapping.UnusableArea = showUnusableAreaOverlay;
            if (showVisibleSpeechOverlay != speechMapping.VisibleSpeech)
                speechMapping.VisibleSpeech = showVisibleSpeechOverlay;
            if (liveCurveType != speechMapping.LiveCurveType)
                speechMapping.LiveCurveType = liveCurveType;
            if (liveCurveResolution != speechMapping.LiveCurveResolution)
                speechMapping.LiveCurveResolution = liveCurveResolution;
            if (vuMeterReferenceLevel != speechMapping.VuMeterReferenceLevel)
                speechMapping.VuMeterReferenceLevel = vuMeterReferenceLevel;
            if (measurementEar != speechMapping.MeasurementEar)
                speechMapping.MeasurementEar = measurementEar;
            if (measurementType != speechMapping.MeasurementType)
                speechMapping.MeasurementType = measurementType;
            // Recorded average and peak curves are exclusive. The pair is reset when it does not
            // already match the measurement type, for example Average ends with average shown and
            // peak hidden.
            if (measurementType == MeasurementSubType.Average)
            {
                if (speechMapping.ShowRecordedPeakCurves || !speechMapping.ShowRecordedAverageCurves)
                {
                    speechMapping.ShowRecordedPeakCurves = false;
                    speechMapping.ShowRecordedAverageCurves = true;
                }
            }

            if (measurementType == MeasurementSubType.Peak)
            {
                if (!speechMapping.ShowRecordedPeakCurves || speechMapping.ShowRecordedAverageCurves)
                {
                    speechMapping.ShowRecordedPeakCurves = true;
                    speechMapping.ShowRecordedAverageCurves = false;
                }
            }
        }

        /// <summary>
        /// Maps a physical ear to the graph side it uses. With dualGraphView set to LeftRight, the
        /// ear is returned unchanged. With any other layout, Left and Right are swapped, for
        /// example Left becomes Right. Values other than Left and Right pass through unchanged in
        /// both cases.
        /// </summary>
        private EarStates VirtualSide(EarStates side)
        {
            EarStates sideUsed;
            if (dualGraphView == BinauralMode.LeftRight)
            {
                switch (side)
                {
                    case EarStates.Left:
                        sideUsed = EarStates.Left;
                        break;
                    case EarStates.Right:
                        sideUsed = EarStates.Right;
                        break;
                    default:
                        sideUsed = side;
                        break;
                }
            }
            else
            {
                switch (side)
                {
                    case EarStates.Left:
                        sideUsed = EarStates.Right;
                        break;
                    case EarStates.Right:
                        sideUsed = EarStates.Left;
                        break;
                    default:
                        sideUsed = side;
                        break;
                }
            }
            return sideUsed;
        }

        /// <summary>
        /// Sends the configured pictures, converted to the current scale, to both graph sides,
        /// shown or hidden according to showPicturesOverlay.
        /// </summary>
        private void UpdatePictures()
        {
            ISymbolPoints tmp = configuration.ReadOnlyConfiguration.Pictures;
            speechMapping.UpdateAxisPictures(HlSplConvert(tmp, graphType), showPicturesOverlay, EarStates.Left);
            speechMapping.UpdateAxisPictures(HlSplConvert(tmp, graphType), showPicturesOverlay, EarStates.Right);
        }
        /// <summary>
        /// Sends the same converted pictures with visibility false to both sides. The HL and SPL
        /// menu items call it before the graph type changes, so pictures drawn on the old scale
        /// disappear.
        /// </summary>
        private void RemovePictures()
        {
            ISymbolPoints tmp = configuration.ReadOnlyConfiguration.Pictures;
            speechMapping.UpdateAxisPictures(HlSplConvert(tmp, graphType), false, EarStates.Left);
            speechMapping.UpdateAxisPictures(HlSplConvert(tmp, graphType), false, EarStates.Right);
        }

        /// <summary>
        /// Builds a severity band set from the configured overlay entries, keeping their
        /// boundaries, colour, headline and headline position. A null configuration list gives an
        /// empty set. The set is converted from dB HL to the current scale and sent to both sides.
        /// </summary>
        private void UpdateSeverity()
        {
            SeverityBands tmp = new SeverityBands(false, 8000);
            if (configuration.SeverityOverlay != null)
            {
                for (int i = 0; i < configuration.SeverityOverlay.Count; i++)
                {
                    tmp.Add(new SeverityBand(configuration.SeverityOverlay[i].LowerBoundary, configuration.SeverityOverlay[i].UpperBoundary, 8000, configuration.SeverityOverlay[i].Color, configuration.SeverityOverlay[i].HeadlinePosition.X, configuration.SeverityOverlay[i].HeadlinePosition.Y, configuration.SeverityOverlay[i].Headline));
                }
            }
            speechMapping.UpdateSeverityOverlay(HlSplConvert((ISeverityBands)tmp), showSeverityOverlay, EarStates.Left);
            speechMapping.UpdateSeverityOverlay(HlSplConvert((ISeverityBands)tmp), showSeverityOverlay, EarStates.Right);
        }

        /// <summary>
        /// Uses the stored overlay flag. UpdateUnusableAreaOverlay still forces the overlay off
        /// when it is not selected in currentOverlaySelection.
        /// </summary>
        private void UpdateUnusableArea()
        {
            UpdateUnusableAreaOverlays(showUnusableAreaOverlay);
        }

        /// <summary>
        /// Full redraw of the view. It returns at once while GetUi is still initializing, whose
        /// finally block clears the flag and calls this again. Otherwise it re-reads the audiogram
        /// data, rebuilds the graphs for the view mode, redraws both ears' audiograms and every
        /// overlay, refreshes the player slider, and invalidates the graphs.
        /// </summary>
        private void UpdateAll()
        {
            if (initializing)
            {
                return;
            }

            iAudiogramData = LogicSingleton.ServiceInterface.AudiogramData;

            OdsTrace.Instance.WriteVerbose(testModalityString + "UpdateAll !!!! THIS IS TIME CONSUMING !!!!");

            // Initialize viewMode
            speechMapping.InitializeAudiogramGraphs(viewMode);
            // Toolbar buttons reflect both the view mode and the measurement ear.
            speechMapping.UpdateViewModeToolbarButtons(viewMode, measurementEar);

            // Left Ear
            UpdateEntireAudiogram(iAudiogramData, EarStates.Left);

            // Right Ear
            UpdateEntireAudiogram(iAudiogramData, EarStates.Right);

            // Other graphics
            UpdateNormalAudiogramOverlay();
            // Overlays are rebuilt after the audiograms, so the unheard area and banana use the
            // freshly cleared graphs.
            UpdateSpeechBanana();
            UpdateSpeechLetters();
            UpdatePictures();
            UpdateSeverity();
            UpdateUnusableArea();

            // Reading playerConfiguration here creates the player configuration if it does not
            // exist yet.
            playerConfiguration.SetSlider();

            // Draw all
            if (viewMode == ViewMode.Mono)
            {
                // Mono view repaints only the measurement ear's graph. Binaural view repaints
                // both.
                speechMapping.InvalidateAudiogramGraph(measurementEar);
            }
            else
            {
                speechMapping.InvalidateAudiogramGraph(EarStates.BinauralLR);
            }
        }

        /// <summary>
        /// Redraws the recorded curves for the measurement ear only.
        /// </summary>
        private void UpdateRecordedFftCurves()
        {
            UpdateRecordedFftCurves(false);
        }
        /// <summary>
        /// Applies the broadband offset, hands the recorded curves to the control and sets the two
        /// date labels. Each label takes the first curve, in index order, that has valid data for
        /// its graph side through VirtualSide. The date is shown only if that curve is from before
        /// today: a curve from yesterday shows its date, one from today leaves the label empty.
        /// </summary>
        private void UpdateRecordedFftCurves(bool forceBinauralUpdate)
        {
            // The offsets are set on the data before the control reads it, so curves are drawn
            // already shifted.
            SetBroadBandCorrection(speechMappingView.BroadbandCorrection);

            // forceBinauralUpdate asks the control to refresh both sides, which the view-mode and
            // dual-graph changes need when the view becomes binaural.
            if (forceBinauralUpdate)
            {
                speechMapping.UpdateRecordedCurves(speechMappingData, EarStates.BinauralLR);
            }
            else
            {
                speechMapping.UpdateRecordedCurves(speechMappingData, measurementEar);
            }
            // First existing foundDate is shown
            speechMapping.DateLabelText1 = "";
            // Labels are cleared first, so they stay empty when no curve has valid data for a
            // side.
            speechMapping.DateLabelText2 = "";
            for (int i = 0; i < speechMappingData.Count; i++)
            {
                if (speechMappingData[i][VirtualSide(EarStates.Left)] != null && speechMappingData[i][VirtualSide(EarStates.Left)].Valid)
                {
                    if (DateTime.Compare(DateTime.Now.Date, speechMappingData[i].Legend.Timestamp.Date) > 0)
                    {
                        speechMapping.DateLabelText1 = speechMappingData[i].Legend.Timestamp.Date.ToShortDateString();
                        break;
                    }
                    speechMapping.DateLabelText1 = "";
                    break;
                }
            }

            for (int i = 0; i < speechMappingData.Count; i++)
            {
                if (speechMappingData[i][VirtualSide(EarStates.Right)] != null && speechMappingData[i][VirtualSide(EarStates.Right)].Valid)
                {
                    if (DateTime.Compare(DateTime.Now.Date, speechMappingData[i].Legend.Timestamp.Date) > 0)
                    {
                        speechMapping.DateLabelText2 = speechMappingData[i].Legend.Timestamp.Date.ToShortDateString();
                        break;
                    }
                    speechMapping.DateLabelText2 = "";
                    break;
                }
            }
            // READ-ONLY
            if (!RequestEditPermission(EarStates.Left) && !RequestEditPermission(EarStates.Right))
            {
                speechMapping.FftLegendWriteProtected = true;
            }
            else
            {
                speechMapping.FftLegendWriteProtected = false;
            }
        }

        /// <summary>
        /// Silent probe: returns false when the service throws ActionInUseException,
        /// ActionWriteProtedtedException or ActionNotSupportedException for this ear, otherwise
        /// true. Other exceptions are not caught.
        /// </summary>
        private bool RequestEditPermission(EarStates ear)
        {
            bool result = true;
            try
            {
                LogicSingleton.ServiceInterface.RequestEditingPermission(ear);
            }
            catch (ActionInUseException)
            {
                result = false;
            }
            catch (ActionWriteProtedtedException)
            {
                result = false;
            }
            catch (ActionNotSupportedException)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Remembers the clicked curve for delete and asks the control to highlight it for the
        /// reported ear.
        /// </summary>
        private void speechMapping_RecordedCurveSelectionEvent(object sender, RecordedCurveSelectedEventArgs e)
        {
            selectedCurve = e.curveNumber;
            speechMapping.SelectCurve(e.curveNumber, e.ear);
        }

        private void speechMapping_RecordedCurveDeleteEvent(object sender, RecordedCurveSelectedEventArgs e)
        {
            DeleteSelectedCurve();
        }

        /// <summary>
        /// Deletes the remembered curve after asking for edit permission. The ear is derived from
        /// which sides of the curve hold data: both sides give BinauralLR, one side gives that ear.
        /// Permission results Off or None cancel the deletion. The service deletion itself always
        /// uses BinauralLR and the curve's legend timestamp.
        /// </summary>
        private void DeleteSelectedCurve()
        {
            // The selected index is used as is. Only the "nothing selected" marker and an empty
            // collection stop the deletion here.
            if (selectedCurve != int.MaxValue && speechMappingData.Count > 0)
            {
                EarStates ear = EarStates.BinauralLR;
                if (speechMappingData[selectedCurve][EarStates.Left] != null && speechMappingData[selectedCurve][EarStates.Right] != null)
                {
                    ear = EarStates.BinauralLR;
                }
                else if (speechMappingData[selectedCurve][EarStates.Left] != null)
                {
                    ear = EarStates.Left;
                }
                else if (speechMappingData[selectedCurve][EarStates.Right] != null)
                {
                    ear = EarStates.Right;
                }
                // The index is copied before the permission call. That call can show a dialog and
                // create a new action, and events during it may change selectedCurve.
                int curveToDelete = selectedCurve;
                EarStates rval = RequestEditPermission(speechMapping, ear);
                if (rval != EarStates.Off && rval != EarStates.None)
                {
                    try
                    {
                        // Legend-text events raised while the control redraws during the deletion
                        // are ignored. The finally block clears the flag even if the service
                        // throws.
                        deletingCurve = true;
                        if (speechMappingData[curveToDelete].Legend != null)
                        {
                            LogicSingleton.ServiceInterface.DeleteFftCurve(speechMappingData[curveToDelete].Legend.Timestamp, EarStates.BinauralLR);
                        }
                    }
                    finally
                    {
                        deletingCurve = false;
                    }
                }
            }
        }

        /// <summary>
        /// Switches the runtime state into or out of on-top mode. Entering on-top mode with a mono
        /// on-top layout turns a binaural ear selection into Left. The overlay selection is re-read
        /// because it depends on the mode. Settings are re-applied, then leaving on-top redraws
        /// everything while entering pushes settings to the control.
        /// </summary>
        private void speechMapping_OnTopModeChangedEvent(object sender, EventArgs<bool> e)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "speechMapping_OnTopModeChangedEvent");
            }

            iRuntimeState.OnTopMode = e.Value;
            // Special for SpeechMapping, since runtimstate onTopmode is not known at startup
            if (e.Value == true)
            {
                if (configuration.SpeechMappingViewSettings.OnTopMode.ViewMode == ViewMode.Mono)
                {
                    if (measurementEar == EarStates.BinauralLR)
                    {
                        iRuntimeState.CurrentEarSelection = EarStates.Left;
                    }
                }
            }

            // Re-read after OnTopMode is set, since speechMappingView picks the selection for the
            // current mode.
            currentOverlaySelection = speechMappingView.CurrentOverlaySelection;

            GenerateConfigurationChangedEvents();

            if (e.Value == false)
            {
                UpdateAll();
            }
            else
            {
                InitializeSpeechMappingProperties();
            }
        }

        /// <summary>
        /// Minimizes or restores the main form together with the on-top window. The control gets
        /// focus back when the form is restored.
        /// </summary>
        void speechMapping_MinimizeFormEvent(object sender, EventArgs<bool> e)
        {
            LogicSingleton.MinimizeForm(e.Value, speechMapping.SpeechMappingOnTopWindow);
            if (!e.Value)
            {
                speechMapping.Focus();
            }
        }

        /// <summary>
        /// The main window shown again from on-top mode needs a full redraw.
        /// </summary>
        void speechMapping_onTopModeMainWindowDisplayedEvent(object sender, EventArgs e)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "speechMapping_onTopModeMainWindowDisplayedEvent");
            }

            UpdateAll();
        }

        private void ServiceInterface_DeviceObjectChanged(object sender, DeviceObjectEventArgs e)
        {
        }

        /// <summary>
        /// Handles device objects that arrive asynchronously. A LoadTubeCalibration value of true
        /// opens tube calibration and starts it, false closes it. A TubeCalibrationResult is
        /// forwarded to the dialog only while one exists and is not disposing or disposed.
        /// </summary>
        private void ServiceInterface_DeviceObjectChangedAsync(object sender, DeviceObjectEventArgs e)
        {
            switch (e.DeviceObjectId)
            {
                case DeviceObjectId.LoadTubeCalibration:
                    if ((bool)e.DeviceObject == true)
                    {
                        ProbeTubeCalib(true, true);
                    }
                    else
                    {
                        ProbeTubeCalib(false, false);
                    }
                    break;

                case DeviceObjectId.TubeCalibrationResult:
                    try
                    {
                        // Any exception from forwarding the result is swallowed, so a closing
                        // dialog cannot break the handler.
                        if (probeTubeCalib != null && !probeTubeCalib.Disposing && !probeTubeCalib.IsDisposed)
                        {
                            probeTubeCalib.TubeCalibrationComplete((TubeCalibrationResult)e.DeviceObject);
                        }
                    }
                    catch { }
                    break;
            }
        }
        private delegate void InvokeProbeTubeDelegate(bool start);

        /// <summary>
        /// show true opens tube calibration, but only when the speaker system is calibrated;
        /// otherwise a warning is shown. show false disposes an open dialog and clears the field.
        /// start is passed on as the dialog's AutoCalib setting.
        /// </summary>
        private void ProbeTubeCalib(bool show, bool start)
        {
            if (show)
            {
                if (LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.SpeakerCalibration.IsCalibrated)
                {
                    InvokeProbeTube(start);
                }
                else
                {
                    LogicSingleton.ShowWarningDialog(OdsResourceManager.Instance.GetString("strMakeSpeakerCalibration"), MessageBoxButtons.OK);
                }
            }
            else
            {
                if (probeTubeCalib != null && !probeTubeCalib.Disposing && !probeTubeCalib.IsDisposed)
                {
                    probeTubeCalib.Dispose();
                    probeTubeCalib = null;
                }
            }
        }

        /// <summary>
        /// Creates the tube-calibration dialog when there is none or it is disposed, then shows it
        /// owned by the on-top window in on-top mode or by the control otherwise. The prompt
        /// setting goes in by ref and the value that ShowTubeCalib leaves is saved back to the
        /// configuration.
        /// </summary>
        private void InvokeProbeTube(bool start)
        {
            if (probeTubeCalib == null || probeTubeCalib.IsDisposed)
            {
                probeTubeCalib = new ProbeTubeCalib(((IServiceBase)LogicSingleton.ServiceInterface).TubeCalibration, LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration);	
                probeTubeCalib.HelpNamespace = LogicSingleton.GetHelpFileNameAndPath();
                probeTubeCalib.HelpKeyword = HelpInfo.strHelpKeywordProbTubeCalibration;
            }

            probeTubeCalib.AutoCalib = start;
            bool tubeCalibrationPrompt = LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.TubeCalibrationPrompt;
            // Read before showing. If the dialog was not visible beforehand, it is disposed and
            // cleared as soon as ShowTubeCalib returns, so the next call creates a new one.
            bool wasNotVisible = !probeTubeCalib.Visible;

            probeTubeCalib.ShowTubeCalib(iRuntimeState.OnTopMode ? (IWin32Window)speechMapping.SpeechMappingOnTopWindow : speechMapping, ref tubeCalibrationPrompt);
            LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.TubeCalibrationPrompt = tubeCalibrationPrompt;

            if (wasNotVisible)
            {
                if (probeTubeCalib != null && !probeTubeCalib.Disposing && !probeTubeCalib.IsDisposed)
                {
                    probeTubeCalib.Dispose();
                    probeTubeCalib = null;
                }
            }
        }

        /// <summary>
        /// Runs the speaker-calibration wizard only when CheckSetup passes. The wizard pages are
        /// scaled by factor unless it is empty, which the caller passes when the display uses the
        /// 96 by 96 baseline.
        /// </summary>
        private void SpeakerCalib(IWin32Window owner, SizeF factor)
        {
            if (CheckSetup(speechMapping))
            {
                ConfigurationCalibration.SpeakerCalibrationWizard wizard = new ConfigurationCalibration.SpeakerCalibrationWizard(LogicSingleton.ServiceInterface.Configuration, LogicSingleton.ServiceInterface.PlayerControl, LogicSingleton.ServiceInterface);
                wizard.HelpNameSpace = LogicSingleton.GetHelpFileNameAndPath();
                wizard.HelpKeyWord = HelpInfo.strHelpKeywordCalibrationSpeakerSystem;
                ControlCollection pages = wizard.GetWizardPages(false);
                if (!factor.IsEmpty)
                {
                    pages.ScaleControls(factor);
                }
                SpeakerCalibrationWizard.ShowDialog(owner, pages, wizard);
            }
        }
        /// <summary>
        /// Builds the control and its state on the first call and returns the same control
        /// afterwards. Setup runs with initializing set, so UpdateAll calls made during it return
        /// early. The finally block clears the flag and always does one full UpdateAll, even when
        /// setup throws and the exception propagates.
        /// </summary>
        public ITestModalityUI GetUi()
        {
            OdsTrace.Instance.WriteInfo(testModalityString + "GetUi");

            if (speechMapping == null)
            {
                try
                {
                    initializing = true;

                    // Database access
                    vsmData = LogicSingleton.ServiceInterface.VsmData;
                    // The data, runtime-state and configuration references must be set before
                    // anything below, since EnableTestModality and the settings facade use them.
                    iAudiogramData = LogicSingleton.ServiceInterface.AudiogramData;
                    iLiveFftData = LogicSingleton.ServiceInterface.VsmData.LiveFftData;

                    // Get and set configuration interfaces
                    iRuntimeState = LogicSingleton.ServiceInterface.RuntimeState;
                    // The recorded collection and the settings facade are created before the
                    // control, which receives the facade in its constructor.
                    configuration = LogicSingleton.ServiceInterface.Configuration;

                    speechMappingData = vsmData[MeasurementType.Speechmapping];
                    speechMappingView = new SpeechViewSettings(LogicSingleton.ServiceInterface.RuntimeState, LogicSingleton.ServiceInterface.Configuration);

                    speechMapping = new BriteMex.Plugin.Vsm.UI.Components.SpeechMapping(LogicSingleton.ServiceInterface.RuntimeState.ConnectionState, speechMappingView, true, LogicSingleton.IsStandalone, LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration);
                    speechMapping.HelpNamespace = LogicSingleton.GetHelpFileNameAndPath();
                    speechMapping.HelpKeyword = HelpInfo.strHelpKeywordSpeechMapping;
                    // Taken before EnableTestModality, whose LoadConfiguration reads the overlay
                    // flags from it.
                    currentOverlaySelection = speechMappingView.CurrentOverlaySelection;

                    // First setup uses updateAll false: listeners and properties are set now and
                    // drawing waits for the finally block.
                    EnableTestModality(false);
                    
                    // Subscribed only after the first enable, so later AddEventListeners
                    // broadcasts for this modality call EnableTestModality(true).
                    LogicSingleton.AddEventListeners += new TestModalityEventHandler(LogicSingleton_AddEventListeners);

                    // These three subscriptions bypass eventContainer, so they survive RemoveAll
                    // while the view is inactive and are removed only in Dispose. The
                    // runtime-state handler therefore also sees changes while another modality is
                    // active.
                    speechMapping.GetControlPanel().ConnectActionChanged += new ConnectActionEventHandler(SpeechMapping_ConnectActionChanged);
                    speechMapping.ConnectionChangeRequest += new ConnectActionEventHandler(SpeechMapping_ConnectChangeRequest);
                    iRuntimeState.ConnectionStatesChanged += new ConnectionStatesEventHandler(iRuntimeState_ControlPanelConnectionChanged);
                    
                    // Event handlers for color changes (not configuration dependent values)
                    graphBackgroundColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.GraphBackground];
                    // Curve colours are read once here and passed along with each overlay or
                    // live-curve update.
                    demoLabelColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.DemoText];
                    demoPeriodLabelColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.DemoPeriodText];

                    liveAverageCurveColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurveAverage];
                    liveAverageCurveFillColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurveAverageFill];
                    barCurveColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurveBar];
                    liveFallingPeakCurveColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurvePeak];
                    livePeakCurveColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurvePeakFalling];
                    normalAudiogramCurveColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurveNormalAudiogram];
                    speechBananaColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurveSpeechBanana];
                    speechBananaFillColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurveSpeechBananaFill];
                    speechLettersColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurveSpeechLetters];
                    unheardAreaColor = LogicSingleton.ServiceInterface.Configuration.ReadOnlyConfiguration.GuiColors[GuiElement.CurveUnheardArea];

                    // Only the graph background and demo-label colours are pushed to the control
                    // directly. The demo label starts hidden.
                    speechMapping.GraphBackgroundColor = graphBackgroundColor;
                    speechMapping.DemoLabelColor = demoLabelColor;
                    speechMapping.DemoPeriodLabelColor = demoPeriodLabelColor;
                    speechMapping.ShowDemoLabel = false;

                    // Allowed ears are looked up for the modality the runtime state reports as
                    // current.
                    speechMapping.ValidEarstates = LogicSingleton.ServiceInterface.RuntimeState.ValidEarStates[iRuntimeState.CurrentTestModality];
            
                    // Every new control starts with the default overlay selection in the view
                    // settings.
                    speechMappingView.SetOverlaySelectionToDefault();

                    speechMapping.GetControlPanel().HelpNamespace = LogicSingleton.GetHelpFileNameAndPath();
                    speechMapping.GetControlPanel().HelpKeyword = HelpInfo.strHelpKeywordControlPanel;

                    // Measurement menu items start disabled until a connection reports Connected.
                    UpdateMeasurementMenuItemsEnabledState(false);
                    LogicSingleton.SetTestModalityLoaded(myType);
                }
                finally
                {
                    initializing = false;

                    UpdateAll();
                }
            }
            return speechMapping;
        }

        /// <summary>
        /// Reads whichever recorded-curve set matches the measurement type: average curves for
        /// Average, peak curves otherwise. Setting it changes the control only while recorded
        /// curves exist and the player is not stopped. It then shows the matching set, hides the
        /// other and redraws; otherwise the value is ignored.
        /// </summary>
        [Category("Misc"), Description("Get or set Show Recorded Curves property.")]
        public bool ShowRecordedCurves
        {
            get
            {
                if (speechMappingView.MeasurementType == MeasurementSubType.Average)
                {
                    return speechMapping.ShowRecordedAverageCurves;
                }
                else
                {
                    return speechMapping.ShowRecordedPeakCurves;
                }
            }
            set
            {
                if (speechMappingData.Count > 0 && LogicSingleton.ServiceInterface.PlayerControl.PlayingState != BriteMex.SoundUtility.PlayState.Stop)
                {
                    if (speechMappingView.MeasurementType == MeasurementSubType.Average)
                    {
                        speechMapping.ShowRecordedAverageCurves = value;
                        speechMapping.ShowRecordedPeakCurves = !value;
                        UpdateRecordedFftCurves();
                    }
                    else
                    {
                        speechMapping.ShowRecordedAverageCurves = !value;
                        speechMapping.ShowRecordedPeakCurves = value;
                        UpdateRecordedFftCurves();
                    }
                }
            }
        }

        /// <summary>
        /// Any change to the audiogram curve pair redraws the whole view.
        /// </summary>
        void Audiogram_AudiogramCurveSetPairChanged(object sender, EventArgs e)
        {
            UpdateAll();
        }

        private void speechMapping_AudiogramClick(object sender, AudiogramClickEventArgs e)
        {
        }

        /// <summary>
        /// Writes an edited legend text to the service, keyed by the curve's timestamp, and selects
        /// that curve. A write-protected action shows a warning and reloads the curves with
        /// ignoreLegendTextChangedEvent set, so the old text is restored without this handler
        /// running again. The finally block clears the flag in every case.
        /// </summary>
        private void speechMapping_LegendTextChangedEvent(object sender, FftLegendTextChangedEventArgs e)
        {

            // Edits raised during a refused-write reload or a deletion are dropped.
            if (ignoreLegendTextChangedEvent || deletingCurve)
            { 
                return; 
            }

            try
            {
                LogicSingleton.ServiceInterface.SetLegendText(speechMappingData[e.curveNumber].Legend.Timestamp, e.legendText);
                selectedCurve = e.curveNumber;
            }
            catch (ActionWriteProtedtedException)
            {
                LogicSingleton.ShowWarningDialog(OdsResourceManager.Instance.GetString("strActionWriteProtected"), MessageBoxButtons.OK);
                ignoreLegendTextChangedEvent = true;
                UpdateRecordedFftCurves();
            }
            finally
            {
                ignoreLegendTextChangedEvent = false;
            }
        }

        /// <summary>
        /// Only records the choice in the current overlay selection. This handler does not redraw
        /// anything itself.
        /// </summary>
        private void speechMapping_PicturesSelection_Changed(object sender, EventArgs<bool> e)
        {
            currentOverlaySelection.Pictures = e.Value;
        }

        private void speechMapping_SpeechBananaSelection_Changed(object sender, EventArgs<bool> e)
        {
            currentOverlaySelection.SpeechBanana = e.Value;
        }

        private void speechMapping_SpeechLettersSelection_Changed(object sender, EventArgs<bool> e)
        {
            currentOverlaySelection.SpeechLetters = e.Value;
        }

        private void speechMapping_SeveritySelection_Changed(object sender, EventArgs<bool> e)
        {
            currentOverlaySelection.Severity = e.Value;
        }

        private void speechMapping_NormalAudiogramSelection_Changed(object sender, EventArgs<bool> e)
        {
            currentOverlaySelection.NormalAudiogram = e.Value;
        }

        private void speechMapping_PersonalSpeechBananaSelection_Changed(object sender, EventArgs<bool> e)
        {
            currentOverlaySelection.PersonalSpeechBanana = e.Value;
        }

        private void speechMapping_UnusableAreaSelection_Changed(object sender, EventArgs<bool> e)
        {
            currentOverlaySelection.UnheardArea = e.Value;
        }

        private void speechMapping_VisibleSpeechSelection_Changed(object sender, EventArgs<bool> e)
        {
            currentOverlaySelection.VisibleSpeech = e.Value;
        }

        private void speechMapping_DefaultOverlaySettings_Click(object sender, EventArgs e)
        {
            // Resets the selection in the view settings, not only in the local copy.
            speechMappingView.SetOverlaySelectionToDefault();
        }

        private void speechMapping_OverlaySelectionChanged(object sender, EventArgs e)
        {
        }


        //ConnectionStateChanged
        void iRuntimeState_ConnectionStateChanged(object sender, ConnectionStateEventArgs e)
        {
            // Mirrors the device connection state into the control and panel, then acts on it.
            // Connected starts the player, enables media keys and menu items, syncs snapshot mode,
            // and offers tube calibration when the client changed and the prompt is set.
            // ConnectRequest and Disconnected stop a running player and disable the menu items.
            speechMapping.ConnnectionState = e.ConnectionState;
            speechMapping.GetControlPanel().Connected = e.ConnectionState;

            switch (e.ConnectionState)
            {
                case ConnectionState.Connected:
                    playerConfiguration.StartPlayer(speechMapping);
                    speechMapping.GetControlPanel().MediaKeysEnabled = true;
                    UpdateMeasurementMenuItemsEnabledState(true);

                    // Snapshot menu state is refreshed now that the player and its buttons exist.
                    // It changes only if the mode differs from the last seen value.
                    SpeechMappingMeasurementSettings_Changed(this, EventArgs.Empty);

                    // Hantera probeTube calibrationen nu om den ska visas
                    if (LogicSingleton.ClientChanged)
                    {
                        if (LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.TubeCalibrationPrompt)
                        {
                            ProbeTubeCalib(true, false);
                            // The client-changed flag is cleared only when the prompt was shown.
                            // When the prompt setting is off, the flag stays set.
                            LogicSingleton.ClientChanged = false;
                        }
                    }
                    break;

                case ConnectionState.ConnectRequest:
                    speechMapping.GetControlPanel().MediaKeysEnabled = false;
                    if (playerConfiguration.Started)
                    {
                        playerConfiguration.StopPlayer();
                        UpdateMeasurementMenuItemsEnabledState(false);
                    }
                    break;

                case ConnectionState.Disconnected:
                    speechMapping.GetControlPanel().MediaKeysEnabled = false;
                    if (playerConfiguration.Started)
                    {
                        playerConfiguration.StopPlayer();
                        UpdateMeasurementMenuItemsEnabledState(false);
                    }
                    // Hantera probeTube calibrationen nu om den ska visas
                    if (probeTubeCalib != null && !probeTubeCalib.Disposing && !probeTubeCalib.IsDisposed)
                    {
                        // An open calibration dialog is completed with a result made by casting
                        // -1, so it does not keep waiting after the link is lost.
                        probeTubeCalib.TubeCalibrationComplete((TubeCalibrationResult)(-1));
                    }
                    break;
            }
        }

        /// <summary>
        /// Setup check before connecting or calibrating. The base check must pass. A device with a
        /// non-empty Bluetooth address must be selected, otherwise the user may start the
        /// configuration wizard and the check fails. Last, the licence for this modality decides.
        /// The owner argument is not used; the control is always passed.
        /// </summary>
        protected override bool CheckSetup(IWin32Window owner)
        {
            if (base.CheckSetup(speechMapping) == false)
            {
                return false;
            }

            if (configuration.PersistedConfiguration.SelectedDevice == null || configuration.PersistedConfiguration.SelectedDevice.BluetoothAddress == "")
            {
                DialogResult result = LogicSingleton.ShowWarningDialog(string.Format(OdsResourceManager.Instance.GetString("strNoVsmDeviceDefined"), LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.SelectedDeviceTypeDisplayName) + "\r\n\r\n" + OdsResourceManager.Instance.GetString("strRunWizard"), MessageBoxButtons.OKCancel);
                if (result == DialogResult.OK)
                {
                    LogicSingleton.RequestConfigurationWizard();
                }
                return false;
            }
            return IsAuricalLicensed(iRuntimeState.CurrentTestModality, myType);
        }

        void iRuntimeState_ControlPanelConnectionChanged(object sender, ConnectionStatesEventArgs e)
        {
            // To make it only update one time when changed..
            if (LogicSingleton.ActiveTestmodality != myType && e.ConnectionStates == ConnectionStates.On)
            {
                // An On change is acted on only by the active modality, so several views do not
                // all open connections. Off changes are handled even when this view is inactive.
                return;
            }

            // Mirrors the panel state, then opens the connection for On or closes it without
            // removing listeners otherwise.
            speechMapping.GetControlPanel().ConnectionStates = e.ConnectionStates;

            if (e.ConnectionStates == ConnectionStates.On)
            {
                OpenConnection();
            }
            else
            {
                CloseConnection(false);
            }
        }

        /// <summary>
        /// Sets the measurement menu items for the connection state. When connected, record,
        /// repeat, snapshot mode, live and snapshot follow the player's signal buttons. Reset peak
        /// hold is enabled only while playing, and clear all and start only while stopped. When not
        /// connected, every item listed here is disabled.
        /// </summary>
        private void UpdateMeasurementMenuItemsEnabledState(bool controlPanelConnected)
        {
            if (controlPanelConnected)
            {
                speechMapping.mergeMenu.speechMappingMnuMeasurementRecord.Enabled = playerConfiguration.signal.RecordBtnEnabled;
                speechMapping.mergeMenu.speechMappingMnuMeasurementRepeat.Enabled = playerConfiguration.signal.RepeatPlayingButtonEnabled;
                speechMapping.mergeMenu.speechMappingMnuMeasurementSnapshotMode.Enabled = playerConfiguration.signal.PlayPauseBtnEnabled;
                speechMapping.mergeMenu.speechMappingMnuMeasurementSimulate.Enabled = true;
                // Any state other than Stop, including Pause, counts as playing here.
                if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState != BriteMex.SoundUtility.PlayState.Stop)
                {
                    speechMapping.mergeMenu.speechMappingMnuMeasurementResetPeakHold.Enabled = true;
                    speechMapping.mergeMenu.speechMappingMnuMeasurementClearAllCurves.Enabled = false;
                    speechMapping.mergeMenu.speechMappingMnuMeasurementStart.Enabled = false;
                }
                else
                {
                    speechMapping.mergeMenu.speechMappingMnuMeasurementResetPeakHold.Enabled = false;
                    speechMapping.mergeMenu.speechMappingMnuMeasurementClearAllCurves.Enabled = true;
                    speechMapping.mergeMenu.speechMappingMnuMeasurementStart.Enabled = playerConfiguration.signal.PlayPauseBtnEnabled;
                }
                speechMapping.mergeMenu.speechMappingMnuMeasurementFile.Enabled = true;
                speechMapping.mergeMenu.speechMappingMnuMeasurementCdPlayer.Enabled = true;

                speechMapping.mergeMenu.speechMappingMnuMeasurementLive.Enabled = playerConfiguration.signal.LiveEnabled;

                speechMapping.mergeMenu.speechMappingMnuMeasurementRecording.Enabled = true;
                speechMapping.mergeMenu.speechMappingMnuMeasurementSnapshot.Enabled = playerConfiguration.signal.PlayPauseBtnEnabled && playerConfiguration.signal.SnapshotMode;
            }
            else
            {
                speechMapping.mergeMenu.speechMappingMnuMeasurementStart.Enabled = false;
                speechMapping.mergeMenu.speechMappingMnuMeasurementRecord.Enabled = false;
                speechMapping.mergeMenu.speechMappingMnuMeasurementRepeat.Enabled = false;
                speechMapping.mergeMenu.speechMappingMnuMeasurementSnapshot.Enabled = false;
                speechMapping.mergeMenu.speechMappingMnuMeasurementSnapshotMode.Enabled = false;
                speechMapping.mergeMenu.speechMappingMnuMeasurementSimulate.Enabled = false;
                speechMapping.mergeMenu.speechMappingMnuMeasurementResetPeakHold.Enabled = false;
                speechMapping.mergeMenu.speechMappingMnuMeasurementClearAllCurves.Enabled = false;
                speechMapping.mergeMenu.speechMappingMnuMeasurementFile.Enabled = false;
                speechMapping.mergeMenu.speechMappingMnuMeasurementCdPlayer.Enabled = false;

                speechMapping.mergeMenu.speechMappingMnuMeasurementLive.Enabled = false;
                speechMapping.mergeMenu.speechMappingMnuMeasurementRecording.Enabled = false;
            }
        }

        /// <summary>
        /// A failed connection closes everything and turns auto-connect off, so the next enable
        /// does not retry on its own.
        /// </summary>
        void ServiceInterface_ConnectionFailed(object sender, EventArgs e)
        {
            CloseConnection(false);
            LogicSingleton.ControlPanelAutoConnect = false;
        }

        /// <summary>
        /// Ends the device connection with the action that fits its state: Close when connected,
        /// Disconnect when requesting or already disconnected. It then stops a running player,
        /// optionally drops the listeners, and disables the measurement menu items.
        /// </summary>
        private void CloseConnection(bool removeListeners)
        {
            LogicSingleton.ServiceInterface.ConnectionFailedSync -= ServiceInterface_ConnectionFailed;

            if (LogicSingleton.ServiceInterface.RuntimeState.ConnectionState == ConnectionState.Connected)
            {
                LogicSingleton.ServiceInterface.Connect(ConnectAction.Close, null);
            }
            else if (LogicSingleton.ServiceInterface.RuntimeState.ConnectionState == ConnectionState.ConnectRequest)
            {
                LogicSingleton.ServiceInterface.Connect(ConnectAction.Disconnect, null);
            }
            else if (LogicSingleton.ServiceInterface.RuntimeState.ConnectionState == ConnectionState.Disconnected)
            {
                LogicSingleton.ServiceInterface.Connect(ConnectAction.Disconnect, null);
            }
            // The field is tested first so that closing never creates a player configuration.
            if (localPlayerConfiguration != null && playerConfiguration.Started)
            {
                playerConfiguration.StopPlayer();
            }
            if (removeListeners)
            {
                RemoveEventListeners();
            }
            UpdateMeasurementMenuItemsEnabledState(false);
        }

        /// <summary>
        /// Connects to the selected device after CheckSetup. It returns false only when the setup
        /// check fails; otherwise it returns true whether or not the connection came up. The player
        /// is restarted only if the service then reports Connected, and the panel always shows the
        /// resulting state.
        /// </summary>
        private bool OpenConnection()
        {
            if (LogicSingleton.ServiceInterface.RuntimeState.ConnectionState == ConnectionState.Connected)
            {
                UpdateMeasurementMenuItemsEnabledState(true);
            }

            if (CheckSetup(speechMapping) == false)
            {
                speechMapping.GetControlPanel().Connected = ConnectionState.Disconnected;
                UpdateMeasurementMenuItemsEnabledState(false);
                return false;
            }

            // A running player is stopped before reconnecting, and its menu items are disabled
            // until Connected is reported.
            if (playerConfiguration.Started)
            {
                playerConfiguration.StopPlayer();
                UpdateMeasurementMenuItemsEnabledState(false);
            }

            // Failure reporting is subscribed for this attempt. EnableTestModality,
            // CloseConnection and the connect-action handler remove it again.
            LogicSingleton.ServiceInterface.ConnectionFailedSync += new EventHandler(ServiceInterface_ConnectionFailed);

            if (LogicSingleton.ServiceInterface.FirmwareUpgradeInterface != null)
            {
                LogicSingleton.ServiceInterface.FirmwareUpgradeInterface.NewFirmwareAvailableSync += new NewFWAvailableCommonEventHandler(DongleFirmwareUpgradeLaunch);
            }

            // SetDevice prior to Connecting is necessary ..
            LogicSingleton.ServiceInterface.SelectedDevice = LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.SelectedDevice;

            // StartComm
            if (LogicSingleton.ServiceInterface.RuntimeState.ConnectionState == ConnectionState.Disconnected)
            {
                // Connect is attempted only from Disconnected. During ConnectRequest or Connected
                // the service is left alone.
                try
                {
                    LogicSingleton.ServiceInterface.Connect(ConnectAction.Connect, speechMapping);
                }
                catch (Exception deb)
                {
                    // When the device is not found, the dialog is owned by the on-top window in
                    // on-top mode. Yes clears the volatile device restriction and retries, No
                    // retries with the setting unchanged, and any other answer stops trying. Every
                    // other exception is rethrown to the caller.
                    if (deb is NoOTOairFoundException)
                    {
                        if (iRuntimeState.OnTopMode)
                        {
                            new DialogResultEventArgs(DialogResult.None);
                            DialogResult result = ShowNoOtoairFoundDialog(speechMapping.SpeechMappingOnTopWindow);
                            if (result == DialogResult.Yes || result == DialogResult.No)
                            {
                                if (result == DialogResult.Yes)
                                {
                                    configuration.PersistedConfiguration.UseOnlyOTOairVolatile = false;
                                }
                                OpenConnection();
                            }
                        }
                        else
                        {
                            new DialogResultEventArgs(DialogResult.None);
                            DialogResult result = ShowNoOtoairFoundDialog(speechMapping);
                            if (result == DialogResult.Yes || result == DialogResult.No)
                            {
                                if (result == DialogResult.Yes)
                                {
                                    configuration.PersistedConfiguration.UseOnlyOTOairVolatile = false;
                                }
                                OpenConnection();
                            }
                        }
                    }
                    else
                    {
                        throw deb;
                    }
                }
            }

            if (LogicSingleton.ServiceInterface.RuntimeState.ConnectionState == ConnectionState.Connected)
            {
                playerConfiguration.StartPlayer(speechMapping);
            }
            speechMapping.GetControlPanel().Connected = LogicSingleton.ServiceInterface.RuntimeState.ConnectionState;

            // The dongle firmware handler is attached only around the connect call above and
            // removed once the attempt is over.
            if (LogicSingleton.ServiceInterface.FirmwareUpgradeInterface != null)
            {
                LogicSingleton.ServiceInterface.FirmwareUpgradeInterface.NewFirmwareAvailableSync -= new NewFWAvailableCommonEventHandler(DongleFirmwareUpgradeLaunch);
            }

            return true;
        }

        /// <summary>
        /// Shows the device-not-found dialog modally on the given owner and returns the user's
        /// answer. The dialog can start the device-selection wizard in advanced mode while it is
        /// open.
        /// </summary>
        public DialogResult ShowNoOtoairFoundDialog(IWin32Window owner)
        {
            NoOtoairDialog dialog = new NoOtoairDialog();
            dialog.LaunchDeviceSelectionWizard += new EventHandler(noOtoairDialog_LaunchDeviceSelectionWizard);
            DialogResult dialogResult = dialog.ShowDialog(owner);
            GC.Collect();
            return dialogResult;
        }

        void noOtoairDialog_LaunchDeviceSelectionWizard(object sender, EventArgs e)
        {
            LaunchDeviceSelectionWizard(true);
        }

        /// <summary>
        /// Handles the panel's disconnect request. If already connected, the connection is closed
        /// with listeners removed and false is returned. Otherwise a running player is stopped, the
        /// pending attempt is disconnected, the panel is told to abort, and true is returned.
        /// </summary>
        private bool AbortConnecting()
        {
            if (LogicSingleton.ServiceInterface.RuntimeState.ConnectionState == ConnectionState.Connected)
            {
                CloseConnection(true);
                return false;
            }
            if (playerConfiguration.Started)
            {
                playerConfiguration.StopPlayer();
                UpdateMeasurementMenuItemsEnabledState(false);
            }
            LogicSingleton.ServiceInterface.ConnectionFailedSync -= ServiceInterface_ConnectionFailed;
            LogicSingleton.ServiceInterface.Connect(ConnectAction.Disconnect, speechMapping);
            speechMapping.GetControlPanel().AbortConnecting(true);
            return true;
        }


        /// <summary>
        /// Runs the dongle firmware upgrade wizard, modal on the control, for the firmware offered
        /// in the event.
        /// </summary>
        private void DongleFirmwareUpgradeLaunch(object sender, NewFWAvailableCommonEventArgs e)
        {

            FwUpgradeCommonWizard wizard = new FwUpgradeCommonWizard(LogicSingleton.ServiceInterface.FirmwareUpgradeInterface.FirmwareUpgradeObject(), e, BriteMex.Drivers.BTSerial.OTOairDongle, false);
            GenericWizard.ShowDialog(speechMapping, wizard.GetWizardPages(false, LogicSingleton.GetHelpFileNameAndPath(), HelpInfo.strHelpKeywordOTOairFirmwareUpgrade, ""), string.Format(OdsResourceManager.Instance.GetString("strDongleUpgradeDescription"), BriteMex.Drivers.BTSerial.OTOairDongle), 0, 0);
        }


        /// <summary>
        /// Applies a new measurement ear from the control or the runtime state. BinauralLR switches
        /// the view settings to binaural. The view is then fully redrawn, and in mono view the
        /// recorded curves are refreshed for the new ear.
        /// </summary>
        private void speechMapping_EarSelectionChanged(object sender, EventArgs<EarStates> e)
        {
            measurementEar = e.Value;

            speechMapping.MeasurementEar = measurementEar;
            if (measurementEar == EarStates.BinauralLR)
            {
                speechMappingView.ViewMode = ViewMode.Bin;
            }
            UpdateAll();

            // Update FftCurves if mono mode
            if (viewMode == ViewMode.Mono)
            {
                UpdateRecordedFftCurves();
            }
        }

        /// <summary>
        /// Runtime-state ear changes take the same path as the control's own ear events.
        /// </summary>
        private void iRuntimeState_EarSelectionChanged(object sender, EarSelectionEventArgs e)
        {
            speechMapping_EarSelectionChanged(sender, new EventArgs<EarStates>(e.EarSelection));
        }

        /// <summary>
        /// Connect from the panel syncs the ear, refreshes the view, enables auto-connect and opens
        /// the connection. Disconnect aborts the attempt or closes an open link. In both cases the
        /// failure handler is dropped first, so OpenConnection leaves a single subscription.
        /// </summary>
        void SpeechMapping_ConnectActionChanged(object sender, ConnectActionEventArgs e)
        {
            if (e.ConnectAction == ConnectAction.Connect)
            {
                // The ear must be set before OpenConnection starts the player and live data can
                // arrive.
                measurementEar = iRuntimeState.CurrentEarSelection;	// Set this to avoid null issues in this class before connected..
                speechMapping.RefreshView();

                LogicSingleton.ServiceInterface.ConnectionFailedSync -= ServiceInterface_ConnectionFailed;
                LogicSingleton.ControlPanelAutoConnect = true;
                OpenConnection();
            }
            else if (e.ConnectAction == ConnectAction.Disconnect)
            {
                LogicSingleton.ServiceInterface.ConnectionFailedSync -= ServiceInterface_ConnectionFailed;
                AbortConnecting();
            }
        }

        /// <summary>
        /// Forwards the requested panel state, On for Connect and Off otherwise, to LogicSingleton,
        /// first as a request and then as the set state.
        /// </summary>
        void SpeechMapping_ConnectChangeRequest(object sender, ConnectActionEventArgs e)
        {
            LogicSingleton.RequestConnectionStateChange(e.ConnectAction == ConnectAction.Connect ? ConnectionStates.On : ConnectionStates.Off);
            LogicSingleton.SetControlPanelConnectionState(e.ConnectAction == ConnectAction.Connect ? ConnectionStates.On : ConnectionStates.Off, speechMapping);
        }


        /// <summary>
        /// Wraps the new play state and handles it at once on the calling thread.
        /// </summary>
        void PlayerControl_PlayStateChanged(object sender, EventArgs<BriteMex.SoundUtility.PlayState> e)
        {
            AsyncPlayerControl_PlayStateChanged(sender, new PlayStateEventArgs(e.Value));
        }

        /// <summary>
        /// The live sound-source item follows the runtime state's live-source availability.
        /// </summary>
        void RuntimeState_LiveSourceEnableChanged(object sender, BoolEventArgs e)
        {
            speechMapping.mergeMenu.speechMappingMnuMeasurementLive.Enabled = e.State;
        }

        /// <summary>
        /// These player handlers expect EventArgs&lt;bool&gt;. Any other argument type makes the
        /// cast throw.
        /// </summary>
        void playerConfiguration_CheckBoxRepeatEnabledChanged(object sender, EventArgs e)
        {
            speechMapping.mergeMenu.speechMappingMnuMeasurementRepeat.Enabled = ((EventArgs<bool>)e).Value;
        }

        void playerConfiguration_CheckBoxSnapshotModeEnabledChanged(object sender, EventArgs e)
        {
            speechMapping.mergeMenu.speechMappingMnuMeasurementSnapshotMode.Enabled = ((EventArgs<bool>)e).Value;
        }

        /// <summary>
        /// The player's snapshot button uses the same logic as the snapshot menu item.
        /// </summary>
        void playerConfiguration_SnapshotClick(object sender, EventArgs e)
        {
            speechMapping_MnuMeasurementSnapshot_Click(sender, e);
        }

        void playerConfiguration_ButtonSignalRecordingEnabledChanged(object sender, EventArgs e)
        {
            speechMapping.mergeMenu.speechMappingMnuMeasurementRecord.Enabled = playerConfiguration.signal.RecordBtnEnabled;
        }

        void playerConfiguration_ButtonSignalPlayPauseEnabledChanged(object sender, EventArgs e)
        {
            speechMapping.mergeMenu.speechMappingMnuMeasurementStart.Enabled = playerConfiguration.signal.PlayPauseBtnEnabled;
            speechMapping.mergeMenu.speechMappingMnuMeasurementSnapshot.Enabled = playerConfiguration.signal.PlayPauseBtnEnabled;
        }

        /// <summary>
        /// Stores the player's snapshot checkbox in the configuration. The configuration Changed
        /// event then syncs the menu through SpeechMappingMeasurementSettings_Changed.
        /// </summary>
        void playerConfiguration_CheckBoxSnapshotModeChanged(object sender, EventArgs e)
        {
            LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode = ((EventArgs<bool>)e).Value;
        }

        /// <summary>
        /// Adjusts the view to the player state. Start resets zoom, hides recorded curves unless
        /// they should stay visible, and disables snapshot outside snapshot mode. Stop, unless the
        /// player itself stopped to restart, removes live curves on both sides and shows recorded
        /// curves again, then resets zoom and VU meters and clears the restart flag. Menus are
        /// recomputed for every state.
        /// </summary>
        private void AsyncPlayerControl_PlayStateChanged(object sender, PlayStateEventArgs e)
        {
            switch (e.NewState)
            {
                case BriteMex.SoundUtility.PlayState.Start:
                    speechMapping.ResetZoom();
                    speechMapping.HideRecordedCurves = !showRecordedCurves;

                    if (!LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode)
                    {
                        speechMapping.mergeMenu.speechMappingMnuMeasurementSnapshot.Enabled = false;
                    }
                    if (!showRecordedCurves)
                    {
                        UpdateRecordedFftCurves();
                    }
                    break;

                case BriteMex.SoundUtility.PlayState.Stop:
                    // playerStopStartInitiated marks a stop that the player configuration starts
                    // itself before playing again. The live curves then stay and only the flag is
                    // cleared below.
                    if (!playerStopStartInitiated)
                    {
                        RemoveLiveCurves(EarStates.BinauralLR);
                        speechMapping.HideRecordedCurves = false;
                        speechMapping.InvalidateAudiogramGraph(EarStates.BinauralLR);
                    }
                    speechMapping.ResetZoom();
                    speechMapping.mergeMenu.speechMappingMnuMeasurementSnapshot.Enabled = true;

                    speechMapping.UpdateVuMeter(0, EarStates.Right);
                    speechMapping.UpdateVuMeter(0, EarStates.Left);
                    playerStopStartInitiated = false;
                    break;

                case BriteMex.SoundUtility.PlayState.Pause:
                    break;
            }

            // Menus count as connected only when the panel is on and the device link is Connected.
            UpdateMeasurementMenuItemsEnabledState((LogicSingleton.ControlPanelConnectionState == ConnectionStates.On && LogicSingleton.ServiceInterface.RuntimeState.ConnectionState == ConnectionState.Connected));
            EnableMeasurementDependentMenuItems((LogicSingleton.ControlPanelConnectionState == ConnectionStates.On && LogicSingleton.ServiceInterface.RuntimeState.ConnectionState == ConnectionState.Connected));
        }

        /// <summary>
        /// Tube calibration from the menu and toolbar is offered only when enabled, which callers
        /// pass as the connected state.
        /// </summary>
        public void EnableMeasurementDependentMenuItems(bool enable)
        {
            speechMapping.mergeMenu.speechMappingMnuToolsCalibrationTube.Enabled = enable;
            speechMapping.tubeCalibrationToolBarButton.Enabled = enable;
        }

        // Repeat playing
        private void PlayerControl_RepeatPlayingChanged(object sender, EventArgs<bool> e)
        {
            // The tick is read back from the player instead of the event value, so it shows the
            // player's actual setting.
            speechMapping.mergeMenu.speechMappingMnuMeasurementRepeat.Checked = LogicSingleton.ServiceInterface.PlayerControl.RepeatPlaying;
        }

        // Soundsource
        private void PlayerControl_SoundSourceSelectionChanged(object sender, EventArgs<SoundSource> e)
        {
            // All source items are cleared and only the matching one is ticked. A value outside
            // these four leaves none ticked.
            speechMapping.mergeMenu.speechMappingMnuMeasurementFile.Checked = false;
            speechMapping.mergeMenu.speechMappingMnuMeasurementCdPlayer.Checked = false;
            speechMapping.mergeMenu.speechMappingMnuMeasurementLive.Checked = false;
            speechMapping.mergeMenu.speechMappingMnuMeasurementRecording.Checked = false;

            switch (e.Value)
            {
                case SoundSource.File:
                    speechMapping.mergeMenu.speechMappingMnuMeasurementFile.Checked = true;
                    break;
                case SoundSource.Cd:
                    speechMapping.mergeMenu.speechMappingMnuMeasurementCdPlayer.Checked = true;
                    break;
                case SoundSource.Live:
                    speechMapping.mergeMenu.speechMappingMnuMeasurementLive.Checked = true;
                    break;
                case SoundSource.Recording:
                    speechMapping.mergeMenu.speechMappingMnuMeasurementRecording.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Any severity configuration change triggers a full redraw, which rebuilds the severity
        /// bands.
        /// </summary>
        private void SeverityOverlay_SeverityOverlayDataChanged(object sender, EventArgs e)
        {
            UpdateAll();
        }

        /// <summary>
        /// View settings changed: changed values are pushed to the control and the whole view is
        /// redrawn.
        /// </summary>
        protected void configuration_SpeechMappingViewSettingsChanged(object sender, EventArgs e)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "configuration_HlsViewSettingsChanged");
            }

            GenerateConfigurationChangedEvents();
            UpdateAll();
        }

        /// <summary>
        /// Loads the configuration and calls a …_Changed method for each value that differs from
        /// its Old copy, then saves every current value as Old. The layout is handled first, then
        /// view mode and graph type, then overlays, then the curve settings. Calling it twice in a
        /// row fires nothing the second time.
        /// </summary>
        private void GenerateConfigurationChangedEvents()
        {
            // Update apply configuration parameters from config Singleton
            LoadConfiguration();

            // Generate Events when a parameter stored in the configuration class is changed
            if (dualGraphView != dualGraphViewOld)
            {
                // Layout comes first, because the view-mode and graph-type handlers redraw
                // recorded curves using the layout through VirtualSide.
                dualGraphView_Changed(dualGraphView);
            }
            if (viewMode != viewModeOld)
            {
                ViewMode_Changed(viewMode);
            }
            if (graphType != graphTypeOld)
            {
                GraphType_Changed(graphType);
            }

            if (showNormalAudiogramOverlay != showNormalAudiogramOverlayOld)
            {
                showNormalAudiogramOverlay_Changed(showNormalAudiogramOverlay);
            }
            if (showPicturesOverlay != showPicturesOverlayOld)
            {
                showPicturesOverlay_Changed(showPicturesOverlay, graphType);
            }
            if (showPersonalSpeechBananaOverlay != showPersonalSpeechBananaOverlayOld)
            {
                showPersonalSpeechBananaOverlay_Changed(showPersonalSpeechBananaOverlay);
            }
            if (showSeverityOverlay != showSeverityOverlayOld)
            {
                showSeverityOverlay_Changed(showSeverityOverlay);
            }
            if (showSpeechBananaOverlay != showSpeechBananaOverlayOld)
            {
                showSpeechBananaOverlay_Changed(showSpeechBananaOverlay);
            }
            if (showSpeechLettersOverlay != showSpeechLettersOverlayOld)
            {
                showSpeechLettersOverlay_Changed(showSpeechLettersOverlay, graphType);
            }
            if (showUnusableAreaOverlay != showUnusableAreaOverlayOld)
            {
                showUnusableAreaOverlay_Changed(showUnusableAreaOverlay);
            }
            if (showVisibleSpeechOverlay != showVisibleSpeechOverlayOld)
            {
                showVisibleSpeechOverlay_Changed(showVisibleSpeechOverlay);
            }

            if (liveCurveType != liveCurveTypeOld)
            {
                liveCurveType_Changed(liveCurveType);
            }

            if (liveCurveResolution != liveCurveResolutionOld)
            {
                liveCurveResolution_Changed(liveCurveResolution);
            }

            if (vuMeterReferenceLevel != vuMeterReferenceLevelOld)
            {
                vuMeterReferenceLevel_Changed(vuMeterReferenceLevel);
            }

            if (displayLivePeakCurve != displayLivePeakCurveOld)
            {
                displayLivePeakCurve_Changed(displayLivePeakCurve);
            }

            if (measurementType != measurementTypeOld)
            {
                measurementType_Changed(measurementType);
            }

            if (broadbandCorrection != broadbandCorrectionOld)
            {
                broadbandCorrection_Changed(broadbandCorrection);
            }

            if (showRecordedCurves != showRecordedCurvesOld)
            {
                showRecordedCurves_Changed(showRecordedCurves);
            }

            // Save overlaystates
            showNormalAudiogramOverlayOld = showNormalAudiogramOverlay;
            // The Old copies are written only after every comparison, so one changed value cannot
            // hide another.
            showPicturesOverlayOld = showPicturesOverlay;
            showPersonalSpeechBananaOverlayOld = showPersonalSpeechBananaOverlay;
            showSeverityOverlayOld = showSeverityOverlay;
            showSpeechBananaOverlayOld = showSpeechBananaOverlay;
            showSpeechLettersOverlayOld = showSpeechLettersOverlay;
            showUnusableAreaOverlayOld = showUnusableAreaOverlay;
            showVisibleSpeechOverlayOld = showVisibleSpeechOverlay;

            // Save configuration states
            viewModeOld = viewMode;
            graphTypeOld = graphType;
            liveCurveTypeOld = liveCurveType;
            liveCurveResolutionOld = liveCurveResolution;
            vuMeterReferenceLevelOld = vuMeterReferenceLevel;
            displayLivePeakCurveOld = displayLivePeakCurve;
            dualGraphViewOld = dualGraphView;
            measurementTypeOld = measurementType;
            broadbandCorrectionOld = broadbandCorrection;
            showRecordedCurvesOld = showRecordedCurves;
        }

        /// <summary>
        /// Only switches the pictures overlay on the control. The pictures themselves are rebuilt
        /// by UpdatePictures during UpdateAll.
        /// </summary>
        private void showPicturesOverlay_Changed(bool state, GraphType graphType)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showPicturesOverlay_Changed: " + state);
            }
            speechMapping.Pictures = state;
        }

        /// <summary>
        /// Fetches the speech banana for each ear from the service, the normal one when the
        /// personal banana overlay is off and the personal one when it is on. Each is converted to
        /// the current scale and sent to its side, drawn only when the banana overlay is shown.
        /// </summary>
        private void UpdateSpeechBanana()
        {
            bool showNormal;
            if (showPersonalSpeechBananaOverlay == false)
            {
                showNormal = true;
            }
            else
            {
                showNormal = false;
            }
            IToneAudiogramCurve tmp = LogicSingleton.ServiceInterface.GetSpeechBanana(showNormal, EarStates.Left);

            speechMapping.UpdateSpeechBananaOverlay((IToneAudiogramCurve)HlSplConvert(tmp), speechBananaColor, speechBananaFillColor, showSpeechBananaOverlay, EarStates.Left);

            if (showPersonalSpeechBananaOverlay == false)
            {
                showNormal = true;
            }
            else
            {
                showNormal = false;
            }

            tmp = LogicSingleton.ServiceInterface.GetSpeechBanana(showNormal, EarStates.Right);

            speechMapping.UpdateSpeechBananaOverlay((IToneAudiogramCurve)HlSplConvert(tmp), speechBananaColor, speechBananaFillColor, showSpeechBananaOverlay, EarStates.Right);
        }

        private void showSpeechBananaOverlay_Changed(bool state)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showSpeechBananaOverlay_Changed: " + state);
            }
            speechMapping.SpeechBanana = state;
        }

        /// <summary>
        /// Same choice as UpdateSpeechBanana: normal speech letters unless the personal banana
        /// overlay is on. The letters are fetched per ear, converted to graphType and sent to each
        /// side with the letters overlay flag.
        /// </summary>
        private void UpdateSpeechLetters()
        {
            bool showNormal = true;

            if (showPersonalSpeechBananaOverlay == false)
            {
                showNormal = true;
            }
            else
            {
                showNormal = false;
            }
            ISymbolPoints tmp = LogicSingleton.ServiceInterface.GetSpeechLetters(showNormal, EarStates.Left);

            if (showPersonalSpeechBananaOverlay == false)
            {
                showNormal = true;
            }
            else
            {
                showNormal = false;
            }
            speechMapping.UpdateSpeechLettersOverlay((ISymbolPoints)HlSplConvert(tmp, graphType), speechLettersColor, showSpeechLettersOverlay, EarStates.Left);

            tmp = LogicSingleton.ServiceInterface.GetSpeechLetters(showNormal, EarStates.Right);
            speechMapping.UpdateSpeechLettersOverlay((ISymbolPoints)HlSplConvert(tmp, graphType), speechLettersColor, showSpeechLettersOverlay, EarStates.Right);
        }

        private void showSpeechLettersOverlay_Changed(bool state, GraphType graphType)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showSpeechLettersOverlay_Changed: " + state);
            }
            speechMapping.SpeechLetters = state;
        }

        private void showSeverityOverlay_Changed(bool state)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showSeverityOverlay_Changed: " + state);
            }
            speechMapping.Severity = state;
        }

        /// <summary>
        /// The normal air-conduction audiogram is converted to the current scale and drawn with its
        /// colour when the overlay is on.
        /// </summary>
        private void UpdateNormalAudiogramOverlay()
        {
            speechMapping.UpdateNormalAudiogramOverlay((IToneAudiogramCurve)HlSplConvert((IToneAudiogramCurve)iAudiogramData.NormalAudiogram[AudiogramCurveType.AirCond]), normalAudiogramCurveColor, showNormalAudiogramOverlay);
        }

        private void showNormalAudiogramOverlay_Changed(bool state)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showNormalAudiogramOverlay_Changed: " + state);
            }
            speechMapping.NormalAudiogram = state;
        }

        private void showPersonalSpeechBananaOverlay_Changed(bool state)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showPersonalSpeechBananaOverlay_Changed: " + state);
            }
            speechMapping.PersonalSpeechBanana = state;
        }

        private void showUnusableAreaOverlay_Changed(bool state)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showUnusableAreaOverlay_Changed: " + state);
            }
            speechMapping.UnusableArea = state;
        }

        /// <summary>
        /// Switches visible speech on the control. Turning it off also removes the live curves once
        /// live FFT data exists, since DataReady1 and DataReady2 stop drawing while it is off.
        /// </summary>
        private void showVisibleSpeechOverlay_Changed(bool state)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showVisibleSpeechOverlay_Changed: " + state);
            }
            speechMapping.VisibleSpeech = state;
            if (state == false && iLiveFftData != null)
            {
                RemoveLiveCurves();
            }
        }

        /// <summary>
        /// Removes the live curves of the current measurement ear.
        /// </summary>
        private void RemoveLiveCurves()
        {
            RemoveLiveCurves(measurementEar);
        }

        /// <summary>
        /// During a stop the player started for a restart, all three live curves are removed on
        /// both ears without a repaint. Otherwise only the given side is cleared and both graphs
        /// are repainted.
        /// </summary>
        private void RemoveLiveCurves(EarStates side)
        {
            if (playerStopStartInitiated)
            {
                speechMapping.RemoveLiveAverageCurve(EarStates.Left);
                speechMapping.RemoveLivePeakCurve(EarStates.Left);
                speechMapping.RemoveLiveFallingPeakCurve(EarStates.Left);
                speechMapping.RemoveLiveAverageCurve(EarStates.Right);
                speechMapping.RemoveLivePeakCurve(EarStates.Right);
                speechMapping.RemoveLiveFallingPeakCurve(EarStates.Right);
            }
            else
            {
                speechMapping.RemoveLiveAverageCurve(side);
                speechMapping.RemoveLivePeakCurve(side);
                speechMapping.RemoveLiveFallingPeakCurve(side);
                speechMapping.InvalidateAudiogramGraph(EarStates.BinauralLR);
            }
        }

        /// <summary>
        /// Applies a new view mode. Binaural forces the recorded curves to update on both sides.
        /// Mono turns a binaural measurement ear into Left, writes it back to the runtime state and
        /// refreshes the mono curves.
        /// </summary>
        private void ViewMode_Changed(ViewMode viewMode)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "ViewMode_Changed: " + viewMode.ToString());
            }
            speechMapping.GraphViewMode = viewMode;
            if (viewMode == ViewMode.Bin)
            {
                UpdateRecordedFftCurves(true);
            }
            else
            {
                if (measurementEar == EarStates.BinauralLR)
                {
                    measurementEar = EarStates.Left;
                    iRuntimeState.CurrentEarSelection = measurementEar;
                }
                UpdateRecordedFftCurves();
            }
        }

        /// <summary>
        /// A new graph type resets the zoom, because the old zoom was set on the other scale, and
        /// then redraws the recorded curves on the new scale.
        /// </summary>
        private void GraphType_Changed(GraphType graphType)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "GraphType_Changed: " + graphType.ToString());
            }
            speechMapping.GraphType = graphType;
            speechMapping.ResetZoom();
            UpdateRecordedFftCurves();
        }

        private void liveCurveType_Changed(FftPresentationMode liveCurveType)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "liveCurveType_Changed: " + liveCurveType);
            }
            speechMapping.LiveCurveType = liveCurveType;
            UpdateRecordedFftCurves();
        }

        private void liveCurveResolution_Changed(FftResolution liveCurveResolution)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "liveCurveResolution_Changed: " + liveCurveResolution);
            }
            speechMapping.LiveCurveResolution = liveCurveResolution;
            UpdateRecordedFftCurves();
        }

        /// <summary>
        /// The value arrives already multiplied by ten by LoadConfiguration.
        /// </summary>
        private void vuMeterReferenceLevel_Changed(int vuMeterReferenceLevel)
        {
            speechMapping.VuMeterReferenceLevel = vuMeterReferenceLevel;
        }

        /// <summary>
        /// Turning the live peak curve off removes it on both sides. Turning it on removes nothing;
        /// the curve returns with the next peak data.
        /// </summary>
        private void displayLivePeakCurve_Changed(bool state)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "displayLivePeakCurve_Changed: " + state);
            }

            if (state == false)
            {
                speechMapping.RemoveLivePeakCurve(EarStates.Left);
                speechMapping.RemoveLivePeakCurve(EarStates.Right);
            }
        }

        /// <summary>
        /// Switches the control's measurement type and shows only the recorded curves that match
        /// it: average for Average, peak for any other value.
        /// </summary>
        private void measurementType_Changed(MeasurementSubType state)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "measurementType_Changed: " + state);
            }
            speechMapping.MeasurementType = state;
            if (state == MeasurementSubType.Average)
            {
                speechMapping.ShowRecordedAverageCurves = true;
                speechMapping.ShowRecordedPeakCurves = false;
            }
            else
            {
                speechMapping.ShowRecordedAverageCurves = false;
                speechMapping.ShowRecordedPeakCurves = true;
            }
        }

        /// <summary>
        /// Reapplies the offsets and redraws the recorded curves when there are any. Live curves
        /// pick up the offsets on their next update.
        /// </summary>
        private void broadbandCorrection_Changed(bool state)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "broadbandCorrection_Changed: " + state);
            }

            SetBroadBandCorrection(state);
            if (speechMappingData.Count > 0)
            {
                UpdateRecordedFftCurves();
            }
        }

        /// <summary>
        /// Runs the ShowRecordedCurves setter, which only acts while recorded curves exist and the
        /// player is running. Under the same condition the recorded curves are hidden or shown at
        /// once.
        /// </summary>
        private void showRecordedCurves_Changed(bool state)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "showRecordedCurves_Changed: " + state);
            }

            ShowRecordedCurves = state;
            if (speechMappingData.Count > 0 && LogicSingleton.ServiceInterface.PlayerControl.PlayingState != BriteMex.SoundUtility.PlayState.Stop)
            {
                speechMapping.HideRecordedCurves = !state;
            }
        }

        /// <summary>
        /// Sets a view offset on all three live curves of both ears and on the peak and average
        /// curves of every recorded entry. The offset is 90 only when correction is on and the
        /// resolution is FftResolution0_5; any other case sets 0. Example: correction on at another
        /// resolution still gives 0.
        /// </summary>
        private void SetBroadBandCorrection(bool broadbandCorrection)
        {
            if (broadbandCorrection == true && speechMappingView.FftResolutionCurves == FftResolution.FftResolution0_5)
            {
                iLiveFftData[EarStates.Left].PeakCurve.ViewOffset = 90;
                iLiveFftData[EarStates.Right].PeakCurve.ViewOffset = 90;
                iLiveFftData[EarStates.Left].AverageCurve.ViewOffset = 90;
                iLiveFftData[EarStates.Right].AverageCurve.ViewOffset = 90;
                iLiveFftData[EarStates.Left].FallingPeakCurve.ViewOffset = 90;
                iLiveFftData[EarStates.Right].FallingPeakCurve.ViewOffset = 90;

                // Recorded entries with no data for an ear are skipped, so partly recorded curves
                // do not throw.
                for (int i = 0; i < speechMappingData.Count; i++)
                {
                    if (speechMappingData[i][EarStates.Left] != null)
                    {
                        speechMappingData[i][EarStates.Left].PeakCurve.ViewOffset = 90;
                        speechMappingData[i][EarStates.Left].AverageCurve.ViewOffset = 90;
                    }
                    if (speechMappingData[i][EarStates.Right] != null)
                    {
                        speechMappingData[i][EarStates.Right].PeakCurve.ViewOffset = 90;
                        speechMappingData[i][EarStates.Right].AverageCurve.ViewOffset = 90;
                    }
                }
            }
            else
            {
                iLiveFftData[EarStates.Left].PeakCurve.ViewOffset = 0;
                iLiveFftData[EarStates.Right].PeakCurve.ViewOffset = 0;
                iLiveFftData[EarStates.Left].AverageCurve.ViewOffset = 0;
                iLiveFftData[EarStates.Right].AverageCurve.ViewOffset = 0;
                iLiveFftData[EarStates.Left].FallingPeakCurve.ViewOffset = 0;
                iLiveFftData[EarStates.Right].FallingPeakCurve.ViewOffset = 0;

                for (int i = 0; i < speechMappingData.Count; i++)
                {
                    if (speechMappingData[i][EarStates.Left] != null)
                    {
                        speechMappingData[i][EarStates.Left].PeakCurve.ViewOffset = 0;
                        speechMappingData[i][EarStates.Left].AverageCurve.ViewOffset = 0;
                    }
                    if (speechMappingData[i][EarStates.Right] != null)
                    {
                        speechMappingData[i][EarStates.Right].PeakCurve.ViewOffset = 0;
                        speechMappingData[i][EarStates.Right].AverageCurve.ViewOffset = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Switches the left/right layout and redraws the recorded curves, on both sides in
        /// binaural view or for the measurement ear in mono view.
        /// </summary>
        private void dualGraphView_Changed(BinauralMode dualGraphViewMode)
        {
            if (debugOn)
            {
                OdsTrace.Instance.WriteVerbose(testModalityString + "dualGraphView_Changed: " + dualGraphViewMode);
            }
            speechMapping.DualGraphView = dualGraphViewMode;
            if (viewMode == ViewMode.Bin)
            {
                UpdateRecordedFftCurves(true);
            }
            else
            {
                UpdateRecordedFftCurves();
            }
        }

        // Menu handlers
        private void speechMapping_MnuFileNewSpeechMap_Click(object sender, EventArgs e)
        {
            // The File menu items create a new empty action for both ears, the left ear or the
            // right ear.
            CreateNewAction(EarStates.BinauralLR, false);
        }

        private void speechMapping_MnuFileNewSpeechMapLeft_Click(object sender, EventArgs e)
        {
            CreateNewAction(EarStates.Left, false);
        }

        private void speechMapping_MnuFileNewSpeechMapRight_Click(object sender, EventArgs e)
        {
            CreateNewAction(EarStates.Right, false);
        }

        private void speechMapping_MnuEditReloadAudiogram_Click(object sender, EventArgs e)
        {
        }

        private void speechMapping_MnuEditDeleteSelectedCurve_Click(object sender, EventArgs e)
        {
            DeleteSelectedCurve();
        }

        private void speechMapping_MnuViewHL_Click(object sender, EventArgs e)
        {
            // Pictures drawn on the old scale are hidden before the graph type in the view
            // settings is changed.
            RemovePictures();
            speechMappingView.GraphType = GraphType.DbHl;
        }

        private void speechMapping_MnuViewSPL_Click(object sender, EventArgs e)
        {
            RemovePictures();
            speechMappingView.GraphType = GraphType.DbSpl;
        }

        private void speechMapping_MnuViewLeft_Click(object sender, EventArgs e)
        {
            // The on-top window position is saved before the view changes. The ear is set in this
            // class and in the runtime state, and the view settings switch to mono.
            if (iRuntimeState.OnTopMode)
            {
                speechMapping.speechMappingOnTop_saveViewPosition();
            }
            measurementEar = EarStates.Left;
            iRuntimeState.CurrentEarSelection = measurementEar;
            speechMappingView.ViewMode = ViewMode.Mono;
        }

        private void speechMapping_MnuViewRight_Click(object sender, EventArgs e)
        {
            if (iRuntimeState.OnTopMode)
            {
                speechMapping.speechMappingOnTop_saveViewPosition();
            }
            measurementEar = EarStates.Right;
            iRuntimeState.CurrentEarSelection = measurementEar;
            speechMappingView.ViewMode = ViewMode.Mono;
        }

        private void speechMapping_MnuViewLeftRight_Click(object sender, EventArgs e)
        {
            if (iRuntimeState.OnTopMode)
            {
                // The binaural menu item changes only the view mode. The ear fields are left as
                // they are.
                speechMapping.speechMappingOnTop_saveViewPosition();
            }
            speechMappingView.ViewMode = ViewMode.Bin;
        }

        private void speechMapping_MnuToolsSelectDevice_Click(object sender, EventArgs e)
        {
            LaunchDeviceSelectionWizard(false);
        }

        /// <summary>
        /// Shows the device-selection wizard modally over the control. The advanced flag is passed
        /// inverted to the page. A Windows Forms timer refreshes the page's Bluetooth technology
        /// every 2000 ms until the page is deactivated, which stops and disposes it.
        /// </summary>
        private void LaunchDeviceSelectionWizard(bool advanced = false)
        {
            ControlCollection pages = null;
            // Each call builds a new page and timer and replaces the references held in the
            // fields.
            deviceSelectionPage = new DeviceSelection(LogicSingleton.ServiceInterface, LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration, LogicSingleton.GetHelpFileNameAndPath(), HelpInfo.strHelpKeywordConfigurationWizard, !advanced);
            deviceSelectionPage.PageDeactivated += new EventHandler(deviceSelectionPage_PageDeactivated);
            deviceSelectionPage.BtTechnology = LogicSingleton.ServiceInterface.GetBtTechnology();

            btTechnologyUpdateTimer = new System.Windows.Forms.Timer();
            btTechnologyUpdateTimer.Tick += new EventHandler(btTechnologyUpdateTimer_Tick);
            btTechnologyUpdateTimer.Interval = 2000;
            btTechnologyUpdateTimer.Enabled = true;

            pages = new ControlCollection();
            pages.Add(deviceSelectionPage);
            deviceSelectionPage.Enabled = true;
            deviceSelectionPage.Visible = true;
            deviceSelectionPage.Dock = DockStyle.Fill;
            deviceSelectionPage.BringToFront();
            GenericWizard.ShowDialog(speechMapping, pages, OdsResourceManager.Instance.GetString("strSelectMeasurementDevice"), 0, 0);
        }

        private void btTechnologyUpdateTimer_Tick(object sender, EventArgs e)
        {
            deviceSelectionPage.BtTechnology = LogicSingleton.ServiceInterface.GetBtTechnology();
        }

        private void deviceSelectionPage_PageDeactivated(object sender, EventArgs e)
        {
            btTechnologyUpdateTimer.Enabled = false;
            btTechnologyUpdateTimer.Dispose();
        }

        /// <summary>
        /// Creates the text window on first use with the help, font, file and position from the
        /// configuration, then shows it owned by the control if it is hidden. A second request only
        /// shows the existing window again.
        /// </summary>
        private void speechMapping_MnuViewShowText_Click(object sender, EventArgs e)
        {
            if (jalvetroPad == null)
            {
                jalvetroPad = new JalvetroNotePad();
                jalvetroPad.HelpNamespace = LogicSingleton.GetHelpFileNameAndPath();
                jalvetroPad.HelpKeyword = HelpInfo.strHelpKeywordTextToRead;
                jalvetroPad.Closed += new EventHandler(jalvetroPad_Closed);
                jalvetroPad.TextFont = LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.DefaultTextFont;
                jalvetroPad.ActualFile = LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.DefaultTextFile;
                jalvetroPad.Rectangle = LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.TextPosition;
            }
            if (!jalvetroPad.Visible)
            {
                jalvetroPad.Show(speechMapping);
            }
        }

        /// <summary>
        /// Saves the window's file, unless it is null, together with its font and position to the
        /// configuration. The window is then disposed and cleared, and focus returns to the
        /// control.
        /// </summary>
        private void jalvetroPad_Closed(object sender, EventArgs e)
        {
            if (jalvetroPad.ActualFile != null)
            {
                LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.DefaultTextFile = jalvetroPad.ActualFile;
            }
            LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.DefaultTextFont = jalvetroPad.TextFont;
            LogicSingleton.ServiceInterface.Configuration.VsmViewSettings.TextPosition = jalvetroPad.Rectangle;
            jalvetroPad.Dispose();
            jalvetroPad = null;
            GC.Collect();
            speechMapping.Focus();
        }

        /// <summary>
        /// Opens the on-top window and sets its help file and keyword.
        /// </summary>
        private void speechMapping_MnuViewOnTopWindow_Click(object sender, EventArgs e)
        {
            speechMapping.ShowOnTopWindow();
            speechMapping.HelpNameSpaceOnTopWindow = LogicSingleton.GetHelpFileNameAndPath();
            speechMapping.HelpKeyWordOnTopWindow = OdsResourceManager.Instance.GetString("strHelpKeywordOnTopMainView");
        }

        private void speechMapping_MnuMeasurementMicRefLevelAdjust_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Starts a measurement only while the control panel is on. Play may ask for write
        /// permission first.
        /// </summary>
        private void speechMapping_MnuMeasurementStart_Click(object sender, EventArgs e)
        {
            if (LogicSingleton.ControlPanelConnectionState == ConnectionStates.On)
            {
                Play(speechMapping);
            }
        }

        /// <summary>
        /// Only while the panel is on. When the player is not running, snapshot mode is switched on
        /// and playback starts. When running in snapshot mode, the peak hold is reset and the
        /// measurement is saved, in that order. Running without snapshot mode does nothing.
        /// </summary>
        private void speechMapping_MnuMeasurementSnapshot_Click(object sender, EventArgs e)
        {
            if (LogicSingleton.ControlPanelConnectionState == ConnectionStates.On)
            {
                if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState != BriteMex.SoundUtility.PlayState.Start)
                {
                    LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode = true;
                    Play(speechMapping);
                }
                else if (LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode)
                {
                    LogicSingleton.ServiceInterface.ResetPeakHold();
                    SaveMeasurement(speechMapping);
                }
            }
        }

        private void speechMapping_MnuMeasurementSnapshotMode_Click(object sender, EventArgs e)
        {
            // Toggles the stored snapshot mode. The configuration Changed handler updates the menu
            // tick and the player.
            LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode = !LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode;
        }

        /// <summary>
        /// Stops a player that is not already stopped, and saves right away outside snapshot mode.
        /// In snapshot mode nothing is saved here.
        /// </summary>
        private void speechMapping_MnuMeasurementStop_Click(object sender, EventArgs e)
        {
            if (LogicSingleton.ServiceInterface.PlayerControl.PlayingState != BriteMex.SoundUtility.PlayState.Stop)
            {
                LogicSingleton.ServiceInterface.PlayerControl.Play(BriteMex.SoundUtility.PlayState.Stop);
                if (!LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode)
                {
                    SaveMeasurement(speechMapping);
                }
            }
        }

        private void speechMapping_MnuMeasurementRecord_Click(object sender, EventArgs e)
        {
            LogicSingleton.ServiceInterface.PlayerControl.Record(BriteMex.SoundUtility.PlayState.Start);
        }

        private void speechMapping_MnuMeasurementRepeat_Click(object sender, EventArgs e)
        {
            LogicSingleton.ServiceInterface.PlayerControl.RepeatPlaying = !LogicSingleton.ServiceInterface.PlayerControl.RepeatPlaying;
        }

        private void speechMapping_MnuMeasurementSimulate_Click(object sender, EventArgs e)
        {
        }

        private void speechMapping_MnuMeasurementResetPeakHold_Click(object sender, EventArgs e)
        {
            LogicSingleton.ServiceInterface.ResetPeakHold();
        }

        /// <summary>
        /// Asks for edit permission for both ears and clears the curves for the ears returned. A
        /// result of Off skips the deletion.
        /// </summary>
        private void speechMapping_MnuMeasurementClearAllCurves_Click(object sender, EventArgs e)
        {
            EarStates rval = RequestEditPermission(speechMapping, EarStates.BinauralLR);
            if (rval != EarStates.Off)
            {
                LogicSingleton.ServiceInterface.DeleteAllFftCurves(rval);
            }
        }

        /// <summary>
        /// Cycles the ear Left, then Right, then BinauralLR, then back to Left. Any other current
        /// value sets Off. The change goes through the runtime state, whose event updates the view.
        /// </summary>
        private void speechMapping_MeasurementEar_Click(object sender, EventArgs e)
        {
            EarStates nextEar = EarStates.Off;
            if (iRuntimeState.CurrentEarSelection == EarStates.Left)
            {
                nextEar = EarStates.Right;
            }
            if (iRuntimeState.CurrentEarSelection == EarStates.BinauralLR)
            {
                nextEar = EarStates.Left;
            }
            if (iRuntimeState.CurrentEarSelection == EarStates.Right)
            {
                nextEar = EarStates.BinauralLR;
            }
            LogicSingleton.ServiceInterface.RuntimeState.CurrentEarSelection = nextEar;
        }

        private void speechMapping_MnuMeasurementFile_Click(object sender, EventArgs e)
        {
            SetSoundSource(SoundSource.File);
        }

        private void speechMapping_MnuMeasurementCdPlayer_Click(object sender, EventArgs e)
        {
            SetSoundSource(SoundSource.Cd);
        }

        private void speechMapping_MnuMeasurementLive_Click(object sender, EventArgs e)
        {
            SetSoundSource(SoundSource.Live);
        }

        private void speechMapping_MnuMeasurementRecording_Click(object sender, EventArgs e)
        {
            SetSoundSource(SoundSource.Recording);
        }

        private void speechMapping_MnuMeasurementReferenceAudiogram_Click(object sender, EventArgs e)
        {
            SimulatorBase.SetMeasurementReferenceAudiogram(speechMapping);
        }

        /// <summary>
        /// Stores the sound source in the measurement settings of the modality the runtime state
        /// reports as current. Other modalities are left unchanged.
        /// </summary>
        private void SetSoundSource(SoundSource newSoundSource)
        {
            switch (LogicSingleton.ServiceInterface.RuntimeState.CurrentTestModality)
            {
                case TestModality.Hls:
                    LogicSingleton.ServiceInterface.Configuration.HlsMeasurementSettings.SoundSourceSelection = newSoundSource;
                    break;
                case TestModality.His:
                    LogicSingleton.ServiceInterface.Configuration.HisMeasurementSettings.SoundSourceSelection = newSoundSource;
                    break;
                case TestModality.SpeechMapping:
                    LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SoundSourceSelection = newSoundSource;
                    break;
            }
        }

        private void speechMapping_MnuToolsStop_Click(object sender, EventArgs e)
        {
        }

        private void speechMapping_MnuToolsDeviceSelection_Click(object sender, EventArgs e)
        {
            LaunchDeviceSelectionWizard(false);
        }

        private void speechMapping_MnuToolsManageDevices_Click(object sender, EventArgs e)
        {
        }

        private void speechMapping_MnuToolsCalibrationTube_Click(object sender, EventArgs e)
        {
            ProbeTubeCalib(true, false);
        }

        /// <summary>
        /// The wizard scale is the current autoscale size divided by 96, for example 120 by 120
        /// gives 1.25 by 1.25. At 96 by 96 the factor stays empty and the pages are not scaled.
        /// </summary>
        private void speechMapping_MnuToolsCalibrationSpeakerSystem_Click(object sender, EventArgs e)
        {
            SizeF factor = new SizeF();
            if (speechMapping.CurrentAutoScaleDimensions != autoScaleDimensions)
            {
                factor.Width = speechMapping.CurrentAutoScaleDimensions.Width / autoScaleDimensions.Width;
                factor.Height = speechMapping.CurrentAutoScaleDimensions.Height / autoScaleDimensions.Height;
            }
            SpeakerCalib(speechMapping, factor);
        }

        /// <summary>
        /// After CheckSetup passes, runs the reference-microphone calibration wizard modally over
        /// the control.
        /// </summary>
        private void speechMapping_MnuToolsCalibrationReferenceMicrophone_Click(object sender, EventArgs e)
        {
            if (CheckSetup(speechMapping))
            {
                IRefMicCalibration refMicCalibration = ((IServiceBase)LogicSingleton.ServiceInterface).RefMicCalibration;
                RefMicCalibrationWizard wizard = new RefMicCalibrationWizard(refMicCalibration, LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration, LogicSingleton.ServiceInterface.PlayerControl, LogicSingleton.ServiceInterface);
                wizard.HelpNameSpace = LogicSingleton.GetHelpFileNameAndPath();
                wizard.HelpKeyWord = HelpInfo.strHelpKeywordCalibrationReferenceMicrophones;
                BriteMex.Plugin.Shared.Vsm.UI.Process.MicCalibrationWizard.ShowDialog(speechMapping, wizard.GetWizardPages(), refMicCalibration, wizard);
            }
        }

        /// <summary>
        /// Shows the device information dialog for the service over the control.
        /// </summary>
        private void speechMapping_MnuHelpAboutDevice_Click(object sender, EventArgs e)
        {
            AboutDevice.GetInstance(LogicSingleton.ServiceInterface).Run(speechMapping);
        }

        // DataReady
        private void ServiceInterface_DataReady(object sender, DataReadyEventArgs e)
        {
            // Live data handling needs the service SyncObject. Without it, the event is ignored.
            if (LogicSingleton.ServiceInterface.SyncObject == null)
            {
                return;
            }

            // Live curves are processed only while the visible-speech overlay is selected.
            // Otherwise every flag keeps its last value.
            if (currentOverlaySelection.VisibleSpeech == true)
            {
                // Finished asynchronous calls are ended and cleared here, before the slots may be
                // queued again below.
                if (asyncResult1 != null)
                {
                    if (asyncResult1.IsCompleted == true)
                    {
                        LogicSingleton.ServiceInterface.SyncObject.EndInvoke(asyncResult1);
                        asyncResult1 = null;
                    }
                }
                if (asyncResult2 != null)
                {
                    if (asyncResult2.IsCompleted == true)
                    {
                        LogicSingleton.ServiceInterface.SyncObject.EndInvoke(asyncResult2);
                        asyncResult2 = null;
                    }
                }

                // Each ready flag is overwritten from this event's flags. A kind missing from this
                // event clears its flag even if an earlier value was never drawn.
                if ((e.DataReady & RawDataReadyFlags.LiveFftAverageLeft) > 0)
                {
                    dataReadyFftAverageLeft = true;
                }
                else
                {
                    dataReadyFftAverageLeft = false;
                }

                if ((e.DataReady & RawDataReadyFlags.LiveFftPeakLeft) > 0)
                {
                    dataReadyFftPeakLeft = true;
                }
                else
                {
                    dataReadyFftPeakLeft = false;
                }
                if ((e.DataReady & RawDataReadyFlags.LiveFftFallPeakLeft) > 0)
                {
                    dataReadyFftFallingPeakLeft = true;
                }
                else
                {
                    dataReadyFftFallingPeakLeft = false;
                }


                if ((e.DataReady & RawDataReadyFlags.VuAverageLeft) > 0)
                {
                    dataReadyVuLeft = true;
                }
                else
                {
                    dataReadyVuLeft = false;
                }

                // A slot is queued only when the left live data is valid and a new average is
                // ready. Peak, falling-peak and VU data ride along with that update.
                if (iLiveFftData[EarStates.Left].Valid == true && dataReadyFftAverageLeft == true)
                {
                    // The slot follows the graph side. In a mirrored layout left data queues
                    // DataReady2, which calls UpdateLiveFftData with VirtualSide(Right), that is
                    // Left, so UpdateLiveFftDataLeft still draws it.
                    if (VirtualSide(EarStates.Left) == EarStates.Left)
                    {
                        // Sync 1
                        if (Interlocked.CompareExchange(ref sync1, 1, 0) == 0)
                        {
                            // CompareExchange sets the slot to 1 only if it was 0. If an update is
                            // already queued or running, this event queues nothing and its data is
                            // drawn by the pending call, if at all.
                            asyncResult1 = LogicSingleton.ServiceInterface.SyncObject.BeginInvoke(new AudDataReadyEventHandler(DataReady1), null);
                        }
                    }
                    else
                    {
                        // Sync 2
                        if (Interlocked.CompareExchange(ref sync2, 1, 0) == 0)
                        {
                            asyncResult2 = LogicSingleton.ServiceInterface.SyncObject.BeginInvoke(new AudDataReadyEventHandler(DataReady2), null);
                        }
                    }
                }

                if ((e.DataReady & RawDataReadyFlags.LiveFftAverageRight) > 0)
                {
                    dataReadyFftAverageRight = true;
                }
                else
                {
                    dataReadyFftAverageRight = false;
                }

                if ((e.DataReady & RawDataReadyFlags.LiveFftPeakRight) > 0)
                {
                    dataReadyFftPeakRight = true;
                }
                else
                {
                    dataReadyFftPeakRight = false;
                }

                if ((e.DataReady & RawDataReadyFlags.LiveFftFallPeakRight) > 0)
                {
                    dataReadyFftFallingPeakRight = true;
                }
                else
                {
                    dataReadyFftFallingPeakRight = false;
                }


                if ((e.DataReady & RawDataReadyFlags.VuAverageRight) > 0)
                {
                    dataReadyVuRight = true;
                }
                else
                {
                    dataReadyVuRight = false;
                }

                // Right ear: same logic as the left ear, using the right ear's flags and the
                // opposite slot order.
                if (iLiveFftData[EarStates.Right].Valid == true && dataReadyFftAverageRight == true)
                {
                    if (VirtualSide(EarStates.Right) == EarStates.Right)
                    {
                        // Sync 2
                        if (Interlocked.CompareExchange(ref sync2, 1, 0) == 0)
                        {
                            asyncResult2 = LogicSingleton.ServiceInterface.SyncObject.BeginInvoke(new AudDataReadyEventHandler(DataReady2), null);
                        }
                    }
                    else
                    {
                        // Sync 1
                        if (Interlocked.CompareExchange(ref sync1, 1, 0) == 0)
                        {
                            asyncResult1 = LogicSingleton.ServiceInterface.SyncObject.BeginInvoke(new AudDataReadyEventHandler(DataReady1), null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queued on the SyncObject for slot 1. It draws only if visible speech is still selected
        /// and the player is still running, because either may have changed since the call was
        /// queued. The finally block frees the slot even when drawing throws.
        /// </summary>
        private void DataReady1()
        {
            try
            {
                if (currentOverlaySelection.VisibleSpeech == true && LogicSingleton.ServiceInterface.PlayerControl.PlayingState == BriteMex.SoundUtility.PlayState.Start)
                {
                    UpdateLiveFftData(VirtualSide(EarStates.Left));
                }
            }
            finally
            {
                sync1 = 0;
            }
        }

        /// <summary>
        /// Slot 2 counterpart of DataReady1, drawing the graph side that VirtualSide maps to Right.
        /// </summary>
        private void DataReady2()
        {
            try
            {
                if (currentOverlaySelection.VisibleSpeech == true && LogicSingleton.ServiceInterface.PlayerControl.PlayingState == BriteMex.SoundUtility.PlayState.Start)
                {
                    UpdateLiveFftData(VirtualSide(EarStates.Right));
                }
            }
            finally
            {
                sync2 = 0;
            }
        }

        /// <summary>
        /// Any value other than Left goes to the right-ear update.
        /// </summary>
        private void UpdateLiveFftData(EarStates side)
        {
            if (side == EarStates.Left)
            {
                UpdateLiveFftDataLeft();
            }
            else
            {
                UpdateLiveFftDataRight();
            }
        }

        /// <summary>
        /// Draws each flagged left live curve in the current scale and clears its flag. The peak
        /// curve is drawn only when it is enabled. The VU meter is updated when flagged but does
        /// not cause a repaint. The left graph is repainted only if a curve changed.
        /// </summary>
        private void UpdateLiveFftDataLeft()
        {
            bool redraw = false;

            if (dataReadyFftAverageLeft == true)
            {
                IFftCurve idiff = HlSplConvert(iLiveFftData[EarStates.Left].AverageCurve, hlSplconverterAverageLeft);
                speechMapping.UpdateLiveAverageCurve((IFftCurve)idiff, liveAverageCurveColor, barCurveColor, liveAverageCurveFillColor, EarStates.Left, BriteMex.Plugin.Shared.Vsm.Types.Action.Running);
                dataReadyFftAverageLeft = false;
                redraw = true;
            }
            if (dataReadyFftPeakLeft == true && displayLivePeakCurve == true)
            {
                // The live peak curve is drawn with the falling-peak colour field, the same one
                // used for the falling-peak curve below.
                IFftCurve peak = HlSplConvert(iLiveFftData[EarStates.Left].PeakCurve, hlSplconverterPeakLeft);
                speechMapping.UpdateLivePeakCurve((IFftCurve)peak, liveFallingPeakCurveColor, EarStates.Left, BriteMex.Plugin.Shared.Vsm.Types.Action.Running);
                dataReadyFftPeakLeft = false;
                redraw = true;
            }

            if (dataReadyFftFallingPeakLeft == true)
            {
                IFftCurve falling = HlSplConvert(iLiveFftData[EarStates.Left].FallingPeakCurve, hlSplconverterFallingPeakLeft);
                speechMapping.UpdateLiveFallingPeakCurve((IFftCurve)falling, liveFallingPeakCurveColor, EarStates.Left, BriteMex.Plugin.Shared.Vsm.Types.Action.Running);
                dataReadyFftFallingPeakLeft = false;
                redraw = true;
            }

            if (dataReadyVuLeft == true)
            {
                speechMapping.UpdateVuMeter(iLiveFftData[EarStates.Left].AverageCurve.VuValue, EarStates.Left);
                dataReadyVuLeft = false;
            }

            if (redraw)
            {
                speechMapping.InvalidateAudiogramGraph(EarStates.Left);
            }
        }

        /// <summary>
        /// Right-ear counterpart of UpdateLiveFftDataLeft. It uses the right converters and flags
        /// and repaints only the right graph.
        /// </summary>
        private void UpdateLiveFftDataRight()
        {
            bool redraw = false;

            if (dataReadyFftAverageRight == true)
            {
                IFftCurve idiff = HlSplConvert(iLiveFftData[EarStates.Right].AverageCurve, hlSplconverterAverageRight);
                speechMapping.UpdateLiveAverageCurve((IFftCurve)idiff, liveAverageCurveColor, barCurveColor, liveAverageCurveFillColor, EarStates.Right, BriteMex.Plugin.Shared.Vsm.Types.Action.Running);

                dataReadyFftAverageRight = false;
                redraw = true;
            }
            if (dataReadyFftPeakRight == true && displayLivePeakCurve == true)
            {
                IFftCurve peak = HlSplConvert(iLiveFftData[EarStates.Right].PeakCurve, hlSplconverterPeakRight);
                speechMapping.UpdateLivePeakCurve((IFftCurve)peak, liveFallingPeakCurveColor, EarStates.Right, BriteMex.Plugin.Shared.Vsm.Types.Action.Running);

                dataReadyFftPeakRight = false;
                redraw = true;
            }

            if (dataReadyFftFallingPeakRight == true)
            {
                IFftCurve falling = HlSplConvert(iLiveFftData[EarStates.Right].FallingPeakCurve, hlSplconverterFallingPeakRight);
                speechMapping.UpdateLiveFallingPeakCurve((IFftCurve)falling, liveFallingPeakCurveColor, EarStates.Right, BriteMex.Plugin.Shared.Vsm.Types.Action.Running);

                dataReadyFftFallingPeakRight = false;
                redraw = true;
            }

            if (dataReadyVuRight == true)
            {
                speechMapping.UpdateVuMeter(iLiveFftData[EarStates.Right].AverageCurve.VuValue, EarStates.Right);
                dataReadyVuRight = false;
            }

            if (redraw)
            {
                speechMapping.InvalidateAudiogramGraph(EarStates.Right);
            }
        }

        // New Firmware available
        private void ServiceInterface_NewFirmwareAvailable(object sender, NewFWAvailableEventArgs e)
        {
            // Runs the device firmware upgrade wizard modally over the control for the firmware
            // announced by the service.
            FwUpgradeWizard wizard = new FwUpgradeWizard(LogicSingleton.ServiceInterface, e, LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration);
            FwUpgradeWizardProcess.ShowDialog(speechMapping, wizard.GetWizardPages(false, LogicSingleton.GetHelpFileNameAndPath(), HelpInfo.strHelpKeywordWizardFirmwareUpgrade), wizard);
        }


        /// <summary>
        /// Only this modality's broadcast disables the view. Broadcasts for other modalities are
        /// ignored.
        /// </summary>
        void LogicSingleton_RemoveAllEventListeners(object sender, TestModalityEventArgs e)
        {
            if (e.CurrentTestModality == myType)
            {
                DisableTestModality();
            }
        }

        /// <summary>
        /// Only this modality's broadcast re-enables the view, with a full redraw.
        /// </summary>
        void LogicSingleton_AddEventListeners(object sender, TestModalityEventArgs e)
        {
            if (e.CurrentTestModality == myType)
            {
                EnableTestModality(true);
            }
        }

        /// <summary>
        /// Recorded data changed in the store: curves, date labels and legend protection are
        /// refreshed.
        /// </summary>
        void VsmData_RecordedSpeechMappingDataChanged(object sender, EventArgs e)
        {
            UpdateRecordedFftCurves();
        }

        /// <summary>
        /// Set when the player configuration starts a stop that it will follow with a new start.
        /// The next Stop state and RemoveLiveCurves read it, and the Stop branch clears it.
        /// </summary>
        bool playerStopStartInitiated = false;

        void playerConfiguration_PlayerStopStartInitiated(object sender, EventArgs e)
        {
            playerStopStartInitiated = true;
        }

        /// <summary>
        /// The player stopped through its stop button. Outside snapshot mode, saving is requested
        /// through LogicSingleton, whose save event returns to
        /// LogicSingleton_RequestSaveMeasurementEvent.
        /// </summary>
        void playerConfiguration_SignalStopButtonPressedPlayerStopped(object sender, EventArgs e)
        {
            if (!LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode)
            {
                LogicSingleton.RequestSaveMeasurement(sender, e);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Drops every listener, including the += subscriptions made in GetUi. It then disposes the
        /// device-selection page and the control and clears the control reference. The remaining
        /// handlers are removed when the control and runtime state exist.
        /// </summary>
        public void Dispose()
        {
            RemoveEventListeners();
            LogicSingleton.RemoveAllEventListeners -= new TestModalityEventHandler(LogicSingleton_RemoveAllEventListeners);
            LogicSingleton.TestModalityLoaded -= new TestModalityEventHandler(LogicSingleton_TestModalityLoaded);
            LogicSingleton.AddEventListeners -= new TestModalityEventHandler(LogicSingleton_AddEventListeners);
            LogicSingleton.RequestSaveMeasurementEvent -= new EventHandler(LogicSingleton_RequestSaveMeasurementEvent);

            LogicSingleton.ServiceInterface.ConnectionFailedSync -= ServiceInterface_ConnectionFailed;
            if (deviceSelectionPage != null)
            {
                deviceSelectionPage.Dispose();
            }

            if (speechMapping != null)
            {
                speechMapping.GetControlPanel().ConnectActionChanged -= new ConnectActionEventHandler(SpeechMapping_ConnectActionChanged);
                speechMapping.ConnectionChangeRequest -= SpeechMapping_ConnectChangeRequest;
                speechMapping.Dispose();
                speechMapping = null;
            }

            if (iRuntimeState != null)
            {
                iRuntimeState.ConnectionStatesChanged -= new ConnectionStatesEventHandler(iRuntimeState_ControlPanelConnectionChanged);
            }
        }

        #endregion

        /// <summary>
        /// Playback that ended on its own is saved at once outside snapshot mode.
        /// </summary>
        private void PlayerControl_PlayingAutoStoppedSync(object sender, EventArgs e)
        {
            if (!LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode)
            {
                SaveMeasurement(speechMapping);
            }
        }

        /// <summary>
        /// A save request without a sender is owned by the control. Any sender given must be a
        /// Control, or the cast throws.
        /// </summary>
        private void LogicSingleton_RequestSaveMeasurementEvent(object sender, EventArgs e)
        {
            if (sender == null)
                sender = speechMapping;
            SaveMeasurement((Control)sender);
        }

        /// <summary>
        /// In snapshot mode, saving waits for AskForWritePermission to return OK. Otherwise the
        /// service saves at once. An action in use shows a warning. A write-protected action offers
        /// a new action for both ears, and nothing is saved in that case.
        /// </summary>
        public void SaveMeasurement(IWin32Window owner)
        {
            try
            {
                if (LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode)
                {
                    if (AskForWritePermission(owner) == DialogResult.OK)
                    {
                        LogicSingleton.ServiceInterface.SaveMeasurement();
                    }
                }
                else
                {
                    LogicSingleton.ServiceInterface.SaveMeasurement();
                }
            }
            catch (ActionInUseException)
            {
                string text = OdsResourceManager.Instance.GetString("strActionInUseExceptionText");
                LogicSingleton.ShowWarningDialog(OdsResourceManager.Instance.GetString("strActionInUseExceptionCaption") + "\r\n\r\n" + text, MessageBoxButtons.OK);
            }
            catch (ActionWriteProtedtedException)
            {
                ShowNewActionDialog(owner, EarStates.BinauralLR);
            }
        }



        /// <summary>
        /// Asks for write permission for the current runtime ear. When permission is refused, with
        /// Off or None, the answer is Cancel. When the service reports IsFull, the user chooses
        /// between OK and Cancel. In every other case the answer is OK. The sender argument is not
        /// read.
        /// </summary>
        public DialogResult AskForWritePermission(object sender)
        {
            DialogResult rval = DialogResult.OK;
            EarStates result = RequestEditPermission(speechMapping, LogicSingleton.ServiceInterface.RuntimeState.CurrentEarSelection);
            if (result != EarStates.Off && result != EarStates.None)
            {
                if (LogicSingleton.ServiceInterface.IsFull() == true)
                {
                    string text = OdsResourceManager.Instance.GetString("strCurveLegendFullText");
                    rval = LogicSingleton.ShowWarningDialog(OdsResourceManager.Instance.GetString("strCurveLegendFullCaption") + "\r\n\r\n" + text, MessageBoxButtons.OKCancel);
                }
            }
            else
            {
                rval = DialogResult.Cancel;
            }
            return rval;
        }

        public EarStates RequestEditPermission(IWin32Window owner, EarStates ear)
        {
            return RequestEditPermission(owner, ear, false);
        }

        /// <summary>
        /// Checks both ears through the service and decides which ears may be written. An ear in
        /// use on either side returns Off with a warning. Write protection offers a new action.
        /// Example: ear Left with only the left side protected gives Right, or BinauralLR when the
        /// dialog is not cancelled. A cancel returns None unless deleteRequest is set.
        /// </summary>
        public EarStates RequestEditPermission(IWin32Window owner, EarStates ear, bool deleteRequest)
        {
            EarStates result = EarStates.BinauralLR;
            bool readLeftProtected = false;
            bool readRightProtected = false;
            bool writeLeftProtected = false;
            bool writeRightProtected = false;
            string strActionInUseText = "";

            try
            {
                // Only in-use and write-protected exceptions are caught for each ear. Any other
                // exception from the service reaches the caller.
                LogicSingleton.ServiceInterface.RequestEditingPermission(EarStates.Left);
            }
            catch (ActionInUseException)
            {
                readLeftProtected = true;
            }
            catch (ActionWriteProtedtedException)
            {
                writeLeftProtected = true;
            }

            try
            {
                LogicSingleton.ServiceInterface.RequestEditingPermission(EarStates.Right);
            }
            catch (ActionInUseException)
            {
                readRightProtected = true;
            }
            catch (ActionWriteProtedtedException)
            {
                writeRightProtected = true;
            }

            // The warning names the blocked side when only one ear is in use, and uses the plain
            // text when both are.
            if ((readLeftProtected == true) && (readRightProtected == true))
            {
                strActionInUseText = OdsResourceManager.Instance.GetString("strActionInUseExceptionText");
            }
            else
            {
                if (readLeftProtected == true)
                {
                    strActionInUseText = OdsResourceManager.Instance.GetString("strLeft") + " " + OdsResourceManager.Instance.GetString("strActionInUseExceptionText");
                }
                else
                {
                    if (readRightProtected == true)
                    {
                        strActionInUseText = OdsResourceManager.Instance.GetString("strRight") + " " + OdsResourceManager.Instance.GetString("strActionInUseExceptionText");
                    }
                }
            }
            if (readLeftProtected == true || readRightProtected == true)
            {
                result = EarStates.Off;
                LogicSingleton.ShowWarningDialog(OdsResourceManager.Instance.GetString("strActionInUseExceptionCaption") + "\r\n\r\n" + strActionInUseText, MessageBoxButtons.OK);
                return result;
            }


            DialogResult rval = DialogResult.OK;
            // Both sides protected: the result stays Off unless the dialog for the requested ear
            // is not cancelled, and then the requested ear is returned.
            if (writeLeftProtected == true && writeRightProtected == true)
            {
                result = EarStates.Off;
                rval = ShowNewActionDialog(owner, ear);
                if (rval != DialogResult.Cancel)
                {
                    result = ear;
                }
            }
            else if (writeLeftProtected == true)
            {
                result = EarStates.Right;
                if (ear == EarStates.Left || ear == EarStates.BinauralLR)
                {
                    rval = ShowNewActionDialog(owner, EarStates.Left);
                    if (rval != DialogResult.Cancel)
                    {
                        result = EarStates.BinauralLR;
                    }
                }
            }
            else if (writeRightProtected == true)
            {
                result = EarStates.Left;
                if (ear == EarStates.Right || ear == EarStates.BinauralLR)
                {
                    rval = ShowNewActionDialog(owner, EarStates.Right);
                    if (rval != DialogResult.Cancel)
                    {
                        result = EarStates.BinauralLR;
                    }
                }
            }
            // rval stays OK when no dialog was shown, so only a cancelled dialog can turn the
            // result into None. With deleteRequest set, the partial result such as Right or Off is
            // kept.
            if (rval == DialogResult.Cancel && deleteRequest == false)
            {
                result = EarStates.None;
            }
            return result;
        }

        /// <summary>
        /// Shows the new-action dialog modally and disposes it before acting. Yes creates a new
        /// action from the existing data, No creates an empty one, and any other answer creates
        /// nothing. The answer is returned for the caller to check.
        /// </summary>
        private DialogResult ShowNewActionDialog(IWin32Window owner, EarStates ear)
        {
            DialogResult rval;
            using (NewActionDialog dialog = new NewActionDialog(ear))
            {
                rval = dialog.ShowDialog(owner);
            }
            GC.Collect();
            switch (rval)
            {
                case DialogResult.Yes: CreateNewAction(ear, true); break;
                case DialogResult.No: CreateNewAction(ear, false); break;
            }
            return rval;
        }

        /// <summary>
        /// The player's clear-all request uses deleteRequest true, so a cancelled dialog keeps the
        /// partial ear result instead of None. Off skips the deletion.
        /// </summary>
        void playerConfiguration_MeasurementClearAllCurvesChange(object sender, EventArgs e)
        {
            EarStates rval = RequestEditPermission(speechMapping, EarStates.BinauralLR, true);
            if (rval != EarStates.Off)
            {
                LogicSingleton.ServiceInterface.DeleteAllFftCurves(rval);
            }
        }

        /// <summary>
        /// A play request that Play accepts returns at once. A refused play request and any stop
        /// request both end by stopping the player configuration.
        /// </summary>
        void localPlayerConfiguration_SignalPlayChange(object sender, EventArgs e)
        {
            BoolEventArgs eArgs = new BoolEventArgs(((EventArgs<bool>)e).Value);
            if (eArgs.State && Play(sender))
            {
                return;
            }
            this.localPlayerConfiguration.Stop();
        }

        /// <summary>
        /// Snapshot mode starts playback at once. Otherwise playback starts only when
        /// AskForWritePermission answers OK. Returns whether playback was started, which the signal
        /// handler uses to decide whether to stop.
        /// </summary>
        bool Play(object sender)
        {
            bool rval = false;

            if (LogicSingleton.ServiceInterface.Configuration.SpeechMappingMeasurementSettings.SnapShotMode)
            {
                localPlayerConfiguration.Play(BriteMex.SoundUtility.PlayState.Start);
                rval = true;
            }
            else
            {
                if (AskForWritePermission(sender) == DialogResult.OK)
                {
                    localPlayerConfiguration.Play(BriteMex.SoundUtility.PlayState.Start);
                    rval = true;
                }
            }

            return rval;
        }
    }
}
