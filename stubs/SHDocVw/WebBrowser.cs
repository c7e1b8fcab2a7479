// Stand-in for Internet Explorer's COM interop (SHDocVw): the WebBrowser control's interface.
namespace SHDocVw
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Internet Explorer's browser control (IWebBrowser2); the reporting code drives it through
    /// its own IWebBrowser2 declaration, so no members are declared here.
    /// </summary>
    [ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface WebBrowser
    {
    }
}
