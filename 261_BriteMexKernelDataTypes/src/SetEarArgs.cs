namespace BriteMex.Kernel.Data.Types
{
    using Suite.Plugin;

    public class SetEarArgs
    {
        public EarStates NewEarState;

        public SetEarArgs(EarStates newEarState)
        {
            NewEarState = newEarState;
        }

        /// <summary>
        /// Copies the single ear state. The public field stays writable afterwards.
        /// </summary>
        public SetEarArgs(SetEarArgs args)
        {
            NewEarState = args.NewEarState;
        }
    }
}
