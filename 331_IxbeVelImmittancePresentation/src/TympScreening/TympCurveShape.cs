/*
 * Defines a line shape for one tympanometry curve that carries its curve number, ear and a
 * visibility fixed at construction. It offers helpers that return the range of its plotted points,
 * or 0 when it has none.
 */
using System.Diagnostics;
using System.Linq;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    /// <summary>
    /// The debugger shows the ear and curve number through DebugString.
    /// </summary>
    [DebuggerDisplay("{DebugString}")]
    public class TympCurveShape : LineShape
    {
        private readonly int _curveNumber;
        private readonly Ear _theEar;
        private readonly bool _isVisibleShape;

        public TympCurveShape(int curveNumber, Ear ear, bool isVisible) : base(CurveTypes.MovingTail)
        {
            _curveNumber = curveNumber;
            _theEar = ear;
            _isVisibleShape = isVisible;
        }

        public int CurveNumber
        {
            get { return _curveNumber; }
        }

        public Ear TheEar
        {
            get { return _theEar; }
        }

        /// <summary>
        /// Visibility is fixed when the shape is made and cannot change afterwards.
        /// </summary>
        public override bool IsVisibleShape
        {
            get { return _isVisibleShape; }
        }

        public string DebugString
        {
            get { return "Ear: " + _theEar + ". CurveNumber: " + _curveNumber; }
        }

        public double GetMaxX()
        {
            // A shape with no symbols reports 0, which cannot be told apart from a real extent of
            // 0.
            if (Symbols == null || !Symbols.Any())
                return 0;

            return Symbols.Max(p => p.X);
        }

        public double GetMinX()
        {
            if (Symbols == null || !Symbols.Any())
                return 0;
            return Symbols.Min(p => p.X);
        }

        public double GetMaxY()
        {
            if (Symbols == null || !Symbols.Any())
                return 0;

            return Symbols.Max(p => p.Y);
        }

        public double GetMinY()
        {
            if (Symbols == null || !Symbols.Any())
                return 0;
            return Symbols.Min(p => p.Y);
        }
    }
}
