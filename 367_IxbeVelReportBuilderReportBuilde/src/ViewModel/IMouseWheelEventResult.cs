namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// One mouse wheel event: whether Ctrl was held and the wheel delta.
    /// </summary>
    public interface IMouseWheelEventResult
    {
        bool IsControlPressed { get; }
        int Delta { get; }
    }
}
