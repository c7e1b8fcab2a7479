/*
 * Turns a WPF mouse wheel event into a result object; one instance serves the whole application.
 */
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface IMouseWheelEventArgsParser : IGlobalSingletonDependency
    {
        IMouseWheelEventResult ParseWheelEvent(MouseWheelEventArgs eventArgs);
    }
}
