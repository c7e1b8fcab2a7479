/*
 * Declares a COM-imported encoder device whose only declared member, IsEqualDevice at dispatch id
 * 0x90, the runtime forwards to the native object.
 */
namespace MSVidCtlLib
{
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System;

	[DefaultMember("Name"), ClassInterface(ClassInterfaceType.None), Guid("BB530C63-D9DF-4B49-9439-63453962E598"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	public class MSVidEncoderClass : IMSVidEncoder, MSVidEncoder
	{
		// Methods
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x90)]
		public virtual extern bool IsEqualDevice([MarshalAs(UnmanagedType.Interface), In] MSVidDevice Device);
	}
}
