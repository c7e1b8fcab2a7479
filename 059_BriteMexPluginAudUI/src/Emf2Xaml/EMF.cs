/*
 * Fixed-layout EMF structures, each read field by field from a BinaryReader in constructor order.
 * Building one advances the reader by exactly the structure's size, so the reader must already sit
 * at the structure's start. Each ToString gives a compact text form of the fields.
 */
using System;
using ValdaVan.Modules.Common.EmfSymbols.Convert;
using System.IO;
using System.Drawing.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI.Emf2Xaml {
	// Generic class (structure)
	public class RectL {
		public Int32 Left;
		public Int32 Top;
		public Int32 Right;
		public Int32 Bottom;

		/// <summary>
		/// Reads four 32-bit integers (16 bytes) in the order Left, Top, Right, Bottom. No check is
		/// made that Right is at least Left.
		/// </summary>
		public RectL(BinaryReader EMFBinaryReader) {
			Left = EMFBinaryReader.ReadInt32();
			Top = EMFBinaryReader.ReadInt32();
			Right = EMFBinaryReader.ReadInt32();
			Bottom = EMFBinaryReader.ReadInt32();
		}

		public override string ToString() {
			return Left + "," + Top + "," + Right + "," + Bottom;
		}
	} // RectL

	// Generic class (structure)
	public class SizeL {
		public Int32 cx;
		public Int32 cy;

		public SizeL(BinaryReader EMFBinaryReader) {
			cx = EMFBinaryReader.ReadInt32();
			cy = EMFBinaryReader.ReadInt32();
		}

		public override string ToString() {
			return cx + "," + cy;
		}
	} // SizeL

	// Generic class (structure)
	public class PointS {
		public short x;
		public short y;
		/// <summary>
		/// Reads two signed 16-bit values (4 bytes), so 0xFFFF reads as -1.
		/// </summary>
		public PointS(BinaryReader EMFBinaryReader) {
			x = EMFBinaryReader.ReadInt16();
			y = EMFBinaryReader.ReadInt16();
		}

		public override string ToString() {
			return x + "," + y;
		}
	} // PointS

	// Generic class (structure)
	public class PointL {
		public Int32 x;
		public Int32 y;

		public PointL(BinaryReader EMFBinaryReader) {
			x = EMFBinaryReader.ReadInt32();
			y = EMFBinaryReader.ReadInt32();
		}

		public override string ToString() {
			return x + "," + y;
		}
	} // PointL

	public class LogBrushEx {
		public Int32 brushStyle;
		public Int32 color;
		public Int32 brushHatch;

		/// <summary>
		/// Reads 12 bytes: style, color and hatch, each a 32-bit integer.
		/// </summary>
		public LogBrushEx(BinaryReader EMFBinaryReader) {
			brushStyle = EMFBinaryReader.ReadInt32();
			color = EMFBinaryReader.ReadInt32();
			brushHatch = EMFBinaryReader.ReadInt32();
		}
		private BrushStyle BrushStyle => (BrushStyle)brushStyle;

		public override string ToString() {
			// The color prints as hex without padding, so 0xFF gives "#FF". A style value outside
			// the BrushStyle enum prints as its number.
			return $" style: {BrushStyle} ;Color #{color:X}; Hatch {brushHatch}";
		}
	} // LogBrushEx

	public class XForm {
		public float M11;
		public float M12;
		public float M21;
		public float M22;
		public float Dx;
		public float Dy;

		/// <summary>
		/// Reads six 32-bit floats (24 bytes) in the EMF XFORM affine matrix order: M11, M12, M21,
		/// M22, then the translation Dx, Dy.
		/// </summary>
		public XForm(BinaryReader EMFBinaryReader) {
			M11 = EMFBinaryReader.ReadSingle();
			M12 = EMFBinaryReader.ReadSingle();
			M21 = EMFBinaryReader.ReadSingle();
			M22 = EMFBinaryReader.ReadSingle();
			Dx = EMFBinaryReader.ReadSingle();
			Dy = EMFBinaryReader.ReadSingle();
		}

		public override string ToString() {
			// Formats with the en-US culture so each value uses a period as its decimal mark. For
			// example, 1.5 stays "1.5" where the current culture would write "1,5", which keeps
			// the comma separators unambiguous.
			return " (" + M11.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "," +
								   M12.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "," +
								   M21.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "," +
								   M22.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "," +
								   Dx.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + "," +
								   Dy.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + ")";
		}
	} // XForm

	public class LogPenEx {
		public Int32 penStyle;
		public UInt32 width;
		public UInt32 brushStyle;
		public UInt32 colorRef;
		public UInt32 brushHatch;
		public UInt32 numStyleEntries;

		/// <summary>
		/// Reads only the fixed 24-byte part and leaves the reader just after numStyleEntries.
		/// </summary>
		public LogPenEx(BinaryReader EMFBinaryReader) {
			penStyle = EMFBinaryReader.ReadInt32();
			width = EMFBinaryReader.ReadUInt32();
			brushStyle = EMFBinaryReader.ReadUInt32();
			colorRef = EMFBinaryReader.ReadUInt32();
			brushHatch = EMFBinaryReader.ReadUInt32();
			numStyleEntries = EMFBinaryReader.ReadUInt32();
		}

		private PenStyle PenStyle => (PenStyle) penStyle;

		private BrushStyle BrushStyle => (BrushStyle) brushStyle;

		public override string ToString() {
			return $" (PenStyle:{this.PenStyle}, Width:{width}, BrushStyle:{this.BrushStyle}, ColorRef:{colorRef:X}, BrushHatch:{brushHatch},NumStyleEntries:{numStyleEntries})";
		}
	} // LogPenEx
} // namespace BriteMex.Plugin.Aud.UI.Emf2Xaml
