namespace BriteMex.Plugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using NorsaVel.NoahDataTypeCodes;
    using IxbeVel.MeasurementMetaData.Interface;

    /// <summary> The file for Kernel Access element. </summary>
    public class KernelAccess
    {
        /// <summary> Event handler to send notification </summary>
        private NotificationEventHandler _sendNotification;

        /// <summary> Variable to keep track of whether this object is in the middle of sending a notification. </summary>
        private bool _inNotification;

        /// <summary> To know whether we are running standalone or not. Save return value of GetRunningMode. Kernel will never change. </summary>
        private bool? _standalone;

        /// <summary> Responsible for notifications. Enables the plugin to request data from the kernel. </summary>
        public KernelAccess()
        {
        }

        /// <summary> The connect. </summary>
        /// <param name="notificationEventHandler" type="NotificationEventHandler"> The notification event handler. </param>
        public void Connect(NotificationEventHandler notificationEventHandler)
        {
            // Replaces any earlier handler. After null is passed, every Notify returns at once and
            // each query method sees only its notification's initial values.
            _sendNotification = notificationEventHandler;
        }

        /// <summary> The is connected. </summary>
        /// <returns> The <see cref="bool" />. </returns>
        public bool IsConnected()
        {
            return (_sendNotification != null);
        }

        /// <summary>
        ///     Sends a notification - the notification object can do something and this method also returns data to this caller
        ///     plugin.
        /// </summary>
        /// <param name="notification"></param>
        public void Notify(INotification notification)
        {
            // event to send the notification may disappear between calls (module unloaded)
            if (_sendNotification == null)
                return;
            // Set only after the null check, so a call without a connection never touches the
            // flag.
            _inNotification = true;

            // not using try/finally in non-null check to be able to catch exception inside notification that called us
            try
            {
                // form event args
                NotificationEventArgs e = new NotificationEventArgs(notification);
                // The handler runs synchronously and fills the notification's response before this
                // returns. Any exception it throws reaches the caller after the flag is cleared
                // below.
                _sendNotification(this, e);
            }
            finally
            {
                _inNotification = false;
            }
        }

        /// <summary> Gets a value indicating whether a notification is currently being sent. </summary>
        public bool InNotification
        {
            // Reports only sends made through this instance, not through other KernelAccess
            // objects.
            get { return _inNotification; }
        }

        /// <summary>
        /// Gets the newest action. This is a shortcut for primary action since you are already editing
        /// and do not know which actions you want to do. GetAllActions and iterate to a specific action otherwise.
        /// </summary>
        /// <param name="dataType">The type of action data requested.</param>
        /// <returns>The most recent action, if it exists</returns>
        public IAction GetNewestAction(DataType dataType, int? moduleId = null)
        {
            // ActionList is either null or non-empty (see
            // LocalGetActionListNotification.Response), so a non-null list always has an element
            // at index 0. The first element is taken as returned, without sorting.
            IAction[] actionList = GetAllActions(dataType, false, moduleId);

            if (actionList != null)
                return actionList[0];

            return null;
        }

        public IAction GetActionInGroup(DataType dataType, DateTime group)
        {
            // A null list becomes an empty array, so the lookup below returns null instead of
            // throwing.
            IAction[] actionList = GetAllActions(dataType) ?? new IAction[0];


            // When several actions share the group timestamp, the first in the returned order
            // wins.
            return actionList.FirstOrDefault(action => action.ActionData.ActionGroup == group);
        }

        public IAction GetSpecificAction(ActionId actionId)
        {
            IAction[] actionList = GetAllActions(actionId.DataType) ?? new IAction[0];
            // Matches on the timestamp only; the data type is already fixed by the query above.
            return actionList.FirstOrDefault(action => action.ActionData.ActionId.DateTime == actionId.DateTime);
        }


        /// <summary> Gets all actions. </summary>
        /// <param name="dataType"> The type of action data requested. </param>
        /// <param name="excludeEditingActions"></param>
        /// <param name="moduleId">Set to get only actions in this module</param>
        /// <returns> All actions. </returns>
        public IAction[] GetAllActions(DataType dataType, bool excludeEditingActions = false, int? moduleId = null)
        {
            // The notification also collects the answer: the kernel calls its Response during
            // Notify, so ActionList is read only after Notify returns. Without a connection it
            // stays null.
            LocalGetActionListNotification localGetActionListNotification =
                new LocalGetActionListNotification(dataType, excludeEditingActions, moduleId);
            Notify(localGetActionListNotification);
            return localGetActionListNotification.ActionList;
        }

        /// <summary> Checks if an action is write protected. </summary>
        /// <param name="actionData"></param>
        /// <returns> True if the action is write protected otherwise false. </returns>
        public bool IsWriteProtected(ActionData actionData)
        {
            // Both flags start true in LocalGetActionInfoNotification, so if the kernel does not
            // answer, the action counts as write protected.
            LocalGetActionInfoNotification localGetActionInfoNotification = new LocalGetActionInfoNotification(actionData);
            Notify(localGetActionInfoNotification);
            // True when the data type is unavailable or the session is not editable; either alone
            // is enough.
            if (localGetActionInfoNotification.ActionInUse || localGetActionInfoNotification.ActionWriteProtected)
                return true;
            return false;
        }

        /// <summary> Returns true if it is ok to edit measurement the specified actionData </summary>
        /// <param name="actionData">the identifier of the action to ask edit status for</param>
        public Boolean IsItOkToEdit(ActionData actionData)
        {
            LocalGetActionInfoNotification localGetActionInfoNotification = new LocalGetActionInfoNotification(actionData);
            Notify(localGetActionInfoNotification);
            ActionVerificationStatus status = localGetActionInfoNotification.Status;
            // Only Accepted and AlreadyEditing allow editing. Every other status returns false.
            if (status == ActionVerificationStatus.Accepted || status == ActionVerificationStatus.AlreadyEditing)
            {
                return true;
            }

            return false;
        }

        /// <summary> Gets the action verification status. </summary>
        /// <param name="actionData"></param>
        /// <returns> The <see cref="ActionVerificationStatus"/>. </returns>
        public ActionVerificationStatus GetVerificationStatus(ActionData actionData)
        {
            LocalGetActionInfoNotification localGetActionInfoNotification = new LocalGetActionInfoNotification(actionData);
            Notify(localGetActionInfoNotification);
            // Returned as reported. Without a response, this is the enum's default value.
            return localGetActionInfoNotification.Status;
        }

        /// <summary> To determine whether we are running standalone or connected to a database when the notification is made. </summary>
        /// <returns> The <see cref="IRunningMode"/>. </returns>
        public IRunningMode GetRunningMode()
        {
            GetGlobalValueNotification notification = new GetGlobalValueNotification(GlobalValue.RunningMode);
            Notify(notification);
            // The cast assumes Value holds an IRunningMode or null. Any other type throws
            // InvalidCastException.
            return (IRunningMode)notification.Value;
        }

        /// <summary> Returns true if the user tests modality button is locked </summary>
        /// <returns>A bool to indicate if the user tests are locked or not</returns>        
        public bool GetIfUserTestsAreLocked()
        {
            GetGlobalValueNotification notification = new GetGlobalValueNotification(GlobalValue.AreUserTestsLocked);
            Notify(notification);
            // Value must be a boxed bool. Unboxing null throws NullReferenceException.
            return (bool)notification.Value;
        }

        /// <summary> Returns all tests in the system marked with the audiometric plugin attribute </summary>
        [CLSCompliant(false)]
        public List<Tuple<string, IPluginMetaAttribute>> GetPluginMetaData(string typeName)
        {
            GetGlobalValueNotification notification = new GetGlobalValueNotification(GlobalValue.PluginMetaData, typeName);
            Notify(notification);
            // Value must be this exact list type or null; null is returned as null.
            return (List<Tuple<string, IPluginMetaAttribute>>)notification.Value;
        }


        /// <summary> Respond if the test modalities visibility has been changed </summary>
        public void VisibilityChanged()
        {
            VisibilityChangedNotification visibilityChange = new VisibilityChangedNotification();
            Notify(visibilityChange);
        }

        /// <summary> The get actors. </summary>
        /// <returns> The <see cref="Actors"/>. </returns>
        public Actors GetActors()
        {
            GetGlobalValueNotification notification = new GetGlobalValueNotification(GlobalValue.Actors);
            Notify(notification);
            object value = notification.Value;
            // A missing value is replaced by an Actors built from null and a default Client, so
            // callers always get an instance.
            if (value == null)
                value = new Actors(null, default(Client));
            return (Actors)value;
        }

        /// <summary> Get the current test modalitie type </summary>
        public String GetSelectedTestModality()
        {
            GetGlobalValueNotification notification = new GetGlobalValueNotification(GlobalValue.SelectedTestModality);
            Notify(notification);
            // A null value passes through as a null string.
            return (String)notification.Value;
        }

        /// <summary> Get a IWin32Window so it is possible to access the kernel form </summary>
        /// <returns> The <see cref="IWin32Window"/>. </returns>
        public IWin32Window GetKernelWindow()
        {
            RequestKernelFormWindow notification = new RequestKernelFormWindow();
            Notify(notification);
            return notification.Window;
        }

        /// <summary>
        ///     Get if Noah is running in standalone mode or not. Cache the kernel standalone value. Initialize and if kernel  if
        ///     value has not been set.
        /// </summary>
        public bool Standalone
        {
            get
            {
                // The first answer is kept for the life of this object, and later calls do not ask
                // the kernel again.
                if (!_standalone.HasValue)
                {
                    IRunningMode mode = GetRunningMode();
                    // A null running mode counts as standalone.
                    _standalone = (mode == null || GetRunningMode().Standalone);
                }

                return _standalone.Value;
            }
        }

        /// <summary> Changes measurement data. </summary>
        /// <param name="dataType"> The m type. </param>
        /// <param name="newMeasurementData"> The new measurement data. </param>
        /// <param name="updateMeasurementDataDelegate"> The update measurement data delegate. </param>
        /// <param name="actionDescription"> The m session desc. </param>
        /// <returns> True when change was succesful, false if change was not made. </returns>
        public bool ChangeData(DataType dataType, ICloneable newMeasurementData,
            UpdateMeasurementDataDelegate updateMeasurementDataDelegate, string actionDescription = null)
        {
            // The notification carries the delegate. When invoked, it requires exactly one current
            // measurement (see ChangeDataNotification.Invoke).
            ChangeDataNotification notification = new ChangeDataNotification(dataType, newMeasurementData,
                updateMeasurementDataDelegate, actionDescription);
            Notify(notification);
            return true;
        }

        /// <summary> The change data. </summary>
        /// <param name="dataTypes"> The data Types. </param>
        /// <param name="newMeasurementData"> The new measurement data. </param>
        /// <param name="ummdDelegate"> The ummd delegate. </param>
        /// <param name="actionDescription"> The action description. </param>
        /// <returns> The <see cref="bool"/>. </returns>
        public bool ChangeData(DataType[] dataTypes, ICloneable[] newMeasurementData,
            UpdateMultipleMeasurementDataDelegate ummdDelegate, string actionDescription = null)
        {
            // Through ChangeMultipleDataNotification.Invoke, only an empty array of current
            // measurements is rejected. The delegate pairs current and new entries itself.
            ChangeMultipleDataNotification notification = new ChangeMultipleDataNotification(dataTypes, newMeasurementData,
                ummdDelegate, actionDescription);
            Notify(notification);
            return true;
        }

        /// <summary>
        /// Request a testmodality change to a given test modality. Bypass the current test modality lock. Use with caution.
        /// </summary>
        /// <param name="tmTypeName">The test modality name</param>
        public void RequestTestmodalityChange(string tmTypeName)
        {
            RequestTestmodalityChangeNotification notification = new RequestTestmodalityChangeNotification(tmTypeName);
            Notify(notification);
        }

        /// <summary>
        /// Request a testmodality change to a given test modality. Bypass the current test modality lock. Use with caution.
        /// </summary>
        /// <param name="tmType">The test modality type</param>
        public void RequestTestmodalityChange(Type tmType)
        {
            // Type.ToString gives the namespace-qualified name without the assembly, so that is
            // the form passed on. A null tmType throws NullReferenceException.
            RequestTestmodalityChange(tmType.ToString());
        }

        /// <summary>
        /// Refresh the options dialog
        /// </summary>
        public void RefreshOptionsDialog()
        {
            Notify(new RefreshOptionsDialogNotification());
        }

        /// <summary>
        /// Change Noah between normal and tray-mode.
        /// </summary>
        /// <param name="trayMode">true if tray-mode in Noah is wanted, or false if normal mode in Noah is wanted</param>
        public void SetTrayMode(bool trayMode)
        {
            Notify(new SetTrayModeNotification(trayMode));
        }

        /// <summary>
        /// Notify kernel that eargeometry on an earmodule has changed due to user interaction.
        /// </summary>
        public void EarStateChanged()
        {
            EarStateChangedNotification notification = new EarStateChangedNotification();
            Notify(notification);
        }

        /// <summary> Broadcast that this action is locked for editing or calibrating - "true" is accepted when edit can be performed </summary>
        /// <returns> The <see cref="bool"/>. </returns>
        public bool BeginEditing(ICloneable measurementData, ActionData actionData, bool inhibitUndo = false)
        {
            // editAllowed starts true, so this returns true when no handler responds, including
            // when Notify returns early without a connection.
            LocalBeginEditingNotification localBeginEditingNotification = new LocalBeginEditingNotification(measurementData, actionData, inhibitUndo);
            Notify(localBeginEditingNotification);
            return localBeginEditingNotification.EditAllowed;
        }

        /// <summary> Alternative to acquire editing directly from Actions if they are already located </summary>
        /// <param name="actions">The actions to edit</param>
        /// <param name="inhibitUndo">Optional parameter to control whether the action will be logged to undo lists and enable undo icon/menu</param>
        /// <returns> True if edit can be performed </returns>
        public bool BeginEditing(IAction[] actions, bool inhibitUndo = false)
        {
            // Same default as the overload above: no response means true.
            LocalBeginEditingNotification localBeginEditingNotification = new LocalBeginEditingNotification(actions, inhibitUndo);
            Notify(localBeginEditingNotification);
            return localBeginEditingNotification.EditAllowed;
        }

        /// <summary> Broadcast that this action is no longer locked for editing </summary>
        /// <param name="dataTypes"> The dataTypes for this plugin. </param>
        /// <returns> The <see cref="bool"/>. </returns>
        public bool EndEditing(DataType[] dataTypes, bool forceSave, string measurementDescription = "")
        {
            // editEnded starts false, so this returns true only when the kernel accepts. forceSave
            // reaches the base as its userRequest argument.
            LocalEndEditingNotification localEndEditingNotification = new LocalEndEditingNotification(dataTypes, forceSave, measurementDescription);
            Notify(localEndEditingNotification);
            return (localEndEditingNotification.EditEnded);
        }

        /// <summary> Returns true if are in edit mode else false </summary>
        /// <param name="dataTypes"></param>
        /// <returns> True if are in edit mode with some(!) of the given data types else false </returns>
        public bool IsEditing(DataType[] dataTypes)
        {
            GetGlobalValueNotification notification = new GetGlobalValueNotification(GlobalValue.IsEditing, dataTypes);
            Notify(notification);
            // Value must be a boxed bool. The doc notes that a match on some of the data types is
            // enough.
            return (bool)notification.Value;
        }

        /// <summary>
        /// This element handles the give focus to kernel operation.
        /// </summary>
        public void GiveFocusToKernel()
        {
            Notify(new GiveFocusToKernelNotification());
        }
        /// <summary> The instantiate tm. </summary>
        /// <param name="tmName" type="string"> The tm name. </param>
        public void InstantiateTm(string tmName)
        {
            Notify(new InstantiateTmNotification(tmName));
        }

        /// <summary> Request close</summary>        
        public void RequestCloseDown()
        {
            Notify(new RequestCloseDownNotification());
        }

    }

    /// <summary> The local get action list notification. </summary>
    internal class LocalGetActionListNotification : GetActionListNotification
    {
        #region Fields

        /// <summary> The module id. </summary>
        private int? moduleId;

        /// <summary> The action list. </summary>
        private IAction[] actionList;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalGetActionListNotification"/> class.
        /// </summary>
        /// <param name="dataType">
        /// The data type.
        /// </param>
        /// <param name="excludeEditingActions">
        /// The exclude editing actions.
        /// </param>
        /// <param name="moduleId">
        /// The module id.
        /// </param>
        internal LocalGetActionListNotification(DataType dataType, bool excludeEditingActions, int? moduleId = null)
            : base(dataType, excludeEditingActions)
        {
            // Null means no filtering by module.
            this.moduleId = moduleId;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Handles response from Kernel
        /// </summary>
        /// <param name="actionListParam">
        ///     The action List.
        /// </param>
        public override void Response(IAction[] actionListParam)
        {
            // A null or empty reply leaves actionList null, so callers see null rather than an
            // empty array.
            if (actionListParam != null && actionListParam.Length != 0)
            {
                if (moduleId == null)
                {
                    // The kernel's array is kept as is, not copied.
                    actionList = actionListParam;
                    return;
                }

                List<IAction> filteredList = new List<IAction>();

                for (int i = 0; i < actionListParam.Length; i++)
                {
                    // Example: with moduleId 3 and actions from modules 3, 5 and 3, two actions
                    // are kept in their original order.
                    if (actionListParam[i].ActionData.ModuleId == moduleId.Value)
                    {
                        filteredList.Add(actionListParam[i]);
                    }
                }

                // If no action belongs to the module, actionList stays null, the same as an empty
                // reply.
                if (filteredList.Count != 0)
                {
                    actionList = filteredList.ToArray();
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets ActionList.
        /// </summary>
        /// <value>
        /// The action list.
        /// </value>
        internal IAction[] ActionList {
            get
            {
                return actionList;
            }
        }

        #endregion
    }

    /// <summary>
    /// The local get action info notification.
    /// </summary>
    internal sealed class LocalGetActionInfoNotification : GetActionInfoNotification
    {
        #region Fields

        /// <summary>
        /// The _status.
        /// </summary>
        private ActionVerificationStatus _status;

        /// <summary>
        /// The _action in use.
        /// </summary>
        private bool _actionInUse = true;

        /// <summary>
        /// The _action write protected.
        /// </summary>
        private bool _actionWriteProtected = true;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalGetActionInfoNotification"/> class.
        /// </summary>
        /// <param name="actionData">
        /// The action data.
        /// </param>
        internal LocalGetActionInfoNotification(ActionData actionData)
            : base(actionData)
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The response.
        /// </summary>
        /// <param name="dataTypeAvailable">
        /// The data type available.
        /// </param>
        /// <param name="sessionEditable">
        /// The session editable.
        /// </param>
        public override void Response(bool dataTypeAvailable, bool sessionEditable)
        {
            // The answers are inverted: an unavailable data type means the action is in use, and a
            // session that is not editable means write protected.
            _actionInUse = !dataTypeAvailable;
            _actionWriteProtected = !sessionEditable;
        }

        /// <summary>
        /// The response.
        /// </summary>
        /// <param name="status">
        /// The status.
        /// </param>
        public override void Response(ActionVerificationStatus status)
        {
            // The two Response overloads fill independent fields, so the boolean flags keep their
            // defaults if only this overload is called.
            _status = status;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets ActionInUse.
        /// </summary>
        internal bool ActionInUse {
            get
            {
                return _actionInUse;
            }
        }

        /// <summary>
        /// Gets a value indicating whether action write protected.
        /// </summary>
        internal bool ActionWriteProtected {
            get
            {
                return _actionWriteProtected;
            }
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        internal ActionVerificationStatus Status {
            get
            {
                return _status;
            }
        }
        #endregion
    }

    /// <summary>
    /// The local begin editing notification.
    /// </summary>
    internal class LocalBeginEditingNotification : BeginEditingNotification
    {
        #region Fields

        /// <summary>
        /// The edit allowed.
        /// </summary>
        private bool editAllowed = true;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalBeginEditingNotification"/> class.
        /// </summary>
        /// <param name="measurementData">
        /// The measurement data.
        /// </param>
        /// <param name="actionData">
        /// The action data.
        /// </param>
        /// <param name="inhibitUndo">
        /// The inhibit undo.
        /// </param>
        internal LocalBeginEditingNotification(ICloneable measurementData, ActionData actionData,
            bool inhibitUndo = false)
            : base(actionData, measurementData)
        {
            // InhibitUndo is set after the base constructor runs. It controls whether the edit is
            // logged to the undo lists.
            InhibitUndo = inhibitUndo;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalBeginEditingNotification"/> class.
        /// </summary>
        /// <param name="actions">
        /// The actions.
        /// </param>
        /// <param name="inhibitUndo">
        /// The inhibit undo.
        /// </param>
        internal LocalBeginEditingNotification(IAction[] actions, bool inhibitUndo = false)
            : base(actions)
        {
            InhibitUndo = inhibitUndo;
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The response.
        /// </summary>
        /// <param name="accepted">
        /// The accepted.
        /// </param>
        public override void Response(bool accepted)
        {
            // Overwrites the initial true, so a refusal from the kernel is what BeginEditing
            // returns.
            editAllowed = accepted;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets EditAllowed.
        /// </summary>
        internal bool EditAllowed {
            get
            {
                return editAllowed;
            }
        }
        #endregion
    }

    /// <summary>
    /// The local end editing notification.
    /// </summary>
    internal class LocalEndEditingNotification : EndEditingNotification
    {
        #region Fields

        /// <summary>
        /// The edit ended.
        /// </summary>
        private bool editEnded;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalEndEditingNotification"/> class.
        /// </summary>
        /// <param name="dataTypes">
        /// The data types.
        /// </param>
        /// <param name="userRequest">
        /// The user request.
        /// </param>
        internal LocalEndEditingNotification(DataType[] dataTypes, bool userRequest, string measurementDescription)
            : base(dataTypes, userRequest, measurementDescription)
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The response.
        /// </summary>
        /// <param name="accepted">
        /// The accepted.
        /// </param>
        public override void Response(bool accepted)
        {
            // The only place that can make EndEditing return true.
            editEnded = accepted;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets EditEnded.
        /// </summary>
        internal bool EditEnded {
            get
            {
                return editEnded;
            }
        }
        #endregion
    }

    /// <summary> Update the measurement using the delegate. </summary>
    internal partial class ChangeDataNotification : ICommandNotification
    {

        /// <summary> The measurement type. </summary>
        private readonly DataType[] dataTypes;

        /// <summary> The new _measurement data. </summary>
        private readonly ICloneable newMeasurementData;

        /// <summary> The update measurement data delegate. </summary>
        private readonly UpdateMeasurementDataDelegate updateMeasurementDataDelegate;

        private readonly string toStringValue;

        public override string ToString()
        {
            // Falls back to the type name when no description was given.
            return toStringValue ?? base.ToString();
        }

        public int DestinationModuleId
        {
            // Every data change is routed to the kernel id instead of a plugin module.
            get { return NotificationEventArgs.KernelId; }
        }

        public DataType[] GetDataTypeList()
        {
            return dataTypes;
        }

        public void Invoke(ICloneable[] measurementData)
        {
            // Exactly one current measurement is required to match the single new value. Any other
            // count throws ArgumentException before the delegate runs.
            if (1 != measurementData.Length)
            {
                throw new ArgumentException();
            }

            // The delegate receives the current data first and the new data second.
            updateMeasurementDataDelegate(measurementData[0], newMeasurementData);
        }
    }

    /// <summary> Update the measurement using the delegate. </summary>
    internal sealed class ChangeMultipleDataNotification : ICommandNotification
    {

        /// <summary> The measurement type. </summary>
        private readonly DataType[] dataTypes;

        /// <summary> The new _measurement data. </summary>
        private readonly ICloneable[] newMeasurementData;

        /// <summary> The update measurement data delegate. </summary>
        private readonly UpdateMultipleMeasurementDataDelegate ummdDelegate;

        private readonly string toStringValue;


        /// <summary>
        /// toStringValue receives the action description from KernelAccess.ChangeData and is
        /// returned by ToString.
        /// </summary>
        public ChangeMultipleDataNotification( DataType[] dataTypes, ICloneable[] newMeasurementData,
            UpdateMultipleMeasurementDataDelegate ummdDelegate, string toStringValue = null )
        {
            this.ummdDelegate = ummdDelegate;
            this.dataTypes = dataTypes;
            this.newMeasurementData = newMeasurementData;
            this.toStringValue = toStringValue;
        }

        public override string ToString()
        {
            return this.toStringValue ?? base.ToString();
        }

        public int DestinationModuleId
        {
            // Like the single-data notification, this is addressed to the kernel.
            get { return NotificationEventArgs.KernelId; }
        }

        public DataType[] GetDataTypeList()
        {
            return this.dataTypes;
        }

        public void Invoke( ICloneable[] measurementData )
        {
            // Only an empty array is rejected. Any other length reaches the delegate unchanged,
            // with no check against dataTypes or newMeasurementData.
            if ( measurementData.Length == 0 )
            {
                throw new ArgumentException( "Empty measurement data" );
            }

            // Both arrays are passed whole, current data first.
            this.ummdDelegate( measurementData, this.newMeasurementData );
        }
    }
}
