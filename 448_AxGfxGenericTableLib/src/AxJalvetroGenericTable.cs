/*
 * Wraps an ActiveX table control so Windows Forms can host it. The AxHost base creates the COM
 * object from its class id, and AttachInterfaces casts that object to IGenericTable and stores it
 * in the ocx field. Every property and method below forwards to that field, but only after
 * checking that it is set. Color properties convert between System.Drawing.Color and the unsigned
 * OLE color the COM interface uses, and per-cell values are reached through get_/set_ method pairs
 * that take a column and a row. CreateSink connects a multicaster to the control's event interface
 * so that its notifications can reach the two .NET events, and DetachSink releases that
 * connection.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using AxHost = System.Windows.Forms.AxHost;


namespace AxGfxGenericTableLib
{
	/// <summary>
	/// DefaultEvent makes ChangeEvent the handler the designer wires up on double-click. The Clsid
	/// attribute and the constructor argument carry the same class id, and AxHost uses it to create
	/// the hosted object.
	/// </summary>
	[DefaultEvent("ChangeEvent")]
	[DesignTimeVisible(true)]
	[AxHost.Clsid("{b20b719e-7c09-4b71-87a6-5aae57f086a4}")]
	public class AxJalvetroGenericTable : AxHost
	{
		/// <summary>
		/// Typed view of the hosted object. It is null until AttachInterfaces succeeds, and it
		/// stays null if the cast there fails; every member below then throws
		/// InvalidActiveXStateException instead of calling into COM.
		/// </summary>
		private GfxGenericTableLib.IGenericTable ocx;
		/// <summary>
		/// Event sink created in CreateSink with a reference back to this control. It is the object
		/// handed to the connection point to receive _IGenericTableEvents calls.
		/// </summary>
		private AxJalvetroGenericTableEventMulticaster eventMulticaster;
		/// <summary>
		/// Connection handle returned when CreateSink succeeds, and the object DetachSink
		/// disconnects. It remains null if CreateSink threw.
		/// </summary>
		private AxHost.ConnectionPointCookie cookie;
		
		/// <summary>
		/// Passes the class id to AxHost as a string, the form its constructor expects. No
		/// interface is attached yet, so members cannot be used until the base class has created
		/// the object and called AttachInterfaces.
		/// </summary>
		public AxJalvetroGenericTable() : base("b20b719e-7c09-4b71-87a6-5aae57f086a4")
		{
		}
		
		/// <summary>
		/// Hidden serialization keeps the designer from writing these properties into generated
		/// code, so values have to be set in code once the control exists. DispId ties each
		/// property to its member on the COM dispatch interface, and ComAliasName records the
		/// unsigned OLE color type that lies behind the Color.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(2)]
		[ComAliasName("System.UInt32")]
		public virtual System.Drawing.Color AltBkColor
		{
			get
			{
				// Guard repeated in every member: before attachment, or after a failed one, access
				// throws and reports the member name and whether it was a get, a set or a method
				// call.
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("AltBkColor",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				// OLE colors are COLORREF values in BGR byte order, so 0x000000FF converts to red
				// and 0x00FF0000 to blue; system-color indexes come back as the matching system
				// colors.
				return AxHost.GetColorFromOleColor(ocx.AltBkColor);
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("AltBkColor",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				// Reverse conversion through the OLE color translator, so Color.Red is sent as
				// 0x000000FF. A known system color is sent as its system-color index rather than
				// as RGB.
				ocx.AltBkColor = AxHost.GetOleColorFromColor(value);
			}
		}
		
		/// <summary>
		/// Same get, convert and set path as AltBkColor, using dispatch id 3.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(3)]
		[ComAliasName("System.UInt32")]
		public virtual System.Drawing.Color BgColor
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("BgColor",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return AxHost.GetColorFromOleColor(ocx.BgColor);
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("BgColor",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.BgColor = AxHost.GetOleColorFromColor(value);
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(4)]
		public virtual int Border
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("Border",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				// The int passes through unchanged in both directions; this wrapper applies no
				// range check, so any limits are up to the control.
				return ocx.Border;
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("Border",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.Border = value;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(5)]
		[ComAliasName("System.UInt32")]
		public virtual System.Drawing.Color BorderColor
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("BorderColor",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return AxHost.GetColorFromOleColor(ocx.BorderColor);
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("BorderColor",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.BorderColor = AxHost.GetOleColorFromColor(value);
			}
		}
		
		/// <summary>
		/// Forwarded as is; this wrapper does not validate the count or relate it to the col and
		/// row arguments of the per-cell methods.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(21)]
		public virtual int ColCount
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("ColCount",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.ColCount;
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("ColCount",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.ColCount = value;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(22)]
		public virtual bool Editable
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("Editable",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.Editable;
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("Editable",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.Editable = value;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(23)]
		public virtual string FontFace
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("FontFace",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				// Strings cross the COM boundary unchanged, and a null set here is passed on as
				// null.
				return ocx.FontFace;
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("FontFace",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.FontFace = value;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(24)]
		public virtual int FontSize
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("FontSize",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.FontSize;
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("FontSize",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.FontSize = value;
			}
		}
		
		/// <summary>
		/// The TAlignH value from GraphicElementLib is passed straight through without mapping, so
		/// the control receives the same enum value the caller supplies.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(25)]
		public virtual GraphicElementLib.TAlignH HorzAlignment
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("HorzAlignment",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.HorzAlignment;
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("HorzAlignment",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.HorzAlignment = value;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(26)]
		public virtual int InnerBorders
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("InnerBorders",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.InnerBorders;
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("InnerBorders",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.InnerBorders = value;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(27)]
		public virtual int LargeFontSize
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("LargeFontSize",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.LargeFontSize;
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("LargeFontSize",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.LargeFontSize = value;
			}
		}
		
		/// <summary>
		/// Forwarded like ColCount, with no validation in this wrapper.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(28)]
		public virtual int RowCount
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("RowCount",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.RowCount;
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("RowCount",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.RowCount = value;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(29)]
		public virtual bool Selectable
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("Selectable",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.Selectable;
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("Selectable",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.Selectable = value;
			}
		}
		
		/// <summary>
		/// Text color uses the same Color-to-OLE conversion as the other color properties, e.g.
		/// Color.Red is sent as 0x000000FF.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(30)]
		[ComAliasName("System.UInt32")]
		public virtual System.Drawing.Color TextColor
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("TextColor",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return AxHost.GetColorFromOleColor(ocx.TextColor);
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("TextColor",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.TextColor = AxHost.GetOleColorFromColor(value);
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(31)]
		public virtual GraphicElementLib.TAlignV VertAlignment
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("VertAlignment",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.VertAlignment;
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("VertAlignment",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.VertAlignment = value;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DispId(32)]
		public virtual int ComboTextSize
		{
			get
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("ComboTextSize",
						AxHost.ActiveXInvokeKind.PropertyGet);
				}
				return ocx.ComboTextSize;
			}
			set
			{
				if (ocx == null)
				{
					 throw new AxHost.InvalidActiveXStateException("ComboTextSize",
						AxHost.ActiveXInvokeKind.PropertySet);
				}
				ocx.ComboTextSize = value;
			}
		}
		
		/// <summary>
		/// Backing delegate for ChangeEvent. The explicit add and remove combine delegates into
		/// this field, so a handler added twice runs twice, and a remove takes off only the last
		/// matching instance.
		/// </summary>
		private _IGenericTableEvents_ChangeEventEventHandler ChangeEventEvent;
		public event _IGenericTableEvents_ChangeEventEventHandler ChangeEvent
		{
			// Combining with a null field yields just the new handler, so the first add needs no
			// special case.
			add { ChangeEventEvent = (_IGenericTableEvents_ChangeEventEventHandler) System.Delegate.Combine(ChangeEventEvent, value); }
			remove { ChangeEventEvent = (_IGenericTableEvents_ChangeEventEventHandler) System.Delegate.Remove(ChangeEventEvent, value); }
		}
		
		/// <summary>
		/// Backing delegate for ComboBoxChangeEvent, managed in the same way as ChangeEventEvent.
		/// </summary>
		private _IGenericTableEvents_ComboBoxChangeEventEventHandler ComboBoxChangeEventEvent;
		public event _IGenericTableEvents_ComboBoxChangeEventEventHandler ComboBoxChangeEvent
		{
			add { ComboBoxChangeEventEvent = (_IGenericTableEvents_ComboBoxChangeEventEventHandler) System.Delegate.Combine(ComboBoxChangeEventEvent, value); }
			remove { ComboBoxChangeEventEvent = (_IGenericTableEvents_ComboBoxChangeEventEventHandler) System.Delegate.Remove(ComboBoxChangeEventEvent, value); }
		}
		
		/// <summary>
		/// Cells are addressed column first and row second, the order that every per-cell member
		/// below uses. The line text is handed to the control without checks.
		/// </summary>
		public virtual void AddComboBoxLine(int col, int row, string newVal)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("AddComboBoxLine",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.AddComboBoxLine(col, row, newVal);
		}
		
		public virtual void ClearComboBox(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("ClearComboBox",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.ClearComboBox(col, row);
		}
		
		/// <summary>
		/// The getter converts the cell's OLE color to a Color, but set_CellAltColor takes the raw
		/// UInt32. A caller holding a Color can produce that value with
		/// (uint)ColorTranslator.ToOle(color), e.g. 0x000000FF for red.
		/// </summary>
		public virtual System.Drawing.Color get_CellAltColor(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellAltColor",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			uint oleColor;
			oleColor = ocx.get_CellAltColor(col, row);
			return AxHost.GetColorFromOleColor(oleColor);
		}
		
		/// <summary>
		/// No conversion happens here: pVal reaches the control exactly as given, in BGR byte
		/// order.
		/// </summary>
		public virtual void set_CellAltColor(int col, int row, System.UInt32 pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellAltColor",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellAltColor(col, row, pVal);
		}
		
		/// <summary>
		/// Returns the control's int unchanged; what the number refers to is defined by the
		/// control, not by this wrapper.
		/// </summary>
		public virtual int get_CellBitmap(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellBitmap",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			int pVal;
			pVal = ocx.get_CellBitmap(col, row);
			return pVal;
		}
		
		public virtual void set_CellBitmap(int col, int row, int pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellBitmap",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellBitmap(col, row, pVal);
		}
		
		/// <summary>
		/// Each per-cell getter follows the same path: check ocx, call the matching get_ method on
		/// the interface with col and row, and return its result without change.
		/// </summary>
		public virtual bool get_CellBold(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellBold",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool pVal;
			pVal = ocx.get_CellBold(col, row);
			return pVal;
		}
		
		/// <summary>
		/// Each per-cell setter checks ocx and forwards col, row and the value in the same order.
		/// The wrapper does not check bounds, so out-of-range cells are handled, or rejected, by
		/// the control.
		/// </summary>
		public virtual void set_CellBold(int col, int row, bool pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellBold",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellBold(col, row, pVal);
		}
		
		public virtual int get_CellBorder(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellBorder",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			int pVal;
			pVal = ocx.get_CellBorder(col, row);
			return pVal;
		}
		
		public virtual void set_CellBorder(int col, int row, int pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellBorder",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellBorder(col, row, pVal);
		}
		
		public virtual bool get_CellComboBox(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellComboBox",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool pVal;
			pVal = ocx.get_CellComboBox(col, row);
			return pVal;
		}
		
		public virtual void set_CellComboBox(int col, int row, bool pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellComboBox",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellComboBox(col, row, pVal);
		}
		
		public virtual bool get_CellEditable(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellEditable",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool pVal;
			pVal = ocx.get_CellEditable(col, row);
			return pVal;
		}
		
		public virtual void set_CellEditable(int col, int row, bool pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellEditable",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellEditable(col, row, pVal);
		}
		
		public virtual bool get_CellGrayed(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellGrayed",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool pVal;
			pVal = ocx.get_CellGrayed(col, row);
			return pVal;
		}
		
		public virtual void set_CellGrayed(int col, int row, bool pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellGrayed",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellGrayed(col, row, pVal);
		}
		
		/// <summary>
		/// Cell height and width are plain ints passed through both ways; no unit conversion
		/// happens in this wrapper.
		/// </summary>
		public virtual int get_CellHeight(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellHeight",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			int pVal;
			pVal = ocx.get_CellHeight(col, row);
			return pVal;
		}
		
		public virtual void set_CellHeight(int col, int row, int pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellHeight",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellHeight(col, row, pVal);
		}
		
		/// <summary>
		/// Per-cell alignment uses the same GraphicElementLib enums as the table-wide HorzAlignment
		/// and VertAlignment properties.
		/// </summary>
		public virtual GraphicElementLib.TAlignH get_CellHorzAlign(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellHorzAlign",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			GraphicElementLib.TAlignH pVal;
			pVal = ocx.get_CellHorzAlign(col, row);
			return pVal;
		}
		
		public virtual void set_CellHorzAlign(int col, int row, GraphicElementLib.TAlignH pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellHorzAlign",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellHorzAlign(col, row, pVal);
		}
		
		public virtual bool get_CellLargeFont(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellLargeFont",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool pVal;
			pVal = ocx.get_CellLargeFont(col, row);
			return pVal;
		}
		
		public virtual void set_CellLargeFont(int col, int row, bool pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellLargeFont",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellLargeFont(col, row, pVal);
		}
		
		public virtual bool get_CellSymbol(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellSymbol",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool pVal;
			pVal = ocx.get_CellSymbol(col, row);
			return pVal;
		}
		
		public virtual void set_CellSymbol(int col, int row, bool pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellSymbol",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellSymbol(col, row, pVal);
		}
		
		/// <summary>
		/// Returns the string the interop layer produced from the COM call, without trimming or a
		/// null substitute.
		/// </summary>
		public virtual string get_CellText(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellText",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			string pVal;
			pVal = ocx.get_CellText(col, row);
			return pVal;
		}
		
		public virtual void set_CellText(int col, int row, string pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellText",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellText(col, row, pVal);
		}
		
		public virtual GraphicElementLib.TAlignV get_CellVertAlign(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellVertAlign",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			GraphicElementLib.TAlignV pVal;
			pVal = ocx.get_CellVertAlign(col, row);
			return pVal;
		}
		
		public virtual void set_CellVertAlign(int col, int row, GraphicElementLib.TAlignV pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellVertAlign",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellVertAlign(col, row, pVal);
		}
		
		public virtual int get_CellWidth(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellWidth",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			int pVal;
			pVal = ocx.get_CellWidth(col, row);
			return pVal;
		}
		
		public virtual void set_CellWidth(int col, int row, int pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellWidth",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellWidth(col, row, pVal);
		}
		
		/// <summary>
		/// The index travels as a plain int both ways; no bounds are checked against the lines
		/// added with AddComboBoxLine.
		/// </summary>
		public virtual int get_ComboSelectIndex(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_ComboSelectIndex",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			int pVal;
			pVal = ocx.get_ComboSelectIndex(col, row);
			return pVal;
		}
		
		public virtual void set_ComboSelectIndex(int col, int row, int pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_ComboSelectIndex",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_ComboSelectIndex(col, row, pVal);
		}
		
		/// <summary>
		/// Only forwards the cell coordinates; whatever selection state results is kept inside the
		/// control.
		/// </summary>
		public virtual void SetCellSelected(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("SetCellSelected",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.SetCellSelected(col, row);
		}
		
		/// <summary>
		/// The object reference comes back exactly as the interop layer returned it, with no
		/// wrapping in a .NET control.
		/// </summary>
		public virtual object get_CellActiveX(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellActiveX",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			object ppAXControl;
			ppAXControl = ocx.get_CellActiveX(col, row);
			return ppAXControl;
		}
		
		/// <summary>
		/// The object passed in is handed to the control unchanged; this wrapper keeps no reference
		/// to it.
		/// </summary>
		public virtual void set_CellActiveX(int col, int row, object ppAXControl)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellActiveX",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellActiveX(col, row, ppAXControl);
		}
		
		/// <summary>
		/// The handle value travels as a plain int in both directions; this wrapper neither creates
		/// nor frees anything it refers to.
		/// </summary>
		public virtual int get_CellEMF(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellEMF",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			int pHEMF;
			pHEMF = ocx.get_CellEMF(col, row);
			return pHEMF;
		}
		
		public virtual void set_CellEMF(int col, int row, int pHEMF)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellEMF",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellEMF(col, row, pHEMF);
		}
		
		public virtual bool get_CellOverstrike(int col, int row)
		{
			if (ocx == null)
			{
				 throw new AxHost.InvalidActiveXStateException("get_CellOverstrike",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			bool pVal;
			pVal = ocx.get_CellOverstrike(col, row);
			return pVal;
		}
		
		public virtual void set_CellOverstrike(int col, int row, bool pVal)
		{
			if (ocx == null)
			{
				throw new AxHost.InvalidActiveXStateException("set_CellOverstrike",
					AxHost.ActiveXInvokeKind.MethodInvoke);
			}
			ocx.set_CellOverstrike(col, row, pVal);
		}
		
		/// <summary>
		/// Connects the control's outgoing _IGenericTableEvents interface to the multicaster. It
		/// reads ocx, so it depends on AttachInterfaces having stored the interface. If ocx is
		/// null, or the object has no connection point for that interface, the exception is
		/// discarded, cookie stays null, and neither .NET event ever fires.
		/// </summary>
		protected override void CreateSink()
		{
			try
			{
				// The multicaster receives this control so that it can route incoming COM calls
				// back to it.
				eventMulticaster = new AxJalvetroGenericTableEventMulticaster(this);
				// Advising the connection point is what starts delivery; the returned cookie is
				// kept so DetachSink can undo it.
				cookie = new AxHost.ConnectionPointCookie(ocx, 
					eventMulticaster, typeof(GfxGenericTableLib._IGenericTableEvents));
			}
			catch( Exception )
			{
			}
		}

		
		/// <summary>
		/// Ends event delivery by disconnecting the cookie. When CreateSink failed, cookie is null,
		/// and the resulting exception is caught along with any Disconnect failure, so detaching
		/// does not propagate errors to AxHost.
		/// </summary>
		protected override void DetachSink()
		{
			try
			{
				cookie.Disconnect();
			}
			catch( Exception )
			{
			}
		}

		
		/// <summary>
		/// Stores the typed interface that every property and method depends on.
		/// </summary>
		protected override void AttachInterfaces()
		{
			try
			{
				// GetOcx returns the hosted COM object; the cast throws if that object does not
				// implement IGenericTable. The catch then leaves ocx null, so later calls fail
				// through the InvalidActiveXStateException guards rather than here.
				ocx = (GfxGenericTableLib.IGenericTable) GetOcx();
			}
			catch(Exception)
			{
			}
		}
		
		/// <summary>
		/// Internal so that other types in this assembly can raise ChangeEvent on this control;
		/// handlers are called synchronously with the sender and arguments exactly as given.
		/// </summary>
		internal void RaiseOnChangeEvent(object sender, _IGenericTableEvents_ChangeEventEvent e)
		{
			// With no subscribers the notification is dropped, which avoids invoking a null
			// delegate.
			if (ChangeEventEvent != null) {
				ChangeEventEvent(sender, e);
			}
		}
		
		/// <summary>
		/// Raises ComboBoxChangeEvent in the same way as RaiseOnChangeEvent, dropping the call when
		/// there are no handlers.
		/// </summary>
		internal void RaiseOnComboBoxChangeEvent(object sender, _IGenericTableEvents_ComboBoxChangeEventEvent e)
		{
			if (ComboBoxChangeEventEvent != null) {
				ComboBoxChangeEventEvent(sender, e);
			}
		}
	}

		/// <summary>
		/// Argument object for ChangeEvent, carrying the column and row of the affected cell. It
		/// does not derive from EventArgs.
		/// </summary>
		public class _IGenericTableEvents_ChangeEventEvent 
		{
			/// <summary>
			/// Public mutable fields, so a handler can overwrite them, and every later handler in
			/// the same invocation list sees the change.
			/// </summary>
			public int col;
			public int row;
			
			/// <summary>
			/// Takes the column before the row, matching the argument order of the per-cell
			/// methods.
			/// </summary>
			public _IGenericTableEvents_ChangeEventEvent(int col, int row)
			{
				this.col = col;
				this.row = row;
			}
		}
}
