/*
 * Holds the EMF data types that EMF data is read into: RectL, read from a BinaryReader as four
 * signed 32-bit values, and enums that name record types and the brush, pen and font fields. RectL
 * is the only class, and the only code that reads from a stream.
 */
namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  using System.IO;

  /// <summary>
  /// The RectL object defines a rectangle by its upper-left and lower-right corners, as four
  /// 32-bit signed integers.
  /// </summary>
  public class RectL
  {
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    /// <summary>
    /// Reads the object from the EMFBinaryReader, which is left at the next value to read.
    /// </summary>
    public RectL(BinaryReader EMFBinaryReader)
    {
      // The four reads follow the field order Left, Top, Right, Bottom and take 16 bytes together.
      // Reordering them would swap the corners. A stream that ends early makes ReadInt32 throw
      // EndOfStreamException.
      Left = EMFBinaryReader.ReadInt32();
      Top = EMFBinaryReader.ReadInt32();
      Right = EMFBinaryReader.ReadInt32();
      Bottom = EMFBinaryReader.ReadInt32();
    }

    public override string ToString()
    {
      // For example, Left 0, Top 0, Right 100 and Bottom 50 give "0,0,100,50", with no spaces.
      return string.Format("{0},{1},{2},{3}", Left, Top, Right, Bottom);
    }
  }

  /// <summary>
  /// Type of an EMF record, as the record's first 32-bit value gives it (the records the
  /// converter reads or skips).
  /// </summary>
  public enum EMFRecordType
  {
    /// <summary>
    /// A record type number that is not listed here still casts to EMFRecordType, but it matches
    /// none of these names.
    /// </summary>
    EMR_HEADER = 1,
    EMR_EOF = 14,
    EMR_SETBKMODE = 18,
    EMR_SETPOLYFILLMODE = 19,
    EMR_SETTEXTALIGN = 22,
    EMR_SETTEXTCOLOR = 24,
    EMR_MOVETOEX = 27,
    EMR_INTERSECTCLIPRECT = 30,
    EMR_SAVEDC = 33,
    EMR_RESTOREDC = 34,
    EMR_MODIFYWORLDTRANSFORM = 36,
    EMR_SELECTOBJECT = 37,
    EMR_CREATEBRUSHINDIRECT = 39,
    EMR_DELETEOBJECT = 40,
    EMR_LINETO = 54,
    EMR_SETMITERLIMIT = 58,
    EMR_BEGINPATH = 59,
    EMR_ENDPATH = 60,
    EMR_CLOSEFIGURE = 61,
    EMR_FILLPATH = 62,
    EMR_STROKEPATH = 64,
    EMR_SELECTCLIPPATH = 67,
    EMR_COMMENT = 70,
    EMR_BITBLT = 76,
    EMR_EXTCREATEFONTINDIRECTW = 82,
    EMR_EXTTEXTOUTW = 84,
    EMR_POLYBEZIER16 = 85,
    EMR_POLYGON16 = 86,
    EMR_POLYLINE16 = 87,
    EMR_POLYBEZIERTO16 = 88,
    EMR_POLYLINETO16 = 89,
    EMR_EXTCREATEPEN = 95,
    EMR_SETICMMODE = 98
  }

  /// <summary>
  /// These are plain values, not bits, so compare them with == rather than HasFlag.
  /// </summary>
  public enum BrushStyle
  {
    BS_SOLID = 0,
    BS_NULL = 1,
    BS_HATCHED = 2,
    BS_PATTERN = 3,
    BS_INDEXED = 4,
    BS_DIBPATTERN = 5,
    BS_DIBPATTERNPT = 6,
    BS_PATTERN8X8 = 7,
    BS_DIBPATTERN8X8 = 8,
    BS_MONOPATTERN = 9
  }

  /// <summary>Line style, end cap, join and type bits of a pen.</summary>
  [System.Flags]
  public enum PenStyle
  {
    /// <summary>
    /// The line styles 0x0 to 0x8 are values, not single bits, so mask them out before comparing.
    /// For example, 0x10201 is PS_GEOMETRIC | PS_ENDCAP_FLAT | PS_DASH. HasFlag(PS_DASH) is also
    /// true for PS_DASHDOT (0x3), and HasFlag(PS_SOLID) is true for any value.
    /// </summary>
    PS_SOLID = 0x0,
    PS_DASH = 0x1,
    PS_DOT = 0x2,
    PS_DASHDOT = 0x3,
    PS_DASHDOTDOT = 0x4,
    PS_NULL = 0x5,
    PS_INSIDEFRAME = 0x6,
    PS_USERSTYLE = 0x7,
    PS_ALTERNATE = 0x8,
    PS_ENDCAP_SQUARE = 0x100,
    PS_ENDCAP_FLAT = 0x200,
    PS_JOIN_BEVEL = 0x1000,
    PS_JOIN_MITER = 0x2000,
    PS_GEOMETRIC = 0x10000
  }

  /// <summary>
  /// Weights go in steps of 100, so a value such as 450 has no name here.
  /// </summary>
  public enum FontWeight
  {
    FW_DONTCARE = 0,
    FW_THIN = 100,
    FW_EXTRALIGHT = 200,
    FW_LIGHT = 300,
    FW_NORMAL = 400,
    FW_MEDIUM = 500,
    FW_SEMIBOLD = 600,
    FW_BOLD = 700,
    FW_EXTRABOLD = 800,
    FW_HEAVY = 900
  }

  public enum FontCharSet
  {
    ANSI_CHARSET = 0,
    DEFAULT_CHARSET = 1,
    SYMBOL_CHARSET = 2,
    MAC_CHARSET = 77,
    SHIFTJIS_CHARSET = 128,
    HANGUL_CHARSET = 129,
    JOHAB_CHARSET = 130,
    GB2312_CHARSET = 134,
    CHINESEBIG5_CHARSET = 136,
    GREEK_CHARSET = 161,
    TURKISH_CHARSET = 162,
    VIETNAMESE_CHARSET = 163,
    HEBREW_CHARSET = 177,
    ARABIC_CHARSET = 178,
    BALTIC_CHARSET = 186,
    RUSSIAN_CHARSET = 204,
    THAI_CHARSET = 222,
    EASTEUROPE_CHARSET = 238,
    OEM_CHARSET = 255
  }

  public enum FontPrecision
  {
    OUT_DEFAULT_PRECIS = 0,
    OUT_STRING_PRECIS = 1,
    OUT_STROKE_PRECIS = 3,
    OUT_TT_PRECIS = 4,
    OUT_DEVICE_PRECIS = 5,
    OUT_RASTER_PRECIS = 6,
    OUT_TT_ONLY_PRECIS = 7,
    OUT_OUTLINE_PRECIS = 8,
    OUT_SCREEN_OUTLINE_PRECIS = 9,
    OUT_PS_ONLY_PRECIS = 10
  }

  [System.Flags]
  public enum FontClipPrecision
  {
    /// <summary>
    /// CLIP_DEFAULT_PRECIS is 0, so HasFlag on it is true for any value.
    /// </summary>
    CLIP_DEFAULT_PRECIS = 0x0,
    CLIP_CHARACTER_PRECIS = 0x1,
    CLIP_STROKE_PRECIS = 0x2,
    CLIP_LH_ANGLES = 0x10,
    CLIP_TT_ALWAYS = 0x20,
    CLIP_DFA_DISABLE = 0x40,
    CLIP_EMBEDDED = 0x80
  }

  public enum FontQuality
  {
    DEFAULT_QUALITY = 0,
    DRAFT_QUALITY = 1,
    PROOF_QUALITY = 2,
    NONANTIALIASED_QUALITY = 3,
    ANTIALIASED_QUALITY = 4,
    CLEARTYPE_QUALITY = 5
  }

  /// <summary>Pitch (low bits) and family (high bits) of a font.</summary>
  [System.Flags]
  public enum FontPitchAndFamily
  {
    /// <summary>
    /// The pitch is in the low four bits and the family in the high four. The families are values,
    /// not bits: FF_MODERN 0x30 equals FF_ROMAN | FF_SWISS. Read the family with value &amp; 0xF0;
    /// for example, 0x22 gives FF_SWISS with VARIABLE_PITCH.
    /// </summary>
    DEFAULT_PITCH = 0x0,
    FIXED_PITCH = 0x1,
    VARIABLE_PITCH = 0x2,
    FF_ROMAN = 0x10,
    FF_SWISS = 0x20,
    FF_MODERN = 0x30,
    FF_SCRIPT = 0x40,
    FF_DECORATIVE = 0x50
  }
}
