/*
 * Immutable value returned by the wheel parser: whether Control was held, and the raw wheel delta.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
  public class MouseWheelEventResult : IMouseWheelEventResult
  {
    public bool IsControlPressed { get; private set; }

    public int Delta { get; private set; }

    public MouseWheelEventResult(bool isControlPressed, int delta)
    {
      IsControlPressed = isControlPressed;
      Delta = delta;
    }
  }
}
