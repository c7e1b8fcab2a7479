/*
 * Declares an action type that also exposes the plugin owning it.
 */
using BriteMex.Plugin;

namespace BriteMex.Kernel.Logic.ActionHandler
{
    public interface IActionWithOwner : IAction
    {
        IPlugin Owner { get; }
    }

}
