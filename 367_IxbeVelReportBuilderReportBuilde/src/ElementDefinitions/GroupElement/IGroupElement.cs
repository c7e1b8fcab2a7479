namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement
{
    /// <summary>
    /// The group element, as the palette preview of a custom element fills it.
    /// </summary>
    public interface IGroupElement
    {
        void AddElement(GroupCustomElement element);
    }
}
