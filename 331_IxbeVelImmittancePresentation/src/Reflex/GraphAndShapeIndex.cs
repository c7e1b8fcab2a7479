/*
 * Immutable cursor pairing a graph position with a shape position inside that graph. Moving to the
 * next graph resets the shape position to zero, while moving to the next shape keeps the graph.
 */
namespace IxbeVel.Immittance.Presentation.Reflex
{
    internal struct GraphAndShapeIndex
    {
        private readonly int _graphIndex;
        private readonly int _shapeIndex;

        internal GraphAndShapeIndex(int graphIndex, int shapeIndex)
            : this()
        {
            this._graphIndex = graphIndex;
            this._shapeIndex = shapeIndex;
        }

        internal int GraphIndex
        {
            get { return this._graphIndex; }
        }

        internal int ShapeIndex
        {
            get { return this._shapeIndex; }
        }

        /// <summary>
        /// Each step returns a new value and leaves this one unchanged.
        /// </summary>
        internal GraphAndShapeIndex GetNextGraphIndex()
        {
            return new GraphAndShapeIndex(this.GraphIndex + 1, 0);
        }

        internal GraphAndShapeIndex GetNextShapeIndex()
        {
            return new GraphAndShapeIndex(this.GraphIndex, this.ShapeIndex + 1);
        }
    }
}
