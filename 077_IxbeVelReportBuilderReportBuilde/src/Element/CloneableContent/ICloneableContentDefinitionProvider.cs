namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.CloneableContent
{
    /// <summary>
    /// Definition and settings provider of an element whose content can continue into cloned
    /// children (ICloneableContent); registered under this name too, so the report builder can
    /// find the providers of such elements.
    /// </summary>
    public interface ICloneableContentDefinitionProvider : IReportElementDefinitionProvider, IReportElementSettingsProvider
    {
    }
}
