/*
 * Holds the chosen manual-entry audiogram type and announces each change through the CommandUI
 * event.
 */
using Suite = BriteMex; // the old root name of these namespaces
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone {
    public class ToneAudiogramTypeVm : UpdateControlViewModelBase {
        public event System.EventHandler<CommandEventArgs> CommandUI;
        public ManualEntryType SelectedManualEntryType {
            get
            {
                return GetValue<ManualEntryType>("SelectedManualEntryType");
            }

            set
            {
                // The event fires only when SetValue reports a real change, so setting the same
                // type again stays silent. ControlPanelToneManualEntryVm reads this event's tag as
                // a ManualEntryType.
                if(SetValue("SelectedManualEntryType", value))
                {
                    CommandUI?.Invoke(this, new CommandEventArgs("SetManualEntryTypeCommand", this.SelectedManualEntryType));
                }
            }
        }

        public ToneAudiogramTypeVm() {
        }

        /// <summary>
        /// Sends SetAudiogramMode through RaiseCommand, with the selected type as the argument and
        /// an empty channel.
        /// </summary>
        private void ExecuteCommand() {
            this.RaiseCommand(new Suite.Plugin.EventArgs<Aud.CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetAudiogramMode, (object)this.SelectedManualEntryType, new VirtualChannel?())));
        }
    }
}
