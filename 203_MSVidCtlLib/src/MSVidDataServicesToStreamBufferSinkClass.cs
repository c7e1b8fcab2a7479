/*
 * Declares a COM-imported composition segment that links data services to a stream buffer sink,
 * whose extern members the runtime forwards to the native object. Compose receives the upstream
 * and downstream segments as interface pointers. Up and Down hand segments back through out
 * parameters. Build, the pre- and post-run and stop hooks, event notification and Decompose make
 * up the rest of its members. None of these members keeps any state on the managed side.
 */
namespace MSVidCtlLib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// ClassInterfaceType.None leaves IMSVidCompositionSegment and
	/// MSVidDataServicesToStreamBufferSink as the only ways to call the segment, and FCanCreate
	/// lets `new` create it from the Guid.
	/// </summary>
	[ComImport, ClassInterface(ClassInterfaceType.None), Guid("38F03426-E83B-4E68-B65B-DCAE73304838"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class MSVidDataServicesToStreamBufferSinkClass : IMSVidCompositionSegment, MSVidDataServicesToStreamBufferSink
	{
		// Methods
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetClassID(out Guid pClassID);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void EnumFilters([Out, MarshalAs(UnmanagedType.Interface)] out IEnumFilters pNewEnum);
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
		/// Both segments are passed in as interface pointers with In marshalling, and neither is
		/// handed back by this call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Compose([MarshalAs(UnmanagedType.Interface), In] IMSVidGraphSegment upstream, [MarshalAs(UnmanagedType.Interface), In] IMSVidGraphSegment downstream);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Up([Out, MarshalAs(UnmanagedType.Interface)] out IMSVidGraphSegment upstream);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Down([MarshalAs(UnmanagedType.Interface), Out] out IMSVidGraphSegment downstream);
	}
}
