using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NorsaVel.BinarySerializer;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.LowLevelUtility;
using System.Xml.Serialization;
using System.Windows.Input;
using NUnit.Framework;

namespace BriteMex.Plugin
{
    /// <summary>
    ///   CommandNotification class.
    /// </summary>
    public interface ICommandNotification : INotification
    {
        #region Public Methods and Operators

        /// <summary>
        /// Returns the dataTypes to be used in the notification
        /// </summary>
        DataType[] GetDataTypeList();

        /// <summary>
        /// Invokes the notification with the parameters given
        /// </summary>
        /// <param name="measurementData">The measurement data.</param>
        void Invoke(ICloneable[] measurementData);

        /// <summary>
        /// Returns the name of the notification
        /// </summary>
        string ToString();

        #endregion
    }

    /// <summary>
    ///   Step to be performed when a macro is performed.
    ///   Usually the step is to pass a command to a plugin.
    /// </summary>
    [XmlType("Step", Namespace = "urn:schemas-example-com:plugin")]
    public abstract class MacroStep : MarshalByRefObject, INotification
    {
        #region Properties

        /// <summary>
        ///   Will a rollback of this command be possible ?
        /// </summary>
        public abstract bool CanRollBack { get; }

        /// <summary>
        /// Gets or sets the direction the macro is playing or rewinding.
        /// </summary>
        [XmlIgnore]
        public PlayDirection PlayDirection { get; set; }

        /// <summary>
        ///   For some macro steps (roll back steps) it is only neccesary
        ///   to show them as a sub step to the step that invoked it
        ///   and not in the visible step list.
        /// </summary>
        [XmlAttribute]
        public bool AutoExecute { get; set; }

        /// <summary>
        /// Gets or sets the summary.
        /// </summary>
        [XmlAttribute]
        public string Summary { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [XmlText]
        public string Description { get; set; }

        /// <summary>
        /// Destination model Id
        /// </summary>
        public abstract int DestinationModuleId { get; }

        #endregion
    }

    /// <summary>
    /// The begin editing notification.
    /// </summary>
    public abstract class BeginEditingNotification : MarshalByRefObject, INotification
    {
        #region Fields

        private readonly IAction[] _actions;

        /// <summary>
        /// This starts as false, so undo is allowed unless a caller sets InhibitUndo.
        /// </summary>
        private bool _inhibitUndo;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BeginEditingNotification"/> class.
        /// </summary>
        /// <param name="actionData">The action data.</param>
        /// <param name="measurementData">The measurement data.</param>
        protected BeginEditingNotification(ActionData actionData, ICloneable measurementData)
        {
            // Both arguments are checked before PluginMeasurementData.CreateFrom runs, so a null
            // never reaches the conversion and the error names the argument that was missing.
            if (actionData == null)
            {
                throw new ArgumentNullException("actionData");
            }

            if (measurementData == null)
            {
                throw new ArgumentNullException("measurementData");
            }

            // A single action and its measurement are wrapped into a one-element array, so Actions
            // always has exactly one entry when this constructor is used.
            this._actions = new[] { new Action(actionData, PluginMeasurementData.CreateFrom(measurementData)) };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BeginEditingNotification"/> class.
        /// </summary>
        /// <param name="actions">The actions.</param>
        protected BeginEditingNotification(IAction[] actions)
        {
            // Only the array itself is checked, so null elements inside it are accepted as they
            // are.
            if (actions == null)
            {
                throw new ArgumentNullException("actions");
            }

            // The array is stored as given, not copied. Later changes the caller makes to its
            // elements show up in Actions. An empty array is accepted and gives an empty Actions
            // list.
            this._actions = actions;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the actions.
        /// </summary>
        [XmlIgnore]
        public IAction[] Actions { get { return this._actions; } }

        /// <summary>
        /// Gets or sets a value indicating whether undo is inhibited.
        /// </summary>
        /// <value>
        /// <c>true</c> if undo is inhibited; otherwise, <c>false</c>.
        /// </value>
        public bool InhibitUndo { get { return this._inhibitUndo; } set { this._inhibitUndo = value; } }

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
              // All notifications in this file that return 9651 go to the same module. Changing
              // the number here alone would route only this type elsewhere.
              get { return 9651; }
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The response.
        /// </summary>
        /// <param name="accepted">
        /// The accepted.
        /// </param>
        public abstract void Response(bool accepted);
        #endregion


    }



    /// <summary>
    /// The end editing notification.
    /// </summary>
    public class EndEditingNotification : MarshalByRefObject, INotification
    {
        #region Fields

        /// <summary>
        /// This stays false until Response is called, so Accepted reads false both for a refusal
        /// and for no answer.
        /// </summary>
        private bool accepted;
        private readonly DataType[] _dataTypes;

        private bool _userRequest;
        private string _measurementDescription;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether accepted.
        /// </summary>
        public bool Accepted
        {
            get
            {
                return this.accepted;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The response.
        /// </summary>
        /// <param name="accepted">
        /// The accepted.
        /// </param>
        public virtual void Response(bool accepted)
        {
            // Response is virtual, so a subclass that overrides it must still store the value
            // here, otherwise Accepted keeps returning false.
            this.accepted = accepted;
        }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EndEditingNotification"/> class.
        /// </summary>
        /// <param name="dataTypes">The data types.</param>
        public EndEditingNotification(DataType[] dataTypes)
        {
            // In this constructor the description is never assigned, so MeasurementDescription is
            // null here, while the three-argument constructor defaults it to an empty string.
            this._dataTypes = dataTypes;
            this._userRequest = false;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="EndEditingNotification"/> class.
        /// </summary>
        /// <param name="dataTypes">The data types.</param>
        /// <param name="userRequest">If the end editing is user requested</param>
        /// <param name="measurementDescription">The description of the measurement which was just closed</param>
        public EndEditingNotification(DataType[] dataTypes, bool userRequest, string measurementDescription = "")
        {
            // The data types array is stored by reference and may be null.
            this._dataTypes = dataTypes;
            this._userRequest = userRequest;
            this._measurementDescription = measurementDescription;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EndEditingNotification"/> class.
        /// </summary>
        public EndEditingNotification()
        {

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the dataTypes.
        /// </summary>
        public DataType[] DataTypes
        {
            get { return this._dataTypes; }
        }

        /// <summary>
        /// If the end editing is user requested or not.
        /// </summary>
        public bool UserRequest
        {
            get { return this._userRequest; }
        }

        /// <summary>
        /// Get the measurement description
        /// </summary>
        public string MeasurementDescription
        {
            get { return this._measurementDescription; }
        }

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion
    }

    /// <summary>
    /// change the description for the first action
    /// </summary>
    public sealed class ChangeActionDescriptionNotification : INotification
    {
        #region Fields

        private readonly ActionData _actionData;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeActionDescriptionNotification"/> class.
        /// </summary>
        /// <param name="actionData">The action data.</param>
        public ChangeActionDescriptionNotification(ActionData actionData)
        {
            // A null action data is rejected at construction, so ActionData is never null on this
            // type.
            if (actionData == null)
            {
                throw new ArgumentNullException("actionData");
            }

            this._actionData = actionData;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the action data.
        /// </summary>
        public ActionData ActionData
        {
            get { return this._actionData; }
        }

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
              get { return 9651; }
        }
        #endregion


    }

    /// <summary>
    /// The get action info notification.
    /// </summary>
    public abstract class GetActionInfoNotification : MarshalByRefObject, INotification
    {
        #region Fields

        private readonly ActionData _actionData;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetActionInfoNotification"/> class.
        /// </summary>
        /// <param name="actionData">The action data.</param>
        protected GetActionInfoNotification(ActionData actionData)
        {
            // Unlike ChangeActionDescriptionNotification, this constructor does not check for
            // null, so ActionData may be null here.
            this._actionData = actionData;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the action data.
        /// </summary>
        public ActionData ActionData
        {
            get { return this._actionData; }
        }

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion


        #region Public Methods and Operators
        /// <summary>
        /// Invokes the response.
        /// </summary>
        /// <param name="dataTypeAvailable">if set to <see langword="true" /> [data type available].</param>
        /// <param name="sessionEditable">if set to <see langword="true" /> [session editable].</param>
        public abstract void Response(bool dataTypeAvailable, bool sessionEditable);

        /// <summary>
        /// Answer to a verification request
        /// </summary>
        /// <param name="status">The action verification status</param>
        public abstract void Response(ActionVerificationStatus status);
        #endregion


    }

    /// <summary>
    /// The action verification status.
    /// </summary>
    public enum ActionVerificationStatus
    {
        /// <summary>
        /// The status is ok.
        /// </summary>
        Ok,

        /// <summary>
        /// The action is null.
        /// </summary>
        IsNull,

        /// <summary>
        /// The session is write protected.
        /// </summary>
        IsWriteProtected,

        /// <summary>
        /// The session was not created by this application.
        /// </summary>
        NotCreatedByZalrivio,

        /// <summary>
        /// The old.
        /// </summary>
        Old,

        /// <summary>
        /// The already editing.
        /// </summary>
        AlreadyEditing,

        /// <summary>
        /// The status getter threw exception.
        /// </summary>
        StatusGetterThrewException,

        // The names the kernel's action handler and KernelAccess use for the same states.
        OK = Ok, Accepted = Ok, NullPointer = IsNull, ReadOnly = IsWriteProtected, NonJalvetro = NotCreatedByZalrivio,
        NotInSession = Old, Editing = AlreadyEditing, Unknown = StatusGetterThrewException,
        // The names the Immittance2 storage (459) uses (imm458): NotVerified is the state it may edit, as Ok is here;
        // the others have no state here.
        NotVerified = Ok, Verified = 36864, Archived = 36865, Temporary = 36866
    }

    /// <summary>
    /// The get action list notification.
    /// </summary>
    public abstract class GetActionListNotification : MarshalByRefObject, INotification
    {
        #region Fields

        private readonly DataType _dataType;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetActionListNotification"/> class.
        /// </summary>
        /// <param name="dataType">The data type.</param>
        public GetActionListNotification(DataType dataType)
            : this(dataType, false)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetActionListNotification"/> class.
        /// </summary>
        /// <param name="dataType">The data type.</param>
        /// <param name="excludeEditingActions">Indicates whether to skip editing actions</param>
        public GetActionListNotification(DataType dataType, bool excludeEditingActions)
        {
            this._dataType = dataType;
            // ExcludeEditingActions has a private setter, so the constructor is the only place it
            // can be set. The other two flags, by contrast, can be changed after construction.
            this.ExcludeEditingActions = excludeEditingActions;
        }


        #endregion

        #region Public Properties


        /// <summary>
        /// Gets or sets IncludeAllTodaysActions.
        /// </summary>
        public bool IncludeAllTodaysActions { get; set; }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        public DataType DataType
        {
            get { return this._dataType; }
        }

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }

        /// <summary>
        /// Gets a value indicating whether the currently edited session is to be skipped
        /// </summary>
        public bool ExcludeEditingActions
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to pair with other ear over session
        /// </summary>
        public bool PairWithOtherEarInSession { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The response.
        /// </summary>
        /// <param name="actionList">
        /// The action list.
        /// </param>
        public abstract void Response(IAction[] actionList);

        #endregion
    }

    /// <summary>
    /// The get action group list notification.
    /// </summary>
    public abstract class GetActionGroupListNotification : MarshalByRefObject, INotification
    {
        #region Fields

        private readonly DateTime _actionGroup;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetActionGroupListNotification"/> class.
        /// </summary>
        /// <param name="actionGroup">The action group.</param>
        public GetActionGroupListNotification(DateTime actionGroup)
        {
            this._actionGroup = actionGroup;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the action group.
        /// </summary>
        public DateTime ActionGroup
        {
            get { return this._actionGroup; }
        }

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The response.
        /// </summary>
        /// <param name="actionList">
        /// The action list.
        /// </param>
        public abstract void Response(IAction[] actionList);

        #endregion
    }

    /// <summary>
    /// The connection state changed notification.
    /// </summary>
    public class ConnectionStateChangedNotification : MarshalByRefObject, INotification
    {
        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion
    }

    /// <summary>
    /// The ear state changed notification.
    /// </summary>
    public class EarStateChangedNotification : MarshalByRefObject, INotification
    {
        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion
    }

    /// <summary>
    /// The options changed notification.
    /// </summary>
    public sealed class OptionsChangedNotification : MarshalByRefObject, INotification
    {
        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion
    }

    /// <summary>
    /// The load options request notification.
    /// </summary>
    public sealed class LoadOptionRequestNotification : MarshalByRefObject, INotification
    {
        #region Fields

        private readonly string settings;
        #endregion
        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadOptionRequestNotification"/> class.
        /// </summary>
        /// <param name="settings">the options to set</param>
        public LoadOptionRequestNotification(string settings)
        {
            this.settings = settings;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the options.
        /// </summary>
        public string Settings
        {
            get
            {
                return this.settings;
            }
        }

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion
    }

    /// <summary>
    /// The test modality change request notification.
    /// </summary>
    public sealed class RequestTestmodalityChangeNotification : MarshalByRefObject, INotification
    {
        #region Fields

        private readonly string _tmTypeName;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestTestmodalityChangeNotification"/> class.
        /// </summary>
        /// <param name="tmTypeName">
        /// New test modality type
        /// </param>
        public RequestTestmodalityChangeNotification(string tmTypeName)
        {
            this._tmTypeName = tmTypeName;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }

        /// <summary>
        /// Gets a value indicating whether target test modality.
        /// </summary>
        public string NewTestModality
        {
            get { return this._tmTypeName; }
        }
        #endregion
    }

    /// <summary>
    /// The request control panel change notification.
    /// </summary>
    public sealed class RequestControlPanelChangeNotification : MarshalByRefObject, INotification
    {
        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion
    }

    /// <summary>
    /// The visibility changed notification.
    /// </summary>
    public class VisibilityChangedNotification : MarshalByRefObject, INotification
    {
        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }

        #endregion
    }

    /// <summary>
    /// The set tray mode notification.
    /// </summary>
    public sealed class SetTrayModeNotification : INotification
    {
        #region Public Properties

        /// <summary>
        /// The tray mode.
        /// </summary>
        public readonly bool TrayMode;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SetTrayModeNotification"/> class.
        /// </summary>
        /// <param name="trayMode">
        /// The tray mode.
        /// </param>
        public SetTrayModeNotification(bool trayMode)
        {
            // TrayMode is a readonly field set only here.
            this.TrayMode = trayMode;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion
    }

    /// <summary>
    /// The print request notification.
    /// </summary>
    public sealed class PrintRequestNotification : MarshalByRefObject, INotification
    {
        #region Fields

        private readonly string _printTemplate;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintRequestNotification"/> class.
        /// </summary>
        /// <param name="printTemplate">
        /// The print template.
        /// </param>
        public PrintRequestNotification(string printTemplate)
        {
            this._printTemplate = printTemplate;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        /// <summary>
        /// Gets the print template.
        /// </summary>
        public string PrintTemplate
        {
            get { return this._printTemplate; }
        }

        #endregion
    }


    /// <summary>
    /// The reconfigure notification.
    /// </summary>
    public sealed class ReconfigureNotification : MarshalByRefObject, INotification
    {
        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion
    }

    /// <summary>
    /// The minimize form notification.
    /// </summary>
    public sealed class MinimizeFormNotification : MarshalByRefObject, INotification
    {
        #region Fields

        private readonly bool minimized;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MinimizeFormNotification"/> class.
        /// </summary>
        /// <param name="minimized">
        /// The minimized.
        /// </param>
        public MinimizeFormNotification(bool minimized)
        {
            this.minimized = minimized;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        /// <summary>
        /// Gets a value indicating whether minimized.
        /// </summary>
        public bool Minimized
        {
            get { return this.minimized; }
        }

        #endregion
    }

    /// <summary>
    /// The request The Main Form window.
    /// </summary>
    public sealed class RequestKernelFormWindow : MarshalByRefObject, INotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequestKernelFormWindow"/> class.
        /// </summary>
        public RequestKernelFormWindow()
        {
        }

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }

        private IWin32Window window;

        /// <summary>
        /// Gets or sets The Main Form.
        /// </summary>
        public IWin32Window Window
        {
            get { return this.window; }
            // The receiver fills this in as its answer. It stays null if no handler set it.
            set { this.window = value; }
        }
    }

    /// <summary>
    /// The get global value notification.
    /// </summary>
    public class GetGlobalValueNotification : MarshalByRefObject, INotification
    {
        #region Fields

        private readonly GlobalValue key;
        private readonly object additionalInfo;
        private object value;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetGlobalValueNotification"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="additionalInfo">The additional info.</param>
        public GetGlobalValueNotification(GlobalValue key, object additionalInfo = null)
        {
            // additionalInfo defaults to null when the key needs no extra argument.
            this.key = key;
            this.additionalInfo = additionalInfo;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        /// <summary>
        /// Gets the key.
        /// </summary>
        public GlobalValue Key
        {
            get { return this.key; }
        }

        /// <summary>
        /// Gets additional info.
        /// </summary>
        public object AdditionalInfo
        {
            get { return this.additionalInfo; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value
        {
            get
            {
                // The receiver answers by setting Value. It stays null until a handler sets it, so
                // null can also mean the request went unanswered.
                return this.value;
            }

            set
            {
                this.value = value;
            }
        }


        #endregion
    }


    /// <summary>
    /// This enumeration contains all available ValuesForKeys used in e.g. the <see cref="GetGlobalValueNotification"/>
    /// </summary>
    public enum GlobalValue
    {
        /// <summary>
        /// Request the Alternative Client instance
        /// </summary>
        AlternativeClient = 1,

        /// <summary>
        /// Request the global sync object
        /// </summary>
        SyncObject,

        /// <summary>
        /// Request the Actors instance from Kernel
        /// </summary>
        Actors,

        /// <summary>
        /// Request the current measurement file path
        /// </summary>
        MeasurementDataFilePath,

        /// <summary>
        /// Request the name currently selected user test
        /// </summary>
        UserTestName,

        /// <summary>
        /// Request the path of the the personal settings file
        /// </summary>
        PersonalSettingsFilePath,

        /// <summary>
        /// Request the path of the the software option file for all user's on this computer
        /// </summary>
        SharedSettingsFilePath,

        /// <summary>
        /// Request the full path of the the factory default settings file
        /// </summary>
        FactoryDefaultFilePath,

        /// <summary>
        /// Request the full path of the user settings default settings file
        /// </summary>
        UserSettingsDefaultFilePath,

        /// <summary>
        /// Request SeverityOverlay
        /// </summary>
        SeverityOverlay,

        /// <summary>
        /// Request if zalrivio is running in stand alone
        /// </summary>
        [Obsolete("Use RunningMode instead")]
        IsStandalone,

        /// <summary>
        /// Request the maximum public blobsize
        /// </summary>
        PublicBlobSize,

        /// <summary>
        /// Request the running mode
        /// </summary>
        RunningMode,

        /// <summary>
        /// Request the Plugin Meta Data as a array of <see cref="IPluginMetaAttribute"/> from the Plugin Manager.
        /// </summary>
        PluginMetaData,

        /// <summary>
        /// Request the current test modality.
        /// Null if no test modality is active.
        /// </summary>
        SelectedTestModality,

        /// <summary>
        /// Determines if user tests is locked
        /// </summary>
        AreUserTestsLocked,

        /// <summary>
        /// Determines if the application is currently editing a session
        /// </summary>
        IsEditing,

        // The names the kernel's strategy and the plug-ins use. Aliases answer the same request;
        // the others are new requests (the kernel answers null to those it does not know).
        ActorConfiguration = Actors,
        ActorsSelection = Actors,
        AlternativeClientName = AlternativeClient,
        Clothoid = SyncObject,
        Sync = SyncObject,
        FormForSynchronize = SyncObject,
        DataSavePath = MeasurementDataFilePath,
        EndUserConfiguration = UserTestName,
        EffectiveLockUserTests = AreUserTestsLocked,
        InstalledSharedDataPath = SharedSettingsFilePath,
        SharedRootFolderPath = SharedSettingsFilePath,
        SharedDefaultFilePath = SharedSettingsFilePath,
        InstalledUserSettingsDataPath = UserSettingsDefaultFilePath,
        PersonalRootFolderPath = UserSettingsDefaultFilePath,
        UserDefaultPath = UserSettingsDefaultFilePath,
        FactoryDefaultDataPath = FactoryDefaultFilePath,
        FactoryDefaultRootFolderPath = FactoryDefaultFilePath,
        FactoryDefaultPath = FactoryDefaultFilePath,
#pragma warning disable 618
        StandaloneSessionMode = IsStandalone,
#pragma warning restore 618
        PluginRunningMode = RunningMode,
        Deployment = RunningMode,
        PluginAttribute = PluginMetaData,
        ManuallySelectedTestModality = SelectedTestModality,
        isEditingTestProtocol = IsEditing,
        // The old immittance plug-in's (443) settings root, which it joins with its own folder: the
        // user settings folder the kernel keeps its plug-ins' folders in.
        Application = UserSettingsDefaultFilePath,
        /// <summary>My Documents\My Suite.</summary>
        InstalledDataPath = 100,
        GlobalOptionsFilePath,
        ClientListPath,
        FullDialogTypeName,
        AlignUnitActive,
        NpmEnabled,
    }



    /// <summary>
    /// The test selector notification.
    /// </summary>
    public sealed class TestSelectorNotification : TestSelectorArgs, INotification
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TestSelectorNotification"/> class. 
        /// Initializes a new instance of the <see cref="TestSelectorNotification"/> class.
        /// </summary>
        /// <param name="selectItem">
        /// The select item.
        /// </param>
        /// <param name="moveSelection">
        /// The move Selection.
        /// </param>
        /// <param name="dialogResult">the dialog result</param>
        public TestSelectorNotification(string selectItem, int? moveSelection, DialogResult? dialogResult)
            : base(selectItem, moveSelection, dialogResult)
        {
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="TestSelectorNotification"/> class.
        /// </summary>
        /// <param name="args">TestSelectorArgs to use for this notification.</param>
        public TestSelectorNotification(TestSelectorArgs args)
            : base(args)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }

        /// <summary>
        /// Gets TestSelectorArgs.
        /// </summary>
        public TestSelectorArgs TestSelectorArgs
        {
            // This returns the notification itself, not a copy, so setting SelectItem,
            // MoveSelection or DialogResult through it changes this notification.
            get { return this; }
        }

        #endregion
    }

    /// <summary>
    /// The test selector args.
    /// </summary>
    public class TestSelectorArgs
    {
        #region Fields

        /// <summary>
        /// This field backs the Empty property and is shared across all uses of the class.
        /// </summary>
        private static TestSelectorArgs empty;

        private int? moveSelection;

        private string selectItem;

        private DialogResult? dialogResult;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets an empty TestSelectorArgs
        /// </summary>
        public static TestSelectorArgs Empty
        {
            get
            {
                // The instance is built lazily on first access and then shared by every caller.
                // Its properties have public setters, so changing the object returned by Empty
                // changes what every later caller of Empty sees.
                if (empty == null)
                {
                    // All three values are null, so Empty means no item to select, no move and no
                    // dialog result.
                    empty = new TestSelectorArgs(null, null, null);
                }

                return empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to move selection.
        /// </summary>
        public int? MoveSelection
        {
            get
            {
                return moveSelection;
            }

            set
            {
                moveSelection = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of a Test to be selected
        /// </summary>
        public string SelectItem
        {
            get { return this.selectItem; }

            set { this.selectItem = value; }
        }

        /// <summary>
        /// Gets or sets the result of the dialog close operation (OK, Cancel, ...)
        /// </summary>
        public DialogResult? DialogResult
        {
            get { return this.dialogResult; }

            set { this.dialogResult = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TestSelectorArgs"/> class.
        /// </summary>
        /// <param name="selectItem">
        /// The select item.
        /// </param>
        /// <param name="moveSelection">
        /// The move selection.
        /// </param>
        /// <param name="dialogResult">the dialog result</param>
        public TestSelectorArgs(string selectItem, int? moveSelection, DialogResult? dialogResult)
        {
            this.selectItem = selectItem;
            this.moveSelection = moveSelection;
            this.dialogResult = dialogResult;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestSelectorArgs"/> class.
        /// </summary>
        public TestSelectorArgs(TestSelectorArgs args)
        {
            // This copies from another instance and dereferences args without a check, so passing
            // null throws NullReferenceException. The three values are copied field by field, so
            // later changes to args do not reach this instance.
            this.selectItem = args.selectItem;
            this.moveSelection = args.moveSelection;
            this.dialogResult = args.dialogResult;
        }
    }

    /// <summary>
    /// The refresh options dialog notification.
    /// </summary>
    public sealed class RefreshOptionsDialogNotification : MarshalByRefObject, INotification
    {
        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion
    }

    /// <summary>
    /// The object changed notification.
    /// </summary>
    public sealed class ObjectChangedNotification : MarshalByRefObject, INotification
    {
        #region Enums

        /// <summary>
        /// The notification action.
        /// </summary>
        public enum NotificationAction
        {
            /// <summary>
            /// The add.
            /// </summary>
            Add,

            /// <summary>
            /// The modify.
            /// </summary>
            Modify,

            /// <summary>
            /// The delete.
            /// </summary>
            Delete,

            // The names the vsm service (523) uses
            Changed = Modify,
            Removed = Delete,
            // The REM service interface's (489) names: update
            Update = Modify,
            Updated = Modify,
        }

        #endregion

        #region Fields

        private int pluginId;
        private object obj;
        private NotificationAction action;
        private string id;

        #endregion

        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            // The destination is the plugin id given to the constructor, not the fixed 9651 used
            // by most notifications here, so the sender picks the receiving module.
            get { return this.pluginId; }
        }

        /// <summary>
        /// Gets Obj.
        /// </summary>
        public object Obj
        {
            get
            {
                return this.obj;
            }
        }

        /// <summary>
        /// Gets Id.
        /// </summary>
        public string Id
        {
            get { return this.id; }
        }

        /// <summary>
        /// Gets the Notifiaction Action
        /// </summary>
        public NotificationAction Action
        {
            get
            {
                return this.action;
            }
        }
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectChangedNotification"/> class.
        /// </summary>
        /// <param name="pluginId">The plugin id.</param>
        /// <param name="obj">The obj.</param>
        /// <param name="action">The action.</param>
        public ObjectChangedNotification(int pluginId, object obj, NotificationAction action)
        {
            this.pluginId = pluginId;
            this.obj = obj;
            this.action = action;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectChangedNotification"/> class.
        /// </summary>
        /// <param name="pluginId">The plugin id.</param>
        /// <param name="obj">The obj.</param>
        /// <param name="action">The action.</param>
        /// <param name="id">The id.</param>
        public ObjectChangedNotification(int pluginId, object obj, NotificationAction action, string id)
        {
            this.pluginId = pluginId;
            this.obj = obj;
            this.action = action;
            this.id = id;
        }

        #endregion
    }

    /// <summary>
    /// The handout test modality instance notification.
    /// This notification allows you to get a reference to an actual test modality.
    /// It is ideally suited for use by the Measurement Assistant plug-in, 
    /// which uses it to implement its ability to "fly-back" in time.
    /// </summary>
    public sealed class HandoutTestModalityInstanceNotification : MarshalByRefObject, INotification
    {
        #region Public Properties

        /// <summary>
        /// Gets TypeName.
        /// </summary>
        public string TypeName { get; private set; }

        /// <summary>
        /// This property can be used by the Plug-in receiving the notification, 
        /// in order to retrieve a reference to the plug-in, which sent the notification.
        /// </summary>
        public IPlugin RequestingPlugin { get; private set; }

        /// <summary>
        /// When this notification gets sent, the <see cref="TestModalityInstance"/> property will be null.
        /// Here, you can insert a reference to a testmodality instance, before returning from the <see cref="IPlugin.Notify"/> method.
        /// </summary>
        public ITestModality TestModalityInstance { get; set; }

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HandoutTestModalityInstanceNotification"/> class.
        /// </summary>
        /// <param name="requestingPlugin">The requesting plugin.</param>
        /// <param name="typeName">Name of the type.</param>
        public HandoutTestModalityInstanceNotification(IPlugin requestingPlugin, string typeName)
        {
            // TestModalityInstance is left null here. The receiving plugin sets it before
            // returning from Notify.
            this.RequestingPlugin = requestingPlugin;
            this.TypeName = typeName;
        }

        #endregion
    }

    /// <summary>
    /// Requests the opening or the closing of the connected/floating Live-Feed Chart window
    /// </summary>
    public sealed class ShowFloatingLiveFeedNotification : MarshalByRefObject, INotification
    {

        private IntPtr owner;
        private WindowPositionAndState windowPositionAndState;

        private ActionEnum action;
        private ButtonStateEnum buttonState;
        private bool response;

        private int partnerId;

        /// <summary>
        /// The possible actions
        /// </summary>
        public enum ActionEnum
        {
            /// <summary>
            /// Request for opening a window
            /// </summary>
            OpenWindow,

            /// <summary>
            /// Request for closing a window
            /// </summary>
            CloseWindow,
            // Names 432 uses (a new window is opened, the window is deleted on close)
            NewWindow = OpenWindow, DeleteWindow = CloseWindow,
            // The REM service interface's (489) names: show and hide the floating live feed
            Show = OpenWindow,
            Hide = CloseWindow,
        }

        /// <summary>
        /// The possible button states
        /// </summary>
        public enum ButtonStateEnum
        {
            /// <summary>
            /// The toggle button has to be enabled after request for closing the modeless window or after response to opening the window 
            /// </summary>
            Enabled,

            /// <summary>
            /// The toggle button has to be disabled after response to opening the window
            /// </summary>
            Disabled
        }

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowFloatingLiveFeedNotification"/> class.
        /// Use this function for the initial request.
        /// </summary>
        /// <param name="partnerId"> The Id of the requesting module </param>
        /// <param name="owner">the handle to the owner window</param>
        /// <param name="windowPositionAndState">The position and state of the window</param>
        /// <param name="action">The action</param>
        /// <param name="buttonState">button state of the live feed toggle button</param>
        /// <param name="response">The direction of the request/response</param>
        public ShowFloatingLiveFeedNotification(int partnerId, IntPtr owner, WindowPositionAndState windowPositionAndState, ActionEnum action, ButtonStateEnum buttonState, bool response = false)
        {
            // The same constructor builds both the request and the reply. Only the response flag
            // tells them apart, so a reply has to pass true explicitly, because the default of
            // false makes a new request.
            this.partnerId = partnerId;
            this.owner = owner;
            this.windowPositionAndState = windowPositionAndState;
            this.action = action;
            this.buttonState = buttonState;
            this.response = response;
        }


        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            // Destination and source swap on the response flag. With partnerId 42, a request
            // (response false) goes to 9657 from 42, and the reply (response true) goes back to 42
            // from 9657.
            get { return response ? partnerId : 9657; }
        }

        /// <summary>
        /// Source model Id
        /// </summary>
        public int SourceModuleId
        {
            // This must stay the mirror of DestinationModuleId. If only one side changed, a reply
            // would be routed to a module that does not match its stated source.
            get { return response ? 9657 : partnerId; }
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        public ActionEnum Action
        {
            get { return this.action; }
        }

        /// <summary>
        /// Gets the button state.
        /// </summary>
        public ButtonStateEnum ButtonState
        {
            get { return this.buttonState; }
        }

        /// <summary>
        /// Gets the dialog owner handle.
        /// </summary>
        public IntPtr Owner
        {
            get { return this.owner; }
        }

        /// <summary>
        /// Gets the the Rect of the window.
        /// </summary>
        public System.Windows.Rect WindowRect
        {
            get { return windowPositionAndState.Rect; }
        }

        /// <summary>
        /// Gets the WindowState of the window.
        /// </summary>
        public System.Windows.WindowState WindowState
        {
            get { return windowPositionAndState.WindowState; }
        }

        /// <summary>
        /// Gets the Position and State of the window.
        /// </summary>
        public WindowPositionAndState WindowPositionAndState
        {
            get { return windowPositionAndState; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the response is positive or negative
        /// </summary>
        public bool Succeeded
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// The measure reference by means of a REM.
    /// </summary>
    public sealed class MeasureBackgroundNoiseByMeansOfRemNotification : MarshalByRefObject, INotification
    {
        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
              // This notification goes to 9654, not 9651 like most others in this file, so
              // handlers listening on 9651 do not receive it.
              get { return 9654; }
        }

        /// <summary>
        /// Gets SenderId.
        /// </summary>
        public int SenderId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether start..
        /// </summary>
        public bool Start { get; private set; }
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureBackgroundNoiseByMeansOfRemNotification"/> class.
        /// </summary>
        /// <param name="start">
        /// if set to <c>true</c> [start].
        /// </param>
        /// <param name="senderId">
        /// The sender id.
        /// </param>
        public MeasureBackgroundNoiseByMeansOfRemNotification(bool start, int senderId)
        {
            // Start tells the receiver whether to begin (true) or end (false) the measurement.
            // SenderId lets the reply be addressed back to the sender.
            Start = start;
            SenderId = senderId;
        }
        #endregion
    }

    /// <summary>
    /// The measure reference by means of a REM.
    /// </summary>
    public sealed class BackgroundNoiseMeasurementByMeansOfRemNotification : MarshalByRefObject, INotification
    {
        #region Enums

        /// <summary>
        /// Determines a value that indicates whether a SLM is connected or not and whether it is running.
        /// </summary>
        public enum SoundLevelMeterStateEnum
        {
            /// <summary>
            /// Represents an unknown state.
            /// </summary>
            Unknown,
            /// <summary>
            /// Represents a disconnected state.
            /// </summary>
            Disconnected,
            /// <summary>
            /// Represents a connecting state.
            /// </summary>
            Connecting,
            /// <summary>
            /// Represents an idle state. A device is connected but is not measuring.
            /// </summary>
            Running,
            // Names 410 uses (other version): the meter measuring (REM sends its ambient noise curves as Running)
            REMOnlyMeasuringPANL = Running,
            // Name 432 uses for the meter opened again (connected, not yet measuring)
            DevicesIsOpen = Running,
            // The REM service interface's (489) names: initializing (connecting); a failed and a retried connection no counterpart
            Initializing = Connecting,
            Connection_failed = 53248,
            Connection_retried = 53249,
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets NotificationId.
        /// </summary>
        public int DestinationModuleId { get; private set; }

        /// <summary>
        /// Gets or sets SoundLevelMeterState.
        /// </summary>
        public SoundLevelMeterStateEnum SoundLevelMeterState { get; set; }

        /// <summary>
        /// Gets AmbientNoiseLeft.
        /// </summary>
        public MeasuredAmbientNoiseCurve AmbientNoiseLeft { get; private set; }

        /// <summary>
        /// Gets AmbientNoiseRight.
        /// </summary>
        public MeasuredAmbientNoiseCurve AmbientNoiseRight { get; private set; }
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BackgroundNoiseMeasurementByMeansOfRemNotification"/> class.
        /// </summary>
        /// <param name="ambientNoiseLeft">
        /// The ambient noise left.
        /// </param>
        /// <param name="ambientNoiseRight">
        /// The ambient noise right.
        /// </param>
        /// <param name="soundLevelMeterState">
        /// The SLM connected State.
        /// </param>
        /// <param name="receiverId">
        /// The receiver id.
        /// </param>
        public BackgroundNoiseMeasurementByMeansOfRemNotification(MeasuredAmbientNoiseCurve ambientNoiseLeft, MeasuredAmbientNoiseCurve ambientNoiseRight, SoundLevelMeterStateEnum soundLevelMeterState, int receiverId)
        {
            // The destination comes from receiverId, so this notification goes to whichever module
            // the sender names rather than a fixed one.
            DestinationModuleId = receiverId;
            this.AmbientNoiseLeft = ambientNoiseLeft;
            this.AmbientNoiseRight = ambientNoiseRight;
            // The state has a public setter, so a handler may update it after construction.
            this.SoundLevelMeterState = soundLevelMeterState;
        }
        #endregion
    }
    /// <summary>
    /// Requests that the plugins close down.
    /// This is due to zalrivio executing the closedown.
    /// </summary>
    public sealed class RequestCloseDownNotification : MarshalByRefObject, INotification
    {
        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }

        #endregion
    }

    /// <summary>
    /// Requests that the kernel gets the focus.
    /// </summary>
    public sealed class GiveFocusToKernelNotification : INotification
    {
        #region Public Properties

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion


    }

    /// <summary>
    /// This notification requests the kernel to instantiate a new test modality, 
    /// and to switch over to this new test modality, temporarily suspending the previous one.
    /// This is typically used by the <see cref="PluginID.MeasurementAssistantID"/> in order to instantiate
    /// instances of the Fitting test modality.
    /// </summary>
    public sealed class InstantiateTmNotification : INotification
    {
        #region Public Properties

        /// <summary>
        /// Gets TmName.
        /// </summary>
        public string TmName { get; private set; }

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InstantiateTmNotification"/> class.
        /// </summary>
        /// <param name="tmName">
        /// Name of the test modality to be instantiated.
        /// </param>
        public InstantiateTmNotification(string tmName)
        {
            TmName = tmName;
        }

        #endregion
    }

    /// <summary>
    /// The activate shortcut notification.
    /// </summary>
    public sealed class ActivateShortcutNotification : INotification
    {
        #region Public Properties

        /// <summary>
        /// Gets EventArgs.
        /// </summary>
        public ShortcutEventArgs EventArgs { get; private set; }

        /// <summary>
        /// Destination model Id
        /// </summary>
        public int DestinationModuleId
        {
            get { return 9651; }
        }
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateShortcutNotification"/> class.
        /// </summary>
        /// <param name="eventArgs">
        /// Keys that was pressed.
        /// </param>
        public ActivateShortcutNotification(ShortcutEventArgs eventArgs)
        {
            // The event arguments are stored as given and may be null.
            this.EventArgs = eventArgs;
        }

        #endregion
    }

    /// <summary>
    /// The shortcut event args.
    /// </summary>
    public class ShortcutEventArgs : EventArgs
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutEventArgs"/> class.
        /// </summary>
        /// <param name="isKeyDown">True if the key is pressed down.</param>
        /// <param name="key">The key.</param>
        /// <param name="modifierKey">The modifier keys.</param>
        /// <param name="repeatCount">The repeat count.</param>
        /// <param name="scanCode">The scan code.</param>
        /// <param name="isExtended">True if the key is an extended key.</param>
        public ShortcutEventArgs(bool isKeyDown, Key key, ModifierKeys modifierKey, int repeatCount, int scanCode, bool isExtended)
        {
            // All values are fixed at construction. The private setters keep them from being
            // changed later.
            this.IsKeyDown = isKeyDown;
            this.Key = key;
            this.ModifierKey = modifierKey;
            this.RepeatCount = repeatCount;
            this.ScanCode = scanCode;
            this.IsExtended = isExtended;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether the key is pressed down.
        /// </summary>
        public bool IsKeyDown { get; private set; }

        /// <summary>
        /// Gets the key.
        /// </summary>
        public Key Key { get; private set; }

        /// <summary>
        /// Gets the modifier keys.
        /// </summary>
        public ModifierKeys ModifierKey { get; private set; }

        /// <summary>
        /// Gets the repeat count.
        /// </summary>
        public int RepeatCount { get; private set; }

        /// <summary>
        /// Gets the scan code.
        /// </summary>
        public int ScanCode { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the key is an extended key.
        /// </summary>
        public bool IsExtended { get; private set; }

        #endregion
    }

    /// <summary>
    /// The plugin meta attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PluginMetaAttribute : Attribute, IPluginMetaAttribute
    {
        #region Fields

        private readonly string[] _alias;

        /// <summary>
        /// These defaults apply only to the parameterless constructor. There Text, ToolTipText and
        /// PluginTag stay empty and Alias stays null.
        /// </summary>
        private readonly string _text = string.Empty;

        private readonly string _toolTipText = string.Empty;

        private readonly string _pluginTag = string.Empty;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginMetaAttribute"/> class.
        /// </summary>
        public PluginMetaAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginMetaAttribute"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="captionName">Name of the caption.</param>
        /// <param name="toolTipTextName">Name of the tool tip text.</param>
        /// <param name="alias">The alias.</param>
        /// <param name="pluginTag">The plugin tag.</param>
        /// <summary>
        /// Caption and tool tip only, as the video otoscopy test modalities (438) give them: no
        /// alias, no plug-in tag.
        /// </summary>
        public PluginMetaAttribute(Type type, string captionName, string toolTipTextName)
            : this(type, captionName, toolTipTextName, null, string.Empty)
        {
        }

        public PluginMetaAttribute(Type type, string captionName, string toolTipTextName, string[] alias, string pluginTag)
        {
            // Captions are looked up through a resource manager for the given type. If a name is
            // not found, GetString returns null, so Text or ToolTipText can be null despite the
            // empty-string defaults.
            var resourceManager = new System.Resources.ResourceManager(type);
            // The lookup runs once, when the attribute is built, using the current UI culture at
            // that time.
            _text = resourceManager.GetString(captionName);
            _toolTipText = resourceManager.GetString(toolTipTextName);
            _alias = alias;
            _pluginTag = pluginTag;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the plugin's text.
        /// </summary>
        public string Text { get { return _text; } }

        /// <summary>
        /// Gets the plugin's tool tip text.
        /// </summary>
        public string ToolTipText { get { return _toolTipText; } }

        /// <summary>
        /// Gets an array containing plugin alias names.
        /// </summary>
        public string[] Alias { get { return _alias; } }

        /// <summary>
        /// The has alias.
        /// </summary>
        /// <param name="alias">
        /// The alias.
        /// </param>
        /// <returns>
        /// The has alias.
        /// </returns>
        public bool HasAlias(string alias)
        {
            // A null alias list gives false instead of throwing. The match uses default string
            // equality, so it is case-sensitive.
            return _alias != null && _alias.Contains(alias);
        }

        /// <summary>
        /// Gets plugin tag.
        /// </summary>
        public string PluginTag { get { return _pluginTag; } }

        #endregion
    }

    /// <summary>
    /// The plugin property attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false), CLSCompliant(false)]
    public sealed class PluginPropertyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PluginPropertyAttribute"/> class.
        /// </summary>
        /// <param name="primaryDataTypes">
        /// The primary Data Types.
        /// </param>
        public PluginPropertyAttribute(DataType[] primaryDataTypes)
        {
            // Through this constructor IsImcServer stays false and SupportedImcProtocols stays
            // null.
            this.PrimaryDataTypes = primaryDataTypes;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginPropertyAttribute"/> class.
        /// </summary>
        /// <param name="primaryDataTypes">
        /// The primary Data Types.
        /// </param>
        /// <param name="supportedImcProtocols">
        /// The supported Imc Protocols.
        /// </param>
        public PluginPropertyAttribute(DataType[] primaryDataTypes, int[] supportedImcProtocols)
        {
            this.PrimaryDataTypes = primaryDataTypes;
            // IsImcServer becomes true only for a non-empty protocol list. A null or empty list
            // leaves IsImcServer false and SupportedImcProtocols null.
            if (supportedImcProtocols != null && supportedImcProtocols.Length > 0)
            {
                // IsImcServer and SupportedImcProtocols still have public setters, so they can be
                // changed after construction regardless of the list passed here.
                this.IsImcServer = true;
                this.SupportedImcProtocols = supportedImcProtocols;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether IsImcServer.
        /// </summary>
        public bool IsImcServer { get; set; }

        /// <summary>
        /// Gets or sets SupportedImcProtocols.
        /// </summary>
        public int[] SupportedImcProtocols { get; set; }

        /// <summary>
        /// Gets or sets the primary data types.
        /// </summary>
        /// <value>The primary data types.</value>
        public DataType[] PrimaryDataTypes { get; set; }
    }

    /// <summary>
    /// Use this enum on the MeasurementDevice property of your plugin, if you want to :
    /// Specify that the plugin is able to pair ears over sessions.
    /// It will then be up to the Device Provider/Device Service to determine which 
    /// ear channels are possible with the given testbox connected.
    /// </summary>
    [TypeConverter(typeof(PluginEnumTypeConverter))]
    [Flags]
    public enum EarStates
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        Undefined = 0x0,
        // name of the version 424 uses
        UnspecifiedEar = Undefined,
        /// <summary>
        /// No earChannel.
        /// </summary>
        None = 0x1,

        /// <summary>
        /// Ear Left.
        /// </summary>
        Left = 0x2,

        /// <summary>
        /// Ear Right.
        /// </summary>
        Right = 0x4,

        /// <summary>
        /// Ears Left and Right.
        /// </summary>
        Both = 0x8,

        /// <summary>
        /// No ear is selected yet.
        /// </summary>
        NoSelection = None,

        // Further names and flags the plug-ins use (aud routing, kernel ear toggle).
        Binaural = Both,
        Bin = Both,
        BothEars = Both,
        EitherEar = Both,
        LeftEar = Left,
        RightEar = Right,
        Off = None,
        Mute = None,
        /// <summary>Left and right ear as two channels (its own flag: combined with Both in routing).</summary>
        Left_and_Right = 0x10,
        LeftAndRigth = Left_and_Right,
        RightLeft = 0x20,
        Middle = 0x40,
        Primary = 0x80,
        Diotic = 0x100,
        Monotic = 0x200,
        /// <summary>One ear, not yet said which (the kernel's ear toggle: Left, Right, Monaural, Binaural).</summary>
        Monaural = 0x400,
        SuspectedPingPong = 0x800,
        // Names shared-vsm (509, 514, 518), REM 491 and aud 059 use.
        LeftOnly = Left,
        RightOnly = Right,
        LeftRight = Left_and_Right,
        // Names the vsm service interface (180 DataHandler) uses.
        EarLeft = Left,
        EarRight = Right,
        EarBoth = Both,
        EarNone = None,
        NoEar = None,
        // the ear of a single speaker (vsm sound control 524)
        LeftSpeaker = Left,
        RightSpeaker = Right,
        // names the vsm audiogram graph (513) uses
        stLeft = Left,
        stRight = Right,
        // Names 423 uses (other version)
        All = 0x2000, Unchanged = 0x4000, Unknown = Undefined,
        // Names the audio device (421) uses: the ear a multi-speaker result is saved as
        MS21Binaural = Both,
        MS21LeftEar = Left,
        MS21RightEar = Right,
        // Name the vsm simulator (512 MultiFilterWrapper) uses for both ears.
        Stereo = Both,
        // Names the patient response gradient (059) uses
        Empty = None, Bone = 0x1000000,
        // Short names the video otoscopy data handler (436) uses.
        L = Left,
        R = Right,
        LR = Both,
        // Both ears counted together (video otoscopy print, 050), beside Both (side by side).
        Combined = 0x1000,
        // names the REM configuration (477) uses: the masked curve of each ear, and the ear
        // selection that shows both ears
        LeftMasked = 0x10000,
        RightMasked = 0x20000,
        setting = 0x40000,
        // Names the Immittance2 settings adapters (458) use.
        EI_EM_UNKNOWN = Undefined,
        EI_EM_LEFTEAR = Left,
        EI_EM_RIGHTEAR = Right,
        // Names 432 uses. LeftAndRight is Left_and_Right (as LeftAndRigth); the speech word
        // settings' relative ears are the REM sides Contra and Ipsi; the talk forward's first ear has no counterpart.
        LeftAndRight = Left_and_Right,
        Contralateral = Contra,
        Ipsilateral = Ipsi,
        RecordA = 0x8000000,
        // routings 430's audiometer panel colours (432 passes Left, Right or Both)
        MonauralLeftEarPhone = Left,
        MonauralRightEarPhone = Right,
        BinauralEarPhone = Both,
        // The ear states the Immittance2 test modalities (456) accept: either ear, as Left | Right (imm458).
        RightAndLeftEars = Left | Right,
        // Names the REM DSP library (484) reads an ear's audiogram (with its timestamp) by
        LeftTimestamped = Left,
        RightTimestamped = Right,
        // The three room-calibration sides of the REM equalizer (490): the ear opposite
        // the probe, the probe's ear and the linear phone (new bits)
        Contra = 0x80000,
        Ipsi = 0x100000,
        LinearPhone = 0x200000,
        // Name the vsm graph view (514) uses for a graph that shows no ear
        NoEars = None,
        // Names the vsm runtime state (520) uses in its valid-ear sets: no ear (the
        // simulators' off state, tried last) and both ears (tried first)
        RightDelayed = None,
        MappingTarget = Both,
        // The HIT printouts' (252) default ear when no EarStates attribute is
        // given; no ear of the data has it (a bit of its own)
        S1 = 0x10000000,
        // The probe-tube legend's (495) binaural view (both ear panels)
        BinauralEarRight = Both,
        // Names the vsm print objects (538) use
        Left_Enabled = Left,
        Right_Enabled = Right,
        // Names the vsm service (523) uses
        esLeft = Left,
        esRight = Right,
        // Names the audiometer panel (433) uses for an ear under masking (the REM masked curves' bits)
        LeftEarMasked = LeftMasked,
        RightEarMasked = RightMasked,
        // The two OTOflex ear states the old immittance facade (266) names besides Left and
        // Right: right ear with the probe on the right (2L1R) and left ear with the probe on the left (2R1L); bits of their own
        Rightand2L1R = 0x2000000,
        Leftand2R1L = 0x4000000,
        // 430's tone view marks no stimulus/masking ear with Nowhere (= None, no ear)
        Nowhere = None,
        // The speech map's (526) binaural measurement of both ears
        BinauralLR = Both,
        // Names the REM device manager (481) uses: the active ear, the probes found,
        // "none"; Worst is checked like both ears (each ear's calibration is looked at)
        LeftEarActive = Left,
        RightEarActive = Right,
        BinauralEarActive = Both,
        LeftProbe = Left,
        RightProbe = Right,
        BothProbes = Both,
        NoProbe = None,
        none = None,
        Worst = Both,
        // The two diffuse-field channels the REM VU data reports as valid (new bits)
        Diffuse1 = 0x20000000,
        Diffuse2 = 0x40000000,
        // Names 433 uses (other version): the ambient-noise sum of both ears, the both-ears speech button, no sound, unspecified
        Sum = Combined, BinauralSpeech = Both, NoSound = None, Unspecified = Undefined,
        // Names the old immittance print objects (454) use for the left, right and both ears
        ES_LEFT = Left, ES_RT = Right, ES_BOTH = Both,
        // The REM print objects' (498) names
        Right_Ear = Right,
        Both_Ear = Both,
        noEar = None,
        // Names the audiometry external reporting (287) uses (other version): the ears, none, all
        StateRight = Right, StateLeft = Left, StateNone = None, StateBoth = Both, StateAll = All,
        // The REM service interface's (489) names: all ear states, both ears (also the binaural loudspeaker-corrected measurement), the left/right ear of the current binaural test, neither, invalid (undefined)
        AllEarStates = All,
        BinauralEars = Both,
        BinauralLsCorrected = Both,
        LeftEarCurrentTestBinFlag = Left,
        RightEarCurrentTestBinFlag = Right,
        Neither = None,
        Invalid = Undefined,
    }

    /// <summary>
    /// Enum describes the connection state of a device.
    /// </summary>
    [Flags]
    public enum ConnectionStates
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Device is disconnected.
        /// </summary>
        Disconnected = 0x1,

        /// <summary>
        /// Device is connected.
        /// </summary>
        Connected = 0x2,

        /// <summary>
        /// The device is connected and ready to measure.
        /// </summary>
        Ready = 0x4,

        /// <summary>
        /// The device is attached but not connected yet.
        /// </summary>
        Attached = 0x8,

        /// <summary>
        /// The (simulated) device is being initialised.
        /// </summary>
        SimInit = 0x10,

        /// <summary>
        /// The plug-in has no device.
        /// </summary>
        NotSupported = 0x20,

        /// <summary>
        /// The name the kernel's process uses for Disconnected.
        /// </summary>
        NotConnected = Disconnected,
        // Names 410 uses (other version)
        CommunicationLost = 0x40,
        // The vsm control panel's (514) state before any device state is known
        NotAvailable = None,
        // The vsm runtime state's (520) initial device state
        FullySupported = 24576,
        // The vsm process (526) asks for a connection on (connected) or off
        On = Connected,
        Off = Disconnected,
        // The states the vsm test modalities (150) accept with their device adapter:
        // connected or not (the kernel opens the control panel for a modality accepting Connected)
        BruelKjaerAndSpecialAdapter = Connected | Disconnected,
        // The names the old immittance settings (446) use
        eConnected = Connected,
        eDisconnected = Disconnected,
        // The old immittance plug-in's device dialog (113) asks for the disconnection in progress (an unused bit)
        Disconnecting = 0x80,
        // The old immittance plug-in (443) reads measurement settings only with the device online
        Online = Connected,
        // The REM control panel (497) shows itself once its device is enabled (connected)
        Enabled = Connected,
        Disabled = Disconnected,
        // The transducers the REM test modalities (476) measure with; each is a device
        // connection (the kernel opens the control panel for a modality accepting Connected)
        Speaker = Connected,
        Headphone = Connected,
        HeadphoneProbe = Connected
    }

    /// <summary>
    /// The calender intervals.
    /// </summary>
    public enum CalenderInterval
    {
        /// <summary>
        /// The daily.
        /// </summary>
        Daily,

        /// <summary>
        /// The weekly.
        /// </summary>
        Weekly,

        /// <summary>
        /// The monthly.
        /// </summary>
        Monthly,

        /// <summary>
        /// The yearly.
        /// </summary>
        Yearly,

        /// <summary>
        /// Every second year.
        /// </summary>
        TwoYears,

        /// <summary>
        /// No interval.
        /// </summary>
        eNone
    }

    /// <summary>
    /// The end editing result.
    /// </summary>
    public enum EndEditingResult
    {
        /// <summary>
        /// The cancel.
        /// </summary>
        Cancel,

        /// <summary>
        /// The data stored.
        /// </summary>
        DataStored,

        /// <summary>
        /// The no more data to store.
        /// </summary>
        NoMoreDataToStore,

        /// <summary>
        /// Nothing keeps the editing open; it may end.
        /// </summary>
        Ok,

        /// <summary>
        /// Another name for Ok.
        /// </summary>
        Yes = Ok,
        // Name 432 uses when there is nothing to keep editing open
        AllowEndEditing = Ok,
        // Names the Bekesy and QuickSIN views (433) use: editing may end, with nothing
        // stored / after the edits were stored
        Success = Ok,
        Success_Edits_Saved = DataStored,
        // Names 433 uses (other version): editing may end
        Accept = Ok, Allowed = Ok,
        // The old immittance plug-in (443): editing may end, EditingEnded follows
        CancelEvaluation = Ok
    }

    /// <summary>
    /// Description of battery levels.
    /// </summary>
    public enum BatteryLevel
    {
        /// <summary>
        /// The none.
        /// </summary>
        None,

        /// <summary>
        /// The empty.
        /// </summary>
        Empty,

        /// <summary>
        /// The half.
        /// </summary>
        Half,

        /// <summary>
        /// The full.
        /// </summary>
        Full,

        /// <summary>
        /// The powered.
        /// </summary>
        Powered,

        /// <summary>
        /// The battery is not power gauge
        /// </summary>
        NotBatteryPowered,

        /// <summary>
        /// The battery is charged enough (the name the simulated devices report).
        /// </summary>
        High = Full,

        // The states the old immittance logic (452) reports from the OTOflex battery/charger
        /// <summary>The battery is low but not empty (BS_NormalLow).</summary>
        Medium = Half,

        /// <summary>The battery is critically low (BS_CriticallyLow).</summary>
        Low = 37888,

        /// <summary>The battery is being charged.</summary>
        Charging = 37889
    };


    /// <summary>
    /// The action change reason.
    /// </summary>
    public enum ActionChangeReason
    {
        /// <summary>
        /// the action had been changed
        /// </summary>
        ModifyAction,

        /// <summary>
        /// the action had changed through an undo
        /// </summary>
        UndoAction,

        /// <summary>
        /// the action had changed through a redo
        /// </summary>
        RedoAction,

        /// <summary>
        /// the actions had been changed through a data reset
        /// </summary>
        LoadData,

        /// <summary>
        /// the actions had been changed by a save
        /// </summary>
        SaveData,

        /// <summary>
        /// The plugins should be ready to editing
        /// </summary>
        OpenForEditing,

        /// <summary>
        /// The Plugin was Activated
        /// </summary>
        PluginActivated,

        /// <summary>
        /// This is sent if the actions goes through a serialize / deserialize for printing
        /// </summary>
        UpdateForPrint,

        /// <summary>
        /// This is sent to all kernel extenders when the kernel have handled an exception while trying to update the plugins.
        /// </summary>
        UpdateAfterError,
        // Names 423 uses (other version)
        AutoSweepSummaryId = 12288, AutoSweepUserId = 12289, DeviceAvailabilityChanged = 12290, FrequencyCalibrationChanged = 12291, Load = LoadData, MasterVolumeMode = 12293, Open = OpenForEditing, Save = SaveData, TwoCcOnLevelChanged = 12296, UnCalibratedMode = 12297
    }

    /// <summary>
    ///   ActionData interface.
    /// </summary>
    public interface IAction
    {
        #region Public Properties

        /// <summary>
        ///   Gets the ActionData object containing information describing the action.
        /// </summary>
        ActionData ActionData { get; }

        /// <summary>
        ///   Gets the measurement data that the action represens.
        /// </summary>
        IPluginMeasurementData MeasurementData { get; }
        #endregion


    }

    /// <summary>
    /// The all users kernel configuration.
    /// </summary>
    public interface IAllUsersKernelConfiguration
    {
        /// <summary>
        /// Gets SeverityOverlay.
        /// </summary>
        ISeverityOverlay SeverityOverlay { get; }

        /// <summary>
        /// Gets or sets SharedFolderPath.
        /// </summary>
        string SharedFolderPath { get; set; }

        /// <summary>
        /// Gets or sets CustomReportFolderPath.
        /// </summary>
        string CustomReportFolderPath { get; set; }

        /// <summary>
        /// Gets or sets UseSharedPath.
        /// </summary>
        bool UseSharedPath { get; set; }
    }

    /// <summary>
    /// The command interface.
    /// </summary>
    public interface ICommand
    {
        #region Public Properties

        /// <summary>
        /// Gets the command text.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets the plugin that issued the Command.
        /// </summary>
        IPlugin Source { get; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Invoke the Command
        /// </summary>
        void Invoke();

        #endregion
    }

    /// <summary>
    /// The command ex.
    /// </summary>
    public interface ICommandEx : ICommand
    {
        #region Public Methods and Operators

        /// <summary>
        ///   Calls the Command with a parameter.
        /// </summary>
        /// <param name="args"> an object specifying Command arguments </param>
        void Invoke(object args);

        #endregion
    }

    /// <summary>
    /// The command with result.
    /// </summary>
    public interface ICommandWithResult : ICommand
    {
        #region Public Properties

        /// <summary>
        /// gets the command result
        /// </summary>
        object Result { get; }

        #endregion
    }

    /// <summary>
    /// The device info ex.
    /// </summary>
    public interface IDeviceInfoEx
    {
        #region Public Properties

        /// <summary>
        /// Gets EnabledCapabilities.
        /// </summary>
        string[] EnabledCapabilities { get; }

        /// <summary>
        /// Gets KnownDevices.
        /// </summary>
        DeviceConfigInfo[] KnownDevices { get; }

        /// <summary>
        /// Gets SelectedDevice.
        /// </summary>
        DeviceConfigInfo SelectedDevice { get; }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The disconnect.
        /// </summary>
        void DisConnect();
        #endregion

    }

    /// <summary>
    /// The di dependent.
    /// </summary>
    public interface IDiDependent
    {
        /// <summary>
        /// The set resolver.
        /// </summary>
        /// <param name="resolver"></param>
        void SetResolver(IDiResolver resolver);


    }

    /// <summary>
    /// The di resolver.
    /// </summary>
    public interface IDiResolver
    {
        /// <summary>
        /// Returns a concrete object instance which implements the type T
        /// </summary>
        T Resolve<T>();

        /// <summary>
        /// Returns a concrete object instance which implements the given type T
        /// </summary>
        /// <returns></returns>
        object Resolve(Type interfaceType);

        /// <summary>
        /// Returns a list of object instances which implements the given type T
        /// </summary>
        /// <returns></returns>
        IEnumerable<T> ResolveComposition<T>() where T : Jalvetro.Framework.DI.Interface.Register.ICompositionDependency;

        /// <summary>
        /// Returns a list of object instances which implements the given type T
        /// </summary>
        /// <returns></returns>
        IEnumerable<object> ResolveComposition(Type type);
    }

    /// <summary>
    /// The disposable ex.
    /// </summary>
    [Obsolete("This interface should not be needed anymore. It turned out that the problem solved with this interface was actually due to a missing 'SuppressFinalize'. See P4 changelist #22256")]
    public interface IDisposableEx : IDisposable
    {
        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="allResources">
        /// The all resources.
        /// </param>
        void Dispose(bool allResources);

    }

    /// <summary>
    /// A plugin which wishes to do custom evaluation of measurement data
    /// has to implement this Interface.
    /// </summary>
    public interface IEvaluateMeasurements
    {
        /// <summary>
        /// Evaluates the session's measurements against the requirements of the plug-in's entry in
        /// requiredMeasurements.config (the XML below it).
        /// </summary>
        EvaluationResult EvaluateMeasurements(System.Xml.XmlNode requirements);

        /// <summary>
        /// The controls that show an evaluation result (the kernel shows them read-only when a
        /// save finds requirements not met); null when there is nothing to show.
        /// </summary>
        System.Collections.Generic.List<System.Windows.Controls.UserControl> GetEvaluationUI(EvaluationResult evaluationResult);
    }

    /// <summary>
    ///   Measurement settings to use when measurements are forced
    /// </summary>
    public interface IForceMeasurementSettings
    {
        /// <summary>
        ///   Forced Measurement settings
        /// </summary>
        object ForceMeasurementSettings { set; }
    }

    /// <summary>
    /// The general configuration.
    /// </summary>
    public interface IGeneralConfiguration
    {
        /// <summary>
        /// Gets or sets the general configuration
        /// </summary>
        object Configuration { get; set; }

        /// <summary>
        /// Gets or sets personal settings.
        /// </summary>
        object PersonalSettings { get; set; }
    }

    /// <summary>
    /// Interface to implement for a graph plugin
    /// </summary>
    public interface IGraph : IGraphBase, IViewOptions, IPrintable
    {
        /// <summary>
        /// Gets PrintView.
        /// </summary>
        Control PrintView { get; }
    }



    /// <summary>
    /// The graph base.
    /// </summary>
    public interface IGraphBase : IViewOptions
    {
        /// <summary>
        /// Gets or sets the data to show
        /// </summary>
        IEnumerable<IAction> Data { get; set; }

        /// <summary>
        /// Gets the type of the graphs options
        /// </summary>
        string OptionsType { get; }
    }

    /// <summary>
    /// Interface to implement for an extended graph plugin
    /// </summary>
    public interface IGraphExtended : IGraph, IGraphBase, IViewOptions, IPrintable
    {
        /// <summary>
        /// The set attributes.
        /// </summary>
        /// <param name="attributes">
        /// The attributes.
        /// </param>
        void SetAttributes(string[,] attributes);
    }


    /// <summary>
    /// Interface to implement for a graph plugin
    /// </summary>
    public interface IGraphWpf : IGraphBase, IViewOptions
    {

        /// <summary>
        /// Gets the UI element that can be printed directly
        /// </summary>
        System.Windows.Controls.Control PrintView { get; }


        /// <summary>
        /// Initializes size of the contrl
        /// </summary>
        /// <param name="width">With of the control</param>
        /// <param name="height">Height of the control</param>
        void InitializeControl(double width, double height);

        /// <summary>
        /// Sets attribue values
        /// </summary>
        /// <param name="attributes">The attibutes that will be applied. The first index is the attribute index and the second the Key Value index.The Key Value index contains the Key in index[0] and the Value in index[1]</param>
        void SetAttributes(string[,] attributes);


    }

    /// <summary>
    /// Makes it possible to implement an IMC handler in a plugin
    /// </summary>
    public interface IIMCHandler
    {
        /// <summary>
        /// Is invoked by the API when IMC data is ready for a plugin to handle
        /// </summary>
        void IMCDataReady(object data);
    }

    /// <summary>
    /// Described the kernel interface exposed in order to issue an IMC response
    /// </summary>
    public interface IIMCHandlerKernel
    {
        #region Public Methods and Operators
        /// <summary>
        /// Invoke when a client command should be launched through the IMC-API
        /// </summary>
        /// <param name="e">command to invoke</param>
        void RaiseIMCClientCmdEvent(IMCClientCmdEventArgs e);

        /// <summary>
        /// Sets the IIMCHandler in the kernel. This kernel hook is needed by the API to ascertain if kernel supports IIMCHanlder interface. 
        /// </summary>
        /// <param name="iimcServerKernel">IIMCHandler instance</param>
        void SetIIMCServerKernel(IIMCHandler iimcServerKernel);
        #endregion
    }

    /// <summary>
    /// Interface to be used when acessing the kernel from Plugin Memebers through the IPluginIMC Interface
    /// </summary>
    public interface IIMCHandlerPlugin
    {
        #region Public Properties
        /// <summary>
        /// Gets the current protocol.
        /// </summary>
        TOCProtocol CurrentProtocol { get; }
        #endregion

        #region Public Events
        /// <summary>
        /// Client command evetn for plugin member
        /// </summary>
        event EventHandler<IMCClientCmdEventArgs> IMCClientCmd;
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Called when the kernel has received data from another application
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        void IMCDataReady(object data);

        #endregion
    }

    /// <summary>
    ///   Interface to only be implemented if the key value provider must be a part of an action handler (plugims/logigng/commands)
    /// </summary>
    public interface IKeyValueProvider
    {
        /// <summary>
        ///   Gets or sets the data to use for retrieve values from
        /// </summary>
        IEnumerable<IAction> Data { get; set; }

        /// <summary>
        ///   Gets all the keys supported by this key value provider.
        /// </summary>
        IEnumerable<string> SupportedKeys { get; }

        /// <summary>
        /// Gets a list of appropriate values for the given array of keys. Only values for keys declared in the SupportedKeys property must be present
        /// </summary>
        /// <param name="valueKeys">The value keys to get the values for. Must be one of the keys declared in the SupportedKeys property</param>
        /// <returns>A string containing the values that can replace the keys specified. This string can then be used for composing  documentation etc.</returns>
        string GetValue(string[,] valueKeys);
    }

    /// <summary>
    /// The macro step control.
    /// </summary>
    public interface IMacroStepControl
    {
        #region Public Properties

        /// <summary>
        ///   Gets the window handler of the control to be displayed in the step properties pane.
        /// </summary>
        Control Control { get; }
        #endregion
    }

    /// <summary>
    ///   A plugin which wishes to add measurement settings to
    ///   the session Wizard mus implement this interface
    /// </summary>
    public interface IMeasurementSettings
    {
        /// <summary>
        ///   Used to retrieve measurement settings defined in the session Wizard
        /// </summary>
        object MeasurementSettings { get; set; }
    }

    /// <summary>
    /// The multiple actions changed.
    /// </summary>
    public interface IMultipleActionsChanged
    {
        #region Public Methods and Operators

        /// <summary>
        /// notifies the plug-in that the measurement data and action data has changed
        /// </summary>
        /// <param name="actions">
        /// The actions.
        /// </param>
        /// <param name="updateReason">
        /// The update Reason.
        /// </param>
        void ActionsChanged(IAction[] actions, ActionChangeReason updateReason);

        #endregion
    }

    /// <summary>
    /// The NoahConverter interface.
    /// </summary>
    public interface INoahConverter
    {
        #region Public Methods and Operators

        /// <summary>
        /// converts measurement data to NOAH action data
        /// </summary>
        /// <param name="action">
        /// The action.
        /// </param>
        /// <returns>
        /// The action data.
        /// </returns>
        NoahAction ToNoah(IAction action);

        #endregion
    }

    /// <summary>
    /// The notification interface.
    /// </summary>
    public interface INotification
    {
        /// <summary>
        /// Gets the id of the module the notification is destined for.
        /// </summary>
        int DestinationModuleId { get; }
    }

    /// <summary>
    /// The notification with id interface.
    /// </summary>
    public interface INotificationWithId : INotification
    {
        #region Public Properties

        /// <summary>
        /// Gets the notification id
        /// </summary>
        NotificationId Id { get; }

        /// <summary>
        /// Gets a value indicating whether create if not instantiated.
        /// </summary>
        bool CreateIfNotInstantiated { get; }
        #endregion

    }

    /// <summary>
    /// The plugin interface.
    /// </summary>
    public interface IPlugin : IConfigurable, IViewOptions, IMeasurementSettings, IGeneralConfiguration, IDisposable
    {
        /// <summary>
        /// call when a new measurement session is about to start
        /// </summary>
        /// <param name="loadingData">True if a new measurement is about to be loaded</param>
        void MakeNewSession(bool loadingData);

        /// <summary>
        ///   Enables status of the plugin to be changed from disconnected/connected to disconnect/connected
        /// </summary>
        ConnectionStates ConnectionState { get; set; }

        /// <summary>
        ///   Enables testing of the pugin with the unit.
        /// </summary>
        Device MeasurementDevice { get; }

        /// <summary>
        ///   Display a wizard to assist in configuring the plugin.
        /// </summary>
        Control[] GetWizardPages();

        /// <summary>
        ///   Called when the wizard is opened or closed
        /// </summary>
        /// <param name="open"> True if wizard was just opened, else false </param>
        void WizardOpen(bool open);

        /// <summary>
        /// Gets or sets the test modality instantiated in the plugin
        /// </summary>
        ITestModality ActiveTestModality { get; set; }

        /// <summary>
        /// Stops measurements when called
        /// </summary>
        void Stop();

        /// <summary>
        /// Any plugin can call the Notify() function of any other plugin.
        /// The received Notification will be converted to a resulting event in all
        /// plugins, you call HandleNotification() in your Notification handling code
        /// to specify how a specific notification is to be handled.
        /// </summary>
        /// <param name="notification"> Notification to be handled by IPlugin </param>
        void Notify(INotification notification);

        /// <summary>
        ///   Inherited from IDataHandling, please consult MSDN.
        /// </summary>
        event NotificationEventHandler PostNotification;

        /// <summary>
        ///   Inherited from IDataHandling, please consult MSDN.
        /// </summary>
        event NotificationEventHandler SendNotification;

        // Data Exchange

        /// <summary>
        ///   Called to convert an action to a Noah action, if you action is based on a Measurement with Measurements which can be
        ///   exchanged to Noah,You should create conversions to Noah measurements/action in the plugin code
        /// </summary>
        /// <param name="action">Action to be converted to NOAH data</param>
        NoahAction ToNoah(IAction action);

        /// <summary>
        ///   Called to convert a Noah action to an action relevant for this plugin
        /// </summary>
        /// <param name="noahMeasurementData">Noah action to be converted to Otosute action</param>
        IAction FromNoah(NoahAction noahMeasurementData);

        /// <summary>
        ///   Used for data saving. The returned Measurement must contain ActionData.
        /// </summary>
        /// <returns></returns>
        IAction[] GetActionsForExport();

        /// <summary>
        ///   Return either null for no printable data, or an array of the printable data
        ///   These data are empty Measurements and ActionData objects that must be filled with
        ///   appropiate data.
        /// </summary>
        /// <returns>IMeasurement[] Empty Measurements</returns>
        IAction[] GetActionsForPrinting();

        /// <summary>
        /// Used before saving changes to the database. If a plugin needs to compress
        /// action information or similar during an edit operation, it implements
        /// this function which will be called before the action is stored.
        /// </summary>
        /// <param name="action">Action data to be stored</param>
        void PrepareForSaving(IAction action);

        /// <summary>
        ///   Called by the kernelt to indicate that some data has changed, so the plugins are aware of exisiting changes
        ///   must be done to use a plugin in a client/server environment. Therefore is a client a stateless plugin where you
        ///   can store your data in the ActionChanged stateholder
        ///   ex:
        ///   ActionData.DataStateHolder.Add("TestKEy",System.Text.UTF8Encoding.GetBytes("SomeData"));
        ///   In order for the Action Changed event to be raised in a client, a  NotificationMessageAction must be
        ///   inserted into the outstream of messages
        /// </summary>
        /// <param name="action"> array of actions indicating changed action for the last action in the measurement </param>
        [Obsolete("Implement IMultipleActionsChanged in stead")]
        void ActionChanged(IAction action);

        /// <summary>
        /// Called by the kernelt to indicate that some data has changed, so the plugins are aware of their actors
        /// </summary>
        /// <param name="actors">array of actions indicating changed action for the last action in the measurement</param>
        void ActorsChanged(Actors actors);

        /// <summary>
        /// Call this to invoke EditingEnded in other plugins. Editing may also be ended by internal plugin actions. So external plugins should never call this.
        /// </summary>
        void EditingEnded(DataType[] dataTypes);

        /// <summary>
        /// The can end editing.
        /// </summary>
        EndEditingResult CanEndEditing();
    }

    /// <summary>
    /// The plugin data handling.
    /// </summary>
    public interface IPluginDataHandling
    {
        /// <summary>
        ///   Should be called when the plugin is given Measurements, such as when they're loaded from 
        ///   the database. This is the place to convert Measurements to information usable by this plugin.
        /// </summary>
        /// <param name="loadingData">True if a new measurement is about to be loaded</param>
        void NewSession(bool loadingData);

        /// <summary>
        /// converts measurement data to NOAH action data
        /// </summary>
        /// <param name="action">
        /// The action to be converted to NOAH data.
        /// </param>
        /// <returns>
        /// The action data.
        /// </returns>
        NoahAction ToNoah(IAction action);

        /// <summary>
        /// converts NOAH action data to an action of type Plugin Action and sets its Measurement property with the first supplied measurement data.
        /// </summary>
        /// <param name="noahMeasurementData">
        /// The noah measurement data to convert
        /// </param>
        /// <returns>
        /// The action data.
        /// </returns>
        IAction FromNoah(NoahAction noahMeasurementData);

        /// <summary>
        /// called when some measurement data is about to be saved. 
        /// the actions returned should be empty but contain the data to be saved
        /// </summary>
        /// <returns>
        /// The actions for export.
        /// </returns>
        IAction[] GetActionsForExport();

        /// <summary>
        /// Return either null for no printable data, or an array of the printable data
        /// These data are empty Measurements and ActionData objects that must be filled with
        /// appropiate data.
        /// </summary>
        /// <returns>
        /// Empty Actions
        /// </returns>
        IAction[] GetActionsForPrinting();

        /// <summary>
        /// Used before saving changes to the database. If a plugin needs to compress
        /// action information or similar during an edit operation, it implements
        /// this function which will be called before the action is stored.
        /// </summary>
        /// <param name="action">Action data to be stored</param>
        void PrepareForSaving(IAction action);

        /// <summary>
        /// Called by the kernelt to indicate that some data has changed, so the plugins are aware of exisiting changes
        /// must be done to use a plugin in a client/server environment. Therefore is a client a stateless plugin where you
        /// can store your data in the ActionChanged stateholder
        /// ex:
        /// ActionData.DataStateHolder.Add("TestKEy",System.Text.UTF8Encoding.GetBytes("SomeData"));
        /// In order for the Action Changed event to be raised in a client, a  NotificationMessageAction must be
        /// inserted into the outstream of messages
        /// </summary>
        /// <param name="action">
        /// action indicating changed action for the last action in the measurement
        /// </param>
        void ActionChanged(IAction action);


        /// <summary>
        ///   The Actors have changed in kernel and a plugin might need the information
        /// </summary>
        void ActorsChanged(Actors actors);

        /// <summary>
        /// The editing ended.
        /// </summary>
        void EditingEnded(DataType[] dataTypes);
    }

    /// <summary>
    ///   Interface defining extensions for a Noah plugins
    /// </summary>
    public interface IPluginEx : IPlugin, IConfigurable, IViewOptions, IMeasurementSettings, IGeneralConfiguration, IDisposable
    {
        /// <summary>
        /// Exposes a custom interface to a host application, specifict ol the plugin
        /// </summary>
        object service { get; }
    }

    /// <summary>
    /// Provides the ability for an IMC Handler in a plugin
    /// </summary>
    public interface IPluginIMC
    {
        /// <summary>
        /// Communication interface for IMC
        /// </summary>
        /// <param name="imcHandler"></param>
        void SetIMCHandler(IIMCHandlerPlugin imcHandler);
    }

    /// <summary>
    /// The plugin meta attribute.
    /// </summary>
    public interface IPluginMetaAttribute
    {
        #region Public Properties

        /// <summary>
        /// The plugin name alias/section name in the software option file
        /// </summary>
        string[] Alias { get; }

        /// <summary>
        /// Unique Plugin Tag - Category of the plugin.
        /// A tag for a specific type of plugin. A tag must be unique - according to the ZalriVio Plugin specification
        /// </summary>
        string PluginTag { get; }

        /// <summary>
        /// The plugin name used in the graphical user interface
        /// </summary>
        string Text { get; }

        /// <summary>
        /// The plugin tool tip text
        /// </summary>
        string ToolTipText { get; }

        #endregion
    }



    /// <summary>
    ///   Interface to implement in order for a plugin to be able to paint on its own surface or similar
    ///   without making a specific control available
    /// </summary>
    public interface IPrintable
    {
        #region Public Methods and Operators

        /// <summary>
        /// The draw.
        /// </summary>
        /// <param name="pe">
        /// The pe.
        /// </param>
        void Draw(PaintEventArgs pe);
        #endregion


    }

    /// <summary>
    /// Progress indicator used by active measurement functions
    /// </summary>
    public interface IProgressIndicator
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the maximum value.
        /// </summary>
        double MaximumValue { get; set; }

        /// <summary>
        ///     Gets or sets the current progress.
        /// </summary>
        /// <value>The current progress.</value>
        double CurrentProgress { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether Critiria is Violated (Mental State)
        /// </summary>
        bool IsCriteriaViolated { get; set; }

        /// <summary>
        /// An indication of how many times the mental state has been violated
        /// </summary>
        int NumberOfViolations { get; set; }

        /// <summary>
        /// Gets or sets the toolTipgoal text.
        /// </summary>
        string ToolTipText { get; set; }
        #endregion
    }

    /// <summary>
    /// The pseudo plugin.
    /// </summary>
    public interface IPseudoPlugin
    {
        #region Public Methods and Operators

        /// <summary>
        /// returns the name of the test modality type to be automatically instantiated
        /// after all plugins were loaded and instantiated
        /// </summary>
        /// <returns>
        /// The get startup tm.
        /// </returns>
        string GetStartupTm();

        #endregion
    }

    /// <summary>
    /// ActionData interface.
    /// </summary>
    public interface IPublishedAction : IAction
    {
        #region Public Properties

        /// <summary>
        /// Gets the ActionData an NoahAction object containing Noah information in Shared Format.
        /// </summary>
        NoahAction DataInSharedFormat { get; }
        #endregion

    }

    /// <summary>
    ///   Interface to be implemented to allow a plugin to recive information about
    ///   platform relted issues such as tray mode etc.
    /// </summary>
    public interface IRunningMode
    {
        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether standalone.
        /// </summary>
        bool Standalone { get; }

        /// <summary>
        /// Gets the NOAH main version.
        /// </summary>
        NoahMainVersion NoahMainVersion { get; }

        /// <summary>
        /// Gets a value indicating whether server supports IMC Protocol.
        /// </summary>
        bool ImcServer { get; }

        /// <summary>
        /// Gets a value indicating whether is trayEnabled (is allowed when running on Win2000/XP/MCE).
        /// </summary>
        bool TrayEnabled { get; }

        /// <summary>
        /// Gets the tray mode type.
        /// </summary>
        TrayModeType TrayModeType { get; }

        /// <summary>
        /// Gets a value indicating whether currentTrayMode.
        /// </summary>
        bool CurrentTrayMode { get; }

        #endregion

    }

    /// <summary>
    /// The severity band.
    /// </summary>
    public interface ISeverityBand
    {
        /// <summary>
        /// Gets or sets LowerBoundary.
        /// </summary>
        int LowerBoundary { get; set; }

        /// <summary>
        /// Gets or sets UpperBoundary.
        /// </summary>
        int UpperBoundary { get; set; }

        /// <summary>
        /// Gets Color.
        /// </summary>
        Color Color { get; }

        /// <summary>
        /// The set default headline.
        /// </summary>
        /// <param name="defaultHeadline">
        /// The default headline.
        /// </param>
        void SetDefaultHeadline(string defaultHeadline);

        /// <summary>
        /// Gets or sets Headline.
        /// </summary>
        string Headline { get; set; }

        /// <summary>
        /// Gets or sets HeadlinePosition.
        /// </summary>
        Point HeadlinePosition { get; set; }
    }

    /// <summary>
    /// The severity overlay.
    /// </summary>
    public interface ISeverityOverlay
    {
        /// <summary>
        /// Gets Count.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// The this.
        /// </summary>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <returns>
        /// The BriteMex.Plugin.ISeverityBand.
        /// </returns>
        ISeverityBand this[int index] { get; }

        /// <summary>
        /// Occurs when Severity Overlay Data Changed.
        /// </summary>
        event EventHandler SeverityOverlayDataChanged;

        /// <summary>
        /// The on severity overlay data changed.
        /// </summary>
        void OnSeverityOverlayDataChanged();
    }

    #region TestFixtureClass

    /// <summary>
    ///   This class exemplifies unit testing using the NUnit framework.
    ///   The framework makes use of attributes rather than inheritence to decorate
    ///   the structure and characteristics of the tests. You can use either of the Gui
    ///   applications for doing testing. If you do use the NUnitgui, you need to compile
    ///   a new version of this component *after* you have activated the new Plugin so it
    ///   shows up in the list of components in the Gui. This is a bit cumbersome, and as no functionality
    ///   is gained from doing NUnit integrationtests based upon Gui, I have decided not to do this.
    ///   Personally I find the console application to be sufficant testing purpose.
    /// </summary>
    [TestFixture]
    public class PluginUnitTest
    {
        #region Public Methods and Operators

        // Define methods for unit testing these can be invoked from either NUnit Console
        // or one the GUI apps. The following attributes are part of NUnit...

        /// <summary>
        /// The action test.
        /// </summary>
        [Test]
        public void ActionTest()
        {
            // The arguments are passed positionally. The check below covers only the data type
            // carried by the action id.
            ActionData action = new ActionData(
                new ActionId(DataType.HearingScreener), 
                DateTime.Now, 
                1, 
                2, 
                3, 
                4, 
                DateTime.Today.Date, 
                "tester", 
                null);

            // This asserts that the data type given to ActionId comes back unchanged through
            // ActionData.ActionId.
            Assert.AreEqual(action.ActionId.DataType, DataType.HearingScreener);
        }

        #endregion
    }
    #endregion
}
