namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// A container view model that the selection handler can select and deselect.
    /// </summary>
    public interface ISelectableContainerElementViewModel : IContainerElementViewModel
    {
        bool IsSelected { get; }
        void Select();
        void Deselect();
    }
}
