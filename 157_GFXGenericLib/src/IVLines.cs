#pragma warning disable 1591

namespace GFXGenericLib
{
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A vertical line of the generic graph (as the collection holds it).
    /// </summary>
    public interface VLine
    {
    }

    /// <summary>
    /// The collection of vertical lines that VLinesClass implements.
    /// </summary>
    [DefaultMember("Item")]
    public interface IVLines : IEnumerable
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        VLine Item([In] uint Index);
        void Add([MarshalAs(UnmanagedType.Interface), In] VLine pNewVal);
        void Remove([In] uint Index);
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        void RemoveAll();
    }

    /// <summary>
    /// Coclass interface of the line collection (VLinesClass).
    /// </summary>
    public interface VLines : IVLines
    {
    }
}
