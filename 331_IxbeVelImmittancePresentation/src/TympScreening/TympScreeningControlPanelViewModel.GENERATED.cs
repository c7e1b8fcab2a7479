/*
 * View model of the screening control panel: it gathers the ear, tymp button and reflex button
 * panel view models and hands every other dependency to ControlPanelBaseVM. It overrides three
 * base hooks: the probe validity check, and the GUI updates at measurement start and stop. At
 * start and stop it disables or re-enables its child panels before letting the base class do its
 * own update.
 */
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using NorsaVel.WpfMvvm;

using IxbeVel.Immittance.Presentation.Interface;
using IxbeVel.Immittance.Presentation.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
	[RegisterResource("TmResources.xaml")]
	[RegisterType(typeof(ITympScreeningControlPanelVm))]
	public class TympScreeningControlPanelVm : ControlPanelBaseVM, ITympScreeningControlPanelVm
	{
		private readonly IGUIMessenger _messenger;

		/// <summary>
		/// Only the messenger and the three child panel view models are kept here; the remaining
		/// dependencies go straight to the base constructor.
		/// </summary>
		public TympScreeningControlPanelVm(IGUIMessenger messenger, ISettingsRepository measurementSettingsRepository, IEarPanelVm earPanelVm, ITympButtonPanelVm tympButtonPanelVm, IReflexButtonPanelVmScreening reflexButtonPanelVm, ISequencePlayPanelVm sequencePlayPanelVm,
 IDeviceDetailsProvider deviceDetailsProvider, IImmittanceDeviceManager immittanceDeviceManager, IConfigurationSettingsProvider configurationSettingsProvider, ICapabilitiesReadModel features, ValdaVan.Modules.Common.Logger.Interface.ILogger logger, IDialogService dialogService, ITympController tympController, IReflexController reflexController, IETFPController etfpController, IOnlineValues onlineValues)
: base(messenger, deviceDetailsProvider, sequencePlayPanelVm, immittanceDeviceManager, measurementSettingsRepository, configurationSettingsProvider, features, dialogService, tympController, reflexController, etfpController, onlineValues) {
			_messenger = messenger;
			EarPanelVm = earPanelVm;
			TympButtonPanelVm = tympButtonPanelVm;
			ReflexButtonPanelVm = reflexButtonPanelVm;
		}
		/// <summary>
		/// Example: a DEVICE_TYPE_310 always counts as having a valid probe, even when
		/// disconnected. Any other device needs both a probe other than PROBE_INVALID and an active
		/// connection.
		/// </summary>
		protected override void UpdateActiveProbeStatus() {
			if (DeviceDetails.DeviceType==DeviceType.DEVICE_TYPE_310 || (DeviceDetails.ActiveProbe!=ProbeType.PROBE_INVALID && DeviceDetails.Connected)) {
				ValidProbe = true;
			} else {
				ValidProbe = false;
			}
		}

		/// <summary>
		/// Child panels are disabled before the base update runs. The tymp button panel is not
		/// disabled outright; it only gets DisableEverythingExceptStop set.
		/// </summary>
		protected override void UpdateGuiOnMeasurementStart()
		{
			EarPanelVm.IsEnabled = false;
			ReflexButtonPanelVm.IsEnabled = false;
			TympButtonPanelVm.DisableEverythingExceptStop = true;

			base.UpdateGuiOnMeasurementStart();
		}

		/// <summary>
		/// Reverses each step of UpdateGuiOnMeasurementStart, again before calling the base class.
		/// </summary>
		protected override void UpdateGuiOnMeasurementStop()
		{
			EarPanelVm.IsEnabled = true;
			ReflexButtonPanelVm.IsEnabled = true;
			TympButtonPanelVm.DisableEverythingExceptStop = false;

			base.UpdateGuiOnMeasurementStop();
		}

		// ##Begin Auto-generated code - Changes may be lost##
		public IEarPanelVm EarPanelVm {
			// Held in the base class's named value store rather than in a field; the private
			// setters are used only by the constructor.
			get { return GetValue<IEarPanelVm>("EarPanelVm"); }
			private set { SetValue<IEarPanelVm>("EarPanelVm", value); }
		}
		
		public ITympButtonPanelVm TympButtonPanelVm {
			get { return GetValue<ITympButtonPanelVm>("TympButtonPanelVm"); }
			private set { SetValue<ITympButtonPanelVm>("TympButtonPanelVm", value); }
		}
		
		public IReflexButtonPanelVmScreening ReflexButtonPanelVm {
			get { return GetValue<IReflexButtonPanelVmScreening>("ReflexButtonPanelVm"); }
			private set { SetValue<IReflexButtonPanelVmScreening>("ReflexButtonPanelVm", value); }
		}
		// ##End Auto-generated code - Changes may be lost##
	}
} //End of namespace.
