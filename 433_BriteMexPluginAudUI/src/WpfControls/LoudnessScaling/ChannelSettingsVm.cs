using System;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.LoudnessScaling
{
    /// <summary>
    /// Channel settings section of the loudness-scaling control panels: the transducer choice,
    /// in the form of the T1 panels (TransducerSettingsVm, no bone conductor: loudness scaling is
    /// an air-conduction test) or of the T2 panels (TransducerSettingsT2Vm). Its commands are
    /// relayed to the panel.
    /// </summary>
    public class ChannelSettingsVm : UpdateControlViewModelBase
    {
        public ChannelSettingsVm(bool isT1)
        {
            IsT1 = isT1;
            if (isT1)
            {
                TransducerSettingsViewModel = new TransducerSettingsVm(false);
            }
            else
            {
                TransducerSettingsT2ViewModel = new TransducerSettingsT2Vm();
            }

            UpdateControlViewModelBase transducer = isT1 ? (UpdateControlViewModelBase)TransducerSettingsViewModel : TransducerSettingsT2ViewModel;
            transducer.Command += ExecuteCommand;
            AddUpdateControlViewModel(transducer);
        }

        public bool IsT1 { get; private set; }

        /// <summary>The T1 transducer section (null on T2).</summary>
        public TransducerSettingsVm TransducerSettingsViewModel { get; private set; }

        /// <summary>The T2 transducer section (null on T1).</summary>
        public TransducerSettingsT2Vm TransducerSettingsT2ViewModel { get; private set; }

        void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            RaiseCommand(e);
        }
    }
}
