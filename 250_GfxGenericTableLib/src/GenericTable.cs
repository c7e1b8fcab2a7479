/*
 * Declares the COM contract for a table control. Per-cell settings are get_/set_ method pairs
 * taking a column and a row, and both methods of a pair share one DispId, so automation clients
 * see each pair as a single indexed property. Table-wide settings are plain properties. A
 * dispatch-only event interface and matching delegates report cell edits and combo box selection
 * changes, and an enum gives single-bit cell border values.
 */
using System;
using System.Runtime.InteropServices;
using GraphicElementLib;

namespace GfxGenericTableLib {
	#region COM Component Entry Points........................................
	/// <summary>
	/// GenericTable instantiation
	/// </summary>
	[ComImport]
	[Guid("E0208F1E-48ED-4907-ADB7-EDD054EE92D4")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IGenericTable {

		/// <summary>
		/// Early-bound calls on a ComImport dual interface go through the vtable in declaration
		/// order, so members must keep the order of the COM type. Late-bound clients bind by
		/// DispId, so these numbers must not change either.
		/// </summary>
		[DispId(1)]
		void AddComboBoxLine(Int32 col, Int32 row, [MarshalAs(UnmanagedType.BStr)] string newVal);
		[DispId(6)]
		void ClearComboBox(Int32 col, Int32 row);

		/// <summary>
		/// The handle crosses COM as a 32-bit int through the OLE_HANDLE alias, not as an IntPtr.
		/// </summary>
		[DispId(8)]
		[return: ComAliasName("stdole.OLE_HANDLE")]
		int get_CellBitmap(Int32 col, Int32 row);
		[DispId(8)]
		void set_CellBitmap(Int32 col, Int32 row, [ComAliasName("stdole.OLE_HANDLE")] int pVal);

		[DispId(9)]
		bool get_CellBold(Int32 col, Int32 row);
		[DispId(9)]
		void set_CellBold(Int32 col, Int32 row, bool pVal);

		[DispId(10)]
		Int32 get_CellBorder(Int32 col, Int32 row);
		[DispId(10)]
		void set_CellBorder(Int32 col, Int32 row, Int32 pVal);

		[DispId(11)]
		bool get_CellComboBox(Int32 col, Int32 row);
		[DispId(11)]
		void set_CellComboBox(Int32 col, Int32 row, bool pVal);

		[DispId(12)]
		bool get_CellEditable(Int32 col, Int32 row);
		[DispId(12)]
		void set_CellEditable(Int32 col, Int32 row, bool pVal);

		[DispId(13)]
		bool get_CellGrayed(Int32 col, Int32 row);
		[DispId(13)]
		void set_CellGrayed(Int32 col, Int32 row, bool pVal);

		[DispId(14)]
		Int32 get_CellHeight(Int32 col, Int32 row);
		[DispId(14)]
		void set_CellHeight(Int32 col, Int32 row, Int32 pVal);

        [DispId(15)]
        GraphicElementLib.TAlignH get_CellHorzAlign(Int32 col, Int32 row);

        [DispId(15)]
        void set_CellHorzAlign(Int32 col, Int32 row, GraphicElementLib.TAlignH pVal);

        [DispId(16)]
        bool get_CellLargeFont(Int32 col, Int32 row);
        [DispId(16)]
        void set_CellLargeFont(Int32 col, Int32 row, bool pVal);

        [DispId(17)]
		bool get_CellSymbol(Int32 col, Int32 row);
        [DispId(17)]
        void set_CellSymbol(Int32 col, Int32 row, bool pVal);

        /// <summary>
        /// The text crosses COM as a BSTR in both directions, so the runtime allocates and frees
        /// the native string.
        /// </summary>
        [DispId(18)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_CellText(Int32 col, Int32 row);

        [DispId(18)]
        void set_CellText(Int32 col, Int32 row, [MarshalAs(UnmanagedType.BStr)] string pVal);

        [DispId(19)]
        GraphicElementLib.TAlignV get_CellVertAlign(Int32 col, Int32 row);

        [DispId(19)]
        void set_CellVertAlign(Int32 col, Int32 row, GraphicElementLib.TAlignV pVal);

        [DispId(20)]
		Int32 get_CellWidth(Int32 col, Int32 row);
        [DispId(20)]
        void set_CellWidth(Int32 col, Int32 row, Int32 pVal);

        [DispId(33)]
        Int32 get_ComboSelectIndex(Int32 col, Int32 row);
        [DispId(33)]
        void set_ComboSelectIndex(Int32 col, Int32 row, Int32 pVal);

        [DispId(34)]
		void SetCellSelected(Int32 col, Int32 row);

		/// <summary>
		/// The control crosses COM as a raw IUnknown, so any COM object fits, and the caller casts
		/// the returned object to the interface it needs.
		/// </summary>
		[DispId(35)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		Object get_CellActiveX(Int32 col, Int32 row);
		[DispId(35)]
		void set_CellActiveX(Int32 col, Int32 row, [MarshalAs(UnmanagedType.IUnknown)] Object ppAXControl);

		[DispId(36)]
		[return: ComAliasName("stdole.OLE_HANDLE")]
		int get_CellEMF(Int32 col, Int32 row);
		[DispId(36)]
		void set_CellEMF(Int32 col, Int32 row, [ComAliasName("stdole.OLE_HANDLE")] int pHEMF);

		[DispId(37)]
		bool get_CellOverstrike(Int32 col, Int32 row);
		[DispId(37)]
		void set_CellOverstrike(Int32 col, Int32 row, bool pVal);

		// Table-wide properties and the cell alternate colour, as the table wrapper (448) calls them.
		[DispId(2)]
		uint AltBkColor { get; set; }
		[DispId(3)]
		uint BgColor { get; set; }
		[DispId(4)]
		int Border { get; set; }
		[DispId(5)]
		uint BorderColor { get; set; }
		[DispId(21)]
		int ColCount { get; set; }
		[DispId(22)]
		bool Editable { get; set; }
		[DispId(23)]
		string FontFace { get; set; }
		[DispId(24)]
		int FontSize { get; set; }
		[DispId(25)]
		GraphicElementLib.TAlignH HorzAlignment { get; set; }
		[DispId(26)]
		int InnerBorders { get; set; }
		[DispId(27)]
		int LargeFontSize { get; set; }
		[DispId(28)]
		int RowCount { get; set; }
		[DispId(29)]
		bool Selectable { get; set; }
		[DispId(30)]
		uint TextColor { get; set; }
		[DispId(31)]
		GraphicElementLib.TAlignV VertAlignment { get; set; }
		[DispId(32)]
		int ComboTextSize { get; set; }
		/// <summary>
		/// Unlike the other members, these two carry no DispId attribute, so they are reached by
		/// their vtable position after the properties.
		/// </summary>
		uint get_CellAltColor(Int32 col, Int32 row);
		void set_CellAltColor(Int32 col, Int32 row, uint pVal);
    }

	//
	// Events....................................................................
	//
	[ComVisible(false)]
	public delegate void _IGenericTableEvents_ChangeEventEventHandler(int col, int row);

	/// <summary>
	/// SelectIndex carries the combo box selection that goes with the changed cell at col and row.
	/// </summary>
	[ComVisible(false)]
	public delegate void _IGenericTableEvents_ComboBoxChangeEventEventHandler(int col, int row, int SelectIndex);

	/// <summary>
	/// The event source calls sinks only through IDispatch::Invoke, so a handler is matched by
	/// DispId 1 or 2, not by its method name.
	/// </summary>
	[ComImport]
	[Guid("96ADF9ED-2005-49F5-A1B0-5F30832048D0")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _IGenericTableEvents {
		[DispId(1)]
		void ChangeEvent(int col, int row);
		[DispId(2)]
		void ComboBoxChangeEvent(int col, int row, int SelectIndex);
	}

	/// <summary>
	/// Values are single bits that can be ORed together, for example CBRD_LEFT | CBRD_TOP gives
	/// 0x3.
	/// </summary>
	public enum _CellBorders {
		CBRD_NONE = 0,
		CBRD_LEFT = 0x1,
		CBRD_TOP = 0x2,
		CBRD_RIGHT = 0x4,
		CBRD_BOTTOM = 0x8,
		/// <summary>
		/// 0xf is the OR of all four side bits, 0x1 + 0x2 + 0x4 + 0x8.
		/// </summary>
		CBRD_ALL = 0xf
	}
	#endregion
}
