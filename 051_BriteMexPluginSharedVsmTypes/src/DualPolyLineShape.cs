using BriteMex.BaseGraph;

namespace BriteMex.Plugin.Shared.Vsm.Types
{
    /// <summary>
    /// Dual Polyline shape object, used for higlighting audiogram curves
    /// </summary>
    public class DualPolyLineShape
    {
        /// <summary>
        /// The line and the symbols of one curve are kept as two shapes so both can be highlighted
        /// together.
        /// </summary>
        private PolyLineShape lineCurve;
        private PolyLineShape symbolCurve;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lineCurve"> Line polylineshape </param>
        /// <param name="symbolCurve"> Symbol polylineshape </param>
        public DualPolyLineShape(PolyLineShape lineCurve, PolyLineShape symbolCurve)
        {
            this.lineCurve = lineCurve;
            this.symbolCurve = symbolCurve;
        }

        /// <summary>
        /// Empty constructor
        /// </summary>
        public DualPolyLineShape(){
            // The default constructor creates empty shapes, so both properties are never null
            // after it runs.
            this.lineCurve = new PolyLineShape();
            this.symbolCurve = new PolyLineShape();
        }
        /// <summary>
        /// PolyLineShape property
        /// </summary>
        public PolyLineShape LineCurve
        {
            get{ return lineCurve;}
        }

        /// <summary>
        /// PolyLineShape property
        /// </summary>
        public PolyLineShape SymbolCurve
        {
            get { return symbolCurve; }
        }
    }
}
