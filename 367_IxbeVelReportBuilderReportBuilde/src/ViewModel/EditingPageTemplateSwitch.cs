/*
 * Holds whether page-template editing mode is on. Setting IsChecked to a new value stores it,
 * updates IsEditingPageTemplate along with it, and broadcasts an
 * EditingPageTemplateSwitchChangedNotification through the messenger.
 */
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof(IEditingPageTemplateSwitch))]
    [RegisterType(typeof(IEditingPageTemplateSwitchInternal))]
    public class EditingPageTemplateSwitch : ViewModelBase, IEditingPageTemplateSwitchInternal
    {
        private readonly IGUIMessenger _messenger;

        public bool IsChecked
        {
            get
            {
                return GetValue<bool>();
                
            }
            set
            {
                // Setting the current value again does nothing, so no duplicate notification is
                // sent.
                if (value != GetValue<bool>())
                {
                    SetValue(value);
                    // IsEditingPageTemplate only reads IsChecked, so it is set under its own name
                    // here to change together with it.
                    SetValue(nameof(IsEditingPageTemplate), value);
                    _messenger.Send(new EditingPageTemplateSwitchChangedNotification(value));
                }
            }
        }

        public bool IsEditingPageTemplate => IsChecked;

        public EditingPageTemplateSwitch(IGUIMessenger messenger)
        {
            _messenger = messenger;
        }
    }
}
