#region Usings

using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.Controls;

#endregion

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

	/// <summary>
	/// Abstract class for viewmodel containing transducer selection and test options.
	/// </summary>
	public abstract class TestOptionsManualVmBase : UpdateControlViewModelBase
	{
		#region Fields

		/// <summary>
		/// Handles to configuration and measurement objects.
		/// </summary>
		protected IConfiguration _config;
		protected IAudioMeasurement _audioMeasurement;

		/// <summary>
		/// Value which shows whether apply button is enabled.
		/// </summary>
		protected bool _isApplyEnabled;
		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor for class TestOptionsManualVmBase.
		/// </summary>
		protected TestOptionsManualVmBase()
		{
			// The list order sets the order of the entries in the transducer combobox; each entry
			// pairs an enum value with its display text.
			TransducerTypes = new ObservableCollection<BindableEnum<TransducerSelection>>
			                  	{
				                        new BindableEnum<TransducerSelection>(TransducerSelection.ReceiverInCanal, Enum2x.InsertPhone),
				                        new BindableEnum<TransducerSelection>(TransducerSelection.Receiver, Enum2x.Phone),
				                        new BindableEnum<TransducerSelection>(TransducerSelection.ReceiverHighFrequency, Enum2x.HF_Phone),
			                  	};
			// The parameter is typed as Object because the combobox passes its selected item,
			// which may be null or of another type.
			SelectionChangedCommand = new DelegateCommand<Object>(ExecuteSelectionChanged);
		}

		#endregion

		#region Commands

		/// <summary>
		/// Command for selecting transducer type from the combobox.
		/// </summary>
		public ICommand SelectionChangedCommand
		{
			get { return GetValue<ICommand>("SelectionChangedCommand"); }
			set { SetValue<ICommand>("SelectionChangedCommand", value); }
		}

		/// <summary>
		/// String for transducer helper text.
		/// </summary>
		public string TransducerHelpLabel
		{
			get { return GetValue<String>("TransducerHelpLabel"); }
			set { SetValue<String>("TransducerHelpLabel", value); }
		}
		/// <summary>
		/// Command to apply selected manual options
		/// </summary>
		public ICommand ApplyCommand
		{
			get { return GetValue<ICommand>("ApplyCommand"); }
			set { SetValue<ICommand>("ApplyCommand", value); }
		}
		/// <summary>
		/// The currently selected transducer.
		/// </summary>
		public BindableEnum<TransducerSelection> CurrentTransducerSelection
		{
			get { return GetValue<BindableEnum<TransducerSelection>>("CurrentTransducerSelection"); }
			set { SetValue<BindableEnum<TransducerSelection>>("CurrentTransducerSelection", value); }
		}
		public ObservableCollection<BindableEnum<TransducerSelection>> TransducerTypes { get; set; }
		#endregion

		#region Public Methods

		/// <summary>
		/// Abstract method for updating the UI using the given audiogram data.
		/// </summary>
		/// <param name="audiogram">The audiogram.</param>
		public abstract void UpdateViews(IAudioMeasurement audiogram);

		/// <summary>
		/// Abstract method for updating the UI using the given configuration.
		/// </summary>
		/// <param name="value">The configuration.</param>
		public abstract void SetConfiguration(IConfiguration value);

		/// <summary>
		/// Method to execute transducer selection change command.
		/// </summary>
		/// <param name="param">Transducer type</param>
		protected virtual void ExecuteSelectionChanged(Object param)
		{
			// Anything that is not a transducer entry, including null when the selection is
			// cleared, raises no command.
			BindableEnum<TransducerSelection> transducer = param as BindableEnum<TransducerSelection>;
			if (transducer != null)
			{
				RaiseTransducerChanged(transducer.EnumType);
			}
		} 

		#endregion

		#region Events

		/// <summary>
		/// Event for indicating transducer change.
		/// </summary>
		public event EventHandler<TransducerChangedEventArgs> TransducerChanged;

		/// <summary>
		/// Interface to the CPCommand
		/// </summary>
		public event EventHandler<CommandEventArgs> CommandUI; 
		#endregion

		#region Protected Methods

		/// <summary>
		/// Method for raising the transducer command.
		/// </summary>
		/// <param name="transducerSelection">Selected transducer.</param>
		protected void RaiseTransducerChanged(TransducerSelection transducerSelection)
		{
            // Transducer changes are sent on the right channel, matching the other control-panel
            // commands in this panel.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(
                            new CPCommandDescriptor(CPCommandID.Transducer, transducerSelection, Channel.RightChannel)));
		}

		#endregion
		/// <summary>
		/// The handler is copied into nothing before the call, so a handler removed on another
		/// thread between the check and the call could still fail; subscribers are expected on the
		/// UI thread.
		/// </summary>
		protected void RaiseCommandUI(CommandEventArgs ev)
		{
			if (CommandUI != null)
			{
				CommandUI(this, ev);
			}
		}
	}
}
