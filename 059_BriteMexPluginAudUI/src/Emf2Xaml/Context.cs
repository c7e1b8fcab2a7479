/*
 * Holds the mutable state of one EMF-to-WPF conversion. This includes the reader over the
 * metafile, an integer-keyed object table, the target canvas, the current brush, pen, font and
 * text color, and the path being built. The constructor fills RecordMap so that each listed record
 * type resolves to a handler object. SubstituteColor recolors drawing colors; by default white
 * becomes transparent and black becomes green.
 */
using System;
using ValdaVan.Modules.Common.EmfSymbols.Convert;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;

namespace BriteMex.Plugin.Aud.UI.Emf2Xaml {
	
	public class Context {
		/// <summary>
		/// Integer-keyed object table, kept sorted by key. SortedList.Add throws on a duplicate
		/// key, while the indexer overwrites the old entry.
		/// </summary>
		public SortedList<int, Object> ObjectList = new SortedList<int, Object>();
		public BinaryReader EMFBinaryReader;
		public Size scale;
		public Color transparentColor = Colors.White;
		public Color colorToReplace = Colors.Black;
		public Color symbolColor = Colors.Green;

		public Canvas canvas;
		public Brush brush;
		public Pen pen;
		public System.Windows.Shapes.Path currentPath;   // the currentPath that is being accumulated
		private bool isCurrentPathOpen;  // is the current path open or closed

		/// <summary>
		/// Reports open only while a path exists. When currentPath is null this returns false even
		/// if the flag was set true, so setting the flag alone never makes a path open.
		/// </summary>
		public bool IsCurrentPathOpen {
			get { return currentPath != null && isCurrentPathOpen; }
			set { isCurrentPathOpen = value; }
		}

		public FontParam font;

		public Color TextColor;

		public class FontParam {
			public double height;
			public string FontFamilyName;
		} // FontParam

		// Maps each EMF record type to the EMFRecord that handles it.
		public SortedList<EMFRecordType, EMFRecord> RecordMap;

		public EMFRecord Record = new EMFRecord();

		public Context() {
		    EMF_NotImpl notImpl = new EMF_NotImpl();
		    // Record types with no dedicated handler all share the single notImpl instance, so any
		    // state that object holds is shared across all of those types.
		    RecordMap = new SortedList<EMFRecordType, EMFRecord> {
				{EMFRecordType.EMR_SELECTOBJECT, new EMR_SELECTOBJECT()},
			
				{EMFRecordType.EMR_POLYGON16, new EMR_POLYGON16()},
				{EMFRecordType.EMR_POLYBEZIER16, new EMR_POLYBEZIER16()},
				{EMFRecordType.EMR_POLYBEZIERTO16, new EMR_POLYBEZIERTO16()},
				{EMFRecordType.EMR_POLYLINE16, new EMR_POLYLINE16()},
				{EMFRecordType.EMR_POLYLINETO16, new EMR_POLYLINETO16()},
				{EMFRecordType.EMR_LINETO, new EMR_LINETO()},
				{EMFRecordType.EMR_BEGINPATH, new EMR_BEGINPATH()},
				{EMFRecordType.EMR_ENDPATH, new EMR_ENDPATH()},
				{EMFRecordType.EMR_MOVETOEX, new EMR_MOVETOEX()},
				{EMFRecordType.EMR_FILLPATH, new EMR_FILLPATH()},
				{EMFRecordType.EMR_CLOSEFIGURE, new EMR_CLOSEFIGURE()},
				{EMFRecordType.EMR_STROKEPATH, new EMR_STROKEPATH()},
				{EMFRecordType.EMR_CREATEBRUSHINDIRECT, new EMR_CREATEBRUSHINDIRECT()},
				{EMFRecordType.EMR_MODIFYWORLDTRANSFORM, new EMR_MODIFYWORLDTRANSFORM()},
				{EMFRecordType.EMR_HEADER, new EMR_HEADER()},
								
				{EMFRecordType.EMR_EXTCREATEPEN, new EMR_EXTCREATEPEN()},
				{EMFRecordType.EMR_EXTCREATEFONTINDIRECTW, new EMR_EXTCREATEFONTINDIRECTW()},
				{EMFRecordType.EMR_EXTTEXTOUTW, new EMR_EXTTEXTOUTW()}, //WARNING MEMORY INTENSIVE
				{EMFRecordType.EMR_SETTEXTCOLOR, new EMR_SETTEXTCOLOR()},
				{EMFRecordType.EMR_SETTEXTALIGN, new EMR_SETTEXTALIGN()},
														 
				{EMFRecordType.EMR_COMMENT, notImpl},
				{EMFRecordType.EMR_SAVEDC, notImpl},
				{EMFRecordType.EMR_SETICMMODE, notImpl},
				{EMFRecordType.EMR_SETBKMODE, notImpl},
				{EMFRecordType.EMR_SETMITERLIMIT, notImpl},
				{EMFRecordType.EMR_DELETEOBJECT, notImpl},
				{EMFRecordType.EMR_BITBLT, notImpl},
				{EMFRecordType.EMR_RESTOREDC, notImpl},
				{EMFRecordType.EMR_EOF, notImpl},
				{EMFRecordType.EMR_SETPOLYFILLMODE, notImpl},
				{EMFRecordType.EMR_INTERSECTCLIPRECT, notImpl},
				{EMFRecordType.EMR_SELECTCLIPPATH, notImpl},
			};
		}


		/// <summary>
		/// transparentColor is checked first, so if it equals colorToReplace the result is
		/// Transparent, not symbolColor. With the defaults, White gives Transparent, Black gives
		/// Green, and any other color, such as Red, passes through unchanged.
		/// </summary>
		public Color SubstituteColor(Color color) {
		    if (color == transparentColor) {
                return Colors.Transparent;
            }
            
            if (color == colorToReplace) {
                return symbolColor;
            }
            return color;
			
		}
        /// <summary>
        /// Builds a new SolidColorBrush on each call, so repeated calls return distinct brush
        /// objects.
        /// </summary>
        public Brush GetSubstitudedBrush(Color color) {
            return new SolidColorBrush(SubstituteColor(color));
        }
	}

	
}
