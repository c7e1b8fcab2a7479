/*
 * A target-and-arguments delegate and a character-driven state-transition interface.
 */
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.Data
{
    delegate object DynamicMethodDelegate(object target, object[] args);

    interface IState
    {
        IState GetNextState(char rxChar);
    }
}
