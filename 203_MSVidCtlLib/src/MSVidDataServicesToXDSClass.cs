/*
 * Declares a COM-imported composition segment joining data services to XDS, with every member
 * extern and forwarded to the native object. Compose takes the upstream and downstream segments.
 * Up and Down return segments through out parameters. Build, the run and stop hooks, OnEventNotify
 * and Decompose are the remaining calls. Nothing is stored on the managed side, so all segment
 * state lives in the native object.
 */
namespace MSVidCtlLib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Because no class interface is exposed, callers must go through IMSVidCompositionSegment or
	/// MSVidDataServicesToXDS, and FCanCreate allows direct creation from the Guid.
	/// </summary>
	[Guid("0429EC6E-1144-4BED-B88B-2FB9899A4A3D"), TypeLibType(TypeLibTypeFlags.FCanCreate), ComImport, ClassInterface(ClassInterfaceType.None)]
	public class MSVidDataServicesToXDSClass : IMSVidCompositionSegment, MSVidDataServicesToXDS
	{
		// Methods
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetClassID(out Guid pClassID);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void EnumFilters([MarshalAs(UnmanagedType.Interface), Out] out IEnumFilters pNewEnum);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Build();
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void PreRun();
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void PostRun();
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void PreStop();
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void PostStop();
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void OnEventNotify(int lEventCode, [ComAliasName("MSVidCtlLib.LONG_PTR")] int lEventParm1, [ComAliasName("MSVidCtlLib.LONG_PTR")] int lEventParm2);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Decompose();
		/// <summary>
		/// The upstream and downstream segments are only passed in here; reading them back is done
		/// through Up and Down.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Compose([In, MarshalAs(UnmanagedType.Interface)] IMSVidGraphSegment upstream, [MarshalAs(UnmanagedType.Interface), In] IMSVidGraphSegment downstream);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Up([Out, MarshalAs(UnmanagedType.Interface)] out IMSVidGraphSegment upstream);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Down([MarshalAs(UnmanagedType.Interface), Out] out IMSVidGraphSegment downstream);
	}
}
