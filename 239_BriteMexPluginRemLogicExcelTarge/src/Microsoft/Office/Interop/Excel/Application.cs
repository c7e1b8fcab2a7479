// Stands in for the Excel type library's Application and Workbook interfaces, embedded beside the other Excel types this assembly uses (no interop package is served): the members ExcelAccess calls.
namespace Microsoft.Office.Interop.Excel {

    /// <summary>
    /// Excel.Application (the coclass interface of 00024500-0000-0000-C000-000000000046)
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.GuidAttribute("000208D5-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface Application {

        Workbooks Workbooks {
            [System.Runtime.InteropServices.DispIdAttribute(572)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(302)]
        void Quit();
    }

    /// <summary>
    /// Excel.Workbook (the coclass interface of 00020819-0000-0000-C000-000000000046)
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.GuidAttribute("00020819-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface Workbook : _Workbook {
    }
}
