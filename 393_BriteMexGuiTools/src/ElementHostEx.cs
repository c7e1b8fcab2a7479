using System.Windows.Forms.Integration;

namespace BriteMex.GuiTools
{
	/// <summary>
	/// An element host placed in a PublicProcessKeyPreviewPanel, which it knows as its owner.
	/// </summary>
	public class ElementHostEx : ElementHost
	{
		private readonly PublicProcessKeyPreviewPanel owner;

		public ElementHostEx(PublicProcessKeyPreviewPanel owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// The panel that holds this host
		/// </summary>
		public PublicProcessKeyPreviewPanel Owner
		{
			get { return owner; }
		}
	}
}
