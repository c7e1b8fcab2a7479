namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// The keyboard modifier keys pressed now.
    /// </summary>
    public interface IModifierKeys
    {
        bool IsAltPressed { get; }
        bool IsCtrlPressed { get; }
        bool IsShiftPressed { get; }
    }
}
