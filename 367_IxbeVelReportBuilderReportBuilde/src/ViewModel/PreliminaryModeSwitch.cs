/*
 * Keeps the checked state of the preliminary print mode switch. On each real change, it sends a
 * notification carrying the new value through the GUI messenger. IsPreliminary is only another
 * read of that same state.
 */
using NorsaVel.WpfMvvm;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof (IPreliminaryModeSwitch))]
    [RegisterType(typeof (IPreliminaryModeSwitchInternal))]
    public class PreliminaryModeSwitch : ViewModelBase, IPreliminaryModeSwitchInternal,IHandleIsChecked
    {
        private IGUIMessenger _messenger;

        /// <summary>
        /// Alias to IsChecked whether the print view should be in preliminary mode
        /// </summary>
        public bool IsPreliminary
        {
            get { return IsChecked; }
        }

        public bool IsChecked
        {
            set
            {
                // Assigning the value already held does nothing. For example, going from false to
                // false stores nothing and sends nothing, so listeners hear only about real
                // transitions.
                if (value != GetValue<bool>("IsChecked"))
                {
                    SetValue("IsChecked", value);
                    // The store happens before the send, so a handler that reads IsPreliminary or
                    // IsChecked during handling gets the new value.
                    _messenger.Send(new PreliminaryModeSwitchChangeNotification(value));
                }
            }
            get { return GetValue<bool>("IsChecked"); }
        }

        public PreliminaryModeSwitch(IGUIMessenger messenger)
        {
            // The messenger is held for the object's lifetime and used by every change of
            // IsChecked.
            _messenger = messenger;
        }
    }
}
