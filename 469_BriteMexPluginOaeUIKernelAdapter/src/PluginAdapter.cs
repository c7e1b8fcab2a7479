namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using BriteMex.Diagnostics;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.Data.MeasurementData;
    using BriteMex.Plugin.Oae.Logic.Configuration;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using IxbeVel.MeasurementMetaData.Interface;
    using NorsaVel.NoahDataTypeCodes;

    /// <summary>
    /// Plug-in entry of the OAE module (DP-gram, DP-I/O, TE and SE test modalities): joins the
    /// kernel access to the kernel, answers the OAE measurement-data service's questions about the
    /// kernel's actions (newest, specific and historical actions, editing, changed data) and converts
    /// the OAE actions to and from their Noah sessions.
    /// </summary>
    [PluginMeta(typeof(Resources.Resources), "oae", "oaett", new[] { "OAE" }, "Oae")]
    [CLSCompliant(false)]
    public sealed class PluginAdapter : IPlugin, IDiDependent
    {
        /// <summary>
        /// Must equal the plug-in's SubModuleId in plugins.config (the OAE kernel's module id, 9658).
        /// </summary>
        private const int ModuleIdOfMyself = 9658;

        /// <summary>
        /// Format of the actions this plug-in writes: the 200 family of the OAE Noah sessions,
        /// extension 2 (DpGram200_2, DpIo200_2, TeOae200_2, ProbeFit200_2).
        /// </summary>
        private const short CurrentFormat = 200;
        private const short CurrentFormatExt = 2;

        private static readonly KernelAccess kernelAccess = new KernelAccess();
        // Held by the interface Stop uses, so the plug-in entry loads without the WPF base of the adapters.
        private static readonly List<ITestModalityEx> testModalities = new List<ITestModalityEx>();

        private readonly Lazy<IKernelData> kernelData;
        private readonly Lazy<KernelConfigurationClient> kernelConfiguration;

        public PluginAdapter()
        {
            kernelAccess.Connect((sender, e) => Notify(e.Notification));
            kernelData = new Lazy<IKernelData>(CreateKernelData);
            kernelConfiguration = new Lazy<KernelConfigurationClient>(() => new KernelConfigurationClient(typeof(PluginAdapter)));
            OdsTrace.Instance.WriteVerbose("OAE PluginAdapter created");
        }

        /// <summary>
        /// The kernel access the test modalities use (ear state, plug-in meta data).
        /// </summary>
        public static KernelAccess KernelAccess
        {
            get { return kernelAccess; }
        }

        /// <summary>
        /// Every OAE test modality registers here when it is created, so Stop reaches all of them.
        /// </summary>
        public static void RegisterTestModality(TestModalityAdapter testModality)
        {
            lock (testModalities)
            {
                if (!testModalities.Contains(testModality))
                {
                    testModalities.Add(testModality);
                }
            }
        }

        #region kernel data (answers to the OAE measurement-data service)

        private IKernelData CreateKernelData()
        {
            var client = new MeasurementDataClient(typeof(PluginAdapter));
            client.GetMostRecentAction += KernelData_GetMostRecentAction;
            client.GetSpecificAction += KernelData_GetSpecificAction;
            client.GetHistoricalActions += KernelData_GetHistoricalActions;
            client.ChangeEditStatus += KernelData_ChangeEditStatus;
            client.UpdateAction += KernelData_UpdateAction;
            return client;
        }

        private static OaeDataContainer ToContainer(IAction action)
        {
            if (action == null)
            {
                return null;
            }

            DataType dataType = DataTypeHelper.DataTypeWithoutInstance(action.ActionData.ActionId.DataType);
            var measurementId = new MeasurementId(OaeDataTypeHelper.OaeDataType(dataType), OaeDataTypeHelper.Ear(dataType), action.ActionData.ActionId.DateTime);
            return new OaeDataContainer(action.MeasurementData, measurementId);
        }

        private void KernelData_GetMostRecentAction(object sender, ReturnValueEventArgs<DataTypeId, OaeDataContainer> e)
        {
            DataType dataType = OaeDataTypeHelper.DataType(e.Value.OaeDataType, e.Value.Ear);
            e.SetResult(ToContainer(kernelAccess.GetNewestAction(dataType)));
        }

        private void KernelData_GetSpecificAction(object sender, ReturnValueEventArgs<MeasurementId, OaeDataContainer> e)
        {
            DataType dataType = OaeDataTypeHelper.DataType(e.Value.OaeDataType, e.Value.Ear);
            IAction action = (kernelAccess.GetAllActions(dataType) ?? new IAction[0])
                .FirstOrDefault(a => a.ActionData.ActionId.DateTime == e.Value.Timestamp);
            e.SetResult(ToContainer(action));
        }

        /// <summary>
        /// One summary per stored action of the type, newest first; actions this plug-in wrote are
        /// marked as created by this program.
        /// </summary>
        private void KernelData_GetHistoricalActions(object sender, ReturnValueEventArgs<DataTypeId, List<DataEntitySummary>> e)
        {
            DataType dataType = OaeDataTypeHelper.DataType(e.Value.OaeDataType, e.Value.Ear);
            e.SetResult((kernelAccess.GetAllActions(dataType) ?? new IAction[0])
                .OrderByDescending(a => a.ActionData.ActionId.DateTime)
                .Select(a => new DataEntitySummary
                    {
                        TimeStamp = a.ActionData.ActionId.DateTime,
                        Description = a.ActionData.Description,
                        CreatedByZalriVio = a.ActionData.ModuleId == ModuleIdOfMyself
                    })
                .ToList());
        }

        /// <summary>
        /// OpenForEdit asks the kernel to edit the container's data (a new action of its type and
        /// time), OpenForEditQuery tells whether that type is being edited, EndEditing ends the
        /// editing of the type and saves it.
        /// </summary>
        private void KernelData_ChangeEditStatus(object sender, ReturnValueEventArgs<OaeDataContainer, EditStatus, bool> e)
        {
            MeasurementId measurementId = e.Value.MeasurementId;
            DataType dataType = OaeDataTypeHelper.DataType(measurementId.OaeDataType, measurementId.Ear);
            switch (e.Value1)
            {
                case EditStatus.OpenForEdit:
                    e.SetResult(kernelAccess.IsEditing(new[] { dataType })
                                || kernelAccess.BeginEditing((ICloneable)e.Value.Content, GetActionData(dataType, measurementId.Timestamp)));
                    break;
                case EditStatus.OpenForEditQuery:
                    e.SetResult(kernelAccess.IsEditing(new[] { dataType }));
                    break;
                case EditStatus.EndEditing:
                    e.SetResult(kernelAccess.EndEditing(new[] { dataType }, false));
                    break;
            }
        }

        /// <summary>
        /// The changed curves go to the kernel's current actions of their types; the kernel's data
        /// object takes the new values (CurveContainer.Initialize).
        /// </summary>
        private void KernelData_UpdateAction(object sender, ReturnValueEventArgs<List<OaeDataContainer>, ModifyActionDetailed, bool> e)
        {
            DataType[] dataTypes = e.Value.Select(c => OaeDataTypeHelper.DataType(c.MeasurementId.OaeDataType, c.MeasurementId.Ear)).ToArray();
            ICloneable[] contents = e.Value.Select(c => (ICloneable)c.Content).ToArray();
            e.SetResult(kernelAccess.ChangeData(dataTypes, contents, (destinations, sources) =>
                {
                    for (int i = 0; i < destinations.Length && i < sources.Length; i++)
                    {
                        ((IInitializable)destinations[i]).Initialize(sources[i], false);
                    }
                }));
        }

        private static ActionData GetActionData(DataType dataType, DateTime timeStamp)
        {
            var actionId = new ActionId(dataType, timeStamp);
            return new ActionData(actionId, timeStamp, CurrentFormat, CurrentFormatExt, ModuleIdOfMyself, 0, DateTime.Now, string.Empty);
        }

        #endregion

        #region IPlugin

        /// <summary>
        /// A new client: the measurement-data service drops the data of the previous one.
        /// </summary>
        public void MakeNewSession(bool loadingData)
        {
            kernelData.Value.NewSession();
        }

        /// <summary>
        /// The kernel sets Connected while the control panel is shown, NotConnected when it is not;
        /// the active test modality's process reads the device state only while it is shown.
        /// </summary>
        public ConnectionStates ConnectionState
        {
            get { return ConnectionStates.NotSupported; }
            set
            {
                var testModality = ActiveTestModality as ITestModalityEx;
                if (testModality != null)
                {
                    testModality.ControlPanelOpen = value == ConnectionStates.Connected;
                }
            }
        }

        public Device MeasurementDevice
        {
            get { return null; }
        }

        public Control[] GetWizardPages()
        {
            return ConfigurationWizard.GetWizardPages((PluginConfiguration)Configuration);
        }

        public void WizardOpen(bool open)
        {
        }

        public ITestModality ActiveTestModality { get; set; }

        /// <summary>
        /// Stops the measurement of every OAE test modality.
        /// </summary>
        public void Stop()
        {
            lock (testModalities)
            {
                foreach (ITestModalityEx testModality in testModalities)
                {
                    testModality.Stop();
                }
            }
        }

        /// <summary>
        /// Notifications addressed to this module stop here; all others go out through
        /// SendNotification.
        /// </summary>
        public void Notify(INotification notification)
        {
            if (notification.DestinationModuleId == ModuleIdOfMyself)
                return;

            if (SendNotification != null)
                SendNotification(this, new NotificationEventArgs(notification));
        }

        public event NotificationEventHandler PostNotification;
        public event NotificationEventHandler SendNotification;

        /// <summary>
        /// Converts an OAE action to its Noah session (the current format); other actions give null.
        /// </summary>
        public NoahAction ToNoah(IAction action)
        {
            DataType dataType = DataTypeHelper.DataTypeWithoutInstance(action.ActionData.ActionId.DataType);
            object session;
            if (OaeDataTypeHelper.IsProbeFit(dataType))
            {
                session = ProbeFitConverters.ToNoah(action);
            }
            else
            {
                switch (OaeDataTypeHelper.OaeDataType(dataType))
                {
                    case OaeDataType.DPGram:
                        session = DpGramConverters.ToNoah(action);
                        break;
                    case OaeDataType.DPIOOAE:
                        session = DpIoConverters.ToNoah(action);
                        break;
                    case OaeDataType.TEOAE:
                        session = TeOaeConverters.ToNoah(action);
                        break;
                    case OaeDataType.SOAE:
                        session = SeOaeConverters.ToNoah(action);
                        break;
                    default:
                        return null;
                }
            }

            return new NoahAction(action.ActionData, session);
        }

        /// <summary>
        /// Reads an OAE Noah session into an action of the same action data; sessions of no known
        /// format give null.
        /// </summary>
        public IAction FromNoah(NoahAction noahMeasurementData)
        {
            DataType dataType = DataTypeHelper.DataTypeWithoutInstance(noahMeasurementData.ActionData.ActionId.DataType);
            IPluginMeasurementData data;
            if (OaeDataTypeHelper.IsProbeFit(dataType))
            {
                data = ProbeFitConverters.FromNoah(noahMeasurementData);
            }
            else
            {
                switch (OaeDataTypeHelper.OaeDataType(dataType))
                {
                    case OaeDataType.DPGram:
                        data = DpGramConverters.FromNoah(noahMeasurementData);
                        break;
                    case OaeDataType.DPIOOAE:
                        data = DpIoConverters.FromNoah(noahMeasurementData);
                        break;
                    case OaeDataType.TEOAE:
                        data = TeOaeConverters.FromNoah(noahMeasurementData);
                        break;
                    case OaeDataType.SOAE:
                        data = SeOaeConverters.FromNoah(noahMeasurementData);
                        break;
                    default:
                        return null;
                }
            }

            return data == null ? null : new BriteMex.Plugin.Action(noahMeasurementData.ActionData, data);
        }

        public IAction[] GetActionsForExport()
        {
            return null;
        }

        public IAction[] GetActionsForPrinting()
        {
            return null;
        }

        public void PrepareForSaving(IAction action)
        {
        }

        /// <summary>
        /// A changed OAE action is passed on to the measurement-data service.
        /// </summary>
        public void ActionChanged(IAction action)
        {
            OaeDataContainer container = ToContainer(action);
            if (container != null)
            {
                kernelData.Value.ActionChanged(container);
            }
        }

        public void ActorsChanged(Actors actors)
        {
        }

        /// <summary>
        /// The measurement-data service learns which OAE types the kernel closed for editing.
        /// </summary>
        public void EditingEnded(DataType[] dataTypes)
        {
            DataTypeId[] ids = dataTypes
                .Select(d => DataTypeHelper.DataTypeWithoutInstance(d))
                .Where(d => OaeDataTypeHelper.OaeDataType(d) != OaeDataType.Undefined)
                .Select(d => new DataTypeId(OaeDataTypeHelper.OaeDataType(d), OaeDataTypeHelper.Ear(d)))
                .ToArray();
            if (ids.Length > 0)
            {
                kernelData.Value.MeasurementsClosedForEditing(ids);
            }
        }

        public EndEditingResult CanEndEditing()
        {
            return EndEditingResult.Ok;
        }

        /// <summary>
        /// The kernel's resolver, through which the OAE screens and their service clients resolve
        /// their services (474 DiContainerClass).
        /// </summary>
        void IDiDependent.SetResolver(IDiResolver resolver)
        {
            WcfUtility.DiContainerClass.SetResolver(resolver);
        }

        #endregion

        #region Options

        // The plug-in's option groups live in the OAE configuration service; each is read from it
        // and written back to it whole (the ids OaeConfiguration tags them with, 103's PropertyId).
        private PluginConfiguration pluginConfiguration;
        private OaeViewOptions oaeViewOptions;
        private OaeMeasurementOptions oaeMeasurementOptions;

        private PluginConfiguration PluginConfigurationOptions
        {
            get { return pluginConfiguration ?? (pluginConfiguration = new PluginConfiguration(kernelConfiguration.Value, ClientType.Plugin, null)); }
        }

        private OaeViewOptions OaeViewOptions
        {
            get { return oaeViewOptions ?? (oaeViewOptions = new OaeViewOptions(kernelConfiguration.Value, ClientType.Plugin, null)); }
        }

        private OaeMeasurementOptions OaeMeasurementOptions
        {
            get { return oaeMeasurementOptions ?? (oaeMeasurementOptions = new OaeMeasurementOptions(kernelConfiguration.Value, ClientType.Plugin, null, kernelAccess.RefreshOptionsDialog)); }
        }

        public object Configuration
        {
            get { return PluginConfigurationOptions.GetRemoteProperty<PluginConfiguration>(PropertyId.pluginConfiguration, 0); }
            set
            {
                if (value is PluginConfiguration)
                {
                    PluginConfigurationOptions.SetRemoteProperty(value, PropertyId.pluginConfiguration);
                }
            }
        }

        public object ViewOptions
        {
            get { return OaeViewOptions.GetRemoteProperty<OaeViewOptions>(PropertyId.oaeViewOptions, 0); }
            set
            {
                if (value is OaeViewOptions)
                {
                    OaeViewOptions.SetRemoteProperty(value, PropertyId.oaeViewOptions);
                }
            }
        }

        public object MeasurementSettings
        {
            get { return OaeMeasurementOptions.GetRemoteProperty<OaeMeasurementOptions>(PropertyId.oaeMeasurementOptions, 0); }
            set
            {
                if (value is OaeMeasurementOptions)
                {
                    OaeMeasurementOptions.SetRemoteProperty(value, PropertyId.oaeMeasurementOptions);
                }
            }
        }

        public object PersonalSettings
        {
            get { return null; }
            set { }
        }

        #endregion

        /// <summary>
        /// Disconnects, so the kernel no longer calls back into this instance, and closes the
        /// service clients.
        /// </summary>
        public void Dispose()
        {
            kernelAccess.Connect(null);
            if (kernelData.IsValueCreated)
            {
                kernelData.Value.Dispose();
            }
            if (kernelConfiguration.IsValueCreated)
            {
                kernelConfiguration.Value.Dispose();
            }
        }
    }
}
