/*
 * Turns a WPF mouse wheel event into a result holding the wheel delta and whether Control alone is
 * held, as the injected modifier-key source reports at parse time.
 */
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
  [RegisterType(typeof(IMouseWheelEventArgsParser))]
  [ExcludeFromCodeCoverage]
  public class MouseWheelEventArgsParser : IMouseWheelEventArgsParser,IGlobalSingletonDependency
  {
    private IModifierKeys _modifierKeys;

    public MouseWheelEventArgsParser(IModifierKeys modifierKeys)
    {
      _modifierKeys = modifierKeys;
    }

    public IMouseWheelEventResult ParseWheelEvent(MouseWheelEventArgs eventArgs)
    {
      // Control state is read from IModifierKeys, not from the event arguments.
      return new MouseWheelEventResult(_modifierKeys.IsCtrlPressed, eventArgs.Delta);
    }
  }
}
