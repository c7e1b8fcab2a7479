/*
 * Initialize loads both settings from an IReportElementSettings into ShowSeverity and Boundaries
 * and clears IsAltered. Later edits to ShowSeverity, or to any loaded boundary, go through
 * Changed, which marks the editor altered, revalidates and raises PropertyUpdatedEventHandler.
 * ApplyChanges writes both settings back only while altered, and it needs Initialize to have run
 * first, because that is where _settings is set.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.Common.SeveritySettingsEditor.Interface
{
    /// <summary>
    /// Edits whether a graph shows its severity overlay (a bool setting) and the overlay's bands (the
    /// SeverityOverlayBoundary[] setting the graphs read); a band is valid while its lower boundary lies below its
    /// upper one and not below its minimum.
    /// </summary>
    public class SeveritySettingsEditorViewModel : ViewModelBase, IReportElementSettingsEditorViewModel, IHandleSettingUpdated
    {
        private readonly string _severityOverlaySettingKey;
        private readonly string _severitySelectedSettingKey;
        private IReportElementSettings _settings;

        public SeveritySettingsEditorViewModel(string severityOverlaySettingKey, string severitySelectedSettingKey, string displayName, string description)
        {
            _severityOverlaySettingKey = severityOverlaySettingKey;
            _severitySelectedSettingKey = severitySelectedSettingKey;
            DisplayName = displayName;
            Description = description;
            Boundaries = new ObservableCollection<SeverityOverlayBoundary>();
            IsValid = true;
        }

        public string DisplayName { get; private set; }

        public string Description { get; private set; }

        public bool IsValid
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public bool IsAltered
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public bool ShowSeverity
        {
            get { return GetValue<bool>(); }
            set
            {
                // Changed runs only when SetValue returns true.
                if (SetValue(value))
                {
                    Changed();
                }
            }
        }

        public ObservableCollection<SeverityOverlayBoundary> Boundaries { get; private set; }

        public event EventHandler PropertyUpdatedEventHandler;

        public void Initialize(IReportElementSettings settings)
        {
            _settings = settings;
            // Handlers are detached before the list is cleared, so edits to the old boundary
            // objects no longer mark this editor altered.
            foreach (var boundary in Boundaries)
            {
                boundary.PropertyChanged -= BoundaryChanged;
            }
            Boundaries.Clear();
            // A missing setting (null) loads as an empty list.
            foreach (var boundary in settings.GetComplexXmlSetting<SeverityOverlayBoundary[]>(_severityOverlaySettingKey) ?? new SeverityOverlayBoundary[0])
            {
                boundary.PropertyChanged += BoundaryChanged;
                Boundaries.Add(boundary);
            }
            // Writes the stored value through SetValue with the property name instead of through
            // the ShowSeverity setter, so loading neither calls Changed nor raises an update.
            SetValue(settings.GetBooleanSetting(_severitySelectedSettingKey), nameof(ShowSeverity));
            IsAltered = false;
            // Stored bands are checked too, so IsValid can be false right after loading.
            IsValid = Validate();
        }

        public void ApplyChanges()
        {
            // Nothing is written until something has changed. IsValid is not checked here, so
            // bands that fail validation are written as well.
            if (!IsAltered)
            {
                return;
            }
            _settings.SetBooleanSetting(_severitySelectedSettingKey, ShowSeverity);
            _settings.SetComplexXmlSetting(_severityOverlaySettingKey, Boundaries.ToArray());
            IsAltered = false;
        }

        private void BoundaryChanged(object sender, PropertyChangedEventArgs e)
        {
            Changed();
        }

        private void Changed()
        {
            IsAltered = true;
            IsValid = Validate();
            PropertyUpdatedEventHandler?.Invoke(this, EventArgs.Empty);
        }

        private bool Validate()
        {
            // A band passes when Lower < Upper and, if a minimum is set, Lower >= minimum. Lower
            // 10 and Upper 20 with no minimum pass; the same band with minimum 15 fails; Lower
            // equal to Upper fails. An empty list passes.
            return Boundaries.All(x => x.LowerBoundary < x.UpperBoundary && (!x.MinLowerBoundary.HasValue || x.LowerBoundary >= x.MinLowerBoundary.Value));
        }
    }
}
