using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions
{
    /// <summary>
    /// Editable settings of one element, read from and written back to a ReportElementSettingsVO;
    /// nested setting sets are settings of their own element types.
    /// </summary>
    public interface IReportElementSettingsInternal : IMigratableReportElementSettings, IDependency
    {
        string ElementType { get; }
        int SettingsVersion { get; }
        IEnumerable<KeyValuePair<string, IReportElementSettingsInternal>> SettingSets { get; }
        void Initialize(ReportElementSettingsVO settings);
        void SetVersion(int version);
        ReportElementSettingsVO ToValueObject();
    }
}
