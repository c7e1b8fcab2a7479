using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.XPath;

namespace BriteMex.Kernel.UI.Reporting
{
	public partial class BrowserHandler
	{
		/// <summary>
		/// Shows the concrete report page: writes it to a temporary file and loads it; print
		/// commands given while it loads wait for DocumentCompleted.
		/// </summary>
		private void LoadDocument(XPathNavigator value)
		{
			{
				document = value;
				DeleteTemporaryFile();
				tmpfilemname = Path.Combine(Path.GetTempPath(), "OtoReport" + Guid.NewGuid().ToString("N") + ".html");
				File.WriteAllText(tmpfilemname, document.OuterXml);

				parsing = true;
				webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
				webBrowser.Navigate(new Uri(tmpfilemname));
			}
		}

		/// <summary>
		/// The report page file last written, or null.
		/// </summary>
		public string DocumentFile
		{
			get { return tmpfilemname; }
		}

		private void DeleteTemporaryFile()
		{
			if (tmpfilemname != null && File.Exists(tmpfilemname))
				File.Delete(tmpfilemname);
			tmpfilemname = null;
		}

		/// <summary>
		/// Restores the page-setup registry values and the parent's height, and removes the browser.
		/// </summary>
		public void Dispose()
		{
			RestoreInternetExplorer();
			if (webBrowser != null)
			{
				var parent = webBrowser.Parent;
				webBrowser.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
				webBrowser.Dispose();
				webBrowser = null;
				if (parent != null && restoreHeight >= 0)
				{
					parent.Height = restoreHeight;
					parent.ResumeLayout();
					restoreHeight = -1;
				}
			}
			DeleteTemporaryFile();
			lock (mutex)
			{
				if (instance == this)
					instance = null;
			}
		}
	}

	/// <summary>
	/// The browser commands and their prompting options.
	/// </summary>
	public static class NativeMethods
	{
		public enum OLECMDID
		{
			OLECMDID_PRINT = 6,
			OLECMDID_PRINTPREVIEW = 7,
			OLECMDID_PAGESETUP = 8,
		}

		public enum OLECMDEXECOPT
		{
			OLECMDEXECOPT_PROMPTUSER = 1,
			OLECMDEXECOPT_DONTPROMPTUSER = 2,
		}
	}

	/// <summary>
	/// The browser control's native interface, for the commands WebBrowser does not offer.
	/// </summary>
	public static class UnsafeNativeMethods
	{
		[ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
		public interface IWebBrowser2
		{
			[DispId(200)]
			object Application { [return: MarshalAs(UnmanagedType.IDispatch)] get; }

			[DispId(0x1F6)]
			void ExecWB([In] NativeMethods.OLECMDID cmdID, [In] NativeMethods.OLECMDEXECOPT cmdexecopt, ref object pvaIn, IntPtr pvaOut);
		}
	}
}
