/*
 * Draws one stored otoscopy image as a report graph: it takes the ImageIndex-th image whose side
 * matches SelectedEar (set by GraphBase.SetValue) and draws it, with markers and timestamp, into
 * the paint clip rectangle.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Plugin.Cam.Logic;
using BriteMex.Plugin.Cam.WebCamControls;

namespace BriteMex.Plugin.Cam.Reporting {
	/// <summary>
	/// Used to view a still otoscopy image
	/// </summary>
	public class OTOcamImagePrint : GraphBase {

		#region Members

		/// <summary>
		/// Empty string means this graph offers no user options.
		/// </summary>
		public override string OptionsType {
			get {
				return string.Empty;
			}
		}
		#endregion //Members

		#region GraphBase overrides
		protected override void DrawGraph(PaintEventArgs e) {
			// ImageIndex is zero-based: with two matching images, indexes 0 and 1 draw, while 2
			// falls through to the transparent fill.
			if (DataHandler.Instance.QueryImages(image => image.Side == SelectedEar).Count() > ImageIndex) {
				var image = DataHandler.Instance.QueryImages(anImage => anImage.Side == SelectedEar).ElementAt(ImageIndex);
				Image img;

				// The stream is kept open until the image has been drawn.
				using (var ms = new MemoryStream (PictureFactory.GetBytesWithMarkersAndTimestampFrom(image))) {
					using (img = Image.FromStream(ms)) {
						e.Graphics.DrawImage(img, e.ClipRectangle);
					}
				}
			} else
				e.Graphics.FillRectangle(Brushes.Transparent, e.ClipRectangle);
		}
		#endregion
	}
}
