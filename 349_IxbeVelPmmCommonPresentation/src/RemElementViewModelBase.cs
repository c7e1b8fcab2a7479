/*
 * Base for report element view models. It holds the configuration repository, the logger and a
 * global configuration loaded at construction, and drives the derived class through three abstract
 * hooks. A print condition change records whether WYSIWYG settings apply, then calls ParseSettings
 * and after it UpdateData. Switching between print and design mode calls
 * EnsureElementConditionalVisibility. The protected helpers turn measurement and curve points into
 * plotted values, using NaN for missing points, and read ear and boolean settings with fallbacks.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.Logger.Interface;


namespace IxbeVel.Pmm.CommonPresentation.ViewModel
{
    /// <summary>
    /// Provides base functionality for the vm of a report element.
    /// </summary>
    public abstract class RemElementViewModelBase : ViewModelBase, IHandlePrintConditionReportElement, IHandleShowOnlyIfContent
    {
        protected IConfigurationRepository<ViewSettingsCategory> ConfigurationRepository;
        protected ILogger Logger;

        /// <summary>
        /// True when the print condition does not ask for template defined settings; updated on
        /// every non-null print condition change.
        /// </summary>
        protected bool UseWyswygSettings;
        protected IGlobalConfiguration GlobalConfiguration;
        protected ViewModes ResponseType;
        protected FittingMode CurrentFittingMode;
        private bool _isPrintMode;

        protected abstract void ParseSettings();

        protected abstract void UpdateData();

        protected abstract void EnsureElementConditionalVisibility();

        public Ear EarState
        {
            get { return GetValue<Ear>(); }
            set { SetValue(value); }
        }

        public bool HideElement
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool ShowIfContent
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Unlike the other properties it uses a plain field, and every set reruns
        /// EnsureElementConditionalVisibility, even when the value is unchanged.
        /// </summary>
        public bool IsPrintMode
        {
            get { return _isPrintMode; }
            private set
            {
                _isPrintMode = value;
                EnsureElementConditionalVisibility();
            }
        }

        /// <summary>
        /// InitializeGlobalConfiguration runs before any derived constructor body, so it can only
        /// rely on the repository and logger assigned just above.
        /// </summary>
        protected RemElementViewModelBase(IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
        {
            ConfigurationRepository = configurationRepository;
            Logger = logger;

            InitializeGlobalConfiguration();
        }

        /// <summary>
        /// A null condition leaves settings and data untouched. UpdateData runs after
        /// ParseSettings, so it sees the settings parsed for this condition.
        /// </summary>
        public virtual void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                return;
            }

            UseWyswygSettings = !condition.UseTemplateDefinedSettings;

            ParseSettings();
            UpdateData();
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
        /// Loads only while the field is null. A missing or differently typed configuration is
        /// logged and leaves the field null, so a later call looks it up again.
        /// </summary>
        protected void InitializeGlobalConfiguration()
        {
            if (GlobalConfiguration == null)
            {
                GlobalConfiguration =
                    ConfigurationRepository.GetConfiguration(GlobalConfigurationId.UniqueId) as IGlobalConfiguration;

                if (GlobalConfiguration == null)
                {
                    Logger.WriteError("Global configuration model is null.");
                }
            }
        }

        /// <summary>
        /// Returns NaN when the point is null or both values are NaN. When only one value is NaN,
        /// the other is returned as is rather than a difference. Otherwise the gain is rounded to a
        /// whole number with midpoints away from zero: 72.5 minus 40 gives 33, and 40 minus 72.5
        /// gives -33.
        /// </summary>
        protected double GetGain(MeasurementPoint point)
        {
            if (point == null)
            {
                return double.NaN;
            }

            if (double.IsNaN(point.Input) && double.IsNaN(point.Output))
            {
                return double.NaN;
            }

            if (double.IsNaN(point.Input))
            {
                return point.Output;
            }
            else if (double.IsNaN(point.Output))
            {
                return point.Input;
            }

            return Math.Round(point.Output - point.Input, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// An empty nullable maps to NaN, matching how the overload below treats a null point.
        /// </summary>
        protected double GetResponse(CurvePoint? point)
        {
            if (!point.HasValue)
            {
                return double.NaN;
            }

            return point.Value.Level;
        }

        protected virtual double GetResponse(MeasurementPoint point)
        {
            if (point == null)
            {
                return double.NaN;
            }

            return point.Output;
        }

        /// <summary>
        /// A null sequence returns null, not an empty list; each point keeps its frequency, with
        /// Output as its level.
        /// </summary>
        protected IEnumerable<CurvePoint> ToResponseCurvePoints(IEnumerable<MeasurementPoint> points)
        {
            if (points == null)
            {
                return null;
            }

            var measurementPoints = new List<CurvePoint>();
            foreach (var point in points)
            {
                measurementPoints.Add(
                    new CurvePoint(
                        point.Frequency,
                        point.Output));
            }

            return measurementPoints;
        }

        /// <summary>
        /// Unlike GetGain, the difference is neither rounded nor replaced, so a NaN Input or Output
        /// gives a NaN level.
        /// </summary>
        protected IEnumerable<CurvePoint> ToGainCurvePoints(IEnumerable<MeasurementPoint> points)
        {
            if (points == null)
            {
                return null;
            }

            var measurementPoints = new List<CurvePoint>();
            foreach (var point in points)
            {
                measurementPoints.Add(
                    new CurvePoint(
                        point.Frequency,
                        point.Output - point.Input));
            }

            return measurementPoints;
        }

        /// <summary>
        /// A null, unknown or differently cased name falls back to default(Ear); a numeric string
        /// parses even when no Ear member has that value.
        /// </summary>
        protected Ear ParseEarState(ReportElementSettingsVO settings, string settingKey)
        {
            Ear earState;

            if (!Enum.TryParse(settings.GetStringSetting(settingKey), out earState))
            {
                earState = default(Ear);
            }

            return earState;
        }

        /// <summary>
        /// An absent setting (null) yields defaultValue, which is false unless given.
        /// </summary>
        protected bool ParseBoolSetting(ReportElementSettingsVO settings, string settingKey, bool defaultValue = false)
        {
            var result = settings.GetBooleanSetting(settingKey);

            return result.HasValue ? result.Value : defaultValue;
        }
    }
}
