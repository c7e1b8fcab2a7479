/*
 * Exposes the current keyboard modifier state through IModifierKeys as one shared instance,
 * reading WPF's Keyboard.Modifiers on every property access.
 */
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
  [ExcludeFromCodeCoverage]
  [RegisterType(typeof(IModifierKeys))]
  public class ModifierKeysWrapper : IModifierKeys, IGlobalSingletonDependency
  {
    public bool IsAltPressed
    {
      // Uses exact equality, so each property is true only when that key is the sole modifier;
      // with Ctrl and Shift both held, IsCtrlPressed and IsShiftPressed are both false.
      get { return Keyboard.Modifiers == ModifierKeys.Alt; }
    }

    public bool IsCtrlPressed
    {
      get { return Keyboard.Modifiers == ModifierKeys.Control; }
    }

    public bool IsShiftPressed
    {
      get { return Keyboard.Modifiers == ModifierKeys.Shift; }
    }

    public bool IsWindowsKeyPressed
    {
      get { return Keyboard.Modifiers == ModifierKeys.Windows; }
    }

    public bool IsNonePressed
    {
      get { return Keyboard.Modifiers == ModifierKeys.None; }
    }
  }
}
