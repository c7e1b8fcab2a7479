namespace BriteMex.Kernel.Data.Types
{
	using System;

	/// <summary>
	/// Used in various situations when passing MenuList Command events
	/// from one place to another.  This class allows this event to carry additional arguments.
	/// </summary>
	[Serializable()]
	public class CommandEventArgsEx : CommandEventArgs
	{
		private object args;		
		/// <summary>
		/// Args is untyped and may be null, so receivers must know its runtime type.
		/// </summary>
		public CommandEventArgsEx(MenuCommand command, object args) : base(command)
		{
			this.args = args;
		}

		/// <summary>
		/// Gets or sets the args.
		/// </summary>
		/// <value>The args.</value>
		public object Args
		{
			get
			{
				return args;
			}
		    set
			{
				args = value;
			}
		}
	}
}
