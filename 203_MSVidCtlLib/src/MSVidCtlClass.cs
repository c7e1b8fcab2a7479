/*
 * Declares the COM-imported video control, flagged as a control in its type library, whose extern
 * members the runtime forwards to the native object. Members with dispatch ids drive the graph
 * through the view, build, run, pause, stop and decompose calls. Members without ids hand back
 * graph parts through out parameters, such as the graph builder, input, outputs, renderers,
 * features and composites. Events come from _IMSVidCtlEvents and are surfaced through
 * _IMSVidCtlEvents_Event.
 */
namespace MSVidCtlLib
{
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System;

	/// <summary>
	/// ComSourceInterfaces names the event source interface as a null-terminated list.
	/// ComConversionLoss records that some native type information is not represented in managed
	/// form.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), Guid("B0EDF163-910A-11D2-B632-00C04F79498E"), ComSourceInterfaces("MSVidCtlLib._IMSVidCtlEvents\x0000\x0000"), ComConversionLoss]
	[ComImport]
	public class MSVidCtlClass : IMSVidCtl, MSVidCtl, _IMSVidCtlEvents_Event, IMSVidGraphSegmentContainer
	{
		// Methods
		[MethodImpl(MethodImplOptions.InternalCall), DispId(-550)]
		public virtual extern void Refresh();

		/// <summary>
		/// SpecialName with DispId 1 marks this as the getter of an indexed property, and the
		/// category arrives as a string marshalled as a BSTR.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(1)]
		public virtual extern MSVidOutputDevices get_OutputsAvailable([In, MarshalAs(UnmanagedType.BStr)] string CategoryGuid);

		/// <summary>
		/// This hidden, restricted inputs getter takes the category as a Guid passed by reference
		/// instead of as a string.
		/// </summary>
		[DispId(2), SpecialName]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FRestricted)]
		public virtual extern MSVidInputDevices get__InputsAvailable([In] ref Guid CategoryGuid);

		/// <summary>
		/// This is the Guid-by-reference counterpart of get_OutputsAvailable above, hidden and
		/// restricted like the inputs getter.
		/// </summary>
		[DispId(3), TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FRestricted), SpecialName]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern MSVidOutputDevices get__OutputsAvailable([In] ref Guid CategoryGuid);

		/// <summary>
		/// The argument is passed by reference and marshalled as a VARIANT, so the boxed value is
		/// converted to a VARIANT on the way in.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
		public virtual extern void View([In, MarshalAs(UnmanagedType.Struct)] ref object v);

		[MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
		public virtual extern void Build();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
		public virtual extern void Pause();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
		public virtual extern void Run();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)]
		public virtual extern void Stop();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x11)]
		public virtual extern void Decompose();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x19)]
		public virtual extern void DisableVideo();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x1a)]
		public virtual extern void DisableAudio();

		/// <summary>
		/// This takes its argument with the same by-reference VARIANT marshalling as View.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x1b)]
		public virtual extern void ViewNext([MarshalAs(UnmanagedType.Struct), In] ref object v);

		/// <summary>
		/// Members from here on have no dispatch id and return their result through an out
		/// parameter rather than a return value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Graph([MarshalAs(UnmanagedType.Interface), Out] out IGraphBuilder ppGraph);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Input([MarshalAs(UnmanagedType.Interface), Out] out IMSVidGraphSegment pInput);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Outputs([MarshalAs(UnmanagedType.Interface), Out] out IEnumMSVidGraphSegment pOutputs);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void VideoRenderer([Out, MarshalAs(UnmanagedType.Interface)] out IMSVidGraphSegment pVR);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void AudioRenderer([MarshalAs(UnmanagedType.Interface), Out] out IMSVidGraphSegment pAR);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Features([Out, MarshalAs(UnmanagedType.Interface)] out IEnumMSVidGraphSegment pOutputs);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Composites([MarshalAs(UnmanagedType.Interface), Out] out IEnumMSVidGraphSegment pComposites);

		/// <summary>
		/// The container comes back as a plain IUnknown, typed as object on the managed side.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ParentContainer([MarshalAs(UnmanagedType.IUnknown), Out] out object ppContainer);

		/// <summary>
		/// This overload of Decompose takes the segment to act on, unlike the parameterless form
		/// that has a dispatch id.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Decompose([MarshalAs(UnmanagedType.Interface)] IMSVidGraphSegment pSegment);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void IsWindowless();

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetFocus();
	}
}
