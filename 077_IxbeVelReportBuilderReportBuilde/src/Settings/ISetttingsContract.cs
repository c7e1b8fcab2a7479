/*
 * Code Contracts contract class for ISetttingsHolder, whose two members take and return a
 * ReportElementSettingsVO; both bodies are empty defaults.
 */
using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings
{
    [ContractClassFor(typeof(ISetttingsHolder))]
    internal abstract class ISetttingsContract : ISetttingsHolder
    {
        void ISetttingsHolder.UpdateSettings(ReportElementSettingsVO settings)
        {
        }

        ReportElementSettingsVO ISetttingsHolder.GetSettings()
        {
            return default(ReportElementSettingsVO);
        }
    }
}
