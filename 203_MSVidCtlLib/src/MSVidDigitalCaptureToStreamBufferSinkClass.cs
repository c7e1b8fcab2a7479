/*
 * Declares a COM-imported composition segment linking digital capture to a stream buffer sink, and
 * the runtime forwards every extern member to the native object. Compose receives the upstream and
 * downstream segments. Up and Down give segments back through out parameters. Build, the pre- and
 * post-run and stop hooks, event notification and Decompose complete the set. No fields are
 * declared, so the segment keeps all its state natively.
 */
namespace MSVidCtlLib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// With ClassInterfaceType.None the segment is reachable only through IMSVidCompositionSegment
	/// or MSVidDigitalCaptureToStreamBufferSink, and FCanCreate lets `new` create it from the Guid.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("ABE40035-27C3-4A2F-8153-6624471608AF")]
	public class MSVidDigitalCaptureToStreamBufferSinkClass : IMSVidCompositionSegment, MSVidDigitalCaptureToStreamBufferSink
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
		/// Both segments arrive as In interface pointers, and this call returns nothing; Up and
		/// Down report segments separately.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Compose([In, MarshalAs(UnmanagedType.Interface)] IMSVidGraphSegment upstream, [MarshalAs(UnmanagedType.Interface), In] IMSVidGraphSegment downstream);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Up([MarshalAs(UnmanagedType.Interface), Out] out IMSVidGraphSegment upstream);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Down([Out, MarshalAs(UnmanagedType.Interface)] out IMSVidGraphSegment downstream);
	}
}
