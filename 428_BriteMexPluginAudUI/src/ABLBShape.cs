/*
 * Supplies the symbol images and line pens for the ABLB point shapes from the assigned symbol
 * provider. Without a provider it falls back to a black pen and an "unsupported" image, and the
 * same image is used when the provider has no image for a symbol.
 */
using System;
using System.Drawing;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    public sealed class ABLBShape: ABLBShapeBase
    {
        const String UnsupportedFileName = "Unsupported.emf";

        public ABLBShape( ABLBGraph owner ) : base( owner ) { }

        private Image getUndefSymbol()
        {
            // Loads Unsupported.emf from the symbol folder; if that file is missing, a metafile
            // created in code is used instead.
            string path = System.IO.Path.Combine( SymbolAppearance.SymbolPath, UnsupportedFileName );
            try
            {
                return SymbolAppearance.CreateImageFromFile( path, Color.Black );
            }
            catch( System.IO.FileNotFoundException )
            {
                return SymbolAppearance.CreateUnsupportedMetafile();
            }
        }

        protected override Image GetImage( Symbols symbols )
        {
            if( symbolProvider_ == null )
                return getUndefSymbol();

            // A provider without an image for these symbols also gets the fallback image.
            return symbolProvider_.GetCachedImage( symbols ) ?? getUndefSymbol();
        }

        protected override Pen GetPen( Symbols symbols )
        {
            return symbolProvider_ != null ? symbolProvider_.GetCachedPen( symbols ) : new Pen( Color.Black );
        }
    }
}
