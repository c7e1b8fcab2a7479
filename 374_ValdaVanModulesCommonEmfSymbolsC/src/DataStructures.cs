namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  using System;
  using System.Globalization;
  using System.IO;
  using System.Text;

  #region General Purpose Objects
  /// <summary>
  /// The SizeL object specifies the width and height of a rectangle
  /// </summary>
  public class SizeL
  {
    /// <summary>
    /// A 32-bit signed integer that defines the horizontal extent of a rectangle.
    /// </summary>
    public int cx;
    /// <summary>
    /// A 32-bit signed integer that defines the vertical extent of a rectangle.
    /// </summary>
    public int cy;

    /// <summary>
    /// Constructor which reads the object from the EMFBinaryReader, 
    /// and keeps the EMFBinaryReader positioned at the next value to read
    /// </summary>
    /// <param name="EMFBinaryReader"></param>
    public SizeL(BinaryReader EMFBinaryReader)
    {
      // Width then height, each a signed 32-bit value, eight bytes in all.
      cx = EMFBinaryReader.ReadInt32();
      cy = EMFBinaryReader.ReadInt32();
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return string.Format("{0},{1}", this.cx, this.cy);
    }
  }

  /// <summary>
  /// PointS object defines a point, in logical units, represented by 16-bit 
  /// signed integer x and y coordinates, which are used in 
  /// an EMR_POLYLINE16, EMR_POLYLINETO16, EMR_POLYBEZIER16, 
  /// EMR_POLYBEZIERTO16, EMR_POLYGON16, EMR_POLYPOLYLINE16, and 
  /// EMR_POLYPOLYGON16 records.
  /// </summary>
  public class PointS
  {
    /// <summary>
    /// A 16-bit signed integer that defines a logical x-coordinate.
    /// </summary>
    public short x;

    /// <summary>
    /// A 16-bit signed integer that defines a logical y-coordinate.
    /// </summary>
    public short y;

    /// <summary>
    /// Constructor which reads the object from the EMFBinaryReader, 
    /// and keeps the EMFBinaryReader positioned at the next value to read
    /// </summary>
    /// <param name="EMFBinaryReader"></param>
    public PointS(BinaryReader EMFBinaryReader)
    {
      // Sixteen-bit signed reads, so every coordinate lies between -32768 and 32767.
      x = EMFBinaryReader.ReadInt16();
      y = EMFBinaryReader.ReadInt16();
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return string.Format("{0},{1}", x, y);
    }
  }

  /// <summary>
  /// PointL object defines a point, in logical units, represented by 32-bit 
  /// signed integer x and y coordinates, which are used in 
  /// EMR_SETVIEWPORTORGEX and EMR_SETWINDOWORGEX records.
  /// (not in EMF spec, but included as handy)
  /// </summary>
  public class PointL
  {
    /// <summary>
    /// A 32-bit signed integer that defines a logical x-coordinate.
    /// </summary>
    public int x;

    /// <summary>
    /// A 32-bit signed integer that defines a logical y-coordinate.
    /// </summary>
    public int y;

    /// <summary>
    /// Constructor which reads the object from the EMFBinaryReader, 
    /// and keeps the EMFBinaryReader positioned at the next value to read
    /// </summary>
    /// <param name="EMFBinaryReader"></param>
    public PointL(BinaryReader EMFBinaryReader)
    {
      x = EMFBinaryReader.ReadInt32();
      y = EMFBinaryReader.ReadInt32();
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return string.Format("{0},{1}", this.x, this.y);
    }
  }

  /// <summary>
  /// The LogBrushEx object specifies the style, color, and hatch of a brush. 
  /// This object is used in EMR_CREATEBRUSHINDIRECT and EMR_CREATEMONOBRUSH records.Note: This object can specify a brush that is not yet supported.
  /// </summary>
  public class LogBrushEx
  {
    /// <summary>
    /// A 32-bit unsigned integer that defines the brush style. 
    /// Possible values are from the BrushStyle enumeration.
    /// </summary>
    public int brushStyle; //UINT32

    /// <summary>
    /// A ColorRef object that defines the color of the brush. 
    /// If the brushStyle field is BS_DIBPATTERN or BS_DIBPATTERNPT, this field MUST be ignored. 
    /// If the brushStyle field is BS_NULL or BS_HOLLOW, this field SHOULD be ignored.
    /// </summary>
    public int color; //UINT32

    /// <summary>
    /// A 32-bit unsigned integer that defines the hatch style. If the brushStyle field is 
    /// BS_SOLID, BS_HOLLOW, BS_NULL, BS_DIBPATTERN, or BS_DIBPATTERNPT, this field MUST 
    /// be ignored. If the brushStyle field is BS_PATTERN or BS_INDEXED, this field defines a 
    /// bitmap index, and MUST specify one of the values from the BitmapIndex enumeration.
    /// If the brushStyle field is BS_HATCHED, this field defines a hatch pattern, and MUST 
    /// specify one of the values from the HatchStyle enumeration.
    /// </summary>
    public int brushHatch; //UINT32

    /// <summary>
    /// Constructor which reads the object from the EMFBinaryReader, 
    /// and keeps the EMFBinaryReader positioned at the next value to read
    /// </summary>
    /// <param name="EMFBinaryReader"></param>
    public LogBrushEx(BinaryReader EMFBinaryReader)
    {
      // Twelve bytes in order: style, colour, hatch. Values are read as signed even though the
      // format stores them unsigned, so high-bit values come out negative.
      this.brushStyle = EMFBinaryReader.ReadInt32();
      this.color = EMFBinaryReader.ReadInt32();
      this.brushHatch = EMFBinaryReader.ReadInt32();
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // The colour is printed in hexadecimal, so 0x00FF0000 shows as FF0000.
      return string.Format(" style: {0} ;Color #{1:X}; Hatch {2}", this.BrushStyle, this.color, this.brushHatch);
    }

    private BrushStyle BrushStyle { get { return (BrushStyle)this.brushStyle; } }
  }


  /// <summary>
  /// (SPECIFICATION MISSING)
  /// </summary>
  public class XForm
  {
    /// <summary>
    /// Elements of the XForm
    /// </summary>
    public float M11, M12, M21, M22, Dx, Dy;


    /// <summary>
    /// Constructor which reads the object from the EMFBinaryReader, 
    /// and keeps the EMFBinaryReader positioned at the next value to read
    /// </summary>
    /// <param name="EMFBinaryReader"></param>
    public XForm(BinaryReader EMFBinaryReader)
    {
      // Six floats in matrix order M11, M12, M21, M22, Dx, Dy, which is 24 bytes.
      this.M11 = EMFBinaryReader.ReadSingle();
      this.M12 = EMFBinaryReader.ReadSingle();
      this.M21 = EMFBinaryReader.ReadSingle();
      this.M22 = EMFBinaryReader.ReadSingle();
      this.Dx = EMFBinaryReader.ReadSingle();
      this.Dy = EMFBinaryReader.ReadSingle();
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      /* Note that for floating point conversion to be invariant, the 
       * culture MUST be set, as the default culture does not necessarily
       * use the decimal point "."
       */
      return string.Format(" ({0},{1},{2},{3},{4},{5})",
        this.M11.ToString(CultureInfo.CreateSpecificCulture("en-US")),
        this.M12.ToString(CultureInfo.CreateSpecificCulture("en-US")),
        this.M21.ToString(CultureInfo.CreateSpecificCulture("en-US")),
        this.M22.ToString(CultureInfo.CreateSpecificCulture("en-US")),
        this.Dx.ToString(CultureInfo.CreateSpecificCulture("en-US")),
        this.Dy.ToString(CultureInfo.CreateSpecificCulture("en-US"))
        );
    }

  }

  /// <summary>
  /// The LogPenEx object defines the pen style and brush attributes of a pen that 
  /// MAY be a geometric pen. 
  /// This object is used in EMR_EXTCREATEPEN records.
  /// </summary>
  public class LogPenEx
  {

    /// <summary>
    /// A PenStyle object that defines the pen style.
    /// </summary>
    public int penStyle;

    /// <summary>
    /// 4-byte unsigned integer
    /// </summary>
    public UInt32 width;

    /// <summary>
    /// 4-byte unsigned integer
    /// </summary>
    public UInt32 brushStyle;

    /// <summary>
    /// 4-byte unsigned integer
    /// </summary>
    public UInt32 colorRef;

    /// <summary>
    /// 4-byte unsigned integer
    /// </summary>
    public UInt32 brushHatch;

    /// <summary>
    /// 4-byte unsigned integer
    /// </summary>
    public UInt32 numStyleEntries;

    /// <summary>
    /// This class implements an object that defines the pen style 
    /// and brush attributes of a pen that MAY be a geometric pen.
    /// </summary>
    /// <param name="EMFBinaryReader">Reader to recover the data from</param>
    public LogPenEx(BinaryReader EMFBinaryReader)
    {
      // Six four-byte fields, 24 bytes in all. The style entries themselves are not read, so the
      // reader stops before any style array that follows.
      this.penStyle = EMFBinaryReader.ReadInt32();
      this.width = EMFBinaryReader.ReadUInt32();
      this.brushStyle = EMFBinaryReader.ReadUInt32();
      this.colorRef = EMFBinaryReader.ReadUInt32();
      this.brushHatch = EMFBinaryReader.ReadUInt32();
      this.numStyleEntries = EMFBinaryReader.ReadUInt32();
    }

    private PenStyle PenStyle { get { return (PenStyle)this.penStyle; } }

    private BrushStyle BrushStyle { get { return (BrushStyle)this.brushStyle; } }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return string.Format(" (PenStyle:{0}, Width:{1}, BrushStyle:{2}, ColorRef:{3:X}, BrushHatch:{4},NumStyleEntries:{5})",
        this.PenStyle, this.width, this.BrushStyle, this.colorRef, this.brushHatch, this.numStyleEntries);
    }
  }

  /// <summary>
  /// The LOGFONT object defines attributes of a logical font. 
  /// These attributes MUST be specified in logical units.
  /// </summary>
  public class LOGFONT
  {
    /// <summary>
    /// A 32-bit signed integer that defines the height, in logical units, of the font's character cell or character. 
    /// The character height value (also known as the em height) is the character cell height value minus the 
    /// internal-leading value. The font mapper interprets the value specified in the lfHeight member in the following manner.
    /// </summary>
    public Int32 LfHeight;

    /// <summary>
    /// A 32-bit signed integer that defines the average width, in logical units, of characters in the requested font. 
    /// If lfWidth is zero, the aspect ratio of the device is matched against the digitization aspect ratio of the 
    /// available fonts to find the closest match, determined by the absolute value of the difference.
    /// </summary>
    public Int32 lfWidth;

    /// <summary>
    /// A 32-bit signed integer that specifies the angle, in tenths of degrees, between the escapement vector and the x axis of the 
    /// device. The escapement vector is parallel to the baseline of a row of text.
    /// </summary>
    public Int32 lfEscapement;

    /// <summary>
    /// Not used; MUST be ignored.
    /// </summary>
    public Int32 lfOrientation;

    /// <summary>
    /// int; see LfWeightRaw for spec.
    /// </summary>
    public Int32 LfWeightRaw;

    /// <summary>
    /// A byte that specifies an italic font if set to true.
    /// </summary>
    public byte lfItalic;

    /// <summary>
    /// A byte that specifies an underlined font if set to true.
    /// </summary>
    public byte lfUnderline;

    /// <summary>
    /// A byte that specifies a strikeout font if set to true.
    /// </summary>
    public byte lfStrikeOut;

    /// <summary>
    /// byte; see LfCharSetRaw for spec
    /// </summary>
    public byte LfCharSetRaw;

    /// <summary>
    /// Values; see LfOutPrecisionRaw for spec.
    /// </summary>
    public byte LfOutPrecisionRaw;

    /// <summary>
    /// byte; <see cref="https://msdn.microsoft.com/en-us/library/cc231030.aspx"/>
    /// </summary>
    public byte LfClipPrecisionRaw;

    /// <summary>
    /// Values; see LfQualityRaw for spec
    /// </summary>
    public byte LfQualityRaw;

    /// <summary>
    /// An 8-bit unsigned integer that defines the pitch and family of the font. 
    /// This value MUST be constructed as specified in the following table.
    /// </summary>
    public byte LfPitchAndFamilyRaw;

    /// <summary>
    /// An array of 32 16-bit Unicode ([UNICODE]) values that specifies a null-terminated string that 
    /// contains the requested typeface name of the font. 
    /// If the high-order bit of TLgSysFnt.bHeight is one, then this field is not NULL-terminated.
    /// </summary>
    public string lfFaceName;

    /// <summary>
    /// Constructs a LOGFONT from the EMFBinaryReader
    /// </summary>
    /// <param name="emfBinaryReader">data source of the reader</param>
    public LOGFONT(BinaryReader emfBinaryReader)
    {
      // Field order and sizes follow the fixed LOGFONT layout: five 32-bit values, eight single
      // bytes, then a 32-character face name.
      LfHeight = emfBinaryReader.ReadInt32();
      lfWidth = emfBinaryReader.ReadInt32();
      lfEscapement = emfBinaryReader.ReadInt32();
      lfOrientation = emfBinaryReader.ReadInt32();
      LfWeightRaw = emfBinaryReader.ReadInt32();
      lfItalic = emfBinaryReader.ReadByte();
      lfUnderline = emfBinaryReader.ReadByte();
      lfStrikeOut = emfBinaryReader.ReadByte();
      LfCharSetRaw = emfBinaryReader.ReadByte();
      LfOutPrecisionRaw = emfBinaryReader.ReadByte();
      LfClipPrecisionRaw = emfBinaryReader.ReadByte();
      LfQualityRaw = emfBinaryReader.ReadByte();
      LfPitchAndFamilyRaw = emfBinaryReader.ReadByte();
      // The face name always takes 32 UTF-16 units (64 bytes) whatever its visible length, so
      // later fields stay aligned.
      lfFaceName = Converters.ReadCharsToString(emfBinaryReader, 32);
    }

    /// <summary>
    /// Gets the lf weight.
    /// </summary>
    public FontWeight LfWeight
    {
      get
      {
        // Plain casts keep values that match no enum member; they then print as numbers.
        return (FontWeight)this.LfWeightRaw;
      }
    }

    /// <summary>
    /// Gets the lf character set.
    /// </summary>
    public FontCharSet LfCharSet
    {
      get
      {
        return (FontCharSet)this.LfCharSetRaw;
      }
    }

    /// <summary>
    /// Gets the lf out precision.
    /// </summary>
    public FontPrecision LfOutPrecision
    {
      get
      {
        return (FontPrecision)this.LfOutPrecisionRaw;
      }
    }

    /// <summary>
    /// Gets the lf clip precision.
    /// </summary>
    public FontClipPrecision LfClipPrecision
    {
      get
      {
        return (FontClipPrecision)this.LfClipPrecisionRaw;
      }
    }

    /// <summary>
    /// Gets the lfQuality.
    /// </summary>
    public FontQuality LfQuality
    {
      get
      {
        return (FontQuality)this.LfQualityRaw;
      }
    }

    /// <summary>
    /// Gets the LfPitchAndFamily.
    /// </summary>
    public FontPitchAndFamily LfPitchAndFamily
    {
      get
      {
        return (FontPitchAndFamily)this.LfPitchAndFamilyRaw;
      }
    }


    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      var s = new StringBuilder();
      s.AppendFormat(" LfHeight: {0}", LfHeight);
      s.AppendFormat(" ,lfWidth: {0}", lfWidth);
      s.AppendFormat(" ,lfEscapement: {0}", lfEscapement);
      s.AppendFormat(" ,lfOrientation: {0}", lfOrientation);
      s.AppendFormat(" ,lfWeight: {0}", LfWeight);
      s.AppendFormat(" ,lfItalic: {0}", lfItalic);
      s.AppendFormat(" ,lfUnderline: {0}", lfUnderline);
      s.AppendFormat(" ,lfStrikeOut: {0}", lfStrikeOut);
      s.AppendFormat(" ,lfCharSet: {0}", LfCharSet);
      s.AppendFormat(" ,lfOutPrecision: {0}", LfOutPrecision);
      s.AppendFormat(" ,lfClipPrecision: {0}", LfClipPrecision);
      s.AppendFormat(" ,lfQuality: {0}", LfQuality);
      s.AppendFormat(" ,lfPitchAndFamily: {0}", LfPitchAndFamily);
      s.AppendFormat(" ,lfFaceName: \"{0}\"", lfFaceName);

      return s.ToString();
    }
  }

  /// <summary>
  /// The LogFontEx object specifies the attributes of a logical font along with extended attributes.
  /// </summary>
  public class LogFontEx
  {
    /// <summary>
    /// A LOGFONT object that specifies the basic attributes of the logical font.
    /// </summary>
    public LOGFONT logFont;

    /// <summary>
    /// An array of 64 16-bit Unicode ([UNICODE]) values that specifies a string representation for the font if it was 
    /// enumerated by using the EnumFontFamiliesOrExtExtended method. The string that MUST  be used as the key for this 
    /// font is the string specified by the fullName field, with the locale set to English United States 
    /// (as specified in [MSDN-LOCID-EN-US]). The fullName member MUST be null-terminated if the complete string does not 
    /// fit in this field.
    /// </summary>
    public string fullName; //==>WCHAR fullName[LF_FULLFACESIZE];

    /// <summary>
    /// An array of 32 16-bit Unicode ([UNICODE]) values that specifies the style of the font. Example strings for this field 
    /// include Regular, Bold, Italic, and BoldItalic. The style string that MUST be used as the key for this font is the 
    /// string specified by the style field, with the locale set to English United States (as specified in [MSDN-LOCID-EN-US]). 
    /// The style member MUST be null-terminated if the complete string does not fit in this field.
    /// </summary>
    public string style;//==>WCHAR style[LF_FACESIZE];

    /// <summary>
    /// An array of 32 16-bit Unicode ([UNICODE]) values that specifies the script of the font. Example strings for this field 
    /// include Logical, Arabic, Cyrillic, and Thai. The script that MUST be used as the key for this font is the string 
    /// specified by the style field, with the locale set to English United States (as specified in [MSDN-LOCID-EN-US]). 
    /// The script member MUST be null-terminated if the complete string does not fit in this field.
    /// </summary>
    public string script;//==>WCHAR script[LF_FACESIZE];

    /// <summary>
    /// Constructs a LogFontEx from the EMFBinaryReader
    /// </summary>
    /// <param name="EMFBinaryReader">data source of the reader</param>
    public LogFontEx(BinaryReader EMFBinaryReader)
    {
      this.logFont = new LOGFONT(EMFBinaryReader);
      // Fixed widths of 64, 32 and 32 characters must be kept so the stream position stays in step
      // with the record layout.
      this.fullName = Converters.ReadCharsToString(EMFBinaryReader, 64);
      this.style = Converters.ReadCharsToString(EMFBinaryReader, 32);
      this.script = Converters.ReadCharsToString(EMFBinaryReader, 32);
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return string.Format("LogFont:({0}), fullName:\"{1}\", style:\"{2}\", script:\"{3}\"",
        this.logFont, this.fullName, this.style, this.script);
    }
  }

  /// <summary>
  /// The LogFontExDv object specifies extended font information, including information about the axes (an axis is a font 
  /// attribute that has a range of possible values) of the font.
  /// </summary>
  public class LogFontExDv
  {
    /// <summary>
    /// LogFontEx object to parse
    /// </summary>
    public LogFontEx logFontEx;

    /// <summary>
    /// A 32-bit unsigned integer that specifies the number of axes described by the values object. 
    /// Validity of size of values object should be checked before parsing of values object.
    /// </summary>
    public UInt32 numAxes;//UINT32

    /// <summary>
    /// A variable-length array of ColorAdjustment (section 2.2.28) objects that MUST contain the number of 
    /// elements, specified in the numAxes field.
    /// </summary>
    public System.Collections.Generic.List<Int32> values; //==> array of ColorAdjustment

    /// <summary>
    /// Constructs a LogFontExDv from the EMFBinaryReader
    /// </summary>
    /// <param name="EMFBinaryReader">data source of the reader</param>
    public LogFontExDv(BinaryReader EMFBinaryReader)
    {
      this.logFontEx = new LogFontEx(EMFBinaryReader);
      // Only the axis count is read; the values list is never filled and stays null.
      this.numAxes = EMFBinaryReader.ReadUInt32();
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return string.Format("logFontEx:({0}), numAxes:{1}", this.logFontEx, this.numAxes);
    }
  }

  /// <summary>
  /// The EmrText object specifies the output parameters for extended text output.
  /// </summary>
  public class EmrText
  {
    /// <summary>
    /// A PointL object that defines the reference point that is used to position the text. 
    /// If the text alignment is set to TA_CENTER, the reference point defines the center of the 
    /// text rectangle; otherwise, it defines the point at the edge of the rectangle to align.
    /// </summary>
    public PointL reference;

    /// <summary>
    /// A 32-bit unsigned integer that specifies the number of characters in the string or one less 
    /// than the number of elements in the array pointed to by the offDx field. 
    /// The offDx field is present only if both nChars (nChars * 2 if Unicode encoded) 
    /// and off Dx are nonzero.
    /// </summary>
    public UInt32 nChars;

    /// <summary>
    /// A 32-bit unsigned integer that specifies the offset from the start of the record in which this object is contained, 
    /// in bytes, to the output string, which is nChars 8-bit or 16-bit characters in length if the string is encoded as ASCII or Unicode, respectively.
    /// </summary>
    public UInt32 offString;

    /// <summary>
    /// A 32-bit unsigned integer that defines how to use the rectangle, specified in the rectangle field. It MUST be 
    /// zero or a combination of one or more values from the ExtTextOutOptions enumeration.
    /// </summary>
    public UInt32 options;

    /// <summary>
    /// A RectL object (section 2.2.18) that specifies dimensions of a rectangle that is used for clipping, opaquing, or both. 
    /// If options does not include ETO_OPAQUE or ETO_CLIPPED this value MUST be ignored.
    /// </summary>
    public RectL rectangle;

    /// <summary>
    /// A 32-bit unsigned integer that specifies the offset from the start of the record in which this 
    /// object is contained, in bytes, to an array of 32-bit unsigned integers that specifies 
    /// the distance between origins of adjacent character cells. For example, 
    /// lpDX[i]ely describes the distance between the origin of character cell 
    /// I and the origin of character cell i + 1.
    /// </summary>
    public UInt32 offDx;

    //Not part of the MS spec, added by hand

    /// <summary>
    /// What the string read at offString from nChars long is
    /// </summary>
    public string outputString;

    /// <summary>
    /// Constructs an EmrText from the EMFBinaryReader
    /// </summary>
    /// <param name="EMFBinaryReader">data source of the reader</param>
    /// <param name="recStart">position at start of enclosing EMRecord for future seek to next record</param>
    public EmrText(BinaryReader EMFBinaryReader, long recStart)
    {
      // The fixed fields are read first, in layout order, before the seek to the string.
      this.reference = new PointL(EMFBinaryReader);
      this.nChars = EMFBinaryReader.ReadUInt32();
      this.offString = EMFBinaryReader.ReadUInt32();
      this.options = EMFBinaryReader.ReadUInt32();
      this.rectangle = new RectL(EMFBinaryReader);
      this.offDx = EMFBinaryReader.ReadUInt32();
      // offString is relative to the record start, so a record starting at 100 with offString 76
      // puts the string at absolute position 176.
      EMFBinaryReader.BaseStream.Seek(recStart + offString, SeekOrigin.Begin);
      // nChars is cast from unsigned to int; a count above int.MaxValue turns negative.
      this.outputString = Converters.ReadCharsToString(EMFBinaryReader, (int)this.nChars);
    }

    /// <summary>
    /// The raw flags are cast for display; values can combine several ExtTextOutOptions bits.
    /// </summary>
    private ExtTextOutOptions Options { get { return (ExtTextOutOptions)this.options; } }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      var s = new StringBuilder();
      s.AppendFormat(" Reference: {0}", this.reference);
      s.AppendFormat(" ,nChars: {0}", this.nChars);
      s.AppendFormat(" ,offString: {0}", this.offString);
      s.AppendFormat(" ,rectangle: {0}", this.rectangle);
      s.AppendFormat(" ,offDx: {0}", this.offDx);
      s.AppendFormat(" ,outputString: \"{0}\"", this.outputString);
      return s.ToString();
    }
  }
  #endregion

  #region Enumerations of string values
  /// <summary>
  /// Indicates modifications to the world transform.
  /// </summary>
  /// 
  public enum ModifyWorldTransformMode
  {
    /// <summary>
    /// Reset current world transformation matrix to the identity matrix.
    /// (the XForm object MUST be ignored)
    /// </summary>
    MWT_IDENTITY = 0x00000001,
    /// <summary>
    /// Multiply the current world transformation by the XForm object.
    /// </summary>
    MWT_LEFTMULTIPLY = 0x00000002,
    /// <summary>
    /// Multiply the XForm object by the current world transformation.
    /// </summary>
    MWT_RIGHTMULTIPLY = 0x00000003,
    /// <summary>
    /// Replace the current world transformation with the specified 
    /// matrix.
    /// </summary>
    MWT_SET = 0x00000004
  } // ModifyWorldTransformMode

  /// <summary>
  /// Characteristics of extended text outputs.
  /// </summary>
  public enum ExtTextOutOptions
  {
    /// <summary>
    /// The color of the background rectangle can be specified. The color 
    /// MUST be specified by using EMR_EXTCREATEFONTINDIRECTW. 
    /// To use the background color, set the BackMode field to OPAQUE. The rectangle is 
    /// also clipped to the EmrText.rectangle.
    /// </summary>
    ETO_OPAQUE = 0x00000002,
    /// <summary>
    /// The string is clipped to the rectangle contained in the EmrText.rectangle field.
    /// </summary>
    ETO_CLIPPED = 0x00000004,
    /// <summary>
    /// Each element in the character array is treated as an index 
    /// (GlyphIndex) into the font. A GlyphIndex object is a 16-bit 
    /// unsigned integer that contains a glyph index.
    /// </summary>
    ETO_GLYPH_INDEX = 0x00000010,
    /// <summary>
    /// Char direction is right-to-left.
    /// </summary>
    ETO_RTLREADING = 0x00000080,
    /// <summary>
    /// ETO_NO_RECT: The rectangle is not used.
    /// </summary>
    ETO_NO_RECT = 0x00000100,
    /// <summary>
    /// ETO_SMALL_CHARS: The characters are 8 bits in length.
    /// <remarks>If this flag is not set, the characters are represented as 16-bit.</remarks>
    /// </summary>
    ETO_SMALL_CHARS = 0x00000200,
    /// <summary>
    /// ETO_NUMERICSLOCAL: Using full Unicode in NUL-terminated 
    /// strings is preferable, but some legacy applications 
    /// might use local numbers. This flag MUST NOT be set.
    /// <remarks>
    /// If not set, ETO_NUMERICSLATIN MUST be set. Either of 
    /// these two flags MAY be ignored, because the use of 
    /// Unicode is preferred.
    /// </remarks>
    /// </summary>
    ETO_NUMERICSLOCAL = 0x00000400,
    /// <summary>
    /// Numbers MUST be given in Latin digits but not Unicode; 
    /// that is, codepoints 0x30-0x39.
    /// </summary>
    ETO_NUMERICSLATIN = 0x00000800,
    /// <summary>
    /// Do not process the text using the language currently 
    /// specified. All characters MUST be processed as-is.
    /// </summary>
    ETO_IGNORELANGUAGE = 0x00001000,
    /// <summary>
    /// The lpDx array contains two values per element, making 
    /// it a 32-bit array. The first value is the horizontal 
    /// displacement for that character, just like the values 
    /// in a non-PDY array. The second value is the vertical 
    /// displacement for that character. This provides per-character 
    /// vertical adjustment.
    /// </summary>
    ETO_PDY = 0x00002000,
    /// <summary>
    /// ETO_REVERSE_INDEX_MAP: Used only when ETO_GLYPH_INDEX 
    /// is set. Indicates that the index array is to be treated 
    /// as a reverse map; that is, it maps from glyphs to codepoints.
    /// </summary>
    ETO_REVERSE_INDEX_MAP = 0x00010000

  } //ExtTextOutOptions

  /// <summary>
  /// The type of enhanced metafile.
  /// </summary>
  public enum FormatSignature
  {
    /// <summary>
    /// EnhMetaHeader or EnhMetaHeader3.
    /// </summary>
    ENHMETA_SIGNATURE = 0x464D4520,
    /// <summary>
    /// Encapsulated PostScript (EPS). 
    /// </summary>
    EPS_SIGNATURE = 0x46535045
  } //FormatSignature

  /// <summary>
  /// Specifies how to interpret the eXScale and eYScale fields in 
  /// the EMR_EXTTEXTOUTA (section 2.3.5.8.1) and EMR_EXTTEXTOUTW (section 2.3.5.8.2) records.
  /// </summary>
  /// <remarks>
  /// The SetGraphicsMode method defines how to interpret these fields
  /// for EMR_EXTTEXTOUTA and EMR_EXTTEXTOUTW for the duration of the 
  /// record in which they are contained.
  /// </remarks>
  public enum GraphicsMode
  {
    /// <summary>
    ///  When the application sets the mode to the enumeration value GM_COMPATIBLE, the playback device 
    ///  context's world transform MUST be left unchanged. In this mode, the world transform is only partially 
    ///  used; however, some text is not visible in all circumstances because of the limitations in the operating system.
    /// </summary>
    GM_COMPATIBLE = 0x00000001,
    /// <summary>
    /// When the application sets the mode to the enumeration value GM_ADVANCED, the playback device context's 
    /// world transform MUST be used to transform stock objects loaded with one of the Stock Object methods, as well as 
    /// EMR_EXTTEXTOUTA and EMR_EXTTEXTOUTW records.
    /// </summary>
    GM_ADVANCED = 0x00000002

  } //GraphicsMode

  /// <summary>
  /// Defines a logical object in an EMR_SELECTOBJECT record.
  /// </summary>
  /// <remarks>
  /// This type can be set to any of the values in the following table,
  /// in which case the ihObject field of the EMR (see EmrSelectObject)
  /// MUST be an index found in the table of 
  /// defined objects in the related topic.
  /// </remarks>
  /// <notes>
  /// Because these methods are not sent as part of an EMF file, 
  /// the corresponding objects do not have a defined 
  /// index in the object table and the client 
  /// SHOULD handle them properly.
  /// Note that [GDI+] is documented as [MS-GDIPP].
  /// </notes>
  public enum StockObject : uint
  {
    /// <summary>
    /// The brush attributes - a solid brush - are as follows:
    /// 
    /// Brush color: RGB (0xFF, 0xFF, 0xFF)
    /// </summary>
    WHITE_BRUSH = 0x80000000,
    /// <summary>
    /// The brush attributes - a solid brush - are as follows:
    /// 
    /// Brush color: RGB (0xC0, 0xC0, 0xC0)
    /// </summary>
    LTGRAY_BRUSH = 0x80000001,
    /// <summary>
    /// The brush attributes - a solid brush - are as follows:
    /// 
    /// Brush color: RGB (0x80, 0x80, 0x80)
    /// </summary>
    GRAY_BRUSH = 0x80000002,
    /// <summary>
    /// The brush attributes - a solid brush - are as follows:
    /// 
    /// Brush color: RGB (0x40, 0x40, 0x40)
    /// </summary>
    DKGRAY_BRUSH = 0x80000003,
    /// <summary>
    /// The brush attributes - a solid brush - are as follows:
    /// 
    /// Brush color: RGB (0x00, 0x00, 0x00)
    /// </summary>
    BLACK_BRUSH = 0x80000004,
    /// <summary>
    /// The brush attributes are as follows:
    /// 
    /// Brush color: n/a
    /// </summary>
    NULL_BRUSH = 0x80000005,
    /// <summary>
    /// The pen attributes - a 2D solid pen - are as follows:
    /// 
    /// Pen color: RGB (0xFF, 0xFF, 0xFF)
    /// Pen width: 1
    /// Pen type:  PS_COSMETIC | PS_SOLID
    /// </summary>
    WHITE_PEN = 0x80000006,
    /// <summary>
    /// The pen attributes - a 2D solid pen - are as follows:
    /// 
    /// Pen color: RGB (0x00, 0x00, 0x00)
    /// Pen width: 1
    /// Pen type:  PS_COSMETIC | PS_SOLID
    /// </summary>
    BLACK_PEN = 0x80000007,
    /// <summary>
    /// The pen attributes are as follows:
    /// 
    /// Pen color: n/a
    /// Pen width: n/a
    /// Pen type:  n/a
    /// </summary>
    NULL_PEN = 0x80000008,
    /// <summary>
    /// Windows NT/2000/XP: Fixed-pitch font OEM character set dependent.
    /// OEM_FIXED_FONT is an obsolete analog for the Fixed system font. 
    /// Using the Fixed system font is preferable, because the actual font 
    /// used might vary depending on locale and platform.
    /// </summary>
    OEM_FIXED_FONT = 0x8000000A,
    /// <summary>
    /// Windows NT/2000/XP: Fixed-pitch font ANSI character set dependent.
    /// ANSI_FIXED_FONT is an obsolete analog for the Fixed system font. 
    /// Use the Fixed system font is preferable, because the actual font 
    /// used might vary depending on locale and platform.
    /// </summary>
    ANSI_FIXED_FONT = 0x8000000B,
    /// <summary>
    /// Windows NT/2000/XP: Variable-pitch font ANSI character set dependent.
    /// ANSI_VAR_FONT is an obsolete analog for the system font. 
    /// Using the system font is preferable, because the actual 
    /// font used might vary depending on locale and platform.
    /// </summary>
    ANSI_VAR_FONT = 0x8000000C,
    /// <summary>
    /// System font character-cell based. This stock object can return odd-sized character cells. 
    /// If a program requires standard character cells, it SHOULD use SYSTEM_FIXED_FONT. 
    /// This font is used by default.
    /// </summary>
    SYSTEM_FONT = 0x8000000D,
    /// <summary>
    /// Device-dependent font.
    /// </summary>
    DEVICE_DEFAULT_FONT = 0x8000000E,
    /// <summary>
    /// Default palette.
    /// </summary>
    DEFAULT_PALETTE = 0x8000000F,
    /// <summary>
    /// Fixed-pitch system font character set dependent.
    /// </summary>
    SYSTEM_FIXED_FONT = 0x80000010,
    /// <summary>
    /// Windows 2000/XP: Default user interface (UI) font. The user can change the default UI font.
    /// Windows font linking information and the PreferExternalManifest key are part of the default configuration of the 
    /// system fonts, which are accessed as constants, beginning at 0x80000000. So, after the user resets the system fonts, 
    /// the default user interface resumes.
    /// </summary>
    DEFAULT_GUI_FONT = 0x80000011,
    /// <summary>
    /// Windows 2000/XP: Colored brush with no characteristics except color. 
    /// To change the color of this object, use the SetDCBrushColor. 
    /// See also Remarks.
    /// </summary>
    DC_BRUSH = 0x80000012,
    /// <summary>
    /// Windows 2000/XP: Colored pen with no characteristics except color. 
    /// To change the color of this object, use the SetDCPenColor.
    /// See also Remarks
    /// </summary>
    DC_PEN = 0x80000013
  } // StockObject
  #endregion
}
