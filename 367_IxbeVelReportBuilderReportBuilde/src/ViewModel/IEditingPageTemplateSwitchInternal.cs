namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// The page template editing switch as the report builder registers it for itself.
    /// </summary>
    public interface IEditingPageTemplateSwitchInternal : IEditingPageTemplateSwitch
    {
    }
}
