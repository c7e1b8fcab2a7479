namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Tells whether the selected elements can be aligned.
    /// </summary>
    public interface IAlignHelper
    {
        bool CanAlignSelectedElements();
    }
}
