/*
 * Draws an ABLB point list on its owning ABLBGraph. For each frequency column it places one symbol
 * per ear sub-column at that sub-column's intensity and joins each pair with a line. Subclasses
 * supply the images and pens per symbol kind, and the base caches the reference-side and test-side
 * symbols and resizes them when the computed screen height changes. The owner decides which side
 * is left and which intensity belongs to which sub-column, so a RefSide change needs a
 * RefSideChanged call to rebuild the cached images. ToneFrequency1Comparer orders tone points by
 * their first frequency.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriteMex.BaseGraph;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.D3DBase;


namespace BriteMex.Plugin.Aud.UI
{
    // -------------------------------------------------
    // class ToneFrequency1Comparer
    //-------------------------------------------------
    public class ToneFrequency1Comparer : IComparer<ITonePoint>
    {
        #region IComparer Members

        /// <summary>
        /// Points with equal Freq1 compare as equal, whatever their other values.
        /// </summary>
        public int Compare( ITonePoint x, ITonePoint y )
        {
            if( x.Freq1 < y.Freq1 )
                return -1;

            if( x.Freq1 == y.Freq1 )
                return 0;

            return 1;
        }

        #endregion
    }

    public abstract class ABLBShapeBase : ABLBShapeCommon, IDisposable
    {
        /// <summary>
        /// Pen for the connecting lines; it is replaced when a symbol provider is set.
        /// </summary>
        private Pen linePen;
        protected ISymbolProviderGeneric symbolProvider_;

        private float symbolHeightInYUnit = ShapeSettings.Default.SymbolSizeSpecialTestPoint;
        
        private readonly ABLBGraph owner;

        private LinePointSymbol testSymbol;
        private LinePointSymbol refSymbol;
        /// <summary>
        /// Screen height last applied to the symbols; 0 forces a resize on the next draw.
        /// </summary>
        private float cachedSymbolHeight;
        private ABLBCurvesSortedList points = new ABLBCurvesSortedList();

        protected ABLBShapeBase( ABLBGraph owner )
        {
            linePen = new Pen( Color.Red );
            this.owner = owner;
        }

        [Browsable( false )]
        public ISymbolProviderGeneric SymbolProvider
        {
            get
            { return symbolProvider_; }
            set
            {
                symbolProvider_ = value;

                var oldDashStyle = linePen.DashStyle;
                // The pen is cloned so that its dash style and color can be changed without
                // altering the pen GetPen returned; the old dash style is kept, so a dotted
                // threshold line stays dotted.
                linePen = (Pen)GetPen( Symbols.TestLeft ).Clone();
                linePen.DashStyle = oldDashStyle;
                linePen.Color = Color.Black;
                // invalidate cached ILineSymbol
                testSymbol = null;
                refSymbol = null;
                // Clearing the cache makes the next draw fetch images from the new provider.
                cachedSymbolHeight = 0;
            }
        }

        protected abstract Image GetImage( Symbols symbols );
        protected abstract Pen GetPen( Symbols symbols );

        public DashStyle LineDashStyle
        {
            get { return linePen.DashStyle; }
            set { linePen.DashStyle = value; }
        }

        public float SymbolHeightInYUnit { get => symbolHeightInYUnit; set => symbolHeightInYUnit = value; }
        public ABLBCurvesSortedList Points { get => points; set => points = value; }

        public override void Draw( PaintEventArgs pe, BriteMex.BaseGraph.ITransformer transformer )
        {
            GenericDraw( pe, transformer );
        }

        public override void Draw( Microsoft.WindowsAPICodePack.DirectX.Direct2D1.BitmapRenderTarget renderTarget, ITransformer transformer )
        {
            GenericDraw( renderTarget, transformer );
        }

        private void GenericDraw<T>( T drawObject, ITransformer transformer )
        {
            if( drawObject == null )
                throw new ArgumentNullException( "PaintEventArgs" );

            if( transformer == null )
                throw new ArgumentNullException( "transformer" );

            // The transformer must be the ABLBGraph itself; any other transformer fails this cast.
            var curGraph = (ABLBGraph)transformer;

            // Example: a screen height of 680 over a Y span of 123 - (-13) = 136 gives 5 px per
            // dB; a height of 4 gives 20 px, and times 1.5 that is 30 px.
            float symbolHeight = CalcAbsSymbolHeight( SymbolHeightInYUnit, curGraph ) * 1.5f;
            // Symbols are built on demand from the owner's current sides, so after RefSideChanged
            // or a new provider they pick up the new images.
            if( testSymbol == null )
            {
                var symbols = SymbolFromSide( owner.TestSide );
                var img = GetImage( symbols );
                testSymbol = new LinePointSymbol( img );
            }
            if( refSymbol == null )
            {
                var symbols = SymbolFromSide( owner.RefSide );
                var img = GetImage( symbols );
                refSymbol = new LinePointSymbol( img );
            }

            // Symbols are resized only when the screen height changed since the last draw.
            if( cachedSymbolHeight != symbolHeight )
            {
                testSymbol.ImageSize = new SizeF( symbolHeight, symbolHeight );
                refSymbol.ImageSize = new SizeF( symbolHeight, symbolHeight );
                cachedSymbolHeight = symbolHeight;
            }

            float xMax = curGraph.XAxis.Maximum;
            float xMin = curGraph.XAxis.Minimum;
            float yMax = curGraph.YAxis.Maximum;
            float yMin = curGraph.YAxis.Minimum;
            Point[] screenPoints = new Point[2];
            Rectangle[] screenBounds = new Rectangle[2];
            float[] xPos = new float[2];
            LinePointSymbol[] symbol = new LinePointSymbol[2];

            // symbol[0] is for the left sub-column: the reference symbol when channel 1 is shown
            // on the left, otherwise the test symbol.
            bool isBlueLeft = owner.ShowCh1ToTheLeft();

            symbol[0] = isBlueLeft ? refSymbol : testSymbol;
            symbol[1] = isBlueLeft ? testSymbol : refSymbol;
            Size[] size = new Size[2];
            size[0] = symbol[0].ImageSize.ToSize();
            size[1] = symbol[1].ImageSize.ToSize();
            Size[] halfSymbol = new Size[2];
            // Half sizes by shifting, e.g. 30 px gives 15.
            halfSymbol[0] = new Size( size[0].Width >> 1, size[0].Height >> 1 );
            halfSymbol[1] = new Size( size[1].Width >> 1, size[1].Height >> 1 );

            foreach( KeyValuePair<int, TonePointList> pair in Points )
            {
                xPos[0] = curGraph.GetXPos( pair.Key, 0 );
                xPos[1] = curGraph.GetXPos( pair.Key, 1 );

                // A column whose sub-column X lies on or beyond either axis end is skipped, which
                // also drops frequencies that have no column (negative X).
                if( !( xPos[0] >= xMax )
                    && !( xPos[1] >= xMax )
                    && !( xPos[0] <= xMin )
                    && !( xPos[1] <= xMin ) )
                {
                    foreach( TonePoint tp in pair.Value )
                    {
                        bool bothInRange = true;
                        for( int i = 0; i < 2; ++i )
                        {
                            // Sub-column i gets the intensity the owner assigns to it from the
                            // stored measurement condition.
                            float yPos = owner.GetIntensity( tp, i, false );
                            // Points outside the Y range are not drawn, and no connecting line
                            // is drawn for that tone point.
                            if( ( yPos < yMax ) && ( yPos > yMin ) )
                            {
                                screenPoints[i] = transformer.ToScreen( new PointF( xPos[i], yPos ) );
                                screenBounds[i] = new Rectangle( screenPoints[i] - halfSymbol[i], size[i] );

                                symbol[i].Draw( drawObject, screenPoints[i] );
                            }
                            else
                                bothInRange = false;
                        }
                        // The pair is joined only when both symbols were drawn.
                        if( bothInRange )
                            ConnectLeftAndRightSymbol( drawObject, transformer, screenPoints[0], screenPoints[1] );
                    }
                }
            }
        }

        private void ConnectLeftAndRightSymbol<T>( T drawObject, ITransformer transformer, Point leftPoint, Point rightPoint )
        {
            // The line is drawn only if clipping leaves a visible part.
            if( transformer.ClipScreenLine( ref leftPoint, ref rightPoint ) )
                DrawHelper.DrawLine( drawObject, linePen, leftPoint, rightPoint );
        }

        private Symbols SymbolFromSide( EarStates side )
        {
            switch( side )
            {
                case EarStates.Left: return Symbols.TestLeft;
                case EarStates.Right: return Symbols.TestRight;
                // The owner normalizes RefSide, so any other value fails here.
                default: throw new ArgumentOutOfRangeException( "only Left and Right supported" );
            }
        }

        internal void RefSideChanged()
        {
            // Invalidates the cache
            ClearSymbols();
            // Resetting the height forces a resize once the new symbols exist.
            cachedSymbolHeight = 0;
            Invalidate();
        }

        private void ClearSymbols()
        {
            // The old symbols are disposed before their references are dropped.
            if( refSymbol != null )
                refSymbol.Dispose();
            if( testSymbol != null )
                testSymbol.Dispose();
            refSymbol = testSymbol = null;
        }

        /// <summary>
        /// Disposal releases only the cached symbols.
        /// </summary>
        public void Dispose()
        {
            ClearSymbols();
        }
    }
}
