/*
 * Declares a COM-imported closed-captioning object. Every member is extern, so the runtime
 * forwards each call to the native object created from the class Guid, and no state is held on the
 * managed side. The same device members are implemented twice, once explicitly for
 * IMSVidClosedCaptioning2 and once for IMSVidClosedCaptioning. Those members can therefore only be
 * reached after casting to one of those interfaces. Only the second version adds a Service
 * property.
 */
namespace MSVidCtlLib
{
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System;

	/// <summary>
	/// ComImport with FCanCreate lets `new` create the native object through the Guid.
	/// DefaultMember marks Name as the default member for late-bound callers.
	/// ClassInterfaceType.None means no class interface is exposed, so callers go through the
	/// listed interfaces.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), DefaultMember("Name"), Guid("7F9CB14D-48E4-43B6-9346-1AEBC39C64D3")]
	[ComImport]
	public class MSVidClosedCaptioningClass : IMSVidClosedCaptioning3, MSVidClosedCaptioning, IMSVidClosedCaptioning2, IMSVidClosedCaptioning
	{
		// Methods
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x90)]
		public virtual extern bool IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);
		/// <summary>
		/// BStr marshalling turns the native BSTR into a managed string; Category and ClassID below
		/// follow the same pattern.
		/// </summary>
		extern string IMSVidClosedCaptioning2.Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		extern int IMSVidClosedCaptioning2.Status { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		extern bool IMSVidClosedCaptioning2.Power { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
		extern string IMSVidClosedCaptioning2.Category { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		extern string IMSVidClosedCaptioning2.ClassID { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		/// <summary>
		/// These Guid forms of Category and ClassID are hidden and restricted in the type library,
		/// and they return the identifier as a Guid value instead of a string.
		/// </summary>
		extern Guid IMSVidClosedCaptioning2._Category { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FRestricted)] get; }
		extern Guid IMSVidClosedCaptioning2._ClassID { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FRestricted)] get; }
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IMSVidClosedCaptioning2.IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);
		extern bool IMSVidClosedCaptioning2.Enable { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
		/// <summary>
		/// ComAliasName keeps the type-library alias MSVidCCService on the property and on both
		/// accessors, so tools see the alias rather than the underlying type.
		/// </summary>
		[ComAliasName("MSVidCtlLib.MSVidCCService")]
		extern MSVidCCService IMSVidClosedCaptioning2.Service { [MethodImpl(MethodImplOptions.InternalCall)] [return: ComAliasName("MSVidCtlLib.MSVidCCService")] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, ComAliasName("MSVidCtlLib.MSVidCCService")] set; }
		extern string IMSVidClosedCaptioning.Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		extern int IMSVidClosedCaptioning.Status { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		extern bool IMSVidClosedCaptioning.Power { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
		extern string IMSVidClosedCaptioning.Category { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		extern string IMSVidClosedCaptioning.ClassID { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		extern Guid IMSVidClosedCaptioning._Category { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FRestricted)] get; }
		extern Guid IMSVidClosedCaptioning._ClassID { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FRestricted)] get; }
		[MethodImpl(MethodImplOptions.InternalCall)]
		extern bool IMSVidClosedCaptioning.IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);
		extern bool IMSVidClosedCaptioning.Enable { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
	}
}
