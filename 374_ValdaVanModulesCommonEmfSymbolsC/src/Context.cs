/*
 * Holds the shared state that record handlers read and write while one EMF stream becomes a WPF
 * Canvas. The converter makes one Context per stream. The header record creates the canvas, create
 * records fill ObjectList, SELECTOBJECT copies entries into pen, brush and font, and drawing
 * records use those to style shapes. Colors pass through SubstituteColor, so one source color
 * turns transparent and another becomes the symbol color.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public class Context
	{
		/// <summary>
		/// Built from symbolColor on its first read and kept afterwards, so changing symbolColor
		/// after that first read does not change this brush.
		/// </summary>
		private SolidColorBrush _symbolColorBrushCached = null;
		public SolidColorBrush SymbolColorBrush
		{
			get
			{
				if (_symbolColorBrushCached == null)
					_symbolColorBrushCached = new SolidColorBrush(symbolColor);
				return _symbolColorBrushCached;
			}
		}

		public BinaryReader EMFBinaryReader;
 
		public Color transparentColor = Colors.White;
		public Color colorToReplace = Colors.Black;
		public Color symbolColor = Colors.Green;

		public class FontParam
		{
			public double height;
			public String FontFamilyName;
		}
	 
		/// <summary>
		/// Keyed by EMF object index and holding Pen, Brush or FontParam values; creating an object
		/// at an index already in use replaces the old entry.
		/// </summary>
		public SortedList<int, Object> ObjectList = new SortedList<int, object>(); 
		/// <summary>
		/// Set by the world-transform record. Until then it is (0,0), so scaled coordinates and pen
		/// widths come out as 0.
		/// </summary>
		public Size scale;
		public Canvas canvas;
		public Brush brush;
		public Pen pen;
		public System.Windows.Shapes.Path currentPath;
		private bool isCurrentPathOpen;

		public bool IsCurrentPathOpen
		{
			get { return (currentPath != null && isCurrentPathOpen); }
			set { isCurrentPathOpen = value; }
		}

		public FontParam font;
		public Color TextColor;
		public EMFRecord Record = new EMFRecord();
		public SortedList<EMFRecordType, EMFRecord> RecordMap; 
		public Context()
		{
			var nullObj = new EMF_NotImpl();
			// Each supported type maps to one handler instance that is reused for every record of
			// that type. The no-op types share one EMF_NotImpl instance, and any type missing here
			// makes TopInterpret throw.
			RecordMap = new SortedList<EMFRecordType, EMFRecord> {
				{ EMFRecordType.EMR_SELECTOBJECT,  new EMR_SELECTOBJECT() },
				{ EMFRecordType.EMR_POLYGON16, new EMR_POLYGON16() },
				{ EMFRecordType.EMR_POLYBEZIER16, new EMR_POLYBEZIER16() },
				{ EMFRecordType.EMR_POLYBEZIERTO16, new EMR_POLYBEZIERTO16() },
				{ EMFRecordType.EMR_POLYLINE16,  new EMR_POLYLINE16() },
				{ EMFRecordType.EMR_POLYLINETO16, new EMR_POLYLINETO16() },
				{ EMFRecordType.EMR_LINETO,  new EMR_LINETO() },
				{ EMFRecordType.EMR_BEGINPATH, new EMR_BEGINPATH() },
				{ EMFRecordType.EMR_ENDPATH, new EMR_ENDPATH() },
				{ EMFRecordType.EMR_MOVETOEX, new EMR_MOVETOEX() },
				{ EMFRecordType.EMR_FILLPATH, new EMR_FILLPATH() },
				{ EMFRecordType.EMR_CLOSEFIGURE, new EMR_CLOSEFIGURE() },
				{ EMFRecordType.EMR_STROKEPATH, new EMR_STROKEPATH() },
				{ EMFRecordType.EMR_CREATEBRUSHINDIRECT, new EMR_CREATEBRUSHINDIRECT() },
				{ EMFRecordType.EMR_MODIFYWORLDTRANSFORM, new EMR_MODIFYWORLDTRANSFORM() },
				{ EMFRecordType.EMR_HEADER, new EMR_HEADER() },
				{ EMFRecordType.EMR_EXTCREATEPEN, new EMR_EXTCREATEPEN() },
				{ EMFRecordType.EMR_EXTCREATEFONTINDIRECTW, new EMR_EXTCREATEFONTINDIRECTW() },
				{ EMFRecordType.EMR_EXTTEXTOUTW, new EMR_EXTTEXTOUTW() },
				{ EMFRecordType.EMR_SETTEXTCOLOR, new EMR_SETTEXTCOLOR() },
				{ EMFRecordType.EMR_SETTEXTALIGN, new EMR_SETTEXTALIGN() },
				{ EMFRecordType.EMR_COMMENT, nullObj },
				{ EMFRecordType.EMR_SAVEDC, nullObj },
				{ EMFRecordType.EMR_SETICMMODE,  nullObj },
				{ EMFRecordType.EMR_SETBKMODE, nullObj },
				{ EMFRecordType.EMR_SETMITERLIMIT, nullObj },
				{ EMFRecordType.EMR_DELETEOBJECT, nullObj },
				{ EMFRecordType.EMR_BITBLT, nullObj },
				{ EMFRecordType.EMR_RESTOREDC, nullObj },
				{ EMFRecordType.EMR_EOF, nullObj },
				{ EMFRecordType.EMR_SETPOLYFILLMODE, nullObj },
				{ EMFRecordType.EMR_INTERSECTCLIPRECT, nullObj },
				{ EMFRecordType.EMR_SELECTCLIPPATH, nullObj}				
			};
		}

		public Color SubstituteColor(Color color)
		{
			// Order matters: when transparentColor and colorToReplace are equal, the color becomes
			// transparent, not symbolColor.
			if (color == transparentColor)
				return Colors.Transparent;
			else if (color == colorToReplace)
				return symbolColor;
			return color;
		}

		public Brush GetSubstitudedBrush(Color color)
		{
			var newcolor = SubstituteColor(color);
			// The cached brush is returned only when the incoming color already equals
			// symbolColor; any other color gets a fresh brush of its substituted color.
			if (color == symbolColor)
				return SymbolColorBrush;
			return new SolidColorBrush(newcolor);			
		}

		internal bool IsVisibleBrush(Brush brush)
		{
			var scb = brush as SolidColorBrush;
			if (scb != null)
				return (scb.Color.A != 0);
			return true;
		}
	}
}
