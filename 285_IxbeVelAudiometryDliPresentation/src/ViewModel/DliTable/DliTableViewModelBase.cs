/*
 * Shared base for the DLI report tables. It subscribes to changes of the DLI model selected by
 * ICurrentDliController, holds the element settings, and tracks print mode and visibility. Derived
 * classes supply UpdateData, which rebuilds the rows, and EnsureElementVisibility, which sets
 * HideElement. DliDataChanged calls them in that order, so visibility is judged on the fresh rows.
 */
using System;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.DliModel.Interface;
using IxbeVel.Audiometry.DliPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Audiometry.DliPresentation.ViewModel.DliTable
{
    public abstract class DliTableViewModelBase : ViewModelBase, IHandleShowOnlyIfContent
    {
        protected ICurrentDliController CurrentDliController;
        protected ReportElementSettingsVO Settings;
        public const string SHOW_ONLY_IF_CONTENT_KEY = "ShowOnlyIfContent";
        private readonly ViewModelUpdater _viewModelUpdater;
        
        protected abstract void EnsureElementVisibility();
        protected abstract void UpdateData();

        public bool ShowIfContent { get; set; }

        public bool HideElement { get; set; }

        public Guid InstanceId { get; private set; }

        /// <summary>
        /// Every mode switch reruns EnsureElementVisibility, so HideElement follows the mode
        /// without waiting for new data.
        /// </summary>
        public bool IsPrintMode
        {
            get => GetValue<bool>();
            private set
            {
                SetValue(value);
                EnsureElementVisibility();
            }
        }

        protected DliTableViewModelBase(IGUIMessenger messenger, ICurrentDliController currentDliController) 
        {
            InstanceId = Guid.NewGuid();
            CurrentDliController = currentDliController;

            _viewModelUpdater = new ViewModelUpdater(messenger);
            // DliDataChanged is registered for the DliId model selected through the controller.
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<DliId>(DliDataChanged, CurrentDliController);
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Settings must be stored and parsed before TriggerUpdate, so any update it causes sees
        /// the new values such as ShowIfContent or the ear. Initialize takes this same path.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            Settings = settings;
            ParseSettings();

            _viewModelUpdater.TriggerUpdate<DliId>();
        }

        private void DliDataChanged(EventBase<DliId> ev)
        {
            UpdateData();
            EnsureElementVisibility();
        }

        protected virtual void ParseSettings()
        {
          ParseShowIfContent(Settings);
        }
        
        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }
        
        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }
        
        /// <summary>
        /// DliTableViewModel calls this method through this. An empty or unparsable setting gives
        /// default(T).
        /// </summary>
        public T ParseEnumSetting<T>(string settingKey, ReportElementSettingsVO settings ) where T : struct
        {
            var settingAsString = settings.GetStringSetting(settingKey);
            if (!string.IsNullOrEmpty(settingAsString) && Enum.TryParse<T>(settingAsString, out var enumValue))
            {
                return enumValue;
            }
 
            return default(T);
        }
        
        /// <summary>
        /// A missing boolean setting counts as false.
        /// </summary>
        private void ParseShowIfContent(ReportElementSettingsVO settings)
        {
            var showIfContent = settings.GetBooleanSetting(SHOW_ONLY_IF_CONTENT_KEY);
            ShowIfContent = showIfContent.HasValue && showIfContent.Value;
        }
    }
}
