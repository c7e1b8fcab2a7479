namespace IxbeVel.ReportBuilder.ReportBuilder.Messages
{
    /// <summary>
    /// Sent when page template editing is switched on or off; carries the new state.
    /// </summary>
    public class EditingPageTemplateSwitchChangedNotification
    {
        public bool IsEditingPageTemplate { get; private set; }

        public EditingPageTemplateSwitchChangedNotification(bool isEditingPageTemplate)
        {
            IsEditingPageTemplate = isEditingPageTemplate;
        }
    }
}
