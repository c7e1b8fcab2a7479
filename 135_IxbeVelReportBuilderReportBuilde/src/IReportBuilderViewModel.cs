namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    using Jalvetro.Framework.DI.Interface.Register;
    /// <summary>
    /// The report editor (pages, elements, selection) shown as the content of the report builder
    /// main window; its view is picked by DataTemplate.
    /// </summary>
    public interface IReportBuilderViewModel : ISingletonInScopeDependency
    {
    }
}
