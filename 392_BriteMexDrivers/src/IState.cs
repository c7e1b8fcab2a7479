/*
 * Declares the contract for one step of a character-driven state machine.
 */
namespace BriteMex.Drivers
{
    internal interface IState
    {
        IState GetNextState(char rxChar);
    }
}
