/*
 * Carries a Signal and a flag saying whether Stenger is to be on for it. The constructor sets
 * both, and the properties let callers change either one later without checks.
 */
namespace BriteMex.Plugin.Aud
{
    public class StengerChangeCommand
    {
        public StengerChangeCommand(Signal signal, bool enable)
        {
            this.signalType = signal;
            this.enableStenger = enable;
        }

        private Signal signalType;

        public Signal SignalType
        {
            get { return this.signalType; }
            set { this.signalType = value; }
        }

        private bool enableStenger;

        public bool EnableStenger
        {
            get { return this.enableStenger; }
            set { this.enableStenger = value; }
        }
    }
}
