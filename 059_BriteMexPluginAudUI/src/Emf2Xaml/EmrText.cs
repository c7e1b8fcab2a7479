/*
 * Parses the text block of an EMR_EXTTEXTOUTW record. It reads the fixed fields in stream order,
 * then seeks to the string, whose offset counts from the start of the record, and reads nChars
 * characters into outputString. After construction the stream sits after the string, not after the
 * fixed fields.
 */
namespace BriteMex.Plugin.Aud.UI.Emf2Xaml
{
    using System.IO;
    using ValdaVan.Modules.Common.EmfSymbols.Convert;
    using System.Text;
    using System.Windows;
    
    public class EmrText
    {
        public PointL reference;

        public uint nChars;

        public uint offString;

        public uint options;

        public RectL rectangle;

        public uint offDx;

        public string outputString;

        public EmrText(BinaryReader EMFBinaryReader, long recStart)
        {
            this.reference = new PointL(EMFBinaryReader);
            this.nChars = EMFBinaryReader.ReadUInt32();
            this.offString = EMFBinaryReader.ReadUInt32();
            this.options = EMFBinaryReader.ReadUInt32();
            this.rectangle = new RectL(EMFBinaryReader);
            this.offDx = EMFBinaryReader.ReadUInt32();
            long stringStart = recStart + ((long)this.offString);
            long streamLength = EMFBinaryReader.BaseStream.Length;
            // The check uses long arithmetic and allows two bytes per character. For example, with
            // record start 1000 and offString 76 the string begins at 1076; nChars 10 needs 20
            // bytes, so a stream of length 1090, with 14 bytes left, throws.
            if (stringStart > streamLength || ((long)this.nChars) * 2 > streamLength - stringStart)
                throw new InvalidDataException("Text string of EMR_EXTTEXTOUTW record lies outside the metafile.");
            EMFBinaryReader.BaseStream.Seek(stringStart, SeekOrigin.Begin);
            outputString = Converters.ReadCharsToString(EMFBinaryReader, (int)(nChars));

        }

        ExtTextOutOptions Options
        {
            get { return (ExtTextOutOptions)this.options; }
        }
        public override string ToString()
        {
            var buffet = new StringBuilder();
            buffet.AppendFormat(" Reference: {0}",  this.reference);
            buffet.AppendFormat(" ,nChars: {0}",  this.nChars);
            buffet.AppendFormat(" ,offString: {0}",  this.offString);
            buffet.AppendFormat(" ,rectangle: {0}",  this.rectangle);
            buffet.AppendFormat(" ,offDx: {0}",  this.offDx);
            buffet.AppendFormat(" ,outputString: \"{0}\"",  this.outputString);
            return buffet.ToString(); 
        }
    }


}
