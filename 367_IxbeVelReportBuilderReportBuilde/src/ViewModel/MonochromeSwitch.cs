/*
 * Holds a checked flag choosing monochrome or color printing and broadcasts a notification over
 * the GUI messenger whenever the flag actually changes. IsMonochrome reads the same stored value.
 */
using NorsaVel.WpfMvvm;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof (IMonochromeSwitch))]
    [RegisterType(typeof (IMonochromeSwitchInternal))]
    public class MonochromeSwitch : ViewModelBase, IMonochromeSwitchInternal,IHandleIsChecked
    {
        private IGUIMessenger _messenger;

        /// <summary>
        /// Alias to IsChecked whether the print view should be monochrome or color
        /// </summary>
        public bool IsMonochrome
        {
            get { return IsChecked; }
        }

        public bool IsChecked
        {
            set
            {
                // The comparison filters out repeated sets. Setting true twice in a row stores and
                // notifies once, not twice.
                if (value != GetValue<bool>("IsChecked"))
                {
                    SetValue("IsChecked", value);
                    // The value is stored first, so a receiver that reads IsMonochrome or
                    // IsChecked during handling sees the new state.
                    _messenger.Send(new MonochromeSwitchChangedNotification(value));
                }
            }
            get { return GetValue<bool>("IsChecked"); }
        }

        public MonochromeSwitch(IGUIMessenger messenger)
        {
            _messenger = messenger;
        }
    }
}
