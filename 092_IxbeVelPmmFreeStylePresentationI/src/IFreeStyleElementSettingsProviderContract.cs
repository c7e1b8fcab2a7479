/*
 * Implements IFreeStyleReportElementSettingsProvider so that every key, including null or empty,
 * yields null.
 */
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.Pmm.FreeStylePresentation.Interface
{
    internal abstract class IFreeStyleElementSettingsProviderContract : IFreeStyleReportElementSettingsProvider
    {
        public IReportElementSettingsEditorDefinition GetEarReportElementSetting(string settingKey)
        {
            return null;
        }

        /// <summary>
        /// Abstract with a protected constructor, so only subclasses can be instantiated.
        /// </summary>
        protected IFreeStyleElementSettingsProviderContract()
        {

        }
    }
}
