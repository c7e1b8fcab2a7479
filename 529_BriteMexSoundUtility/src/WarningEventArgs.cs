using System;

namespace BriteMex.SoundUtility
{
	/// <summary>
	/// Warning event arguments class to transport any warning details
	/// </summary>
	public class WarningEventArgs : EventArgs
	{
		/// <summary>
		/// Both values are fixed at construction; the class exposes no setters.
		/// </summary>
		private readonly Guid warningId;
		private readonly string warningtext;

		public WarningEventArgs(Guid warningId, string warningtext)
		{
			this.warningId = warningId;
			this.warningtext = warningtext;
		}

		public Guid WarningId
		{
			get { return warningId; }
		}

		public String WarningText
		{
			get { return warningtext; }
		}
	}
}
