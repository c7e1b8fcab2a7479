/*
 * Declares a COM-imported collection of VLine objects whose members have no managed body. The
 * runtime forwards each call to the COM object identified by the Guid, so indexing, adding,
 * removing, clearing and enumeration all run in native code.
 */
#pragma warning disable 1591

namespace GFXGenericLib
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// DefaultMember("Item") makes Item the default member, so languages that honour it can index
    /// the collection directly. FCanCreate marks the coclass as creatable.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("06B07F9F-FE74-4269-B614-91ACCAB168E4"), ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), DefaultMember("Item")]
    public class VLinesClass : IVLines, VLines
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern VLine Item([In] uint Index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Add([MarshalAs(UnmanagedType.Interface), In] VLine pNewVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Remove([In] uint Index);
        /// <summary>
        /// The custom marshaler wraps the enumerator that the COM object returns as a managed
        /// IEnumerator, which lets foreach walk the collection. FRestricted hides the member in
        /// type library browsers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FRestricted)]
        public virtual extern IEnumerator GetEnumerator();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RemoveAll();
    }
}
