using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.Configuration.General;
using BriteMex.Plugin.Immittance2.DataStorage;
using BriteMex.Plugin.Immittance2.DiContainer;
using BriteMex.Plugin.Immittance2.Interface;

namespace BriteMex.Plugin.Immittance2
{
    /// <summary>
    /// Plug-in entry of the Immittance2 module (OTOflex/OTOair immittance through the
    /// IxbeVel.Immittance modules). The kernel hands it the DI resolver (IDiDependent); its test
    /// modalities (BriteMex.Plugin.Immittance2.ImmittanceTestModalities) register themselves here
    /// when made. Its data is the left and right ear immittance actions, kept by the
    /// DataStorageCoordinator; Noah conversion goes through NoahData.ToNoah/FromNoah.
    /// </summary>
    /// <remarks>
    /// Its plug-in tag is the older immittance plug-in's (443): the kernel keeps one plug-in per tag
    /// (405 CommonCommands), the two being alternatives for the same measurements.
    /// </remarks>
    [PluginMeta(typeof(ResourceStrings), "Immittance2Plugin", "Immittance2PluginDescription", new[] { "Immittance" }, "Imm")]
    [CLSCompliant(false)]
    public sealed class Immittance2Plugin : IPlugin, IDiDependent
    {
        private static readonly List<ITestModality> _testModalities = new List<ITestModality>();

        private static readonly DataType[] ImmittanceDataTypes = { DataType.DataTypeImmOtoflexLeft, DataType.DataTypeImmOtoflexRight };

        private ConfigurationSettings _configuration = new ConfigurationSettings();
        private GeneralViewOptions _viewOptions = new GeneralViewOptions();
        private GeneralMeasurementSettings _measurementSettings = new GeneralMeasurementSettings();

        public Immittance2Plugin()
        {
            Imm2KernelAccess.Instance.Connect((sender, e) => Notify(e.Notification));
            OdsTrace.Instance.WriteVerbose("Immittance2Plugin Created");
        }

        /// <summary>
        /// Called by each test modality of the plug-in when it is made.
        /// </summary>
        public static void RegisterTestModality(ITestModality testModality)
        {
            lock (_testModalities)
            {
                if (!_testModalities.Contains(testModality))
                {
                    _testModalities.Add(testModality);
                }
            }
        }

        /// <summary>
        /// The test modalities made so far, in the order they registered.
        /// </summary>
        internal static ITestModality[] TestModalities
        {
            get
            {
                lock (_testModalities)
                {
                    return _testModalities.ToArray();
                }
            }
        }

        #region IDiDependent

        /// <summary>
        /// The plug-in's classes resolve their services through DiContainerClass, so the resolver
        /// is set before anything else of the plug-in runs.
        /// </summary>
        void IDiDependent.SetResolver(IDiResolver resolver)
        {
            DiContainerClass.SetResolver(resolver);
            // The requests of the immittance screens that need the platform (device selection,
            // test changes, firmware upgrade) are handled from now on.
            resolver.Resolve<IEventAdapter>();
        }

        #endregion

        #region IPlugin

        /// <summary>
        /// A loaded session's immittance actions are read from the kernel by the coordinator
        /// (it asks for them when a storage needs them); a new session starts with none.
        /// </summary>
        public void MakeNewSession(bool loadingData)
        {
            NoahData.FromNoah.Reset();
        }

        /// <summary>
        /// The device (OTOflex over Bluetooth) is connected by the test modalities through the
        /// device handler, not through the kernel.
        /// </summary>
        public ConnectionStates ConnectionState
        {
            get { return ConnectionStates.NotSupported; }
            set { }
        }

        public Device MeasurementDevice
        {
            get { return null; }
        }

        /// <summary>
        /// The device selection page, as the event adapter opens it on the screens' request: the
        /// device chosen there becomes the device manager's current device.
        /// </summary>
        public Control[] GetWizardPages()
        {
            var viewModel = DiContainerClass.Instance.Resolve<IxbeVel.Immittance.Presentation.Wizard.IDeviceSelectionVM>();
            return new Control[] { new WpfWizardPage(new IxbeVel.Immittance.Presentation.Wizard.DeviceSelectionView(), viewModel, BriteMex.Utility.Properties.Resources.strSelectDevice) };
        }

        public void WizardOpen(bool open)
        {
        }

        public ITestModality ActiveTestModality { get; set; }

        /// <summary>
        /// The measurements are run and stopped by the test modalities themselves.
        /// </summary>
        public void Stop()
        {
        }

        /// <summary>
        /// Notifications addressed to this module stop here; all others go out through
        /// SendNotification.
        /// </summary>
        public void Notify(INotification notification)
        {
            if (notification.DestinationModuleId == PluginNumber.Immittance2)
                return;

            if (SendNotification != null)
                SendNotification(this, new NotificationEventArgs(notification));
        }

        public event NotificationEventHandler PostNotification;
        public event NotificationEventHandler SendNotification;

        /// <summary>
        /// Only the plug-in's own immittance actions are converted (to the Impedance 100 session of
        /// the ear of the action); other actions give null.
        /// </summary>
        public NoahAction ToNoah(IAction action)
        {
            if (!(action.MeasurementData is ImmittanceData))
                return null;
            return new NoahAction(action.ActionData, NoahData.ToNoah.From(action));
        }

        public IAction FromNoah(NoahAction noahMeasurementData)
        {
            return new ActionHelper(noahMeasurementData.ActionData, NoahData.FromNoah.ToImmittanceData(noahMeasurementData));
        }

        public IAction[] GetActionsForExport()
        {
            return GetImmittanceActions();
        }

        public IAction[] GetActionsForPrinting()
        {
            return GetImmittanceActions();
        }

        public void PrepareForSaving(IAction action)
        {
        }

        /// <summary>
        /// Changed actions reach the coordinator through the kernel's external data consumers.
        /// </summary>
        public void ActionChanged(IAction action)
        {
        }

        public void ActorsChanged(Actors actors)
        {
            ((IPatientStorageAdapter)DiContainerClass.Instance.Resolve<IPatientStorageAdapterHost>()).UpdatePatientInfo(actors);
        }

        /// <summary>
        /// The kernel ended the editing of the immittance data: the coordinator closes the group
        /// it had open.
        /// </summary>
        public void EditingEnded(DataType[] dataTypes)
        {
            if (dataTypes.Any(t => ImmittanceDataTypes.Contains(DataTypeHelper.DataTypeWithoutInstance(t))))
            {
                DiContainerClass.Instance.Resolve<IDataStorageCoordinator>().EndEditing();
            }
        }

        public EndEditingResult CanEndEditing()
        {
            return EndEditingResult.Ok;
        }

        #endregion

        #region Options

        public object Configuration
        {
            get { return _configuration; }
            set { _configuration = value as ConfigurationSettings; }
        }

        public object ViewOptions
        {
            get { return _viewOptions; }
            set { _viewOptions = value as GeneralViewOptions; }
        }

        public object MeasurementSettings
        {
            get { return _measurementSettings; }
            set { _measurementSettings = value as GeneralMeasurementSettings; }
        }

        public object PersonalSettings { get; set; }

        #endregion

        /// <summary>
        /// The plug-in's immittance actions of both ears in the kernel.
        /// </summary>
        private static IAction[] GetImmittanceActions()
        {
            return ImmittanceDataTypes.SelectMany(t => Imm2KernelAccess.Instance.GetAllActions(t) ?? new IAction[0]).ToArray();
        }

        public void Dispose()
        {
            Imm2KernelAccess.Instance.Connect(null);
        }
    }
}
