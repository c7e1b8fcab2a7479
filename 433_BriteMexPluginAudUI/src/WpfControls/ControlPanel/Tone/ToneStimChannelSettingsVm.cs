/*
 * View model that holds the signal chosen for each of the two stimulus channels and the masking
 * noise type with its display text. Clicks from the view go through the two commands, which raise
 * a SignalChange command descriptor naming the clicked signal and its channel: channel 1 is Left
 * and channel 2 is Right. The two UpdateControl overrides feed state back in. One takes a
 * configuration and sets the noise type and text; the other takes measurement settings plus a
 * delta and sets only the channel signals that changed. Property values are stored through the
 * base GetValue and SetValue under string keys.
 */
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
	public class ToneStimChannelSettingsVm : UpdateControlViewModelBase
	{
		public ToneStimChannelSettingsVm()
				: base()
		{
			// Both commands are set once here, before any binding reads them, and each passes the
			// clicked Signal on to its Execute method.
			this.Channel1SignalClickedCommand = new DelegateCommand<Signal>(this.ExecuteChannel1SignalClickedCommand);
			this.Channel2SignalClickedCommand = new DelegateCommand<Signal>(this.ExecuteChannel2SignalClickedCommand);
		}

		#region SelectedSignalChannel1
		public Signal SelectedSignalChannel1
		{
			get 
			{
				return base.GetValue<Signal>("SelectedSignalChannel1");
			}
			set 
			{
				base.SetValue<Signal>("SelectedSignalChannel1", value); 
			}
		}

		#endregion

		#region SelectedSignalChannel2
		public Signal SelectedSignalChannel2
		{
			get
			{
				return base.GetValue<Signal>("SelectedSignalChannel2");
			}
			set
			{
				base.SetValue<Signal>("SelectedSignalChannel2", value);
			}
		}

		#endregion

		#region SelectedMaskingNoiseType
		public MaskingNoiseType SelectedMaskingNoiseType
		{
			get
			{
				return base.GetValue<MaskingNoiseType>("SelectedMaskingNoiseType");
			}
			set
			{
				base.SetValue<MaskingNoiseType>("SelectedMaskingNoiseType", value);
			}
		}
		#endregion

		#region Channel1SignalClicked - command
		public System.Windows.Input.ICommand Channel1SignalClickedCommand
		{
			get { return base.GetValue<System.Windows.Input.ICommand>("Channel1SignalClickedCommand"); }
			set { base.SetValue<System.Windows.Input.ICommand>("Channel1SignalClickedCommand", value); }
		}

		private void ExecuteChannel1SignalClickedCommand(Signal signal)
		{
			Signal argument =signal;
			// Channel 1 is reported as Channel.Left, and the Signal is passed through as the
			// command argument.
			this.RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SignalChange, argument,  Channel.Left)));
		}

		#endregion

		#region Channel2SignalClicked - command
		public System.Windows.Input.ICommand Channel2SignalClickedCommand
		{
			get { return base.GetValue<System.Windows.Input.ICommand>("Channel2SignalClickedCommand"); }
			set { base.SetValue<System.Windows.Input.ICommand>("Channel2SignalClickedCommand", value); }
		}

		private void ExecuteChannel2SignalClickedCommand(Signal signal)
		{
			Signal argument = signal;
			this.RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SignalChange, argument,  Channel.Right)));
		}

		#endregion

		#region NoiseText
		public string NoiseText
		{
			get
			{
				return base.GetValue<string>("NoiseText");

			}
			set
			{
				base.SetValue<string>("NoiseText", value);
			}
		}
		#endregion

        #region UpdateControl
        public override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);
            // A null configuration still reaches the base class first but leaves the noise text
            // and type untouched.
            if (config != null)
            {
                // Only NbmOctave, Wn and Ten produce a new text; for any other noise type,
                // NoiseText keeps its previous value while SelectedMaskingNoiseType below is still
                // updated.
                if (config.ToneMeasurementSettings.MaskingNoiseType == MaskingNoiseType.NbmOctave)
                {
                    NoiseText = new ToneNoiseTypeEnumTypeConverter().ConvertToString(typeof(MaskingNoiseType), MaskingNoiseType.NbmOctave);
                }
                else if (config.ToneMeasurementSettings.MaskingNoiseType == MaskingNoiseType.Wn)
                {
                    NoiseText = new ToneNoiseTypeEnumTypeConverter().ConvertToString(typeof(MaskingNoiseType), MaskingNoiseType.Wn);
                }
                else if (config.ToneMeasurementSettings.MaskingNoiseType == MaskingNoiseType.Ten)
                {
                    NoiseText = new ToneNoiseTypeEnumTypeConverter().ConvertToString(typeof(MaskingNoiseType), MaskingNoiseType.Ten);
                }

                SelectedMaskingNoiseType = config.ToneMeasurementSettings.MaskingNoiseType;
            }

        }

        #endregion

		#region UpdateControl
		public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
		{
			base.UpdateControl(measSettings, deltaMeasSettings);

			Channel channel = Channel.Left;
			// A signal is copied only for a channel where NewValueSignal reports true on the
			// delta. For example, a delta that reports only the right channel updates
			// SelectedSignalChannel2 and leaves channel 1's selection as it was.
			if (MeasurementSettingsHelper.NewValueSignal(deltaMeasSettings, channel))
			{
			    Signal signal = MeasurementSettingsHelper.GetValueSignal(measSettings, channel);
			    this.SelectedSignalChannel1 = signal;
			}

			channel = Channel.Right;
			if (MeasurementSettingsHelper.NewValueSignal(deltaMeasSettings, channel))
			{
			    Signal signal = MeasurementSettingsHelper.GetValueSignal(measSettings, channel);
			    this.SelectedSignalChannel2 = signal;
			}

		}
		#endregion
	}
}
