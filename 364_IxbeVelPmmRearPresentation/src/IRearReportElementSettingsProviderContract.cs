/*
 * Supplies an abstract, internal implementation of the report element settings provider, also
 * marked as a global singleton dependency, in which every shown method ignores its arguments and
 * returns null.
 */
namespace IxbeVel.Pmm.RearPresentation
{
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

    /// <summary>
    /// Being abstract, this exact type cannot be instantiated; a subclass would inherit these
    /// null-returning bodies.
    /// </summary>
    internal abstract class IRearReportElementSettingsProviderContract : IRearReportElementSettingsProvider,
                                                                         IGlobalSingletonDependency
    {
        #region Public Methods and Operators

        /// <summary>
        /// settingKey is never read, so this and each editor-definition getter below return null
        /// for any key, including null or empty.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetEarReportElementSetting(string settingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetGainRangeReportElementSetting(string settingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetHlRangeReportElementSetting(string settingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetSplRangeReportElementSetting(string settingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetScaleReportElementSetting(string settingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetCurveStyleReportElementSetting(string settingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetCompressionRatioSetting(string settingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetFittingModeElementSetting(string settingKey)
        {
            return null;
        }

        /// <summary>
        /// No argument is read; GetRangeString(0, 100, true) yields null, not a formatted range.
        /// </summary>
        public string GetRangeString(int lower, int higher, bool isAutomatic)
        {
            return null;
        }

        #endregion
    }
}
