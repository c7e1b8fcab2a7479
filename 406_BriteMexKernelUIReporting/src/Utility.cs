/*
 * Helpers shared by the reporting code. They create values lazily, build an XHTML namespace
 * manager with the prefix x, strip the default marker from text, find the default template
 * directory, and read a navigator's attributes into name/value rows.
 */
using System;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;

//Theme: Reporting
namespace BriteMex.Kernel.UI.Reporting {
	public static class Utility {
		private const string XHtmlNameSpace = "http://www.w3.org/1999/xhtml";
		private const string ns = "x";

		/// <summary>
		/// Uses a double null check with a lock around the factory call. A factory that returns
		/// null leaves the reference null, so the factory runs again on the next call.
		/// </summary>
		public static T GetLazy<T>(ref T reference, FactoryCallback<T> factory) {
			if(reference == null)
				lock(factory) {
					if(reference == null)
						reference = factory();
				}
			return reference;
		}

		public static XmlNamespaceManager CreateXHtmlNamespaceManager(XmlNameTable nt) {
			XmlNamespaceManager nm = new XmlNamespaceManager(nt);
			nm.AddNamespace(ns, XHtmlNameSpace);
			return nm;
		}

		public static string defaultMarker = " <" + StringResource.Default + ">";

		/// <summary>
		/// Cuts from the first occurrence of the marker to the end of the string. If the marker is
		/// " &lt;X&gt;", then "Name &lt;X&gt; tail" becomes "Name". Null gives the empty string.
		/// </summary>
		public static string RemoveDefaultMarker(this string str) {
			if(str == null)
				return String.Empty;

			string newstr = str;
			if(str.Contains(defaultMarker)) {
				newstr = str.Remove(str.IndexOf(defaultMarker));
			}
			return newstr;
		}

		/// <summary>
		/// Prefers the current language subfolder under Reporting, otherwise returns Reporting
		/// itself without checking that it exists.
		/// </summary>
		public static string GetDefaultPath() {
			var path = System.IO.Path.Combine(BriteMex.Utility.InstalledInfo.BaseDirectory, System.IO.Path.Combine("Reporting", RuntimeInfo.CurrentLanguageFolderName));

			OdsTrace.Instance.WriteVerbose("GetDefaultPath() says: First attempt is " + path);

			var flag1 = System.IO.Directory.Exists(path);
			string text;
			if(flag1) {
				text = "GetDefaultPath() says: First attempt is successful";
			}
			else {
				text = "GetDefaultPath() says: First attempt is not successful";
			}
			OdsTrace.Instance.WriteVerbose(text);

			var text2 = flag1 ? path : System.IO.Path.Combine(BriteMex.Utility.InstalledInfo.BaseDirectory, "Reporting");
			OdsTrace.Instance.WriteVerbose("GetDefaultPath() says: Returning " + text2);
			return text2;
		}

		/// <summary>
		/// The navigator is expected to be on an element. The first attribute is counted
		/// unconditionally, and each further attribute adds one.
		/// </summary>
		public static int GetAttributeCount(XPathNavigator navigator) {
			int count = 0;

			XPathNavigator xPath = navigator.Clone();

			//Current Node = value attribute of start element
			xPath.MoveToFirstAttribute();
			count++;

			while(xPath.MoveToNextAttribute())
				count++;

			return count;
		}

		/// <summary>
		/// L must be at least the attribute count, such as the value from GetAttributeCount. Rows
		/// are filled in document order.
		/// </summary>
		public static string[,] GetAttributes(XPathNavigator navigator, int L) {
			string[,] arr = new string[L, 2];

			XPathNavigator xPath = navigator.Clone();

			int i = 0;

			//Current Node = value attribute of start element
			xPath.MoveToFirstAttribute();
			arr[i, 0] = xPath.Name;
			arr[i, 1] = xPath.Value;
			++i;

			while(xPath.MoveToNextAttribute()) {
				arr[i, 0] = xPath.Name;
				arr[i, 1] = xPath.Value;
				++i;
			}

			return arr;
		}

	}
}
