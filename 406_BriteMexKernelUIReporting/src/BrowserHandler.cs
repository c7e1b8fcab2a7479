/*
 * Hosts a WebBrowserExtended inside a parent control and sends print, print preview and page-setup
 * commands to it, either through the control's own dialogs or, when PrintTemplate is set, through
 * ExecWB with that template as the argument. Commands issued while parsing is true are held in
 * documentCompletedProc and run when DocumentCompleted fires. IEPageSetupSafer rewrites the
 * current user's Internet Explorer page-setup registry values (background printing, header and
 * footer from the kernel options), and SafeRegistryKey records each prior value so that Restore
 * can put it back. GetInstance keeps one handler at a time, disposing the previous one before
 * creating the next.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Xml.XPath;
using Microsoft.Win32;

using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Diagnostics;

namespace BriteMex.Kernel.UI.Reporting
{
	public partial class BrowserHandler : IDisposable
	{
		/// <summary>
		/// Under the lock, any existing instance is disposed before it is replaced, so only one
		/// handler at a time holds the browser and the registry changes, and every call returns a
		/// new handler bound to the given parent.
		/// </summary>
		public static BrowserHandler GetInstance(Control parent)
		{
			lock(mutex)
			{
				if (instance != null)
				{
					instance.Dispose();
				}

				instance = new BrowserHandler(parent);
				return instance;
			}
		}

		private SHDocVw.WebBrowser wbax;
		private WebBrowserExtended webBrowser;
		private IEPageSetupSafer myPageSetup;

		private string  printTemplate;
		
		private XPathNavigator document;
		
		private string tmpfilemname;
		
		private BrowserHandler(Control parent)
		{
			PrepareInternetExplorer();			
			
			webBrowser = new WebBrowserExtended();

			// A parent shorter than 768 pixels is stretched to 768 with its layout suspended, and
			// the old height is kept in restoreHeight; -1 means the height was not changed. For
			// example, a 600-pixel parent becomes 768 and restoreHeight is 600.
			if (parent.Height < 768)
			{
				restoreHeight = parent.Height;
				parent.SuspendLayout();
				parent.Height = 768;
			}
			else
				restoreHeight = -1;

      webBrowser.Parent = parent;
		}

		public WebBrowserExtended WebBrowser
		{
			get { return webBrowser; }
		}

		public string PrintTemplate
		{
			get { return printTemplate; }
			set { printTemplate = value; }
		}

		public XPathNavigator Document
		{
			get { return document; }
			set { LoadDocument(value); }
		}
		
		private void PrintPreviewTemplateDelegate()
		{
			// The template path is boxed and passed by reference as the ExecWB input argument;
			// PROMPTUSER opens the preview window.
			object param = printTemplate;
			
			webBrowser.IWB2.ExecWB(NativeMethods.OLECMDID.OLECMDID_PRINTPREVIEW, NativeMethods.OLECMDEXECOPT.OLECMDEXECOPT_PROMPTUSER, ref param, IntPtr.Zero);
		}
		
		private void PrintTemplateDialogDelegate()
		{
			object param = printTemplate;
			
			webBrowser.IWB2.ExecWB(NativeMethods.OLECMDID.OLECMDID_PRINT, NativeMethods.OLECMDEXECOPT.OLECMDEXECOPT_PROMPTUSER, ref param, IntPtr.Zero);
		}

		private void PrintTemplateDelegate()
		{
			object param = printTemplate;
			
			// DONTPROMPTUSER prints with the template directly, with no print dialog.
			webBrowser.IWB2.ExecWB(NativeMethods.OLECMDID.OLECMDID_PRINT, NativeMethods.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref param, IntPtr.Zero);
		}
		
		private void ShowPageSetupTemplateDelegate()
		{
			object param = printTemplate;
			
			webBrowser.IWB2.ExecWB(NativeMethods.OLECMDID.OLECMDID_PAGESETUP, NativeMethods.OLECMDEXECOPT.OLECMDEXECOPT_PROMPTUSER, ref param, IntPtr.Zero);
		}

		public void ShowPrintPreviewDialog()
    {
      // A null PrintTemplate uses the control's built-in dialog; any other value, including an
      // empty string, goes through ExecWB with the template. The same rule holds for the other
      // three commands.
      if (printTemplate == null)
			  Execute(new VoidMethod(webBrowser.ShowPrintPreviewDialog));
      else
        Execute(new VoidMethod(PrintPreviewTemplateDelegate));
    }

		public void ShowPrintDialog()
    {
      if (printTemplate == null)
			  Execute(new VoidMethod(webBrowser.ShowPrintDialog));
      else
        Execute(new VoidMethod(PrintTemplateDialogDelegate));
    }

		public void ShowPageSetupDialog()
		{
      if (printTemplate == null)
			  Execute(new VoidMethod(webBrowser.ShowPageSetupDialog));
      else
        Execute(new VoidMethod(ShowPageSetupTemplateDelegate));
		}

		public void Print()
		{
      if (printTemplate == null)
			  Execute(new VoidMethod(webBrowser.Print));
      else
        Execute(new VoidMethod(PrintTemplateDelegate));
		}

		/// <summary>
		/// While parsing is set, the command is stored rather than run. Only one slot exists, so a
		/// second command issued before the document completes replaces the first.
		/// </summary>
		private void Execute(VoidMethod command)
		{
			if (!parsing)
				command();
			else
			{
				documentCompletedProc = command;
			}
		}

		/// <summary>
		/// Clears parsing and detaches itself so that later navigations do not call it again, then
		/// runs any pending command once and clears the slot.
		/// </summary>
		private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			parsing = false;
			
			if (webBrowser != null)
				webBrowser.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);

			if (documentCompletedProc != null)
			{
				documentCompletedProc();
				documentCompletedProc = null;
			}
		}

		private void PrepareInternetExplorer()
		{
			myPageSetup = new IEPageSetupSafer();
		}

		/// <summary>
		/// Setting the field to null after disposal makes a second call do nothing.
		/// </summary>
		private void RestoreInternetExplorer()
		{
			if (myPageSetup != null)
			{
				myPageSetup.Dispose();
				myPageSetup = null;
			}
		}
		
		#region private members
		private VoidMethod documentCompletedProc;

		private bool parsing = false;
		private static BrowserHandler instance = null;
		private static object mutex = new object();

		delegate void VoidMethod();

		private int restoreHeight = -1;
		#endregion
	}

	/// <summary>
	/// Opens a subkey for writing, creating it if it is absent, and records the state of each value
	/// before its first change so that Restore can undo the changes.
	/// </summary>
	public class SafeRegistryKey
	{
		#region fields

		private bool myKeyCreated;
		private RegistryKey myKey;
		private RegistryKey myParentKey;
		private string mySubKeyName;
		/// <summary>
		/// myOldValues holds the original string of each value that had one. mySavedValues marks
		/// every name that was changed, including names with no string value, so Restore can choose
		/// between deleting a value and resetting it.
		/// </summary>
		private System.Collections.Hashtable myOldValues = new System.Collections.Hashtable();
		private System.Collections.Hashtable mySavedValues = new System.Collections.Hashtable();

		#endregion fields

		#region methods

		public SafeRegistryKey(RegistryKey parentKey, string subKeyName)
		{
			myParentKey = parentKey;
			mySubKeyName = subKeyName;

			// When the subkey does not exist, it is created and myKeyCreated is set, and Restore
			// then deletes the whole subkey tree instead of undoing values one at a time.
			myKey = parentKey.OpenSubKey(subKeyName, true);
			if (myKey == null)
			{
				myKey = parentKey.CreateSubKey(subKeyName);
				myKeyCreated = true;
			}
		}

		public void ChangeValue(string name, string value)
		{
			SaveOldValue(name);
			SetStringValue(name, value);
		}

		public void ChangeValueIfExists(string name, string value)
		{
			// Only a value that currently holds a string is changed; an absent or non-string value
			// is left untouched.
			if (!Exists(name))
				return;

			SaveOldValue(name);
			SetStringValue(name, value);
		}

		bool Exists(string name)
		{
			return (GetRegValue(name) != null);
		}

		public string GetRegValue(string name)
		{
			return myKey.GetValue(name) as string;
		}

		void SaveOldValue(string name)
		{
			// Only the first change to a name is recorded, so after repeated ChangeValue calls
			// Restore still returns the value from before the first call.
			if (IsValueSaved(name)) return;

			string oldValue = GetStringValue(name);
			if (oldValue != null)
			{
				myOldValues.Add(name, oldValue);
			}
			mySavedValues.Add(name, true);
		}

		public void Restore()
		{
			if (myKeyCreated)
			{
				myParentKey.DeleteSubKeyTree(mySubKeyName);
				return;
			}

			foreach (string name in mySavedValues.Keys)
			{
				// A name with no saved original string is deleted; any other name gets its old
				// string written back.
				object oldValue = myOldValues[name];
				if (oldValue == null)
					myKey.DeleteValue(name);
				else
					myKey.SetValue(name, oldValue);
			}
			// Clearing both tables lets later changes be recorded again.
			mySavedValues.Clear();
			myOldValues.Clear();
		}

		void SetStringValue(string name, string value)
		{
			myKey.SetValue(name, value, RegistryValueKind.String);
		}

		bool IsValueSaved(string name)
		{
			if (!mySavedValues.ContainsKey(name))
				return false;

			return true;
		}

		string GetStringValue(string name)
		{
			return myKey.GetValue(name) as string;
		}

		#endregion methods
	}

	/// <summary>
	/// Applies the report's page settings to the Internet Explorer registry keys for the current
	/// user while it is alive, and Dispose restores both keys.
	/// </summary>
	public class IEPageSetupSafer : IDisposable
	{
		#region fields

		SafeRegistryKey myMainKey;
		SafeRegistryKey myPageSetup;
		bool myDisposed;

		#endregion fields

		#region methods

		public IEPageSetupSafer()
		{
			myMainKey = new SafeRegistryKey(Registry.CurrentUser, @"Software\Microsoft\Internet Explorer\Main");
			// Main\Print_Background is always set to "yes"; the PageSetup copy is changed only if
			// it already exists.
			myMainKey.ChangeValue("Print_Background", "yes");

			myPageSetup = new SafeRegistryKey(Registry.CurrentUser, @"Software\Microsoft\Internet Explorer\PageSetup");
			myPageSetup.ChangeValueIfExists("Print_Background", "yes");

			IEPageOptions options = ((NotificationEngine)ServiceInterface.Instance).Options.ReportPageOption;
			
			myPageSetup.ChangeValue("header", options.Header);
			myPageSetup.ChangeValue("footer", options.Footer);
		}

    /// <summary>
    /// Copies the header and footer currently in the registry back into the kernel options and
    /// saves them. This has to run before Dispose, because Restore resets those values or deletes
    /// the key.
    /// </summary>
    public void PersistOptions()
    {
			IEPageOptions options = ((NotificationEngine)ServiceInterface.Instance).Options.ReportPageOption;

			options.Header = myPageSetup.GetRegValue("header");
			options.Footer = myPageSetup.GetRegValue("footer");

			ServiceInterface.Instance.SaveKernelOptions();
    }

		public void Dispose()
		{
			// The myDisposed flag makes repeated Dispose calls harmless.
			if (!myDisposed)
			{
				myMainKey.Restore();
				myPageSetup.Restore();
				myDisposed = true;
				GC.SuppressFinalize(this);
			}
		}

		#endregion methods
	}
}
