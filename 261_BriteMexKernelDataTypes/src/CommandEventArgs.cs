namespace BriteMex.Kernel.Data.Types
{
    using System;
    
    
    /// <summary>
    /// Used in various situations when passing MenuList Command events
    /// from one place to another
    /// </summary>
    [Serializable()]
	public class CommandEventArgs : EventArgs
	{
		private MenuCommand command;
		/// <summary>
		/// The command is stored as given, with no null check.
		/// </summary>
		public CommandEventArgs(MenuCommand command)
		{
			this.command = command;
		}
		
        /// <summary>
        /// The actual command from the MenuList
        /// </summary>
		public MenuCommand Command
		{
			get
			{
				return command;
			}
			set
			{
				command = value;
			}
		}

	    /// <summary>
	    /// Gets or sets the result.
	    /// </summary>
	    /// <value>The result.</value>
	    public object Result { get; set; }
	}
}
