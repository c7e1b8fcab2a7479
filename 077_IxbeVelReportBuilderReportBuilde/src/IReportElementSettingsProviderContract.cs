/*
 * Code Contracts contract class for IReportElementSettingsProvider, whose editor registration,
 * element type and element version ElementDefinitionProviderBase implements publicly. The bodies
 * here do nothing or return null and zero.
 */
using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    [ContractClassFor(typeof(IReportElementSettingsProvider))]
    internal abstract class IReportElementSettingsProviderContract : IReportElementSettingsProvider
    {
        void IReportElementSettingsProvider.RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
        }

        string IReportElementSettingsProvider.ElementType
        {
            get { return null; }
        }

        int IReportElementSettingsProvider.ElementVersion
        {
            get { return default(int); }
        }
    }
}
