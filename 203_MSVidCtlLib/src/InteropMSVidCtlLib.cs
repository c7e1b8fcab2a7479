/*
 * Declares managed views of COM interfaces for a video control's stream-buffer sink and source,
 * its tuner and its video input devices, plus a delegate type mirroring each event method. None of
 * the interfaces carries managed code: ComImport with a Guid ties each one to a COM interface
 * identity, and every method is marked InternalCall with Runtime code type so the runtime forwards
 * calls to the underlying COM object. The Event interfaces describe notification callbacks, while
 * IMSVidStreamBufferSource, IMSVidTuner and IMSVidVideoInputDevice are called on device objects.
 * Each interface ending in 2 repeats every member of its predecessor before adding new ones.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace MSVidCtlLib {

	/// <summary>
	/// Sink notification interface, marked FDispatchable and FOleAutomation so it is reached
	/// through IDispatch. DefaultMember makes StateChange the member late-bound callers get when no
	/// name is given. The Guid must equal the COM IID, or QueryInterface for this interface fails.
	/// </summary>
	[
	ComImport,
	TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable),
	Guid("F798A36B-B05B-4BBE-9703-EAEA7D61CD51"),
	DefaultMember("StateChange")
	]
	public interface IMSVidStreamBufferSinkEvent : IMSVidOutputDeviceEvent
	{
		/// <summary>
		/// lpd arrives as a COM interface pointer, and oldState comes before newState, so a handler
		/// must read the two ints in that order.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void StateChange([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice lpd, [In] int oldState, [In] int newState);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void CertificateFailure();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void CertificateSuccess();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void WriteFailure();
	}

	/// <summary>
	/// The runtime lays out an imported interface's slots from the members it declares itself, in
	/// source order. That is why the four inherited notifications are repeated here with new before
	/// EncryptionOn and EncryptionOff. Dropping or reordering them would shift every later slot.
	/// </summary>
	[
	ComImport,
	TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable),
	Guid("3D7A5166-72D7-484B-A06F-286187B80CA1"),
	DefaultMember("StateChange")
	]
	public interface IMSVidStreamBufferSinkEvent2 : IMSVidStreamBufferSinkEvent
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void StateChange([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice lpd, [In] int oldState, [In] int newState);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void CertificateFailure();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void CertificateSuccess();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void WriteFailure();

		/// <summary>
		/// Only this second interface has the encryption pair, so a receiver implementing just
		/// IMSVidStreamBufferSinkEvent has no method that can take these calls.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void EncryptionOn();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void EncryptionOff();
	}

	/// <summary>
	/// Delegate types match the event methods one for one. ComVisible(false) keeps them out of
	/// anything exported to COM. A handler must keep the exact parameter list, including the
	/// interface marshalling on lpd.
	/// </summary>
	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSinkEvent2_CertificateFailureEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSinkEvent2_CertificateSuccessEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSinkEvent2_EncryptionOffEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSinkEvent2_EncryptionOnEventHandler();

	/// <summary>
	/// Same argument order as the interface method, old state first, then new state.
	/// </summary>
	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSinkEvent2_StateChangeEventHandler([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice lpd, [In] int oldState, [In] int newState);

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSinkEvent2_WriteFailureEventHandler();

	/// <summary>
	/// Counterparts for the first sink interface. They share signatures with the
	/// IMSVidStreamBufferSinkEvent2 delegates but are distinct types, so a method group converts to
	/// either, yet an instance of one cannot be assigned to the other.
	/// </summary>
	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSinkEvent_CertificateFailureEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSinkEvent_CertificateSuccessEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSinkEvent_StateChangeEventHandler([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice lpd, [In] int oldState, [In] int newState);

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSinkEvent_WriteFailureEventHandler();

	/// <summary>
	/// Playback control for stream-buffer content. FDual lets callers use either the vtable or
	/// IDispatch; on the dispatch path the DispId on each member selects the call, so those numbers
	/// must match the object's.
	/// </summary>
	[
	ComImport,
	TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable),
	Guid("EB0C8CF9-6950-4772-87B1-47D11CF3A02F")
	]
	public interface IMSVidStreamBufferSource : IMSVidFilePlayback
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(144)]
		bool IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);

		/// <summary>
		/// v is a VARIANT passed by reference: MarshalAs Struct converts the object to and from a
		/// VARIANT, and ref lets the callee hand back a changed value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(21)]
		bool IsViewable([In, MarshalAs(UnmanagedType.Struct)] ref object v);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(22)]
		void View([In, MarshalAs(UnmanagedType.Struct)] ref object v);

		/// <summary>
		/// Run, Pause, Stop and Step are declared with new, hiding same-named inherited members, so
		/// they take their slots in this interface's own declaration order while keeping their
		/// dispatch IDs.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(35)]
		new void Run();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(36)]
		new void Pause();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(37)]
		new void Stop();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(39)]
		new void Step([In] int lStep);

		/// <summary>
		/// Returns three values through out parameters: a rating system, a generic level and an int
		/// attribute value. ComAliasName records the type-library alias behind each enum.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(182)]
		void CurrentRatings([Out, ComAliasName("MSVidCtlLib.EnTvRat_System")] out MSVidCtlLib.EnTvRat_System pEnSystem, [Out, ComAliasName("MSVidCtlLib.EnTvRat_GenericLevel")] out MSVidCtlLib.EnTvRat_GenericLevel pEnRating, [Out] out int pBfEnAttr);

		/// <summary>
		/// Takes the same three values as CurrentRatings, in the same order, as inputs.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(183)]
		void MaxRatingsLevel([In, ComAliasName("MSVidCtlLib.EnTvRat_System")] MSVidCtlLib.EnTvRat_System enSystem, [In, ComAliasName("MSVidCtlLib.EnTvRat_GenericLevel")] MSVidCtlLib.EnTvRat_GenericLevel enRating, [In] int lbfEnAttr);
	}

	/// <summary>
	/// Source notification interface, dispatch-based like the sink events. It has no DefaultMember.
	/// </summary>
	[
	ComImport,
	TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable),
	Guid("50CE8A7D-9C28-4DA8-9042-CDFA7116F979")
	]
	public interface IMSVidStreamBufferSourceEvent : IMSVidFilePlaybackEvent
	{
		/// <summary>
		/// The device argument is typed as MSVidVideoPlaybackDevice, narrower than the MSVidDevice
		/// passed to the sink's StateChange.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void EndOfMedia([In, MarshalAs(UnmanagedType.Interface)] MSVidVideoPlaybackDevice lpd);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void CertificateFailure();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void CertificateSuccess();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void RatingsBlocked();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void RatingsUnblocked();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void RatingsChanged();

		/// <summary>
		/// Two ints passed by value, offset first and size second; each is limited to the Int32
		/// range.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void TimeHole([In] int StreamOffsetMS, [In] int SizeMS);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void StaleDataRead();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void ContentBecomingStale();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void StaleFileDeleted();
	}

	/// <summary>
	/// Repeats all ten notifications of IMSVidStreamBufferSourceEvent in their original order with
	/// new, keeping slot positions, then appends RateChange.
	/// </summary>
	[
	ComImport,
	TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable),
	Guid("7AEF50CE-8E22-4BA8-BC06-A92A458B4EF2")
	]
	public interface IMSVidStreamBufferSourceEvent2 : IMSVidStreamBufferSourceEvent
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void EndOfMedia([In, MarshalAs(UnmanagedType.Interface)] MSVidVideoPlaybackDevice lpd);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void CertificateFailure();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void CertificateSuccess();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void RatingsBlocked();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void RatingsUnblocked();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void RatingsChanged();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void TimeHole([In] int StreamOffsetMS, [In] int SizeMS);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void StaleDataRead();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void ContentBecomingStale();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		new void StaleFileDeleted();

		/// <summary>
		/// The new rate comes before the old one, the reverse of StateChange's old-then-new order.
		/// A change from 1.0 to 2.0 arrives as (2.0, 1.0), so swapping the parameters silently
		/// inverts the change.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void RateChange([In] double qwNewRate, [In] double qwOldRate);
	}

	/// <summary>
	/// One delegate per IMSVidStreamBufferSourceEvent2 method, each with the same parameters.
	/// </summary>
	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent2_CertificateFailureEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent2_CertificateSuccessEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent2_ContentBecomingStaleEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent2_EndOfMediaEventHandler([In, MarshalAs(UnmanagedType.Interface)] MSVidVideoPlaybackDevice lpd);

	/// <summary>
	/// Keeps the new-then-old argument order of RateChange.
	/// </summary>
	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent2_RateChangeEventHandler([In] double qwNewRate, [In] double qwOldRate);

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent2_RatingsBlockedEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent2_RatingsChangedEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent2_RatingsUnblockedEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent2_StaleDataReadEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent2_StaleFileDeletedEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent2_TimeHoleEventHandler([In] int StreamOffsetMS, [In] int SizeMS);

	/// <summary>
	/// Delegates for the first source interface. It has no rate notification, so this set has no
	/// RateChange counterpart.
	/// </summary>
	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent_CertificateFailureEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent_CertificateSuccessEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent_ContentBecomingStaleEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent_EndOfMediaEventHandler([In, MarshalAs(UnmanagedType.Interface)] MSVidVideoPlaybackDevice lpd);

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent_RatingsBlockedEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent_RatingsChangedEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent_RatingsUnblockedEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent_StaleDataReadEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent_StaleFileDeletedEventHandler();

	[ComVisible(false)]
	public delegate void IMSVidStreamBufferSourceEvent_TimeHoleEventHandler([In] int StreamOffsetMS, [In] int SizeMS);

	/// <summary>
	/// Tuner interface built on IMSVidVideoInputDevice. It repeats that interface's three members
	/// with identical DispIds 144, 21 and 22; a different ID here would route a dispatch call to
	/// another member.
	/// </summary>
	[
	ComImport,
	TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable),
	Guid("1C15D47D-911D-11D2-B632-00C04F79498E"),
	DefaultMember("Name")
	]
	public interface IMSVidTuner : IMSVidVideoInputDevice
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(144)]
		new bool IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(21)]
		new bool IsViewable([In, MarshalAs(UnmanagedType.Struct)] ref object v);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(22)]
		new void View([In, MarshalAs(UnmanagedType.Struct)] ref object v);
	}

	/// <summary>
	/// Tuner notification interface with a single callback on top of IMSVidInputDeviceEvent.
	/// </summary>
	[
	ComImport,
	TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable),
	Guid("1C15D485-911D-11D2-B632-00C04F79498E")
	]
	public interface IMSVidTunerEvent : IMSVidInputDeviceEvent
	{
		/// <summary>
		/// Passes the tuner that changed as an MSVidBDATunerDevice interface pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void TuneChanged([In, MarshalAs(UnmanagedType.Interface)] MSVidBDATunerDevice lpd);
	}

	/// <summary>
	/// Mirrors TuneChanged's single interface-pointer parameter.
	/// </summary>
	[ComVisible(false)]
	public delegate void IMSVidTunerEvent_TuneChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] MSVidBDATunerDevice lpd);

	/// <summary>
	/// Unlike the other interfaces here, this one lacks FHidden, so type browsers list it. It is
	/// dual, like IMSVidTuner, which extends it.
	/// </summary>
	[
	ComImport,
	TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable),
	Guid("1C15D47F-911D-11D2-B632-00C04F79498E"),
	DefaultMember("Name")
	]
	public interface IMSVidVideoInputDevice : IMSVidInputDevice
	{
		/// <summary>
		/// These DispIds are the ones IMSVidTuner repeats, so changing one here means changing it
		/// there too.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(144)]
		bool IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(21)]
		bool IsViewable([In, MarshalAs(UnmanagedType.Struct)] ref object v);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(22)]
		void View([In, MarshalAs(UnmanagedType.Struct)] ref object v);
	}
}
