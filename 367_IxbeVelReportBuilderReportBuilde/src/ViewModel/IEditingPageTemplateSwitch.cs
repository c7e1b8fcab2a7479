namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    using Jalvetro.Framework.DI.Interface.Register;
    /// <summary>
    /// Whether the page template is being edited (the ribbon toggle).
    /// </summary>
    public interface IEditingPageTemplateSwitch : IGlobalSingletonDependency
    {
        bool IsEditingPageTemplate { get; }
    }
}
