/*
 * Declares a COM-imported device, hidden and restricted in its type library, whose only declared
 * member, IsEqualDevice, the runtime forwards to the native object.
 */
namespace MSVidCtlLib
{
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System;

	[ClassInterface(ClassInterfaceType.None), Guid("6E40476F-9C49-4C3E-8BB9-8587958EFF74"), DefaultMember("Name"), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FRestricted | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public class MSVidDeviceClass : IMSVidDevice, MSVidDevice
	{
		// Methods
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x90)]
		public virtual extern bool IsEqualDevice([MarshalAs(UnmanagedType.Interface), In] MSVidDevice Device);
	}
}
