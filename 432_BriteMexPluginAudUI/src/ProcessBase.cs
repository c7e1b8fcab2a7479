/*
 * Provides the abstract base component for an Aud test-modality process. It resolves the shared
 * AudService, the configuration and the plugin configuration lazily from its Container by name.
 * The first read of AudTestModalityUI wires service and option events and calls ActivateTM(true).
 * Commands from the UI, control panel or service pass through PossiblyProcessCommand or
 * Process_Command, are resolved to types in this assembly, built from the Commands factory table
 * and run by Execute, which logs timing and shows failures. Audiometer events are attached through
 * EventContainer on activation or connection and refresh PTA, CPT/AMA, device and patient text and
 * the OSD arc window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.RequiredMeasurements;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;
using Ear = BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.Ear;
using RequirementStatus = BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus;
using BriteMex.Utility;
using UserControl = System.Windows.Controls.UserControl;
using IBaseOptions = BriteMex.Plugin.Aud.Data.Configuration.IBaseOptions;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The ProcessBase is an abstract class defining base implementation for the different processes defining a novice testmode.
    /// </summary>
    [TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<ProcessBase, Component>))]
    public abstract class ProcessBase : Component, IProcess, ICommandExecuter
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of a ProcessBase derived class.
        /// </summary>
        protected ProcessBase()
        {
            // Created first because later subscriptions, including the one the ControlPanelProcess
            // getter registers, go through EventContainer. Dispose disposes it and sets it to
            // null.
            EventContainer = new EventContainer();

            // Each instance subscribes itself to the NotificationEngine singleton. Every NotifyAud
            // notification is handed to UpdateFromKernel, whose base version acts only once
            // ControlPanelProcess exists.
            NotificationEngine.Instance.NotifyAud += new NotificationEventHandler(NotificationEngine_NotifyAud);
        }
        #endregion

        #region Abstract members

        /// <summary>
        /// The user interface of the derived test modality.
        /// </summary>
        protected internal abstract IAudTestModalityUI DerivedTestModalityUI { get; set; }

        /// <summary>
        /// The test modality handled by the derived process.
        /// </summary>
        protected internal abstract TM TMType { get; }

        /// <summary>
        /// Handles changed measurement settings from the audiometer.
        /// </summary>
        protected abstract void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e);

        /// <summary>
        /// Handles a changed sound status from the audiometer.
        /// </summary>
        protected abstract void Audiometer_SoundStatusChanged(object sender, SoundStatusEventArgs e);

        /// <summary>
        /// Handles a change of the active test modality.
        /// </summary>
        protected abstract void Service_ActiveTestModalityChanged(object sender, EventArgs<string> e);

        #endregion

        #region Protected Properties

        /// <summary>
        /// The audiometer service shared by all Aud processes. It consists of the audiometer and the audiogram
        /// being measured.
        /// </summary>
        protected AudService Service
        {
            get {
                // The lookup is repeated on every read until it succeeds. While the component has
                // no Container, or the "Services" entry is missing or is not an AudService, the
                // field stays null, null is returned, and the next read tries again. Once found,
                // the cached instance is returned without consulting the Container, until Dispose
                // clears the field.
                if ((service == null) && (Container != null) )
                {
                    service = Container.Components["Services"] as AudService;
                }
                return service;
            }
        }

        /// <summary>
        /// The Controlpanel processor
        /// </summary>
        protected internal ControlPanelProcess ControlPanelProcess
        {
            get
            {
                // Built on first read from TMType and Service.Configuration, so Service must
                // already resolve, and the panel is taken from DerivedTestModalityUI, which must
                // be set by then. The Contains check keeps ConnectClicked from being registered
                // twice, because ActivateTM adds the same handler too.
                if (controlPanelProcess == null)
                {
                    controlPanelProcess = new ControlPanelProcess(TMType, Service.Configuration);
                    controlPanelProcess.Audiometer = Service.Audiometer;
                    controlPanelProcess.ControlPanel = DerivedTestModalityUI.AudControlPanel;

                    if (!EventContainer.Contains(controlPanelProcess, "ConnectClicked", new EventHandler(controlpanel_ConnectClicked)))
                        EventContainer.Add(controlPanelProcess, "ConnectClicked", new EventHandler(controlpanel_ConnectClicked));
                }
                return controlPanelProcess;
            }
        }

        /// <summary>
        /// Is ControlPanelProcess exists
        /// </summary>
        internal bool IsControlPanelProcessCreated { get { return controlPanelProcess != null; } }

        /// <summary>
        /// The generale view options
        /// </summary>
        protected internal IGeneralViewOptions GeneralViewOptions
        {
            get
            {
                // Reading Configuration here may also run ListenForEvents on its first use. The
                // IdentifiedOptionChanged handler is attached only in the read that first fills
                // the field, so later view-option changes reach generalViewOptions_OptionsChanged
                // and thus UpdateState. ListenForEvents separately routes the same object's
                // OptionsChanged event to UI_OptionsChanged.
                if ((generalViewOptions == null) && (Configuration != null) )
                {
                    generalViewOptions = Configuration.GeneralViewOptions;
                    if (generalViewOptions != null) //Configuration may not exists
                        generalViewOptions.IdentifiedOptionChanged += new EventHandler<global::BriteMex.Plugin.EventArgs<GeneralViewOptionsNotificationID>>(generalViewOptions_OptionsChanged);
                }
                return generalViewOptions;
            }
        }

        /// <summary>
        /// The configuration
        /// </summary>
        protected internal IConfiguration Configuration
        {
            get
            {
                // ListenForEvents runs only in the read that first fills the field, so the option
                // handlers are attached once per instance even though this getter is read very
                // often. As with Service, a missing Container or a missing or mistyped
                // "Configuration" entry returns null and is retried on the next read.
                if ((configuration == null) && (Container != null) )
                {
                    configuration = Container.Components["Configuration"] as IConfiguration;
                    if (configuration != null)
                    {
                        ListenForEvents();
                    }
                }
                return configuration;
            }
        }

        /// <summary>
        /// Routes the change events of the view and measurement option groups, the runtime state
        /// and the plugin configuration to UI_OptionsChanged, which ignores them unless Active.
        /// Most groups are cast to IBaseOptions and raise plain EventArgs.
        /// GeneralMeasurementSettings raises EventArgs&lt;AudNotificationID&gt;, which
        /// UI_OptionsChanged reads when the sender is IGeneralMeasurementSettings to choose which
        /// controls to refresh. Every listed group is dereferenced here, so each must be non-null
        /// when Configuration is first resolved.
        /// </summary>
        private void ListenForEvents()
        {
            ((IBaseOptions)(configuration.SpeechViewOptions)).OptionsChanged += new EventHandler(UI_OptionsChanged);
            ((IBaseOptions)(configuration.ToneViewOptions)).OptionsChanged += new EventHandler(UI_OptionsChanged);
            ((IBaseOptions)(configuration.LipReadViewOptions)).OptionsChanged += new EventHandler(UI_OptionsChanged);
            ((IBaseOptions)(configuration.LipReadMeasurementSettings)).OptionsChanged += new EventHandler(UI_OptionsChanged);
            ((IBaseOptions)(configuration.BekesyViewOptions)).OptionsChanged += new EventHandler(UI_OptionsChanged);
            ((IBaseOptions)(configuration.GeneralViewOptions)).OptionsChanged += new EventHandler(UI_OptionsChanged);
            ((IBaseOptions)(configuration.PediatricViewOptions)).OptionsChanged += new EventHandler(UI_OptionsChanged);
            ((IBaseMeasurementOptions)(configuration.GeneralMeasurementSettings)).IdentifiedOptionChanged += new EventHandler<EventArgs<AudNotificationID>>(UI_OptionsChanged);
            ((IBaseOptions)(configuration.RuntimeState)).OptionsChanged += new EventHandler(UI_OptionsChanged);
            ((IBaseOptions)(configuration.ToneMeasurementSettings)).OptionsChanged += new EventHandler(UI_OptionsChanged);
            ((IBaseOptions)(configuration.BekesyMeasurementSettings)).OptionsChanged += new EventHandler(UI_OptionsChanged);
            // Plugin configuration changes reach UI_OptionsChanged through this line. Once the
            // PluginConfiguration property has been read, they also reach
            // pluginConfiguration_IdentifiedOptionChanged, so one change can run both handlers.
            configuration.PluginConfiguration.IdentifiedOptionChanged += new EventHandler<EventArgs<ConfigNotificationID>>(UI_OptionsChanged);
            ((IBaseOptions)(configuration.PediatricMeasurementSettings)).OptionsChanged += new EventHandler(UI_OptionsChanged);
            ((IBaseOptions)(configuration.LoudnessScalingMeasurementSettings)).OptionsChanged += new EventHandler(UI_OptionsChanged);
            ((IBaseOptions)(configuration.QuickSINMeasurementSettings)).OptionsChanged += new EventHandler(UI_OptionsChanged);
        }

        /// <summary>
        /// The Plugin Configuration
        /// </summary>
        protected internal IPluginConfiguration PluginConfiguration
        {
            get
            {
                // Reads the container directly instead of the Configuration property, so reading
                // this property does not trigger ListenForEvents. The handler is attached only in
                // the read that first fills the field, and Dispose removes it. Initialize reads
                // this property for that side effect.
                if ((pluginConfiguration == null) && (Container != null))
                {
                    IConfiguration configuration = Container.Components["Configuration"] as IConfiguration;
                    if (configuration != null)
                    {
                        pluginConfiguration = configuration.PluginConfiguration;
                    }
                    if (pluginConfiguration != null)
                    {
                        pluginConfiguration.IdentifiedOptionChanged += new EventHandler<EventArgs<ConfigNotificationID>>(pluginConfiguration_IdentifiedOptionChanged);
                    }
                }
                return pluginConfiguration;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The User interface
        /// </summary>
        public ITestModalityUI AudTestModalityUI
        {
            get 
            {
                // All wiring below runs only while DerivedTestModalityUI reads null. Once the
                // derived property returns an instance, later reads just return it. ActivateTM and
                // the ControlPanelChanged hookup dereference DerivedTestModalityUI, so they depend
                // on that instance being available by the time they run.
                if (DerivedTestModalityUI == null)
                {
                    // Every new session started in the runtime state calls the virtual NewSession,
                    // whose base body is empty.
                    Configuration.RuntimeState.NewSessionEvent += new EventHandler(RuntimeState_NewSessionEvent);
                    // Fetches the alternative client name from the kernel at most once per
                    // process; see SetClientNomenclature.
                    SetClientNomenclature();

                    // These five Service handlers are the ones Dispose detaches one by one. The
                    // other handlers this class uses are held in EventContainer.
                    Service.ActiveTestModalityChanged += new EventHandler<EventArgs<string>>(Local_Service_ActiveTestModalityChanged);
                    Service.ForceCloseSoundLevelMeterDialogEvent += new EventHandler<global::BriteMex.Plugin.EventArgs<bool>>(Local_Service_ForceCloseSoundLevelMeterDialogEvent);
                    Service.GetMaximumAmbientNoiseLevelCurveEvent += new EventHandler<global::BriteMex.Plugin.EventArgs<AmbientNoiseLevelCurve>>(Local_Service_GetMaximumAmbientNoiseLevelCurveEvent);
                    Service.SoundLevelMeterStateChanged += new EventHandler<global::BriteMex.Plugin.EventArgs<BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum>>(Local_Service_SoundLevelMeterStateChanged);
                    Service.GetNoiseReducingEnclosureIsApplicableStateEvent += new EventHandler<Plugin.EventArgs<bool>>(Local_Service_GetNoiseReducingEnclosureIsApplicableStateEvent);

                    // The severity overlay is fetched from the kernel only while the shared
                    // language settings hold no overlay entries. The result is kept in a static
                    // field, so later instances reuse it. Each instance then attaches its own
                    // handler to that shared overlay, so one data change runs UpdateOverlays in
                    // every subscribed instance.
                    if (LanguageSpecificSettings.SeverityOverlay.Count == 0)
                    {
                        var severityOverlayHandle = new GetGlobalValueNotification(GlobalValue.SeverityOverlay);
                        NotificationEngine.Instance.Execute(severityOverlayHandle);
                        severityOverlay = (ISeverityOverlay)severityOverlayHandle.Value;
                        LanguageSpecificSettings.SeverityOverlay.UpdateWithDataFromKernel(severityOverlay);
                    }
                    if (severityOverlay != null)
                    {
                        severityOverlay.SeverityOverlayDataChanged += new EventHandler(severityOverlay_SeverityOverlayDataChanged);
                    }

                    // Activates the process on first UI creation. Device, command and option
                    // handlers are attached through EventContainer.
                    ActivateTM(true);
                    // When the UI swaps its control panel, TestModalityUI_ControlPanelChanged
                    // rebinds ControlPanelProcess and refills the panel from the device.
                    DerivedTestModalityUI.ControlPanelChanged += TestModalityUI_ControlPanelChanged;
                    // Pushes the device's current measurement settings and sound status into the
                    // new UI. Nothing happens while the audiometer is disconnected.
                    RefreshUIWithCurrentSettings();
                }
                return DerivedTestModalityUI; 
            }
        }

        private void SetClientNomenclature()
        {
            // Double-checked locking: the unlocked test skips the lock once clientSet is true, and
            // the second test under the lock on typeof(ProcessBase) stops a second thread from
            // repeating the fetch. The kernel value is cast to string, so a null value is stored
            // as null and a value that is not a string throws InvalidCastException.
            if (!clientSet)
            {
                lock (typeof(ProcessBase))
                {
                    if (!clientSet)
                    {
                        var clientHandle = new GetGlobalValueNotification(GlobalValue.AlternativeClient);
                        NotificationEngine.Instance.Execute(clientHandle);
                        ClientProvider.AlternativeClient = (string)clientHandle.Value;
                        clientSet = true;
                    }
                }
            }
        }

        /// <summary>
        /// Contain the events handling 
        /// </summary>
        protected EventContainer EventContainer { get; private set; }
        

        private AudiometerControlCommands GeneralCommandExecuter
        {
            // Created on first use with TM.NotDefined, separate from the executer inside
            // ControlPanelProcess. ExecuteGeneralCommand can therefore send commands such as the
            // SRT designation without creating the control panel process.
            get { return generalCommandExecuter ?? (generalCommandExecuter = new AudiometerControlCommands(Service.Audiometer, Service.Configuration, TM.NotDefined)); }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// The audiometer service shared by the different processes, consisting of the audiometer and the audiogram being measured.
        /// </summary>
        private AudService service;
        private ControlPanelProcess controlPanelProcess;
        private IGeneralViewOptions generalViewOptions;
        private IConfiguration configuration;
        private IPluginConfiguration pluginConfiguration;
        /// <summary>
        /// Static and volatile, so one flag covers every instance and each thread sees its latest
        /// value in SetClientNomenclature.
        /// </summary>
        private static volatile bool clientSet = false;
        private AudiometerControlCommands generalCommandExecuter;
        /// <summary>
        /// Holds the most recent DeviceException shown. Audiometer_ErrorReceived uses its
        /// Identifier to ask for that warning to close before it shows the next one.
        /// </summary>
        private DeviceException deviceException = null;
        /// <summary>
        /// Holds Service.Audiometer.Connected as of the previous UI_OptionsChanged call. A
        /// difference from the current value makes that call redraw the audiogram views.
        /// </summary>
        private bool previousConnectionState;
        /// <summary>
        /// Holds the manual entry type as of the previous UI_OptionsChanged call. It is compared
        /// the same way as previousConnectionState.
        /// </summary>
        private global::BriteMex.Data.Audiogram.Aud200_5.ManualEntryType previousManualEntryType;

        /// <summary>
        /// Set on the first activation so that Initialize runs once per instance.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Static, so the MpanlHandler events are attached once per process, at the first
        /// activation of any process. The handlers they point to are static as well.
        /// </summary>
        private static bool mpanlHandlerEventsAreConnected;
        #endregion

        #region Protected Fields
        /// <summary>
        /// all commands
        /// </summary>
        protected internal delegate ICommand CommandCreatorCallback ();
        /// <summary>
        /// The commands
        /// </summary>
        protected internal Dictionary<Type,CommandCreatorCallback> Commands;
        /// <summary>
        /// Determines whether the test is running at the moment. If so, all commands will be delayed until the test has finished.
        /// </summary>
        public bool IsTestRunning;
        #endregion

        #region protected methods
        /// <summary>
        /// Records which OSD view is showing. Undefined means none, and osdView is then null.
        /// UpdateOsdControl compares against it to skip repeated requests and to route delta
        /// updates.
        /// </summary>
        private OsdViewID osdViewId = OsdViewID.Undefined;
        private OSDArcWindow osdView;
        /// <summary>
        /// Process-wide cache behind LanguageSpecificSettings. Dispose of any instance sets it to
        /// null, so the next read loads the file again.
        /// </summary>
        private static ILanguageSpecificSettings languageSpecific;
        /// <summary>
        /// Static and shared by all instances. It is filled from the kernel in AudTestModalityUI,
        /// and each instance detaches its handler from it in Dispose.
        /// </summary>
        private static ISeverityOverlay severityOverlay;

        /// <summary>
        /// Raised when a command need to be processed which has been blocked by the isTestRunning property.
        /// This event is used to notify aud.UI that this command may be enabled.
        /// 
        /// Subscribers need to connect to AudUi using a AudFactory
        /// </summary>
        public event EventHandler AudTmUiCommand = delegate { };

        /// <summary>
        /// Update TM view options when updated by the control panel. Only called when the process is activated
        /// </summary>
        public event EventHandler ViewOptionsChanged;

        /// <summary>
        /// Calls the ViewOptionsChanged. Which need to be done in hierarchical pattern with overridden methodes (Open/Closed Principle.)
        /// </summary>
        protected void OnViewOptionsChanged()
        {
            if (ViewOptionsChanged != null)
                ViewOptionsChanged(this, EventArgs.Empty);
        }

        private void RuntimeState_NewSessionEvent(object sender, EventArgs e)
        {
            NewSession();
        }

        /// <summary>
        /// Called when a new session is started.
        /// </summary>
        protected virtual void NewSession()
        {
        }
        
        /// <summary>
        /// Overriden to create the command set for the base class.
        /// </summary>
        protected internal virtual void CreateCommands()
        {
            // Each entry maps a command type to a factory lambda. The lambdas run only when
            // CreateCommand invokes them, so Service, AudTestModalityUI, DerivedTestModalityUI and
            // Configuration are read at execution time, not while the table is built.
            // Dictionary.Add throws ArgumentException for a type already present, so each type can
            // be added once; the indexer replaces an entry instead. CreateCommand builds the table
            // on first use, and Dispose sets Commands to null, so a later call rebuilds it.
            Commands = new Dictionary<Type, CommandCreatorCallback>();

            #region Basic
            // Factories that read AudTestModalityUI run its first-use wiring if the UI has not
            // been set yet.
            Commands.Add(typeof(AboutDeviceCommand), () => { return new AboutDeviceCommand(Service, AudTestModalityUI.FormView);});
            Commands.Add(typeof(AboutACPCommand), () => { return new AboutACPCommand(Service, AudTestModalityUI.FormView);});
            Commands.Add(typeof(ImportAudiogramDataCommand), () => { return new ImportAudiogramDataCommand(Service); });
            // The control panel is cast to IControlPanel when the command is created. A panel that
            // does not implement it makes the factory throw InvalidCastException, which
            // CreateCommand passes on.
            Commands.Add(typeof(ScanForDeviceCommand), () => { return new ScanForDeviceCommand(Service, this, (IControlPanel)AudTestModalityUI.ControlPanel); });
            Commands.Add(typeof(ConnectCommand), () => { return new ConnectCommand(Service, this, DerivedTestModalityUI.AudControlPanel, AudTestModalityUI.FormView); });
            Commands.Add(typeof(NewBlankAudiogramActionCommand), () => { return new NewBlankAudiogramActionCommand(Service); });
            Commands.Add(typeof(NewBasedAudiogramActionCommand), () => { return new NewBasedAudiogramActionCommand(Service); });
            Commands.Add(typeof(NewAudiogramActionFromDeviceCommand), () => { return new NewAudiogramActionFromDeviceCommand(Service); });
            Commands.Add(typeof(FirmwareUpgradeAvailableCommand), () => { return new FirmwareUpgradeAvailableCommand(Service, AudTestModalityUI.FormView); });
            Commands.Add(typeof(AcpFirmwareUpgradeAvailableCommand), () => { return new AcpFirmwareUpgradeAvailableCommand(Service, AudTestModalityUI.FormView); });
            Commands.Add(typeof(CancelConnectCommand), () => { return new CancelConnectCommand(Service); });
            Commands.Add(typeof(CurveSymbolsCommand), () => { return new CurveSymbolsCommand(Service, AudTestModalityUI.FormView); });
            Commands.Add(typeof(SetupSubjectsCommand), () => { return new SetupSubjectsCommand(Service, AudTestModalityUI.FormView); });
            Commands.Add(typeof(FetchResultsCommand) , () => { return new FetchResultsCommand(Service, this, AudTestModalityUI.FormView); });
			// Unlike most entries, this command receives GeneralViewOptions rather than Service.
			Commands.Add(typeof(TalkForwardSetPosition) , () => { return new TalkForwardSetPosition(GeneralViewOptions); });
			Commands.Add(typeof(AudiometricPropertiesCommand) , () => { return new AudiometricPropertiesCommand(Service); });
			Commands.Add(typeof(TesterCommand) , () => { return new TesterCommand(Service); });
			Commands.Add(typeof(AudiometerSNCommand) , () => { return new AudiometerSNCommand(Service); });
            Commands.Add(typeof(TestDateCommand), () => { return new TestDateCommand(Service); });
            Commands.Add(typeof(CalibrationDateCommand), () => { return new CalibrationDateCommand(Service); });
            Commands.Add(typeof(SetACTransducerCommand), () => { return new SetACTransducerCommand(Service); });
            Commands.Add(typeof(ApplyERAControlPanelSettingsCommand), () => { return new ApplyERAControlPanelSettingsCommand(Service); });
            Commands.Add(typeof(SetManualEntryTypeCommand), () => { return new SetManualEntryTypeCommand(Service); });
            Commands.Add(typeof(SetEraTypeCommand), () => { return new SetEraTypeCommand(Service); });
            Commands.Add(typeof(ChangeEraTypeCommand), () => { return new ChangeEraTypeCommand(Service); });
            Commands.Add(typeof(SetConversionSelectionCommand), () => { return new SetConversionSelectionCommand(Service); });
            Commands.Add(typeof(ChangeConversionSelectionCommand), () => { return new ChangeConversionSelectionCommand(Service); });
            Commands.Add(typeof(StengerCommand), () => { return new StengerCommand(Service); });
            Commands.Add(typeof(AudMethodCommand), () => { return new AudMethodCommand(Service); });
            Commands.Add(typeof(ReliabilityCommand), () => { return new ReliabilityCommand(Service); });
            Commands.Add(typeof(StoreMaskingThresholdCommand), () => { return new StoreMaskingThresholdCommand(Service,DerivedTestModalityUI.View); });
            Commands.Add(typeof(DeleteMaskingThresholdCommand), () => { return new DeleteMaskingThresholdCommand(Service); });
            Commands.Add(typeof(OpenGraphContextMenuCommand), () => { return new OpenGraphContextMenuCommand(Service, DerivedTestModalityUI.View); });
            Commands.Add(typeof(OpenGraphContextMenuNoDeleteCommand), () => { return new OpenGraphContextMenuNoDeleteCommand(Service, DerivedTestModalityUI.View); });
            Commands.Add(typeof(OpenGraphContextMenuMaskingThresholdCommand), () => { return new OpenGraphContextMenuMaskingThresholdCommand(Service, DerivedTestModalityUI.View); });
            Commands.Add(typeof(ManualEntryCommand), () => { return new ManualEntryCommand(Service); });
            Commands.Add(typeof(EditERACustomConversionTableCommand), () => { return new EditERACustomConversionTableCommand(Service); });
            Commands.Add(typeof(FrequencyChangeOnStoreCommand), () => { return new FrequencyChangeOnStoreCommand(Service); });
            Commands.Add(typeof(ChangeToSpecifiedFrequencyCommand), () => { return new ChangeToSpecifiedFrequencyCommand(Service); });
            Commands.Add(typeof(SisiCommentsChangeCommand), ()=>{ return new SisiCommentsChangeCommand(Service); } );
            Commands.Add(typeof(DliCommentsChangeCommand), () => { return new DliCommentsChangeCommand(Service); });
            Commands.Add(typeof(StartStopBekesyCommand), () => { return new StartStopBekesyCommand(Service); });
            Commands.Add(typeof(BekesyDrop20dBCommand), () => { return new BekesyDrop20dBCommand(Service); });
            // These factories receive configuration objects read through Configuration when the
            // command is created, not the Service.
            Commands.Add(typeof(TinnitusInterviewOnlyModeCommand), () => { return new TinnitusInterviewOnlyModeCommand(Configuration.PluginConfiguration); });
            Commands.Add(typeof(PersistFlippingOfControlsCommand), () => { return new PersistFlippingOfControlsCommand(Configuration.PluginConfiguration); });
            Commands.Add(typeof(EasyModeControlPanelToggleCommand), () => { return new EasyModeControlPanelToggleCommand(Service); });
            Commands.Add(typeof(ShowHideAmbientNoiseAssessorDialogCommand), () => { return new ShowHideAmbientNoiseAssessorDialogCommand(Configuration.GeneralMeasurementSettings); });
            Commands.Add(typeof(ConnectToFreeFitCommand), () => { return new ConnectToFreeFitCommand(Service); });
            Commands.Add(typeof(GetMaximumAmbientNoiseLevelCurveCommand), () => { return new GetMaximumAmbientNoiseLevelCurveCommand(Service); });
            Commands.Add(typeof(UsingNoiseReducingEnclosureCommand), () => { return new UsingNoiseReducingEnclosureCommand(Service); });
            Commands.Add(typeof(ManuallySetAmbientNoiseStatusCommand), () => { return new ManuallySetAmbientNoiseStatusCommand(Service); });
            Commands.Add(typeof(GetNoiseReducingEnclosureIsApplicableStateCommand), () => { return new GetNoiseReducingEnclosureIsApplicableStateCommand(Service); });
            Commands.Add(typeof(ShowOrHideOtocamCommand), () => { return new ShowOrHideOtocamCommand(Service); });
            Commands.Add(typeof(HideOtocamCommand), () => { return new HideOtocamCommand(Service); });
            Commands.Add(typeof(ShowAudiometerServiceWindowCommand), () => { return new ShowAudiometerServiceWindowCommand(Service); });
            #endregion
        }

        /// <summary>
        /// Returns a command.
        /// </summary>
        public ICommand CreateCommand(Type command)
        {
            // The table is built lazily on the first call. A type with no entry throws
            // InvalidOperationException naming it. A null type, which CommandFromString and
            // TypeFromName return for unknown names, makes Dictionary.ContainsKey throw
            // ArgumentNullException instead. A factory that returns null is reported as not
            // available.
            if (Commands == null)
                CreateCommands();
            
            if (!Commands.ContainsKey(command))
                throw new InvalidOperationException("CreateCommand says: I could not find the command " + command.Name);
            
            // The factory runs on each call, so every request gets a new command object.
            ICommand result = Commands[command]();
            
            if (result == null)
                throw new InvalidOperationException(command.Name + " is not available");

            return result;
        }

        /// <summary>
        /// Publishes a event when an command arrives that may not be executed when a test is running. 
        /// </summary>
        protected void PossiblyProcessCommand(object sender, EventArgs e)
        {
            // ActivateTM attaches this method to the UI's AudTmUiCommand event. Allowed commands
            // go straight to Process_Command, and a rejected one is only traced.
            if (ShouldWeProcessCommand(e))
            {
                Process_Command(sender, e);
            }
            else
            {
                // ShouldWeProcessCommand returns false only after it stores the command name, so
                // rejectedCommandName names this command here. The field is static and keeps the
                // last rejected name across instances.
                OdsTrace.Instance.WriteVerbose(string.Format("ProcessBase.PossiblyProcessCommand says: ShouldWeProcessCommand() returned false. Rejected command = {0}. I'm out of here.",
                                                             rejectedCommandName));
            }
        }
        
        private static string rejectedCommandName = "NULL";

        /// <summary>
        /// Only the two names in IsUnderSuspicion can be held back, and non-command data or a null
        /// name passes. For a held-back name, AudTmUiCommand is raised first and its subscribers
        /// run synchronously, so they can clear IsTestRunning before the result is read. Example:
        /// ManualEntry arrives with IsTestRunning true. If no subscriber clears it, the name is
        /// stored and false is returned. If one does, true is returned and the command runs.
        /// </summary>
        private bool ShouldWeProcessCommand(EventArgs e)
        {
            CommandEventArgs commandEvent = e as CommandEventArgs;

            if (commandEvent == null)
            {
                // Unspecified event so assume it must be processed in any case
                return true;
            }

            if (commandEvent.CommandName == null)
            {
                // Unspecified command name so assume it must be processed in any case
                return true;
            }

            if (!IsUnderSuspicion(commandEvent.CommandName))
            {
                // Command may always be processed
                return true;
            }

            // AudTmUiCommand starts with an empty delegate, so raising it needs no null check.
            AudTmUiCommand(this, e);

            // Was command processed?
            if (IsTestRunning)
            {
                // If Test is still running then command was not enabled,
                // so it should not be executed anyway

                // Keep track of this for diagnostics reasons
                rejectedCommandName = commandEvent.CommandName;
            }

            // If Test is still running then command was not enabled, so it should not be executed anyway
            return !IsTestRunning;
        }

        /// <summary>
        /// Called only after the null check in ShouldWeProcessCommand, so commandName is non-null
        /// here. string.Equals compares ordinally and is case-sensitive.
        /// </summary>
        private static bool IsUnderSuspicion(string commandName)
        {
            return (commandName.Equals(CommandNames.ManualEntry)
                    || commandName.Equals(BriteMex.Plugin.Aud.ReflectedCommandNames.NewBlankAudiogramActionCommand));
        }

        /// <summary>
        /// Process a command posted by the control panel / GUI
        /// </summary>
		protected virtual void Process_Command(object sender, EventArgs e)
        {
            // Dispatch depends on the runtime type of the event data, tested in this order; data
            // of any other type is ignored. A CommandEventArgs whose Tag is a CPCommandDescriptor,
            // and an EventArgs<CPCommandDescriptor>, go to the control panel's executer. Other
            // CommandEventArgs and EventArgs<string> are resolved by name to a command type and
            // run through Execute. OSD and dialog commands update those windows.
            if (e is CommandEventArgs)
            {
                CommandEventArgs commandEvent = (CommandEventArgs)e;

                if (!(commandEvent.Tag is CPCommandDescriptor))
                {
                    // Post command to be executed
                    Type typehandle = ProcessBase.CommandFromString(commandEvent.CommandName);
                    // Resolution and creation happen outside Execute's try block. An unknown name
                    // or a missing factory therefore throws to whoever raised the event instead of
                    // showing the error dialog.
                    ICommand cmd = CreateCommand(typehandle);

					// The event's Tag is handed to commands that implement ICommandEx before they
					// run.
					if (cmd is ICommandEx)
					{
						(cmd as ICommandEx).Tag = commandEvent.Tag;
						Execute(cmd);
					}
					else
					{
						Execute(cmd);
					}
                }
                else
                {
                    // A descriptor in Tag bypasses the command table and is executed by
                    // ControlPanelProcess's executer, creating ControlPanelProcess if it does not
                    // exist yet.
                    ControlPanelProcess.CommandExecuter.Execute((CPCommandDescriptor)commandEvent.Tag);
                }
            }
            else if (e is EventArgs<CPCommandDescriptor>)
            {
                EventArgs<CPCommandDescriptor> args =  (EventArgs<CPCommandDescriptor>)e;
                ControlPanelProcess.CommandExecuter.Execute(args.Value);
            }
            else if (e is EventArgs<OsdControlCommand>)
            {
                UpdateOsdControl((EventArgs<OsdControlCommand>)e);
            }
            else if (e is EventArgs<DialogOnOffControlCommand>)
            {
                UpdateDialogControl((EventArgs<DialogOnOffControlCommand>)e);
            }
            else if (e is EventArgs<string>)
            {
                // The string is a command type name. Execute(Type) creates the command with no
                // Tag.
                Type typehandle = ProcessBase.CommandFromString(((EventArgs<string>)e).Value);
                Execute(typehandle);
            }
        }

        /// <summary>
        /// Only requests with DialogID.Undefined are handled; any specific id returns at once. Show
        /// == true opens the test selector with the dialog type name fetched from the kernel and
        /// the optional argument. Show == false closes it with DialogResult.OK. Otherwise, when an
        /// argument is present, only the new argument is passed. Without an argument nothing is
        /// sent.
        /// </summary>
        private void UpdateDialogControl(EventArgs<DialogOnOffControlCommand> e)
        {
            if (e.Value.Id != DialogID.Undefined)
                return;
            
            if (e.Value.Show == true)
            {
                var dialogHandle = new GetGlobalValueNotification(GlobalValue.FullDialogTypeName);
                NotificationEngine.Instance.Execute(dialogHandle);
                // A null kernel value leaves the dialog name null instead of calling ToString on
                // it.
                var dialogName = dialogHandle.Value != null ? dialogHandle.Value.ToString() : null;
                // Argument is cast to int?, so a null argument passes null and a boxed int passes
                // its value.
                NotificationEngine.Instance.Execute(new TestSelectorNotification(dialogName, (int?)e.Value.Argument, null));
            }
            else if (e.Value.Show == false)
            {
                NotificationEngine.Instance.Execute(new TestSelectorNotification(null, null, DialogResult.OK));
            }
            else if (e.Value.Argument != null)
            {
                NotificationEngine.Instance.Execute(new TestSelectorNotification(null, (int)e.Value.Argument, null));
            }
        }

    	/// <summary>
        /// This method will post the specific command to the commandhandler.
        /// </summary>
        public void ExecuteCommand(CPCommandDescriptor command)
        {
            // Goes to Process_Command directly, so it skips the IsTestRunning gate of
            // PossiblyProcessCommand and is not limited by Active.
            Process_Command(this, new EventArgs<CPCommandDescriptor>( command ));
        }

        /// <summary>
        /// This method will allow interprocess communications between a process and the controlpanel (by the use of generalCommandExecuter),
        /// in the clase of newly connected device for example.
        /// </summary>
        void ExecuteGeneralCommand(CPCommandDescriptor command)
        {
            // Runs on GeneralCommandExecuter, built with TM.NotDefined, rather than on
            // ControlPanelProcess, so it does not create the control panel process.
            GeneralCommandExecuter.Execute(command);
        }

        private static Type CommandFromString(string commandstring)
        {
            // For example, "ConnectCommand" resolves to
            // "BriteMex.Plugin.Aud.UI.ConnectCommand", looked up in this assembly only.
            string fullyqualifiedname = "BriteMex.Plugin.Aud.UI." + commandstring;
            // Assembly.GetType returns null for a name it cannot find, and that null reaches
            // CreateCommand.
            return Assembly.GetExecutingAssembly().GetType(fullyqualifiedname);
        }

        /// <summary>
        /// This method will execute the given command.
        /// </summary>
        public void Execute(ICommand command)
        {
            // A null command is rejected with ArgumentException, not ArgumentNullException.
            if (command == null)
                throw new ArgumentException(StringResource.CannotBeNull, "command");

            try
            {
                OdsTrace.Instance.WriteVerbose("ProcessBase: Execute(" + command.GetType().Name + ") BEGIN");
                // Environment.TickCount counts milliseconds in an int that wraps. In the default
                // unchecked context the subtraction still gives the right span across the wrap.
                // Example: start int.MaxValue - 5 and end int.MinValue + 4 give an elapsed time of
                // 10.
                int start = Environment.TickCount;
                // The indent scope nests any trace lines the command writes under this BEGIN line.
                using (OdsTrace.Instance.GetIndent())
                {
                    command.Execute();
                }
                int elapsed = Environment.TickCount - start;
                OdsTrace.Instance.WriteInfo("ProcessBase: Execute(" + command.GetType().Name + ") SUCCESS (took " + elapsed.ToString(CultureInfo.InvariantCulture) + "mS)");
            }
            catch (Exception exc)
            {
                // Every exception from command.Execute is traced and shown in a dialog, then
                // swallowed, so event handlers that call Execute keep running. This warning prints
                // the full type name via GetType(), while the other two trace lines use Name.
                OdsTrace.Instance.WriteWarning("ProcessBase: Execute(" + command.GetType() + ") " + "FAILED: " + exc.GetType().Name + " " + exc.Message);
                ExceptionHandler.ShowExceptionDialog(exc);
            }
        }

        /// <summary>
        /// Create an instance of a type from its name.
        /// </summary>
        protected internal Type TypeFromName(string commandTypeName)
        {
            // Resolves names the same way as CommandFromString but is reachable from derived
            // classes. An unknown name returns null.
            string fullyqualifiedname = "BriteMex.Plugin.Aud.UI." + commandTypeName;

            return Assembly.GetExecutingAssembly().GetType(fullyqualifiedname);
        }

        /// <summary>
        /// This method will execute a command requested by another process.
        /// </summary>
        public void Execute(string commandTypeName)
        {
            Execute(commandTypeName, null);
        }

        /// <summary>
        /// This method will execute a command requested by another process.
        /// </summary>
		public void Execute(string commandTypeName, object commandArgument)
		{
			// The argument becomes Tag only when the command implements ICommandEx and the
			// argument is non-null. Otherwise any Tag the factory set stays, and a command that is
			// not ICommandEx ignores the argument.
			Type commandType = TypeFromName(commandTypeName);
			ICommand commandInstance = CreateCommand(commandType);
			ICommandEx commandInstanceEx = commandInstance as ICommandEx;
			if (commandInstanceEx != null && commandArgument != null)
			{
				commandInstanceEx.Tag = commandArgument;
			}
			Execute(commandInstance);
		}

        /// <summary>
        /// This method will execute the given command.
        /// </summary>
        public void Execute(Type commandType)
        {
            ICommand command = CreateCommand(commandType);
            
            Execute(command);
        }

        /// <summary>
        /// This method will post the specific command to the commandhandler.
        /// </summary>
        public void ExecuteCommand(DialogOnOffControlCommand command)
        {
            // Posts through Process_Command, which hands the request to UpdateDialogControl.
            Process_Command(this, new EventArgs<DialogOnOffControlCommand>(command));
        }

        /// <summary>
        /// Hiding takes effect only for the view currently shown; a hide for another id is ignored.
        /// Example: with Monitor0 showing, hiding TalkBack changes nothing, while hiding Monitor0
        /// disposes the window.
        /// </summary>
        private void UpdateOsdControl(EventArgs<OsdControlCommand> e)
        {
            if (e.Value.Show)
            {
                UpdateOsdControl(e.Value.Id);
            }
            else if (e.Value.Id == osdViewId)
            {
                UpdateOsdControl(OsdViewID.Undefined);
            }
        }

        /// <summary>
        /// Show the Adapt OSD control.
        /// </summary>
        private void UpdateOsdControl(OsdViewID osdViewID)
        {
            // A TalkForward request is dropped while TalkForwardHandler reports its own display
            // shown. Repeating the current id does nothing, so repeated requests neither reopen
            // nor reset the window.
            if (osdViewID == OsdViewID.TalkForward && TalkForwardHandler.Instance.TalkForwardShown)
                return;

            if (osdViewID == this.osdViewId )
                return;
            
            // The id is stored before the window is disposed or created. The level switch below
            // and later delta updates in UpdateOsdControl(full, delta) then follow the new view.
            this.osdViewId = osdViewID;

            // Undefined disposes the window and returns. Because repeating the current id returns
            // earlier, reaching here with Undefined means another view was showing.
            if (osdViewID == OsdViewID.Undefined && osdView != null)
            {
                osdView.Dispose();
                osdView = null;
                return;
            }
            
            if (osdView == null)
            {
                // The window is a square 0.6 times the shorter side of the screen that holds the
                // form view. It is placed at the working-area origin plus half of the leftover
                // bounds. Example: Bounds of 1920x1080 with the working area at 0,0 give a size of
                // (int)(1080 * 0.6) = 648, X = (1920 - 648) / 2 = 636 and Y = (1080 - 648) / 2 =
                // 216.
                osdView = new OSDArcWindow();
                var screen = Screen.FromControl(this.AudTestModalityUI.FormView);
                int size = (int)(Math.Min(screen.Bounds.Height,screen.Bounds.Width) * 0.6);
                this.osdView.Size = new Size(size, size);
                this.osdView.Location = new System.Drawing.Point(screen.WorkingArea.X + (screen.Bounds.Width - this.osdView.Size.Width) / 2,
                                                  screen.WorkingArea.Y + (screen.Bounds.Height - this.osdView.Size.Height) / 2);
                this.osdView.Show();

            }

            // The level that fills the arc depends on the view. The monitor channels use the
            // speech or tone level according to EnumUtil.IsSpeechTest(TMType). Microphone
            // sensitivity uses the headset or desktop level according to the configured microphone
            // selection. Any other id leaves level null, so the window keeps its current range and
            // value.
            IMonitoringAndLevels monitoringAndLevels = Configuration.PluginConfiguration.MonitoringAndLevels;
            ILevel level = null;
            switch (osdViewID)
            {
                case OsdViewID.Monitor0:
                    level = EnumUtil.IsSpeechTest(TMType)
                            ? monitoringAndLevels.MonitoringChannel1Speech
                            : monitoringAndLevels.MonitoringChannel1Tone;
                    break;
                case OsdViewID.Monitor1:
                    level = EnumUtil.IsSpeechTest(TMType)
                            ? monitoringAndLevels.MonitoringChannel2Speech
                            : monitoringAndLevels.MonitoringChannel2Tone;
                    break;
                case OsdViewID.TalkBack:
                    level = monitoringAndLevels.Talkback;
                    break;
                case OsdViewID.TalkForward:
                    level = monitoringAndLevels.TalkForward;
                    break;
                case OsdViewID.MicrophoneSensitivity:
                    level = Configuration.GeneralMeasurementSettings.MicrophoneSelection == 
                            MicrophoneSelection.Headset ? 
                            monitoringAndLevels.HeadsetMicrophoneSensitivity : 
                            monitoringAndLevels.DesktopMicrophoneSensitivity;
                    break;
            }
            if (level != null)
            {
                this.osdView.Minimum = level.MinValue;
                this.osdView.Maximum = level.MaxValue;
                this.osdView.ArcValue = level.Value;
            }
        }

        /// <summary>
        /// Show the Adapt OSD control.
        /// </summary>
        protected internal void UpdateOsdControl(IMeasurementSettings full, IDeltaMeasurementSettings delta)
        {
            // Applies incremental changes to the OSD window that is showing, using only the delta.
            // Each view updates ArcValue only when the delta reports a new value for its source:
            // Monitor0 reads Channel.Left and Monitor1 reads Channel.Right. With no view showing,
            // no case matches and the null window is not touched.
            // Audiometer_MeasurementSettings_Base calls this after the derived handler for each
            // settings event while Active.
            switch (osdViewId)
            {
                case OsdViewID.Monitor0:
                    if(MeasurementSettingsHelper.NewValueMonitorChannel(delta, Channel.Left))
                    {
                        this.osdView.ArcValue = MeasurementSettingsHelper.GetValueMonitorChannel(delta, Channel.Left);
                    }
                    break;
                case OsdViewID.Monitor1:
                    if (MeasurementSettingsHelper.NewValueMonitorChannel(delta, Channel.Right))
                    {
                        this.osdView.ArcValue = MeasurementSettingsHelper.GetValueMonitorChannel(delta, Channel.Right);
                    }
                    break;
                case OsdViewID.TalkBack:
                    if (MeasurementSettingsHelper.NewValueTalkback(delta))
                    {
                        this.osdView.ArcValue = MeasurementSettingsHelper.GetValueTalkback(delta);
                    }
                    break;
                case OsdViewID.TalkForward:
                    if (MeasurementSettingsHelper.NewValueTalkForward(delta))
                    {
                        this.osdView.ArcValue = MeasurementSettingsHelper.GetValueTalkForward(delta);
                    }
                    break;
                case OsdViewID.MicrophoneSensitivity:
                    // The microphone selection is read from configuration on each event, so the
                    // value source follows the current headset or desktop choice.
                    MicrophoneSelection microphoneSelection = Configuration.GeneralMeasurementSettings.MicrophoneSelection;
                    if (MeasurementSettingsHelper.NewValueMicrophoneSensitivity(delta, microphoneSelection))
                    {
                        this.osdView.ArcValue = MeasurementSettingsHelper.GetValueMicrophoneSensitivity(delta, microphoneSelection);
                    }
                    break;
            }
        }

        /// <summary>
        /// Common language settings for all TMs
        /// </summary>
        public static ILanguageSpecificSettings LanguageSpecificSettings
        {
            get
            {
                Object thisLock = new Object();
                // The settings are loaded once per process and cached in the static field until a
                // Dispose clears it. The first read deserializes the language file. If that yields
                // null, a read-only LanguageSpecific is created and cached instead, so this
                // property does not return null.
                if (languageSpecific != null)
                {
                    return languageSpecific;
                }
                else
                {
                    lock (thisLock)
                    {
                        OdsTrace.Instance.WriteVerbose("Start Opening ReadOnly Language Specific Configuration File");
                        //deserialise from the configuration file
                        if (languageSpecific == null)
                        {
                            languageSpecific = (ILanguageSpecificSettings) XmlHelper.GetObject(LanguageSpecificConfigurationFileName, typeof(LanguageSpecific));
                        }
                        OdsTrace.Instance.WriteVerbose("Opening ReadOnly Language Specific Configuration File And Xml Conversion finished");
                        return languageSpecific ?? (languageSpecific = new LanguageSpecific(true /*ReadOnly*/));
                    }
                }
            }
        }

        private static string LanguageSpecificConfigurationFileName
        {
            // Uses the current language's folder when it exists under InstalledInfo.BaseDirectory,
            // else "en". The returned path is relative, for example
            // "en\VsmLanguageSpecific.config", and does not include the base directory used for
            // the check.
            get
            {
                // if the current language could not be found use Englis
                string languageFolderName = Directory.Exists(Path.Combine(InstalledInfo.BaseDirectory, RuntimeInfo.CurrentLanguageFolderName))
                                                ? RuntimeInfo.CurrentLanguageFolderName
                                                : "en";
                return Path.Combine(languageFolderName, "VsmLanguageSpecific.config");
            }
        }

        /// <summary>
        /// Update notes with create prefix if any and clear previous data.
        /// </summary>
        protected internal void UpdateNotes()
        {
            // Runs on activation, on actor changes and on audiogram changes. Each run rebuilds the
            // device prefix and clears the notes text.
            this.DerivedTestModalityUI.View.NotesPrefix = NotesPrefixString();
            this.DerivedTestModalityUI.View.Notes = String.Empty;
        }

        /// <summary>
        /// Create prefix with device data if any or an empty string
        /// </summary>
        /// <returns></returns>
        protected string NotesPrefixString()
        {
            // Joins make/model, serial number and the derived process's measurement-condition
            // text, skipping empty parts; the space is added only after a non-empty make/model.
            // Example: MakeModel "M1", SerialNumber "S9" and an empty condition string give "M1
            // S9", and an empty MakeModel gives "S9". With no audiogram, tone part or device info
            // the prefix is empty.
            if ((Service.Audiogram == null) ||
                (Service.Audiogram.Tone == null) ||
                (Service.Audiogram.Tone.DeviceInfo == null))
            {
                return string.Empty;
            }

            return (String.IsNullOrEmpty(Service.Audiogram.Tone.DeviceInfo.MakeModel) ? string.Empty : Service.Audiogram.Tone.DeviceInfo.MakeModel + " ") +
                   (String.IsNullOrEmpty(Service.Audiogram.Tone.DeviceInfo.SerialNumber) ? string.Empty : Service.Audiogram.Tone.DeviceInfo.SerialNumber) +
                   NotesMeasCondString();
        }

        /// <summary>
        /// Virtual method which needs to be overridden for each process. return the measurement set relevant for this process.
        /// </summary>
        protected virtual string NotesMeasCondString()
        {
            // Derived processes override this to append their measurement-condition text to the
            // notes prefix. The base adds nothing.
            return String.Empty;
        }

        /// <summary>
        /// Transducer string for PHONE/HEADPHONE etc. 
        /// If type1!=type2 => include type2. Used if masking.
        /// </summary>
        public static string TransducerTypeString(string type, IMeasCond measCond, bool includeMasking)
        {
            // A null measCond throws ArgumentException. One, two or three loudspeakers are named
            // with the speaker string, and other outputs convert the transducer type to text; the
            // result is empty when that text is empty. The masking part is added only when the
            // second output is on, its transducer type differs from the first, and includeMasking
            // is true. Example: type "AC " with transducer texts "T1" and "T2" yields ", AC T1
            // [T2]".
            if (measCond == null)
                throw new ArgumentException(StringResource.CannotBeNull, "measCond");

            string result = string.Empty;

            // Transducer string
            string transducerString;
            if (measCond.SignalOutput1 == TSignalOutput.Loudspeaker || measCond.SignalOutput1 == TSignalOutput.TwoLoudspeakers || measCond.SignalOutput1 == TSignalOutput.ThreeLoudspeakers)
            {
                transducerString = StringResource.Speaker;
            }
            else
            {
                transducerString = TransducerString(measCond.TransType1);
            }

            // Return if no transducer!
            if (!String.IsNullOrEmpty(transducerString))
            {
                result = ", " + type + transducerString;

                // Masking info
                if (measCond.SignalOutput2 != TSignalOutput.off && measCond.TransType2 != measCond.TransType1 && includeMasking)
                {
                    string maskingString;
                    if (measCond.SignalOutput2 == TSignalOutput.Loudspeaker || measCond.SignalOutput2 == TSignalOutput.TwoLoudspeakers || measCond.SignalOutput2 == TSignalOutput.ThreeLoudspeakers)
                    {
                        maskingString = StringResource.Speaker;
                    }
                    else
                    {
                        maskingString = TransducerString(measCond.TransType2);
                    }

                    // Return if no transducer!
                    if (!String.IsNullOrEmpty(maskingString))
                    {
                        result += " [" + maskingString + "]";
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// The text comes from EnumTypeConverter. An empty result suppresses the transducer or
        /// masking part in TransducerTypeString.
        /// </summary>
        private static string TransducerString(TTransType transType)
        {
            return EnumTypeConverter.ConvertToString<TTransType>(transType);
        }

        /// <summary>
        /// Update the PTA values of the current VSM audiogram. Will call the delegate in derived classes
        /// </summary>
        protected internal void UpdatePta()
        {
            // Recomputes PTA and SII from the current audiogram and pushes both into the derived
            // view. UpdateState, audiogram changes and manual-entry changes call it.
            int sii1, sii2;
            PtaInfo result = UpdatePtaAndSii(out sii1, out sii2);
            DerivedTestModalityUI.View.SetPta(result);
            DerivedTestModalityUI.View.SetSii(sii1, sii2);
        }

        /// <summary>
        /// Update the CPT_AMA values of the current VSM audiogram.
        /// </summary>
        protected internal void UpdateCptAma()
        {
            // Recomputes the CPT/AMA pair and pushes it into the derived view, alongside UpdatePta
            // in the same callers.
            int cptAmaLeft;
            int cptAmaRight;
            UpdateCptAma(out cptAmaLeft, out cptAmaRight);
            DerivedTestModalityUI.View.SetCptAma(cptAmaLeft, cptAmaRight);
        }

        /// <summary>
        /// Calculates the CPT/AMA values of the current VSM audiogram.
        /// </summary>
        public void UpdateCptAma(out int cptAmaLeft, out int cptAmaRight)
        {
            // An ear with no matching stand-alone threshold audiogram keeps the undefined value (Consts.UndefInt16).
            cptAmaLeft = BriteMex.Data.Common.Consts.UndefInt16;
            cptAmaRight = BriteMex.Data.Common.Consts.UndefInt16;

            // With no audiogram, tone part or tone audiogram list, both values stay undefined. The
            // loop reads Service.ToneAudiograms and keeps the last matching stand-alone threshold
            // audiogram per ear, so when several match, the one enumerated last is used.
            if (Service.Audiogram == null || Service.Audiogram.Tone == null || Service.Audiogram.Tone.Audiograms == null)
                return;

            IToneAudiogram leftPta = null; // OD
            IToneAudiogram rightPta = null; // OS

            foreach (IToneAudiogram item in Service.ToneAudiograms)
            {
                if ((item.MeasCond.SignalOutput1 == TSignalOutput.THR_OD || item.MeasCond.SignalOutput1 == TSignalOutput.THR_LEFT_EAR) && item.MeasCond.ToneMeasurementType == ToneMeasurementType.StandAlone && MatchPtaSiiCondition(item.MeasCond.Condition1))
                    leftPta = item;
                if ((item.MeasCond.SignalOutput1 == TSignalOutput.THR_OS || item.MeasCond.SignalOutput1 == TSignalOutput.THR_RIGHT_EAR) && item.MeasCond.ToneMeasurementType == ToneMeasurementType.StandAlone && MatchPtaSiiCondition(item.MeasCond.Condition1))
                    rightPta = item;
            }

            if (leftPta != null)
                cptAmaLeft = Service.CalculateCptAma(leftPta);
            if (rightPta != null)
                cptAmaRight = Service.CalculateCptAma(rightPta);
        }

        /// <summary>
        /// Calculates the PTA values of the current VSM audiogram.
        /// </summary>
        public PtaInfo UpdatePtaAndSii(out int siiLeft, out int siiRight)
        {
            double? ptaLeft = null;
            double? ptaRight = null;
            double? ptaBCLeft = null;
            double? ptaBCRight = null;
            siiLeft = BriteMex.Data.Common.Consts.UndefInt16;
            siiRight = BriteMex.Data.Common.Consts.UndefInt16;

            // Same guard as UpdateCptAma: all four PTA values are null and both SII values are
            // undefined.
            if (Service.Audiogram == null || Service.Audiogram.Tone == null || Service.Audiogram.Tone.Audiograms == null)
                return new PtaInfo(ptaLeft, ptaRight, ptaBCLeft, ptaBCRight);

            IToneAudiogram leftPta = null; // OD
            IToneAudiogram rightPta = null; // OS
            IToneAudiogram leftPtaBC = null; // OD
            IToneAudiogram rightPtaBC = null; // OS

            // One pass fills four slots: air-conduction thresholds per ear (THR_OD or
            // THR_LEFT_EAR, THR_OS or THR_RIGHT_EAR) and bone conduction (BCL, BCR). Each slot
            // needs a stand-alone measurement with a condition accepted by MatchPtaSiiCondition.
            // As in UpdateCptAma, the last match per slot wins.
            foreach (IToneAudiogram item in Service.ToneAudiograms)
            {
                if ((item.MeasCond.SignalOutput1 == TSignalOutput.THR_OD || item.MeasCond.SignalOutput1 == TSignalOutput.THR_LEFT_EAR) && item.MeasCond.ToneMeasurementType == ToneMeasurementType.StandAlone && MatchPtaSiiCondition(item.MeasCond.Condition1))
                    leftPta = item;
                if ((item.MeasCond.SignalOutput1 == TSignalOutput.THR_OS || item.MeasCond.SignalOutput1 == TSignalOutput.THR_RIGHT_EAR) && item.MeasCond.ToneMeasurementType == ToneMeasurementType.StandAlone && MatchPtaSiiCondition(item.MeasCond.Condition1))
                    rightPta = item;
                if (item.MeasCond.SignalOutput1 == TSignalOutput.BCL && item.MeasCond.ToneMeasurementType == ToneMeasurementType.StandAlone && MatchPtaSiiCondition(item.MeasCond.Condition1))
                    leftPtaBC = item;
                if (item.MeasCond.SignalOutput1 == TSignalOutput.BCR && item.MeasCond.ToneMeasurementType == ToneMeasurementType.StandAlone && MatchPtaSiiCondition(item.MeasCond.Condition1))
                    rightPtaBC = item;
            }

            if (leftPta != null) 
            {
                // Air-conduction PTA uses the two AC averaging value sets from GeneralViewOptions
                // and also yields SII. Bone-conduction PTA uses the BC sets and has no SII. A
                // missing slot leaves its PTA null and its SII undefined.
                ptaLeft = Service.CalculatePta(leftPta,GeneralViewOptions.ToneAverageCalculationValues1AC,GeneralViewOptions.ToneAverageCalculationValues2AC);
                siiLeft = Service.CalculateSII(leftPta);
            }
            if (rightPta != null) 
            {
                ptaRight = Service.CalculatePta(rightPta,GeneralViewOptions.ToneAverageCalculationValues1AC,GeneralViewOptions.ToneAverageCalculationValues2AC);
                siiRight = Service.CalculateSII(rightPta);
            }
            if (leftPtaBC != null) ptaBCLeft = Service.CalculatePta(leftPtaBC, GeneralViewOptions.ToneAverageCalculationValues1BC, GeneralViewOptions.ToneAverageCalculationValues2BC);
            if (rightPtaBC != null) ptaBCRight = Service.CalculatePta(rightPtaBC, GeneralViewOptions.ToneAverageCalculationValues1BC, GeneralViewOptions.ToneAverageCalculationValues2BC);

            return new PtaInfo(ptaLeft, ptaRight, ptaBCLeft, ptaBCRight);
        }

        /// <summary>
        /// Accepts the three threshold conditions ThrNoSi, ThrError and ThrSi. Any other condition
        /// keeps an audiogram out of PTA, SII and CPT/AMA.
        /// </summary>
        private static bool MatchPtaSiiCondition(THICondition condition)
        {
            return condition == THICondition.ThrNoSi || condition == THICondition.ThrError || condition == THICondition.ThrSi;
        }

        /// <summary>
        /// Retrieve and update the state of the derived test mode.
        /// </summary>
        protected internal virtual void UpdateState()
        {
            // Does nothing until the derived UI exists. Otherwise it copies the talk-forward
            // dialog position from the view options, then recomputes PTA and CPT/AMA. Symbol,
            // protocol-dialog and general-view-option changes and each activation call it.
            if (DerivedTestModalityUI == null)
                return;                                                   

            DerivedTestModalityUI.TalkForwardStartPoint = GeneralViewOptions.TalkForwardDialogPosition;            
            UpdatePta();
            UpdateCptAma();
        }

        /// <summary>
        /// Retrieve and update the state of the derived overlays.
        /// </summary>
        protected virtual void UpdateOverlays()
        {
            // The base only traces a warning. severityOverlay_SeverityOverlayDataChanged calls it
            // after new overlay data is stored, so derived processes override it to redraw.
            OdsTrace.Instance.WriteWarning("ProcessBase.UpdateOverlays says: Someone has called me, but I am doing nothing.");
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Refresh the TM TendAidIntercom with current device settings.
        /// </summary>
        private void RefreshInterCom()
        {
            // Reads the full settings from the connected device, wraps them in MeasurementSettings
            // and passes the same object as both full and delta arguments, so the intercom update
            // gets the complete current state. Runs when the service reports "NotAud"; nothing
            // happens while disconnected.
            if (!Service.Audiometer.Connected) 
                return;

            IMeasurementSettings fullMeasurementSettings;
            Service.Audiometer.GetMeasurementSettings(out fullMeasurementSettings);
            MeasurementSettings settings = new MeasurementSettings(fullMeasurementSettings);
            DerivedTestModalityUI.UpdateInterCom(settings, settings);
        }

        /// <summary>
        /// Refresh the control panel with current device settings.
        /// </summary>
        private void RefreshControlPanel()
        {
            // Same pattern as RefreshInterCom, feeding ControlPanelProcess after the UI has
            // swapped its control panel.
            if (!Service.Audiometer.Connected)
                return;

            IMeasurementSettings fullMeasurementSettings;
            Service.Audiometer.GetMeasurementSettings(out fullMeasurementSettings);
            MeasurementSettings fullmeasurementSettingsImplementation = new MeasurementSettings(fullMeasurementSettings);
            ControlPanelProcess.UpdateControl(fullmeasurementSettingsImplementation, fullmeasurementSettingsImplementation);
        }
        
        /// <summary>
        /// Show device info like makeModel and SerialNumber
        /// </summary>
        protected internal void UpdateDeviceInfo()
        {
            // Leaves the panel text unchanged when there is no UI or panel, the audiometer is
            // disconnected, or the audiogram has no device info.
            if ((DerivedTestModalityUI == null) || (DerivedTestModalityUI.AudControlPanel == null))
                return;

            if (!Service.Audiometer.Connected || (Service.Audiogram == null) || (Service.Audiogram.Tone == null) || (Service.Audiogram.Tone.DeviceInfo == null))
            {
                return;
            }

            DerivedTestModalityUI.AudControlPanel.Device = DeviceInfoString(Service.Audiogram.Tone.DeviceInfo.MakeModel, Service.Audiogram.Tone.DeviceInfo.SerialNumber);
        }

        /// <summary>
        /// Always joins with one space, without the empty-part handling of NotesPrefixString.
        /// Make/model "M1" and an empty serial give "M1 ".
        /// </summary>
        private static string DeviceInfoString(string makeModel, string serial)
        {
            return makeModel + " " + serial;
        }

        /// <summary>
        /// Exceptions could occur when the device is trying to talk to the VSM,  while the process is already been removed.
        /// </summary>
        protected internal void UpdatePatientInfo()
        {
            // Runs on connect completion, client changes and actor changes. NotSupportedException
            // is swallowed; other exceptions propagate to the event source.
            try
            {
                if ((DerivedTestModalityUI == null) || (DerivedTestModalityUI.AudControlPanel == null))
                    return;

                if (!Service.Audiometer.Connected)
                    return;

                DerivedTestModalityUI.AudControlPanel.Mismatch = Service.ClientMismatch;

                DerivedTestModalityUI.AudControlPanel.Patient = PatientInfoString(Service.Audiometer.Client.FirstName, Service.Audiometer.Client.LastName);
                string id = Service.Audiometer.Client.Id;
                // An id with the "Xeta_" prefix loses those five characters and is wrapped in
                // parentheses, so "Xeta_123" is shown as "(123)". Other ids are shown unchanged.
                if (id.StartsWith("Xeta_"))
                {
                    id = id.Substring(5);
                    id = '(' + id + ')';
                }
                DerivedTestModalityUI.AudControlPanel.PatientId = id;

            }
            catch (NotSupportedException)
            {
                // dongletest calls Getclientinfo which depends on iTera-Pro
            }
        }

        private static string PatientInfoString(string firstName, string lastName)
        {
            string result;
            // The blank-patient text is used only when both names are null or empty. Otherwise the
            // names are joined with a space even if one is empty: "F" and "" give "F ".
            if (String.IsNullOrEmpty(firstName) && String.IsNullOrEmpty(lastName))
            {
                result = StringResource.BlankPatient;
            }
            else
            {
                result = firstName + " " + lastName;
            }
            return result;
        }

        /// <summary>
        /// Return a TM from an audiometer testmode. This is only sensible when you are using a device that can not be controlled.
        /// </summary>
        private TM TMFromTestMode(AudiometerTestMode testMode)
        {
            // Called only for devices that cannot be controlled, to pick the modality matching the
            // device's own test mode. Example: UCL_and_Mono maps to TM.Pediatric and UCL to
            // TM.Loudness; unlisted modes give TM.Undefined.
            switch (testMode)
            {
                case AudiometerTestMode.Speech:
                    return TM.Speech;
                case AudiometerTestMode.TalkIn:
                    return TM.TalkIn;
                case AudiometerTestMode.Tone:
                    return TM.Tone;
                case AudiometerTestMode.UCL_and_Mono:
                    return TM.Pediatric;
                case AudiometerTestMode.UCL:
                    return TM.Loudness;
                default:
                    return TM.Undefined;
            }
        }

        /// <summary>
        /// When we make the connection with the speech device, we want to be sure that the presented the currently
        /// selected status.
        /// </summary>
        private void RefreshUIWithCurrentSettings()
        {
            // Replays the device's state as if the device had just reported it. For a device that
            // cannot be controlled, the service is first told which modality matches the device's
            // test mode. The settings pass through Audiometer_MeasurementSettings_Base, which
            // drops them while inactive. The sound status goes straight to the derived handler
            // with the current tick count, with no Active check. Runs on first UI creation, on
            // each connection and on activation.
            if (Service.Audiometer.Connected)
            {
                IMeasurementSettings currentSettings;
                Service.Audiometer.GetMeasurementSettings(out currentSettings);
                
                if (!Service.Audiometer.DeviceCapabilities.CanBeControlled)
                {
                    Service.EnsureTM(TMFromTestMode(currentSettings.MeasCond.TestMode));
                }

                IDeltaMeasurementSettings deltaMeasurementSettings;
                // A settings object that already implements IDeltaMeasurementSettings is reused as
                // the delta. Otherwise a MeasurementSettings is built from it to serve as the
                // delta.
                if (currentSettings is IDeltaMeasurementSettings)
                {
                    deltaMeasurementSettings = (IDeltaMeasurementSettings)currentSettings;
                }
                else
                {
                    deltaMeasurementSettings = new MeasurementSettings(currentSettings);
                }
                Audiometer_MeasurementSettings_Base(this, new MeasurementSettingsEventArgs(currentSettings, deltaMeasurementSettings));
                
                SoundStatus soundStatus;
                SoundStatus deltaSoundStatus;
                Service.Audiometer.GetSoundStatus(out soundStatus, out deltaSoundStatus);
                Audiometer_SoundStatusChanged(this, new SoundStatusEventArgs(soundStatus, deltaSoundStatus, Environment.TickCount));
            }
        }

        #region IProcess Members

        /// <summary>
        /// The service should be connected to the Audiometer if the connection has previously been made.
        /// This should be used when the KernelExtension wants the audiometer connected. For example when a testprotocol has
        /// been loaded.
        /// </summary>
        public void KernelConnectRequested()
        {
            // Runs ConnectCommand through Execute(Type), so a failure inside the command is traced
            // and shown as a dialog instead of reaching the kernel.
            OdsTrace.Instance.WriteInfo("Aud.UI.ProcessBase.KernelConnectRequested says hello");
            Execute(typeof(ConnectCommand));
        }

        /// <summary>
        /// Tells whether editing may be ended.
        /// </summary>
        public virtual EndEditingResult CanEndEditing()
        {
            // The base allows ending editing; derived processes may override this.
            return EndEditingResult.Ok;
        }

        /// <summary>
        /// Status of the process. The UI can decide to close the active tm if the connection is closed
        /// </summary>
        private void Audiometer_ConnectCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Attached while connected. Once the connection completes it refreshes the device and
            // patient text.
            OdsTrace.Instance.WriteInfo("ProcessBase.Audiometer_ConnectCompleted says hello");

            UpdateDeviceInfo();
            UpdatePatientInfo();

            OdsTrace.Instance.WriteInfo("ProcessBase.Audiometer_ConnectCompleted says goodbye");
        }

        /// <summary>
        /// Updates the patient name when changed on the front device while it is connected
        /// </summary>
        private void Audiometer_ClientChanged(object sender, EventArgs e)
        {
            UpdatePatientInfo();
        }

        /// <summary>
        /// Process response from subject on the front device panel
        /// </summary>
        protected internal virtual void Audiometer_PatientResponse(object sender, PatientResponseEventArgs e)
        {
            // Null event data throws ArgumentNullException. Otherwise the left and right response
            // states are recorded in the shared runtime state.
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            Service.Configuration.RuntimeState.ResponseOn(e.LeftResponseOn, e.RightResponseOn);
        }

        /// <summary>
        /// Update the moving VU meter.
        /// </summary>
        protected internal virtual void Audiometer_VuMeterChanged(object sender, VUMeterChangedEventArgs e)
        {
            // Forwards VU meter updates straight to the derived UI.
            DerivedTestModalityUI.VuMeterChanged(sender, e);
        }

        /// <summary>
        /// Update Aud.UI and OSD graph.
        /// </summary>
        private void Audiometer_MeasurementSettings_Base(object sender, MeasurementSettingsEventArgs e)
        {
            //Ignore events if not active. They will be handled on activation.
            if (!Active)
                return;

            // Events are dropped while inactive, and RefreshUIWithCurrentSettings replays the
            // state on activation. Each accepted event holds off the screen saver; then the
            // derived handler runs before the OSD window takes the delta.
            ScreenSaver.PreventScreenSaver();
            Audiometer_MeasurementSettings(sender, e);
            UpdateOsdControl(e.Full, e.Delta);
        }

        /// <summary>
        /// Handle the Error received events.
        /// Present it on the derived TMControlPanel.
        /// </summary>
        private void Audiometer_ErrorReceived(object sender, ThreadExceptionEventArgs e)
        {
            // HandleErrorFromAudiometer runs before the Service check, so derived processes see
            // every error. With a Service, an InformativeException shows a warning with its
            // message. A DeviceException first requests, through Synchronizer, closing of the
            // warning stored in deviceException, then shows the new one under its Identifier and
            // stores it. Any other exception is wrapped by message in a new DeviceException and
            // shown without an identifier. Without a Service the error is only traced.
            OdsTrace.Instance.WriteInfo(MethodInfo.GetCurrentMethod().Name);
            HandleErrorFromAudiometer();

            if (Service != null)
            {
                if (e.Exception is InformativeException)
                {
                    ExceptionHandler.ShowWarningDialog(e.Exception.Message);
                }
                else if (e.Exception is DeviceException)
                {
                    // Remove deviceException if exists
                    if (deviceException != null)
                    {
                        Synchronizer.GetInstance("ProcessBase.Audiometer_ErrorReceived").Synchronize( _ => ExceptionHandler.CloseWarning(deviceException.Identifier));
                    }
                    // show the received one, and store it
                    var exception = (DeviceException)e.Exception;
                    deviceException = exception;
                    ExceptionHandler.ShowExceptionDialog(new DeviceException(exception.Message),false, exception.Identifier);
                }
                else
                {
                    ExceptionHandler.ShowExceptionDialog(new DeviceException(e.Exception.Message), false);
                }
            }
            else
            {
                OdsTrace.Instance.WriteVerbose("Ignore Device errors while creating/disposing Service");
            }
        }

        /// <summary>
        /// Called when an error is received from the audiometer.
        /// </summary>
        protected virtual void HandleErrorFromAudiometer()
        {
        }

        /// <summary>
        /// Called when connect is clicked on the control panel.
        /// </summary>
        protected internal void controlpanel_ConnectClicked(object sender, EventArgs e)
        {
            // Attached to ControlPanelProcess's ConnectClicked event; runs ConnectCommand through
            // Execute(Type).
            OdsTrace.Instance.WriteInfo(MethodInfo.GetCurrentMethod().Name);
            Execute(typeof(ConnectCommand));
        }

        /// <summary>
        /// This may changed the whole appearence of the controlpanel. This means that a new ControlPanel may be used. 
        /// </summary>
        private void pluginConfiguration_IdentifiedOptionChanged(object sender, EventArgs<ConfigNotificationID> e)
        {
            // Not gated by Active, so an inactive process reacts as well. The extended-function
            // ids rebind ControlPanelProcess to the UI's current panel. DisplayedSymbols installs
            // the configured symbol selection in SymbolProviderGeneric, then calls UpdateState.
            // ShowProtocolsDialog only calls UpdateState. SrtDesignation sends the new designation
            // to the device. Other ids are ignored.
            ConfigNotificationID id = e.Value;
            switch (id)
            {
                // All of these notification changes the layout and thereby the look of the controlpanel
                case ConfigNotificationID.ExtendedFunctionsApproved:
                case ConfigNotificationID.ExtendedFunctionsEnabled:
                    {
                        ControlPanelProcess.ControlPanel = DerivedTestModalityUI.AudControlPanel;
                        break;
                    }
                case ConfigNotificationID.DisplayedSymbols:
                    SymbolProviderGeneric.Instance.SymbolDictionary =
                        Service.Configuration.PluginConfiguration.SymbolSelection;
                    UpdateState();
                    break;
                case ConfigNotificationID.ShowProtocolsDialog:
                    UpdateState();
                    break;
                case ConfigNotificationID.SrtDesignation:
                    UpdateSrtDesignation();
                    break;
                default:
                    break;
            }
        }

        private void UpdateSrtDesignation()
        {           
            // Sends the localized SRT designation as a ChangeSrtDesignation descriptor through the
            // general executer. Runs on each connection and whenever that setting changes.
            ExecuteGeneralCommand(new CPCommandDescriptor(CPCommandID.ChangeSrtDesignation,
                Service.Configuration.PluginConfiguration.Localization.SrtDesignation));
        }

        private void UpdateSpeechSettingsIfItera( IConfiguration config )
        {
            // Acts only when the runtime device capabilities report Audiometers.ITera. In that
            // case the four speech settings below are overwritten on every connection.
            if (config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.ITera)
                return;

            // iTera speech settings is overruled to these values :
            config.SpeechMeasurementSettings.CalculateWordsScore = false;
            config.SpeechMeasurementSettings.AlwaysScorePhonemesNumerically = true;
            config.SpeechMeasurementSettings.WordListMode = Plugin.Aud.WordListMode.Random;
            config.SpeechMeasurementSettings.StimulusInputSourceSelection = SpeechStimulusSource.MainCd;
        }

        private void NotificationEngine_NotifyAud(object sender, NotificationEventArgs e)
        {
            // A notification that is not a NotificationWithId becomes null here, and
            // UpdateFromKernel ignores null.
            NotificationWithId notification = e.Notification as NotificationWithId;
            UpdateFromKernel(notification);
        }

        /// <summary>
        /// Changes in the notification from the kernel is handled in this method. The notification id is forwarded to the corresponding panel
        /// </summary>
        /// <param name="notification"></param>
        protected virtual void UpdateFromKernel(NotificationWithId notification)
        {
            // Reads the field, not the ControlPanelProcess property, so a kernel notification does
            // not create the control panel process. Notification ids are passed on only once it
            // exists.
            if (notification != null && controlPanelProcess != null)
            {
                controlPanelProcess.HandleNotification(notification.Id);
            }
        }

        private void Local_Service_ForceCloseSoundLevelMeterDialogEvent(object sender, EventArgs<bool> e)
        {
            // Forwards the service's request to the sound level meter handler singleton, together
            // with the event's flag.
            SoundLevelMeterHandler.Instance.ForceCloseSoundLevelMeterDialog(e.Value);
        }

        private void Local_Service_GetNoiseReducingEnclosureIsApplicableStateEvent(object sender, EventArgs<bool> e)
        {
            // The update is dropped unless the sound level meter handler already exists. The other
            // sound-level forwarders below follow the same check.
            if (SoundLevelMeterHandler.IsInstantiated)
            {
                SoundLevelMeterHandler.Instance.UpdateNoiseReducingEnclosureIsApplicablestate(e.Value);
            }
        }

        private void Local_Service_GetMaximumAmbientNoiseLevelCurveEvent(object sender, EventArgs<AmbientNoiseLevelCurve> e)
        {
            if (SoundLevelMeterHandler.IsInstantiated)
            {
                SoundLevelMeterHandler.Instance.UpdateMaximumAmbientNoiseCurve(e.Value);
            }
        }

        private void Local_Service_SoundLevelMeterStateChanged(object sender, EventArgs<BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum> e)
        {
            if (SoundLevelMeterHandler.IsInstantiated)
            {
                SoundLevelMeterHandler.Instance.UpdateAmbientNoiseConnectionStatus(e.Value);
                // When the meter device reports it is open again, both the level and the status
                // curve are replaced with new empty AmbientNoiseStatusCurve instances, discarding
                // earlier readings.
                if (e.Value.Equals(BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum.DevicesIsOpen))
                {
                    //Reset the previous data when device re- open
                    SoundLevelMeterHandler.Instance.UpdateAmbientNoiseLevelCurve(new AmbientNoiseStatusCurve());
                    SoundLevelMeterHandler.Instance.UpdateAmbientNoiseStatusCurve(new AmbientNoiseStatusCurve());
                }
            }
        }

        private void Local_Service_ActiveTestModalityChanged(object sender, EventArgs<string> e)
        {
            // The value "NotAud" refreshes the intercom from the device and turns the FreeFit
            // connection off through the service field. The Service getter has filled that field
            // before this handler could be attached. Any other value goes to the derived handler.
            if (e.Value == "NotAud")
            {
                RefreshInterCom();
                service.ConnectToFreeFit(false);
            }
            else
            {
                Service_ActiveTestModalityChanged(sender, e);
            }
        }

        private void Service_CommandRequest(object sender, EventArgs e)
        {
            // Service-posted commands run only while Active, and they skip the IsTestRunning gate
            // of PossiblyProcessCommand.
            if (Active)
                Process_Command(sender, e);
        }

        /// <summary>
        /// Update the notes and PatientInfo.
        /// </summary>
        private void Service_ActorsChanged(object sender, EventArgs e)
        {
            OdsTrace.Instance.WriteInfo(MethodInfo.GetCurrentMethod().Name);

            // After the service's actors change, the notes prefix is rebuilt and the patient text
            // refreshed.
            UpdateNotes();
            UpdatePatientInfo();
        }

        /// <summary>
        /// Called when the connection state of the audiometer changes.
        /// </summary>
        protected internal virtual void Service_ConnectedChanged(object sender, EventArgs e)
        {
            // The connected branch runs in this order: mark the panel connected, replay the device
            // state into the UI, copy device settings into configuration, and set the runtime
            // state. It then attaches the six device handlers through EventContainer, sends the
            // SRT designation and applies the device-specific speech overrides. ActivateTM
            // attaches the same six handlers when the device is already connected at activation.
            if (Service.Audiometer.Connected)
            {
                OdsTrace.Instance.WriteInfo(MethodInfo.GetCurrentMethod().Name + ": Setting up events");

                DerivedTestModalityUI.AudControlPanel.ConnectionState = ConnectionState.Connected;
                
                RefreshUIWithCurrentSettings();
                Service.RefreshConfigWithMeasurementSettings();
                Configuration.RuntimeState.ConnectionState = ConnectionState.Connected;

                EventContainer.Add(Service.Audiometer, "ConnectCompleted", new AsyncCompletedEventHandler(Audiometer_ConnectCompleted), true);
                EventContainer.Add(Service.Audiometer, "ClientChanged", new EventHandler(Audiometer_ClientChanged), true);
                EventContainer.Add(Service.Audiometer, "VuMeterChanged", new EventHandler<VUMeterChangedEventArgs>(Audiometer_VuMeterChanged), true);
                EventContainer.Add(Service.Audiometer, "PatientResponse", new EventHandler<PatientResponseEventArgs>(Audiometer_PatientResponse), true);
                EventContainer.Add(Service.Audiometer, "MeasurementSettingsChanged", new EventHandler<MeasurementSettingsEventArgs>(Audiometer_MeasurementSettings_Base), true);
                EventContainer.Add(Service.Audiometer, "SoundStatusChanged", new EventHandler<SoundStatusEventArgs>(Audiometer_SoundStatusChanged), true);

                UpdateSrtDesignation();

                UpdateSpeechSettingsIfItera(Configuration);
            }
            else
            {
                // In the disconnected branch the talk-forward flag is cleared, the runtime state
                // becomes Disconnected, and the six device handlers are removed.
                TalkForwardHandler.Instance.TalkForwardShown = false; // Reset the flag if it was shown, as the device is being disconnected
                OdsTrace.Instance.WriteInfo(MethodInfo.GetCurrentMethod().Name + ": Tearing down events");
                // The panel is switched to Disconnected only when neither the audiometer nor its
                // device scan is busy, so a connect or scan in progress keeps the panel's current
                // state.
                if (!Service.Audiometer.IsBusy && !Service.Audiometer.DeviceScan.IsBusy)
                {
                    DerivedTestModalityUI.AudControlPanel.ConnectionState = ConnectionState.Disconnected;
                }
                Configuration.RuntimeState.ConnectionState = ConnectionState.Disconnected;

                EventContainer.Remove(Service.Audiometer, "ConnectCompleted", new AsyncCompletedEventHandler(Audiometer_ConnectCompleted));
                EventContainer.Remove(Service.Audiometer, "ClientChanged", new EventHandler(Audiometer_ClientChanged));
                EventContainer.Remove(Service.Audiometer, "VuMeterChanged", new EventHandler<VUMeterChangedEventArgs>(Audiometer_VuMeterChanged));
                EventContainer.Remove(Service.Audiometer, "PatientResponse", new EventHandler<PatientResponseEventArgs>(Audiometer_PatientResponse));
                EventContainer.Remove(Service.Audiometer, "MeasurementSettingsChanged", new EventHandler<MeasurementSettingsEventArgs>(Audiometer_MeasurementSettings_Base));
                EventContainer.Remove(Service.Audiometer, "SoundStatusChanged", new EventHandler<SoundStatusEventArgs>(Audiometer_SoundStatusChanged));
            }
            // Both branches end by telling the UI the connection state and asking the kernel to
            // refresh the control-panel selection.
            DerivedTestModalityUI.Connected = Service.Audiometer.Connected;

            // Refresh control is shown in sleectedDevice for the devices that does not support audiometer control at the moment
            // Refresh control should be shown to give an oppertunity to manage the iTera device settings when iTera device is connected
            // Refresh control should be hidden when iTera device is disconnected.
            INotification refreshControl = new RequestControlPanelChangeNotification();
            NotificationEngine.Instance.Execute(refreshControl);
        }

        /// <summary>
        /// When Service informs the process that the pureTone audiogram has changed
        /// includes the Pta calculation
        /// </summary>
        protected internal virtual void Service_AudiogramChanged(object sender, EventArgs e)
        {
            // With an audiogram, the derived views are redrawn first, then PTA and CPT/AMA are
            // recomputed, the device text is refreshed while connected, and the notes are reset. A
            // null audiogram is only traced.
            if (Service.Audiogram != null)
            {
                DerivedTestModalityUI.UpdateTMViews(Service.Audiogram);
                UpdatePta();
                UpdateCptAma();
                if (Service.Audiometer.Connected)
                {
                    UpdateDeviceInfo();
                }
                UpdateNotes();
            }
            else
            {
                OdsTrace.Instance.WriteWarning("ToneProcess.Service_AudiogramChanged(): Service.Audiogram == null!");
            }
        }

        /// <summary>
        /// When Service informs the process that the complete audiogram has changed
        /// </summary>
        protected internal virtual void Service_AllActionsChanged(object sender, EventArgs e)
        {
        }
        #endregion

        #region IDisposable implementation

        /// <summary>
        /// finaliser. Allow the win-process to release the aud associated processes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases in this order: the control panel process, the five Service handlers
            // attached in AudTestModalityUI, the severity overlay handler, EventContainer, the UI
            // with its ControlPanelChanged handler, then the plugin-configuration and view-option
            // handlers. languageSpecific is static, so clearing it makes every live instance
            // reload the language file on its next read. Commands becomes null, so a later
            // CreateCommand rebuilds the table.
            if (disposing)
            {
                if (controlPanelProcess != null)
                {
                    controlPanelProcess.Dispose();
                    controlPanelProcess = null;
                }

                if (service != null)
                {
                    service.ActiveTestModalityChanged -= Local_Service_ActiveTestModalityChanged;

                    service.ForceCloseSoundLevelMeterDialogEvent -= Local_Service_ForceCloseSoundLevelMeterDialogEvent;
                    service.GetMaximumAmbientNoiseLevelCurveEvent -= Local_Service_GetMaximumAmbientNoiseLevelCurveEvent;
                    service.SoundLevelMeterStateChanged -= Local_Service_SoundLevelMeterStateChanged;
                    service.GetNoiseReducingEnclosureIsApplicableStateEvent -= Local_Service_GetNoiseReducingEnclosureIsApplicableStateEvent;
                    service = null;
                }               

                if (severityOverlay != null)
                {
                    severityOverlay.SeverityOverlayDataChanged -= severityOverlay_SeverityOverlayDataChanged;
                }
                if (EventContainer != null)
                {
                    EventContainer.Dispose();
                    EventContainer = null;
                }
                if (DerivedTestModalityUI != null)
                {
                    DerivedTestModalityUI.ControlPanelChanged -= TestModalityUI_ControlPanelChanged;                    
                    DerivedTestModalityUI.Dispose();
                    DerivedTestModalityUI = null;                    
                }
                if (pluginConfiguration != null)
                {
                    pluginConfiguration.IdentifiedOptionChanged -= pluginConfiguration_IdentifiedOptionChanged;
                    pluginConfiguration = null;
                }
                if (generalViewOptions != null)
                {
                    generalViewOptions.IdentifiedOptionChanged -= generalViewOptions_OptionsChanged;
                    generalViewOptions = null;
                }
                languageSpecific = null;
                service = null;
                Commands = null;

            }
            base.Dispose(disposing);
        }
        #endregion

        private void severityOverlay_SeverityOverlayDataChanged(object sender, EventArgs e)
        {
            // The sender is cast to ISeverityOverlay. Its data is copied into the shared language
            // settings before UpdateOverlays runs.
            ISeverityOverlay overlay = (ISeverityOverlay)sender;

            LanguageSpecificSettings.SeverityOverlay.UpdateWithDataFromKernel(overlay);

            UpdateOverlays();
        }
        #endregion

        private void TestModalityUI_ControlPanelChanged(object sender, EventArgs e)
        {
            // The UI has swapped its control panel. ControlPanelProcess is pointed at the new
            // panel, the UI reapplies the configuration, and the panel is then filled from the
            // connected device's current settings.
            ControlPanelProcess.ControlPanel = DerivedTestModalityUI.AudControlPanel;
            ((IUpdateControl) DerivedTestModalityUI).UpdateControl(Configuration);
            RefreshControlPanel();
        }

        /// <summary>
        /// Notified when options are changed.
        /// </summary>
        protected internal virtual void UI_OptionsChanged(object sender, EventArgs e)
        {
            // Returns early without configuration or container, and while inactive. ActivateTM
            // calls it with a null sender once Active is set, which forces a control refresh. From
            // general measurement settings, only the listed ids refresh the UI controls, and
            // ManualEntryType also recomputes PTA and CPT/AMA. A change from any other sender,
            // including null, refreshes the controls.
            if (Configuration == null || Container == null)
                return;
            if (!Active)
                return; // This event is only useful when the the the derived class is in "use"

            if (DerivedTestModalityUI != null)
                OdsTrace.Instance.WriteVerbose("ProcessBase.UI_OptionsChanged for " + DerivedTestModalityUI.GetType());
            if (sender is IGeneralMeasurementSettings)
            {
                AudNotificationID id = (AudNotificationID)(e as EventArgs<AudNotificationID>).Value;
                switch (id)
                {
                    case AudNotificationID.ToneMeasMode:
                    case AudNotificationID.AcpSpeaker:
                    case AudNotificationID.MicrophoneSelection:
                    case AudNotificationID.HpSyncInputVolume:
                    case AudNotificationID.HpSyncAttenuation:                    
                    case AudNotificationID.SignalLink:
                    case AudNotificationID.AudiometricCalibration:
                    case AudNotificationID.ManualEntryType:
                        ((IUpdateControl)DerivedTestModalityUI).UpdateControl(Configuration);
                        break;
                    default:
                        break;
                }
                if (id == AudNotificationID.ManualEntryType)
                {
                    // Manual ThresholdGraph changed.
                    // Update the audiogram and numbers.
                    UpdatePta();
                    UpdateCptAma();
                }
            }
            else if(DerivedTestModalityUI != null)
            {
                ((IUpdateControl)DerivedTestModalityUI).UpdateControl(Configuration);
            }
            // The snapshots are compared with the current values on every call and then
            // overwritten, so the views are redrawn once per change. Example: with
            // previousConnectionState false and the device now connected, the audiogram views are
            // redrawn even though the manual entry type is unchanged. The next call, with both
            // unchanged, skips the redraw.
            if (Service.Configuration.GeneralMeasurementSettings.ManualEntryType != previousManualEntryType ||
                Service.Audiometer.Connected != previousConnectionState)
            {
                // Updates the PTA/BT graps
                if (Service.Audiogram != null)
                {
                    DerivedTestModalityUI.UpdateTMViews(Service.Audiogram);
                }
            }
            previousManualEntryType = Service.Configuration.GeneralMeasurementSettings.ManualEntryType;
            previousConnectionState = Service.Audiometer.Connected;

            // Checks the field first so this handler does not create the control panel process.
            // The panel's connection state mirrors the runtime state.
            if (controlPanelProcess != null && ControlPanelProcess.ControlPanel != null)
            {
                ControlPanelProcess.ControlPanel.ConnectionState = Service.Configuration.RuntimeState.ConnectionState;
            }

            // The monitor-and-level and sound-level-meter handler singletons are told the active
            // modality and refreshed from configuration.
            MonitorAndLevelHandler.Instance.ActiveTm = TMType;
            MonitorAndLevelHandler.Instance.DialogShown = Service.Configuration.RuntimeState.MonitorAndLevelDialogOpen;
            SoundLevelMeterHandler.Instance.UpdateControls(Service.Configuration);
        }

        /// <summary>
        /// View-option changes attached in the GeneralViewOptions getter recompute the state.
        /// Derived processes can override this handler.
        /// </summary>
        protected virtual void generalViewOptions_OptionsChanged(object sender, EventArgs<GeneralViewOptionsNotificationID> e)
        {
            UpdateState();
        }

        /// <summary>
        /// Current active state of the class.
        /// </summary>
        public bool Active { get; private set; }

        /// <summary>
        /// Sets the activation state of this class. When the "TM" becomes active
        /// the instance of this class must trigger notification events over to the GUI.
        /// Derived to enable Service emit events
        /// </summary>
        protected virtual void ActivateTM(bool activate)
        {
            // Repeating the current state does nothing, and Active is set before any wiring, so
            // nested calls and UI_OptionsChanged see the new state. Activation attaches error,
            // command, connection, audiogram, action, actor and command-request handlers, resets
            // the notes, updates the device status once per Service, refreshes the options and
            // binds the control panel. The device handlers are attached only when the device is
            // already connected. Both paths end by passing the state to the UI.
            if (Active == activate)
                return;

            Active = activate;
            if (activate)
            {
                OdsTrace.Instance.WriteInfo("ProcessBase.ActivateTM(true): Setting up base events");
                EventContainer.Add(Service.Audiometer, "ErrorReceived", new ThreadExceptionEventHandler(Audiometer_ErrorReceived));
                EventContainer.Add(Service.Acp, "ErrorReceived", new ThreadExceptionEventHandler(Audiometer_ErrorReceived));
                // Reading AudTestModalityUI here may reach ActivateTM(true) again, which returns
                // at once because Active is already true.
                EventContainer.Add(AudTestModalityUI, "AudTmUiCommand", new EventHandler(PossiblyProcessCommand));
                // Control panel commands reach Process_Command without the IsTestRunning gate.
                EventContainer.Add(ControlPanelProcess, "UICommand", new EventHandler(Process_Command)); // Commands from the ControlPanel
                EventContainer.Add(Service.Audiometer, "ConnectedChanged", new EventHandler(Service_ConnectedChanged));
                EventContainer.Add(Service, "AudiogramChanged", new EventHandler(Service_AudiogramChanged));
                EventContainer.Add(Service, "AllActionsChanged", new EventHandler(Service_AllActionsChanged));

                UpdateNotes();
                EventContainer.Add(Service, "ActorsChanged", new EventHandler(Service_ActorsChanged));
                EventContainer.Add(Service, "CommandRequest", new EventHandler(Service_CommandRequest));
                // IsDevicesInitialized lives on the shared Service, so UpdateAudiometerStatus runs
                // only for the first process activated against it.
                if (!Service.IsDevicesInitialized)
                {
                    Service.IsDevicesInitialized = true;
                    Service.Audiometer.UpdateAudiometerStatus();
                }
                UI_OptionsChanged(null, new EventArgs());

                ControlPanelProcess.ControlPanel = DerivedTestModalityUI.AudControlPanel;

                if (((IMeasurementDevice) Service.Audiometer).Connected)
                {
                    DerivedTestModalityUI.AudControlPanel.ConnectionState = ConnectionState.Connected;
                    EventContainer.Add(Service.Audiometer, "PatientResponse",
                                       new EventHandler<PatientResponseEventArgs>(Audiometer_PatientResponse), true);
                    EventContainer.Add(Service.Audiometer, "VuMeterChanged",
                                       new EventHandler<VUMeterChangedEventArgs>(Audiometer_VuMeterChanged), true);
                    EventContainer.Add(Service.Audiometer, "ConnectCompleted",
                                       new AsyncCompletedEventHandler(Audiometer_ConnectCompleted), true);
                    EventContainer.Add(Service.Audiometer, "ClientChanged", new EventHandler(Audiometer_ClientChanged),
                                       true);
                    EventContainer.Add(Service.Audiometer, "MeasurementSettingsChanged",
                                       new EventHandler<MeasurementSettingsEventArgs>(
                                           Audiometer_MeasurementSettings_Base), true);
                    EventContainer.Add(Service.Audiometer, "SoundStatusChanged",
                                       new EventHandler<SoundStatusEventArgs>(Audiometer_SoundStatusChanged), true);

                    UpdateDeviceInfo();
                }                
                // After a RemoveAll on an earlier deactivation the handler may be gone, so it is
                // added again when Contains reports it missing. Contains reads the property and
                // Add the field; the property read has already created the object.
                if (!EventContainer.Contains(ControlPanelProcess, "ConnectClicked", new EventHandler(controlpanel_ConnectClicked)))
                {
                    EventContainer.Add(controlPanelProcess, "ConnectClicked", new EventHandler(controlpanel_ConnectClicked));
                }
                ConnectMpanlHandlerEvents();

                UpdateState();

                RefreshUIWithCurrentSettings();
                // Initialize runs once per instance, after the first activation's state refresh.
                if (!initialized)
                {
                    initialized = true;
                    Initialize();
                }
                DerivedTestModalityUI.Connected = Service.Audiometer.Connected;
            }
            else
            {
                OdsTrace.Instance.WriteInfo("ProcessBase.ActivateTM(false): eventContainer.RemoveAll();");
                // Deactivation clears EventContainer with RemoveAll and closes the OSD window. The
                // static MpanlHandler forwarders and the Service handlers attached in
                // AudTestModalityUI are not held by EventContainer, so they stay attached.
                EventContainer.RemoveAll();
                UpdateOsdControl(OsdViewID.Undefined);
            }
            DerivedTestModalityUI.Activate(activate);
        }

        /// <summary>
        /// Connects the events of the MpanlHandler once. This should only be needed when switching TM
        /// </summary>
        private void ConnectMpanlHandlerEvents()
        {
            // Because of the static flag, only the first activation in the process attaches the
            // static forwarders below, to the MpanlHandler of the Service it sees at that moment.
            // Later activations of any process skip this.
            if (mpanlHandlerEventsAreConnected)
            {
                return;
            }
            Service.MpanlHandler.AmbientNoiseLevelEvaluation += MpanlHandler_AmbientNoiseLevelEvaluation;
            Service.MpanlHandler.AmbientNoiseLevelMeasurement += MpanlHandler_AmbientNoiseLevelMeasurement;
            Service.MpanlHandler.MaximumPermissibleAmbientNoiseLevelChanged += MpanlHandler_MaximumPermissibleAmbientNoiseLevelChanged;
            Service.MpanlHandler.ManuallySetAmbientNoiseStatusEvent += MpanlHandler_ManuallySetAmbientNoiseStatusEvent;
            Service.MpanlHandler.NoiseReducingEnclosureIsApplicableChanged += MpanlHandler_NoiseReducingEnclosureIsApplicable;
            mpanlHandlerEventsAreConnected = true;
        }

        /// <summary>
        /// Each MpanlHandler forwarder passes its value on only when the sound level meter handler
        /// already exists. The maximum permissible level goes to the maximum curve, a measurement
        /// to the level curve, and an evaluation to the status curve. The enclosure and
        /// manual-status events go to their own setters.
        /// </summary>
        private static void MpanlHandler_MaximumPermissibleAmbientNoiseLevelChanged(object sender, EventArgs<AmbientNoiseLevelCurve> e)
        {
            if (SoundLevelMeterHandler.IsInstantiated)
            {
                SoundLevelMeterHandler.Instance.UpdateMaximumAmbientNoiseCurve(e.Value);
            }
        }

        private static void MpanlHandler_AmbientNoiseLevelMeasurement(object sender, EventArgs<AmbientNoiseStatusCurve> e)
        {
            if (SoundLevelMeterHandler.IsInstantiated)
            {
                SoundLevelMeterHandler.Instance.UpdateAmbientNoiseLevelCurve(e.Value);
            }
        }

        private static void MpanlHandler_NoiseReducingEnclosureIsApplicable(object sender, EventArgs<bool> e)
        {
            if (SoundLevelMeterHandler.IsInstantiated)
            {
                SoundLevelMeterHandler.Instance.UpdateNoiseReducingEnclosureIsApplicablestate(e.Value);
            }
        }

        private static void MpanlHandler_AmbientNoiseLevelEvaluation(object sender, EventArgs<AmbientNoiseStatusCurve> e)
        {
            if (SoundLevelMeterHandler.IsInstantiated)
            {
                SoundLevelMeterHandler.Instance.UpdateAmbientNoiseStatusCurve(e.Value);
            }
        }

        private static void MpanlHandler_ManuallySetAmbientNoiseStatusEvent(object sender, EventArgs<global::BriteMex.Plugin.Aud.Status> e)
        {
            if (SoundLevelMeterHandler.IsInstantiated)
            {
                SoundLevelMeterHandler.Instance.UpdateManuallyAmbientNoiseStatus(e.Value);
            }
        }

        /// <summary>
        /// Used for initializing the process after the first connection
        /// </summary>
        private void Initialize()
        {
            // Reading PluginConfiguration attaches pluginConfiguration_IdentifiedOptionChanged in
            // that getter the first time it finds a configuration.
            IPluginConfiguration pluginConfiguration = PluginConfiguration;
        }

        /// <summary>
        /// Gets UI elements specific to certain measurements.
        /// </summary>
        public List<UserControl> GetEvaluationUI(EvaluationResult evaluationResult)
        {
            // Returns null when there is no result or every requirement is met. Otherwise the list
            // holds a tone control, a speech control, both, or neither. EvaluationData is matched
            // against the tone and speech per-ear dictionaries, and a status counts as met when it
            // is Ok or Accepted. A control is added only when at least one ear has an unmet status
            // in its group.
            if ((evaluationResult != null) && (!evaluationResult.AllRequirementsMet))
            {
                var ret = new List<UserControl>();
                var toneControl = new ToneControl();
                var toneControlVm = new ToneControlVm();
                var toneRequirementsDto = new ToneDataRequirementsDto();

                // 423 hands back per ear the tone results (tone evaluation) or the speech results (speech evaluation)
                var tone = evaluationResult.EvaluationData as IDictionary<Ear, IToneDataRequirementsResult>;
                var speech = evaluationResult.EvaluationData as IDictionary<Ear, ISpeechDataRequirementsResult>;
                Func<RequirementStatus, bool> met = x => x == RequirementStatus.Ok || x == RequirementStatus.Accepted;
                // Each required frequency becomes a FrequencyPoint carrying the met flag of that
                // ear's status for its group. Example: left AC Ok with 500 and 1000, right AC
                // unmet with 2000 gives AC points 500 met, 1000 met and 2000 not met, in the
                // dictionary's ear order, and AcRequirementsMet false.
                Func<IEnumerable<PointResultBase>, RequirementStatus, IEnumerable<FrequencyPoint>> points =
                    (ps, x) => ps.Select(p => new FrequencyPoint(p.Frequency, true, true, met(x)));

                if (tone != null && tone.Values.Any(t => !met(t.AcRequirementsStatus) || !met(t.BcRequirementsStatus) || !met(t.MclRequirementsStatus) || !met(t.UclRequirementsStatus)))
                {
                    toneRequirementsDto.RequiredAcFrequencies = tone.Values.SelectMany(t => points(t.RequiredAcFrequencies, t.AcRequirementsStatus)).ToList();
                    toneRequirementsDto.AcRequirementsMet = tone.Values.All(t => met(t.AcRequirementsStatus));
                    toneRequirementsDto.RequiredBcFrequencies = tone.Values.SelectMany(t => points(t.RequiredBcFrequencies, t.BcRequirementsStatus)).ToList();
                    toneRequirementsDto.BcRequirementsMet = tone.Values.All(t => met(t.BcRequirementsStatus));
                    toneRequirementsDto.RequiredMclFrequencies = tone.Values.SelectMany(t => points(t.RequiredMclFrequencies, t.MclRequirementsStatus)).ToList();
                    toneRequirementsDto.MclRequirementsMet = tone.Values.All(t => met(t.MclRequirementsStatus));
                    toneRequirementsDto.RequiredUclFrequencies = tone.Values.SelectMany(t => points(t.RequiredUclFrequencies, t.UclRequirementsStatus)).ToList();
                    toneRequirementsDto.UclRequirementsMet = tone.Values.All(t => met(t.UclRequirementsStatus));

                    toneControlVm.Populate(toneRequirementsDto);
                    toneControl.DataContext = toneControlVm;
                    ret.Add(toneControl);
                }

                // The speech control and its view model are created whether or not they are added.
                // Speech test points carry no met flag; the group-level AcRequirementsMet and
                // SfRequirementsMet flags carry that information.
                var speechControl = new SpeechControl();
                var viewModel = new SpeechControlVm();
                var speechRequirementsDto = new SpeechDataRequirementsDto();

                if (speech != null && speech.Values.Any(x => !met(x.AcRequirementsStatus) || !met(x.SfRequirementsStatus)))
                {
                    speechRequirementsDto.RequiredAcTests = speech.Values.SelectMany(x => x.RequiredAcTestTypes.Select(p => new SpeechTestPoint(p.TestType, true, true))).ToList();
                    speechRequirementsDto.AcRequirementsMet = speech.Values.All(x => met(x.AcRequirementsStatus));
                    speechRequirementsDto.RequiredSfTests = speech.Values.SelectMany(x => x.RequiredSfTestTypes.Select(p => new SpeechTestPoint(p.TestType, true, true))).ToList();
                    speechRequirementsDto.SfRequirementsMet = speech.Values.All(x => met(x.SfRequirementsStatus));

                    viewModel.Populate(speechRequirementsDto);
                    speechControl.DataContext = viewModel;
                    ret.Add(speechControl);
                }

                return ret;
            }
            return null;
        }

    }
}
