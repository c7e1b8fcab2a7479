/*
 * Declares a COM-imported data-services device whose only declared member, IsEqualDevice, is
 * forwarded by the runtime to the native object created from the class Guid.
 */
namespace MSVidCtlLib
{
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System;

	[DefaultMember("Name"), TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("334125C0-77E5-11D3-B653-00C04F79498E"), ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class MSVidDataServicesClass : IMSVidDataServices, MSVidDataServices
	{
		// Methods
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x90)]
		public virtual extern bool IsEqualDevice([MarshalAs(UnmanagedType.Interface), In] MSVidDevice Device);
	}
}
