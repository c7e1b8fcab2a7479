using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Ensures the contract for <see cref="IMouseWheelEventArgsParser"/> to be side-effect free
    /// </summary>
    internal abstract class IMouseWheelEventArgsParserContract : IMouseWheelEventArgsParser
    {
        #region IMouseWheelEventArgsParser members

        /// <summary>
        /// Parsing a wheel event must only inspect the arguments; this stub returns null and marks
        /// nothing handled.
        /// </summary>
        IMouseWheelEventResult IMouseWheelEventArgsParser.ParseWheelEvent(MouseWheelEventArgs eventArgs)
        {
            return null;
        }

        #endregion
    }
}
