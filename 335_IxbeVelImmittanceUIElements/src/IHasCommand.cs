/*
 * Declares a contract for types that expose one read-only command.
 */
using System.Windows.Input;

namespace IxbeVel.Immittance.UIElements
{
    interface IHasCommand
    {
        ICommand Command { get; }
    }
}
