/*
 * Shows the patient comment text of the currently selected element. The constructor subscribes
 * through ViewModelUpdater to change events on the data model selected in
 * ICurrentElementDataController, and asks the updater for an update straight away. Each event
 * refreshes Value from the controller. SettingsUpdated stores the settings it is given and
 * refreshes Value as well. IsDesignMode is a bindable flag set by the two mode switches; it does
 * not affect Value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using IxbeVel.OTObaseElements.Model.Interface;
using IxbeVel.OTObaseElements.Presentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.OTObaseElements.Presentation.ViewModel.PatientComment
{
    [GenerateLangText("PatientComment", "Patient Comment")]
    [RegisterType(typeof(IPatientCommentViewModel))]
    [RegisterResource("ViewModel\\PatientComment\\Resources.xaml")]
    public class PatientCommentViewModel : ViewModelBase, IPatientCommentViewModel
    {
        private readonly ICurrentElementDataController _currentController;
        private ReportElementSettingsVO _settings;
        private ViewModelUpdater _viewModelUpdater;

        public Guid InstanceId { get; private set; }
        /// <summary>
        /// Fixed sizes: minimum 150 by 27 and default 350 by 50, unlike the image element, whose
        /// sizes come from its picture.
        /// </summary>
        public double MinWidth { get { return 150; } }
        public double MinHeight { get { return 27; } }
        public double OriginalWidth { get { return 350; } }
        public double OriginalHeight { get { return 50; } }
        public string DisplayName { get { return Lang.PatientComment(); } }
        
        /// <summary>
        /// Stored through GetValue/SetValue so that bindings are notified when the mode changes.
        /// </summary>
        public bool IsDesignMode
        {
            get { return GetValue<bool>("IsDesignMode"); }
            private set { SetValue("IsDesignMode", value); }
        }

        public string Value
        {
            get { return GetValue<string>("Value"); }
            private set { SetValue("Value", value); }
        }

        public PatientCommentViewModel(ICurrentElementDataController controller, IGUIMessenger messenger)
        {
            InstanceId = Guid.NewGuid();
            _currentController = controller;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ElementId>(HandleCurrentElementsDataChangedEvent, _currentController);
            // Requested right after subscribing, so Value does not have to wait for the first
            // change event.
            _viewModelUpdater.TriggerUpdate<ElementId>();
        }

        /// <summary>
        /// Ignores the event's content and rereads the comment from the controller.
        /// </summary>
        private void HandleCurrentElementsDataChangedEvent(EventBase<ElementId> ev)
        {
            UpdateValue();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Replaces any earlier settings and refreshes Value; the comment comes from element data,
        /// not from these settings.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            UpdateValue();
        }

        private void UpdateValue()
        {
            // With no selected data Value becomes an empty string, not null; a null PatientComment
            // on existing data is passed on as null.
            Value = _currentController.ElementData != null ? _currentController.ElementData.PatientComment : string.Empty;
        }

        public void SwitchToDesignMode()
        {
            IsDesignMode = true;
        }

        public void SwitchToPrintMode()
        {
            IsDesignMode = false;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.OTObaseElements.Presentation.ViewModel.PatientComment.PatientCommentViewModel", typeof(PatientCommentViewModel).Assembly);

            public static string PatientComment()
            {
                return GetText("PatientComment");
            }

            /// <summary>
            /// Throws on a missing key, so a resource mismatch fails on the first read of
            /// DisplayName rather than showing a blank name.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
