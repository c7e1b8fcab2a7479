/*
 * Declares an editable action type that exposes its owning plugin.
 */
using BriteMex.Plugin;

namespace BriteMex.Kernel.Logic.ActionHandler
{
    public interface IEditingAction : IAction
    {
        IPlugin Owner { get; }
    }
}
