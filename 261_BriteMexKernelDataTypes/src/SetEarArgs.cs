/*
 * Carries a requested ear state; the copy constructor copies that single public field.
 */
namespace BriteMex.Kernel.Data.Types
{
    using BriteMex.Plugin;

    public class SetEarArgs
    {
        public EarStates NewEarState;

        public SetEarArgs(EarStates newEarState)
        {
            NewEarState = newEarState;
        }

        public SetEarArgs(SetEarArgs args)
        {
            NewEarState = args.NewEarState;
        }
    }
}
