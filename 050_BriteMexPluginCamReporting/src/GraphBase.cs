using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Plugin.Cam.Logic;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;

namespace BriteMex.Plugin.Cam.Reporting {
	/// <summary>
	/// The descriptor provider lets the Windows Forms designer work with this abstract control by
	/// standing it in with Control.
	/// </summary>
	[TypeDescriptionProvider (typeof (AbstractControlDescriptionProvider<GraphBase, Control>))]
	public abstract class GraphBase : Control, IGraphExtended {
		/// <summary>
		/// Get the Type that is used to give this graph a specific form of user configuration options.
		/// See GetEditorSettings.
		/// </summary>
		/// <value> The type of the graph's options. Empty string if the graph has no options. </value>
		public abstract string OptionsType {
			get;
		}

		/// <summary>
		/// Called through Draw, so printing and on-screen painting share one drawing path.
		/// </summary>
		protected abstract void DrawGraph (PaintEventArgs e);

		#region Members
		/// <summary>
		/// The desired ear to be drawn
		/// </summary>
		protected EarStates SelectedEar {
			get;
			set;
		}

		/// <summary>
		/// The index of the image on the desired ear to be drawn
		/// </summary>
		protected int ImageIndex {
			get;
			set;
		}
		#endregion //Members

		/// <summary>
		/// Used to pass graph XML configuration attributes
		/// </summary>
		/// <param name="attributes">List of key/value pair strings</param>
		public void SetAttributes (string[,] attributes) {
			SetValue (attributes);
		}

		/// <summary>
		/// Fetch the values for initializaion
		/// </summary>
		/// <param name="attributes">List of key/value pair strings</param>
		protected virtual void SetValue (string[,] attributes) {
			string v = string.Empty;
			// Reset before the loop, so a missing "EarStates" attribute always falls back to Both
			// rather than keeping a value from an earlier call.
			SelectedEar = EarStates.Both;
			for (int i = 0; i < attributes.GetLength (0); i++) {
				v = attributes [i, 1];
				string attr = attributes [i, 0];

				switch (attr) {
					case "EarStates":
						// Parsing ignores case, but an unknown name throws and stops the remaining
						// attributes from being read.
						SelectedEar =
							(EarStates)
							Enum.Parse (typeof (EarStates), v, true);
						break;
					case "ImageIndex":
						int index = 0;
						// A non-numeric "ImageIndex" keeps the previous index instead of resetting
						// it to zero.
						if (int.TryParse (v, out index)) {
							ImageIndex = index;
						}
						break;
				}
			}
		}

		#region IGraphExtended Members

		public IEnumerable<IAction> Data {
			get;
			set;
		}

		#endregion

		#region IPrintable Members

		public Control PrintView {
			get {
				// The control prints itself, so PrintView and the on-screen control are the same
				// instance.
				return this;
			}
		}

		#endregion

		#region IGraph Members

		public void Draw(PaintEventArgs pe) {
			DrawGraph(pe);
		}

		#endregion

		#region IViewOptions Members

		public object ViewOptions {
			get;
			set;
		}

		#endregion
	}

	/// <summary>
	/// Use this to make key values available for templates
	/// </summary>
	[SuppressMessage ("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Not that hard to read probably")]
	class KeyValueProvider : IKeyValueProvider {
		/// <summary>
		/// Value for keys in <see cref="SupportedKeys"/> that has no value. Used in templates by <see cref="KeyValuePair{TK,TV}" /> elements.
		/// </summary>
		const string NoValue = "-";

		/// <summary>
		/// Get the value that belongs to the supplied list of associated values
		/// </summary>
		/// <param name="valueKeys">A list of key/value pairs</param>
		public string GetValue (string[,] valueKeys) {
			var ear = getEarStates (valueKeys);
			var tokenString = StringUtil.Lookup ("Key", valueKeys);
			// Only keys with the "CAM_" prefix are answered, and the prefix check is
			// case-sensitive, unlike the key comparisons that follow.
			if (tokenString.StartsWith ("CAM_")) {
				return GetCamValue (valueKeys, tokenString, ear);
			}
			return NoValue;
		}

		/// <summary>
		/// Set the values for <see cref="KeyValuePair{TKey,TValue}"/> for PDF export
		/// </summary>
		/// <param name="valueKeys">A list of key/value pairs</param>
		/// <param name="tokenString">Name of the attribute</param>
		/// <param name="ear">Ear to get information about</param>
		static string GetCamValue(string[,] valueKeys, string tokenString, EarStates ear) {
			string value = string.Empty;
			try {
				// Key names are matched ignoring case, and a key with the prefix but no match
				// returns an empty string rather than NoValue.
				if (tokenString.Equals("CAM_ImageCount", StringComparison.InvariantCultureIgnoreCase)) {
					var imageCount = GetImageCount(ear);
					return imageCount.ToString();
				}
				if (tokenString.Equals("CAM_ImageCountCompare", StringComparison.InvariantCultureIgnoreCase)) {
					// This result is discarded; the comparison below counts the images again.
					GetImageCount(ear);
					var compareMethod = StringUtil.Lookup("CompareMethod", valueKeys);
					var stringValue = StringUtil.Lookup("CompareValue", valueKeys);
					int compareValue;

					// A missing or non-numeric CompareValue gives an empty string, which templates
					// treat the same as false.
					if (!int.TryParse(stringValue, out compareValue))
						return string.Empty;

					return !ImageCountCompare(ear, compareMethod, compareValue) ? string.Empty : "true";
				}
				if (tokenString.Equals("CAM_ImageComment", StringComparison.InvariantCultureIgnoreCase)) {
					var imageIndexStr = StringUtil.Lookup("ImageIndex", valueKeys);
					int imageIndex;
					if (!int.TryParse(imageIndexStr, out imageIndex))
						return string.Empty;

					// Any ear is passed through, but images are matched on Side == ear, so Both or
					// Combined normally find none and return an empty string.
					return GetImageComments(ear, imageIndex).ToString();
				}
				if (tokenString.Equals("CAM_ImageCommentsPresentAtRow", StringComparison.InvariantCultureIgnoreCase)) {
					var imageIndexStr = StringUtil.Lookup("ImageIndex", valueKeys);
					int imageIndex;
					if (!int.TryParse(imageIndexStr, out imageIndex))
						return string.Empty;

					// The row check looks at both ears whatever EarStates was given, since a
					// report row shows the left and right image at the same index.
					return ImageCommentsPresentAtRow(imageIndex) ? "true" : string.Empty;
				}
			} catch (Exception ex) {
				// Errors are traced and turned into an empty value so one bad key does not break
				// the whole report.
				Diagnostics.OdsTrace.Instance.TraceException(ex);
			}
			return value;
		}

		/// <summary>
		/// Get comment of Image
		/// </summary>
		/// <param name="ear">ear</param>
		/// <param name="imageIndex">image index to get comment from that has been stored during image session</param>
		private static string GetImageComments(EarStates ear, int imageIndex) {
			var images = DataHandler.Instance.QueryImages(image => image.Side == ear);
			// An index past the end, such as 3 when two images exist, gives an empty string
			// instead of throwing.
			if (images.Count() <= imageIndex)
				return string.Empty;

			return images.ElementAt(imageIndex).Comment;
		}

		/// <summary>
		/// Check if image comments present at Row
		/// </summary>
		/// <param name="imageIndex"></param>
		/// <returns>bool</returns>
		private static bool ImageCommentsPresentAtRow(int imageIndex) {
			var leftImages = DataHandler.Instance.QueryImages(image => image.Side == EarStates.Left);
			if (leftImages.Count() > imageIndex) {
				var imageComment = leftImages.ElementAt(imageIndex);
				// Null and empty comments both count as absent.
				if (imageComment.Comment != null && imageComment.Comment.Length > 0) {
					return true;
				}
			}
			var rightImages = DataHandler.Instance.QueryImages(image => image.Side == EarStates.Right);
			if (rightImages.Count() > imageIndex) {
				var imageComment = rightImages.ElementAt(imageIndex);
				if (imageComment.Comment != null && imageComment.Comment.Length > 0) {
					return true;
				}				
			}
			return false;
		}

		/// <summary>
		/// Do the requested comparison on the number of images
		/// </summary>
		/// <param name="ear">ear</param>
		/// <param name="cmpMethod">comparison method</param>
		/// <param name="cmpValue">value to compare against</param>
		private static bool ImageCountCompare(EarStates ear, string cmpMethod, int cmpValue) {
			var imageCount = GetImageCount(ear);

			// Method names are case-sensitive; an unknown method always compares false.
			switch (cmpMethod) {
				case "LT" : return imageCount < cmpValue;
				case "LE" : return imageCount <= cmpValue;
				case "EQ" : return imageCount == cmpValue;
				case "GE" : return imageCount >= cmpValue;
				case "GT" : return imageCount > cmpValue;
				case "NE" : return imageCount != cmpValue;
				default: return false;
			}
		}

		/// <summary>
		/// Get the number of (unique) images, both + and - applied
		/// </summary>
		/// <param name="ear">ear</param>
		private static int GetImageCount(EarStates ear) {
			switch (ear) {
				case EarStates.Left:
				case EarStates.Right:
					return DataHandler.Instance.QueryImages(image => image.Side == ear).Count();
				case EarStates.Both:
					var left = DataHandler.Instance.QueryImages(image => image.Side == EarStates.Left).Count();
					var right = DataHandler.Instance.QueryImages(image => image.Side == EarStates.Right).Count();
					// Both gives the row count of a side-by-side layout: 3 left and 5 right give
					// 5.
					return left > right ? left : right;
				case EarStates.Combined:
					var leftTotal = DataHandler.Instance.QueryImages(image => image.Side == EarStates.Left).Count();
					var rightTotal = DataHandler.Instance.QueryImages(image => image.Side == EarStates.Right).Count();
					// Combined gives the total: 3 left and 5 right give 8.
					return leftTotal + rightTotal;
			}
			return 0;
		}

		static EarStates getEarStates (string[,] valueKeys) {
			string stateString = StringUtil.Lookup ("EarStates", valueKeys);
			try {
				// Unlike SetValue, this parse is case-sensitive; a missing or unknown value falls
				// back to Combined, not Both.
				return (EarStates)Enum.Parse (typeof (EarStates), stateString);
			} catch (Exception) {
				return EarStates.Combined;
			}
		}

		#region IKeyValueProvider Members

		///<inherit-doc />
		public IEnumerable<IAction> Data {
			get;
			set;
		}

		///<inherit-doc />
		public IEnumerable<string> SupportedKeys {
			get {
				return null;
			}
		}
		#endregion
	}
}
