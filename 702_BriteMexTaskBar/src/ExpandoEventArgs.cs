using System;

namespace BriteMex.TaskBar
{
	/// <summary>
	/// Handles a change of an Expando's state (collapsed or expanded).
	/// </summary>
	public delegate void ExpandoEventHandler(ExpandoEventArgs e);

	/// <summary>
	/// Tells which Expando changed and whether it is now collapsed.
	/// </summary>
	public class ExpandoEventArgs : EventArgs
	{
		private Expando expando;

		public ExpandoEventArgs(Expando expando)
		{
			this.expando = expando;
		}

		/// <summary>
		/// The Expando that changed
		/// </summary>
		public Expando Expando
		{
			get { return expando; }
		}

		/// <summary>
		/// Whether the Expando is now collapsed
		/// </summary>
		public bool Collapsed
		{
			get { return expando.Collapsed; }
		}
	}
}
