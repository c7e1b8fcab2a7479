/*
 * Holds a one-way handled flag that starts false and can only be raised to true.
 */
using System;

namespace ValdaVan.Modules.Common.GuiSyncContext.Interface
{
	public class RefHandled
	{
		private bool handled;
		public bool Handled
		{
			get
			{
				return handled;
			}
			set
			{
				// Assigning false always throws, even while the flag is still false.
				if(value == false)
				{
					string exceptionString = "Value can only be set to true";
					throw new ArgumentOutOfRangeException(exceptionString);
				}
				handled = value;
			}
		}

		public RefHandled()
		{
		}
	}

}
