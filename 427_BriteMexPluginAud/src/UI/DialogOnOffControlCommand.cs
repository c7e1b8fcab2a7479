namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Transports on/off control commands (displays or hides a dialog) to the speech player form.
    /// </summary>
    public sealed class DialogOnOffControlCommand
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">Dialog used.</param>
        /// <param name="show">Controls if the control should be displayed or hidden. Null indicates the dialog visibility should be toggled.</param>
        /// <param name="argument">The dialog argument.</param>
        public DialogOnOffControlCommand(DialogID id, bool? show, object argument = null)
        {
            // A null show means toggle rather than hide, so a caller must pass false explicitly to
            // hide.
            this.id = id;
            this.show = show;
            this.argument = argument;
        }

        #endregion

        #region Propertys

        /// <summary>
        /// The ID of the dialog to control.
        /// </summary>
        private DialogID id;
        public DialogID Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Controls if the control should be displayed or hidden. Null indicates the dialog visibility should be toggled.
        /// </summary>
        private bool? show;
        /// <summary>
        /// Three states: true shows the dialog, false hides it, and null flips its current
        /// visibility.
        /// </summary>
        public bool? Show
        {
            get
            {
                return this.show;
            }

            set
            {
                this.show = value;
            }
        }

        /// <summary>
        /// Dialog argument.
        /// </summary>
        private object argument;
        public object Argument
        {
            get
            {
                return this.argument;
            }

            set
            {
                this.argument = value;
            }
        }

        #endregion
    }
}
