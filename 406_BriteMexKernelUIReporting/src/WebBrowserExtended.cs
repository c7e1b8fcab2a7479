using System.Security.Permissions;
using System.Windows.Forms;

namespace BriteMex.Kernel.UI.Reporting
{
	/// <summary>A derived version of the System.Windows.Forms.WebBrowser control that incorporates the interface methods
	/// of the ActiveX control.</summary>
	public class WebBrowserExtended : WebBrowser //Reporting
	{
		/// <summary>
		/// Set while the native control is attached and null after detach.
		/// </summary>
		UnsafeNativeMethods.IWebBrowser2 axIWebBrowser2;

		/// <summary>Attaches interface methods to allow access to native methods of the System.Windows.Forms.WebBrowser
		/// control.</summary>
		/// <param name="nativeActiveXObject">An ActiveX object used as a basis for a managed code wrapper.</param>
		[PermissionSet(SecurityAction.LinkDemand, Name="FullTrust")]
		protected override void AttachInterfaces(object nativeActiveXObject)
		{
			// Keeps the native interface before the base attach so it is ready once the control
			// runs.
			this.axIWebBrowser2 = (UnsafeNativeMethods.IWebBrowser2)nativeActiveXObject;
			base.AttachInterfaces (nativeActiveXObject);
		}

		/// <summary>Detach the attached ActiveX interfaces from the control.</summary>
		[PermissionSet(SecurityAction.LinkDemand, Name="FullTrust")]
		protected override void DetachInterfaces()
		{
			this.axIWebBrowser2 = null;
			base.DetachInterfaces ();
		}

		/// <summary>Gets an object value indicating the automation client of the control. Corresponds to the
		/// IWebBrowser2::Application method.</summary>
		/// <remarks>The application object is the automation object of the WebBrowser control or of the application
		/// containing the control. Use this property to gain access to an automation-enabled System.Windows.Forms.WebBrowser
		/// control or the automation client including the control.</remarks>
		public object Application
		{
			// Throws NullReferenceException when no native control is attached.
			get {return this.axIWebBrowser2.Application;}
		}

		/// <summary>Gets the native web browser interface of the control.</summary>
		/// <remarks>You can use this interface to cast or adapt the value of the Interface property to the native
		/// web browser interface via the AxHost.GetIUnknownForObject method or the Marshal class.</remarks>
		public UnsafeNativeMethods.IWebBrowser2 IWB2
		{
			// Null before attach and after detach.
			get {return this.axIWebBrowser2;}
		}
	}
}
