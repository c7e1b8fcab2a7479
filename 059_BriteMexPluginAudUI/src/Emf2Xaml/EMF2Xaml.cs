using System;
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;
using ValdaVan.Modules.Common.EmfSymbols.Convert;

namespace BriteMex.Plugin.Aud.UI.Emf2Xaml
{
    /// <summary>
    /// Plays an enhanced metafile (a symbol file) back into a WPF canvas, drawing black in the
    /// symbol colour and the transparent colour as transparent.
    /// </summary>
    public class EMF2Xaml
    {
        /// <summary>
        /// Reads the records of the file up to EOF; the header creates the canvas (and gives it its
        /// background through setCanvasBackground, when given) that the later records draw on.
        /// </summary>
        public Canvas Interpret(string path, Color symbolColor, Color transparentColor,
            Func<Canvas, Color, Canvas> setCanvasBackground, Color backgroundColor)
        {
            using (var stream = File.OpenRead(path))
            {
                var context = new Context { symbolColor = symbolColor, transparentColor = transparentColor };
                context.EMFBinaryReader = new BinaryReader(stream, Encoding.Unicode);

                var emf = new EMFRecord();
                emf.TopInterpret(context, setCanvasBackground, backgroundColor);
                while (context.Record.RecordType != EMFRecordType.EMR_EOF)
                {
                    // Every record is skipped by its declared size, whatever its Interpret read.
                    stream.Seek(context.Record.Seek + Math.Max(context.Record.Size, 8), SeekOrigin.Begin);
                    emf.TopInterpret(context, setCanvasBackground, backgroundColor);
                }
                return context.canvas;
            }
        }
    }
}
