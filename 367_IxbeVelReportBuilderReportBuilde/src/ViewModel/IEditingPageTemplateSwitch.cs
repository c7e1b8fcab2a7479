namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Whether the page template is being edited (the ribbon toggle).
    /// </summary>
    public interface IEditingPageTemplateSwitch
    {
        bool IsEditingPageTemplate { get; }
    }
}
