namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// A container view model that the selection handler can select and deselect.
    /// </summary>
    public interface ISelectableContainerElementViewModel : IContainerElementViewModel
    {
        void Select();
        void Deselect();
    }
}
