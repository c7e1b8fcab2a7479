namespace SolroFen
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface: "new IMCServerCtrl()" creates IMCServerCtrlClass, and the object
    /// offers both the methods and the events of the server.
    /// </summary>
    [ComImport, Guid("58029D50-0D1B-11D3-9660-00C04F8305AC"), CoClass(typeof(IMCServerCtrlClass))]
    public interface IMCServerCtrl : IIMCServerCtrl, _IIMCServerCtrlEvents_Event
    {
    }
}
