/*
 * Holds a single checked flag, also exposed as IsAnonymous, and broadcasts an
 * AnonymousSwitchChangedNotification through the injected messenger whenever that flag actually
 * changes value.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof(IAnonymousSwitch))]
    [RegisterType(typeof(IAnonymousSwitchInternal))]
    public class AnonymousSwitch
        : ViewModelBase, IAnonymousSwitchInternal, IAnonymousSwitch, IGlobalSingletonDependency, IHandleIsChecked
    {
        private readonly IGUIMessenger _messenger;

        /// <summary>
        /// Read-only view of the same stored flag; it has no setter, so every change goes through
        /// IsChecked and its notification.
        /// </summary>
        public bool IsAnonymous
        {
            get
            {
                return IsChecked;
            }
        }

        public bool IsChecked
        {
            get
            {
                return GetValue<bool>("IsChecked");
            }
            set
            {
                // Comparing with the stored value first means assigning the same value again
                // neither calls SetValue nor sends a message, so listeners get one notification
                // per real flip.
                if (value != GetValue<bool>("IsChecked"))
                {
                    SetValue("IsChecked", value);
                    _messenger.Send(new AnonymousSwitchChangedNotification(value));
                }
            }
        }

        public AnonymousSwitch(IGUIMessenger messenger)
        {
            _messenger = messenger;
        }
    }
}
