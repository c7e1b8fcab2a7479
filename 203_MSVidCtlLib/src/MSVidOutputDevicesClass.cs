/*
 * Wraps a creatable COM collection of output devices whose members are all extern calls into the
 * native object. Because it also implements IEnumerable, a foreach over it drives the native
 * enumerator.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MSVidCtlLib
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    [Guid("C5702CCD-9B79-11D3-B654-00C04F79498E")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MSVidOutputDevicesClass :
        IMSVidOutputDevices,
        MSVidOutputDevices,
        IEnumerable
    {
        /// <summary>
        /// The custom marshaler turns the enumerator that COM returns into an IEnumerator, which is
        /// what lets foreach walk the collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();

        /// <summary>
        /// The device is passed as a COM interface pointer for the native collection to take in.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-553)]
        public virtual extern void Add([In, MarshalAs(UnmanagedType.Interface)] MSVidOutput pDB);

        /// <summary>
        /// The argument is marshaled as a VARIANT, so any automation-compatible value can be
        /// passed, and the native object decides which entry it selects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-555)]
        public virtual extern void Remove([In, MarshalAs(UnmanagedType.Struct)] object v);
    }
}
