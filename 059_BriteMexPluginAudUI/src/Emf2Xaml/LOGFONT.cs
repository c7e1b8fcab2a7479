/*
 * Reads the font description of an EMR_EXTCREATEFONTINDIRECTW record in three nested layers.
 * LOGFONT reads five 32-bit integers, eight single bytes and a 32-character face name. LogFontEx
 * wraps it and adds a 64-character full name and 32-character style and script strings, and
 * LogFontExDv wraps that and reads an axis count. Each constructor reads straight from the given
 * reader in field order, so the caller's stream advances past the whole structure. Raw numeric
 * fields are kept as read, and properties cast them to enums on demand.
 */
using System.IO;
using ValdaVan.Modules.Common.EmfSymbols.Convert;
using System.Text;
namespace BriteMex.Plugin.Aud.UI.Emf2Xaml
{
    public class LOGFONT
    {
        /// <summary>
        /// Kept signed; EMR_EXTCREATEFONTINDIRECTW takes its absolute value for the font size.
        /// </summary>
        public int LfHeight;
        public int lfWidth;
        public int lfEscapement;
        public int lfOrientation;
        public int LfWeightRaw;
        public byte lfItalic;
        public byte lfUnderline;
        public byte lfStrikeOut;
        public byte LfCharSetRaw;
        public byte LfOutPrecisionRaw;
        public byte LfClipPrecisionRaw;
        public byte LfQualityRaw;
        public byte LfPitchAndFamilyRaw;
        public string lfFaceName;
        /// <summary>
        /// The reads must stay in this order; changing one shifts every field after it, face name
        /// included.
        /// </summary>
        public LOGFONT(BinaryReader emfBinaryReader)
        {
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

            // A fixed 32 characters are read whatever the name's length, which keeps the fields
            // that follow aligned.
            lfFaceName = Converters.ReadCharsToString(emfBinaryReader, 32);
        }
        /// <summary>
        /// These casting properties accept any value; one without a matching enum member still
        /// casts and shows up as a number in ToString.
        /// </summary>
        public FontWeight LfWeight
        {
            get { return (FontWeight)LfWeightRaw; }
        }
        public FontCharSet LfCharSet
        {
            get { return (FontCharSet)LfCharSetRaw; }
        }
        public FontPrecision LfOutPrecision
        {
            get { return (FontPrecision)LfOutPrecisionRaw; }
        }
        public FontClipPrecision LfClipPrecision
        {
            get { return (FontClipPrecision)LfClipPrecisionRaw; }
        }
        public FontQuality LfQuality
        {
            get { return (FontQuality)LfQualityRaw; }
        }
        public FontPitchAndFamily LfPitchAndFamily
        {
            get { return (FontPitchAndFamily)LfPitchAndFamilyRaw; }
        }
        /// <summary>
        /// Lists every field, with enum-typed ones shown through the casting properties.
        /// </summary>
        public override string ToString()
        {
            var buffet = new StringBuilder();
            buffet.AppendFormat(" LfHeight: {0}", LfHeight);
            buffet.AppendFormat(" ,lfWidth: {0}", lfWidth);
            buffet.AppendFormat(" ,lfEscapement: {0}", lfEscapement);
            buffet.AppendFormat(" ,lfOrientation: {0}", lfOrientation);
            buffet.AppendFormat(" ,lfWeight: {0}", LfWeight);
            buffet.AppendFormat(" ,lfItalic: {0}", lfItalic);
            buffet.AppendFormat(" ,lfUnderline: {0}", lfUnderline);
            buffet.AppendFormat(" ,lfStrikeOut: {0}", lfStrikeOut);
            buffet.AppendFormat(" ,lfCharSet: {0}", LfCharSet);
            buffet.AppendFormat(" ,lfOutPrecision: {0}", LfOutPrecision);
            buffet.AppendFormat(" ,lfClipPrecision: {0}", LfClipPrecision);
            buffet.AppendFormat(" ,lfQuality: {0}", LfQuality);
            buffet.AppendFormat(" ,lfPitchAndFamily: {0}", LfPitchAndFamily);
            buffet.AppendFormat(" ,lfFaceName: \"{0}\"", lfFaceName);
            return buffet.ToString();
        }
    }





    public class LogFontEx
    {
        public LOGFONT logFont;
        public string fullName;
        public string style;
        public string script;

        /// <summary>
        /// Reads the LOGFONT first, then three fixed-length strings of 64, 32 and 32 characters.
        /// </summary>
        public LogFontEx(BinaryReader EMFBinaryReader)
        {
            logFont = new LOGFONT(EMFBinaryReader);
            fullName = Converters.ReadCharsToString(EMFBinaryReader, 64);
            style = Converters.ReadCharsToString(EMFBinaryReader, 32);
            script = Converters.ReadCharsToString(EMFBinaryReader, 32);
        }

        public override string ToString()
        {
            return string.Format("LogFont:({0}), fullName:\"{1}\", style:\"{2}\", script:\"{3}\"",
                logFont, fullName, style, script);
        }
    }



    public class LogFontExDv
    {
        public LogFontEx logFontEx;
        public uint numAxes;
        public System.Collections.Generic.List<int> values;

        public LogFontExDv(BinaryReader EMFBinaryReader)
        {
            logFontEx = new LogFontEx(EMFBinaryReader);
            // Only the axis count is read here, and the reader stops right after it.
            numAxes = EMFBinaryReader.ReadUInt32();
        }

        public override string ToString()
        {
            return string.Format("logFontEx:({0}), numAxes:{1}",
                logFontEx, numAxes);
        }
    }
}
