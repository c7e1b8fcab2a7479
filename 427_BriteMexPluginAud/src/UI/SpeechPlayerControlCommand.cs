namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Transports control commands (sets states or executes methods with parameters) to the
    /// speech player form.
    /// </summary>
    public class SpeechPlayerControlCommand
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="command">The control command being used.</param>
        /// <param name="argument1">The first method argument.</param>
        /// <param name="argument2">The second method argument.</param>
        public SpeechPlayerControlCommand(SpeechPlayerCommandID command,
             object argument1, object argument2 = null)
        {
            // The meaning and types of the two arguments depend on the command; nothing here
            // checks them, so sender and receiver must agree for each SpeechPlayerCommandID.
            this.command = command;
            this.argument1 = argument1;
            this.argument2 = argument2;
        }

        #endregion

        #region Propertys

        /// <summary>
        /// The control command being used.
        /// </summary>
        private SpeechPlayerCommandID command;
        /// <summary>
        /// The setters make the carrier mutable, so a command that is still queued can be changed
        /// after it is created.
        /// </summary>
        public SpeechPlayerCommandID Command
        {
            get
            {
                return this.command;
            }
            set
            {
                this.command = value;
            }
        }

        /// <summary>
        /// The first method argument.
        /// </summary>
        private object argument1;
        public object Argument1
        {
            get
            {
                return this.argument1;
            }
            set
            {
                this.argument1 = value;
            }
        }

        /// <summary>
        /// The second method argument.
        /// </summary>
        private object argument2;
        public object Argument2
        {
            get
            {
                return this.argument2;
            }
            set
            {
                this.argument2 = value;
            }
        }

        #endregion
    }
}
