/*
 * Converts a collection of graph-space points into integer screen points through an ITransformer,
 * keeping the result in step with the input by index. Before each point is transformed, its Y and
 * then its X coordinate are limited to the range −1,000,000 to 1,000,000 so that Direct2D is never
 * handed out-of-range coordinates, and the limited value is written back into the caller's
 * collection.
 */
namespace BriteMex.BaseGraph
{
	using BriteMex.D3DBase;
	using System.Drawing;

	internal sealed class CollectionTransformer
	{
		private CollectionTransformer()
		{
		}

		/// <summary>
		/// Returns an array the same length as graphPoints, so an empty collection gives an empty
		/// array; for example a point (5, −2,500,000) is stored back as (5, −1,000,000) and only
		/// then passed to transformer.ToScreen.
		/// </summary>
		internal static Point[] ToScreen(PointFCollection graphPoints, ITransformer transformer)
		{
            int numPoints = graphPoints.Count;
            Point[] screenPoints = new Point[numPoints];
            string msg = string.Empty;
            // Bound on each coordinate's magnitude, applied symmetrically on both sides of zero.
            int D2DMaxPointMatrixSize = 1000000;
            for (int i = 0; i < numPoints; i++)
            {
                if(graphPoints[i].Y < D2DMaxPointMatrixSize * -1)
                {
                    msg = string.Format("graphPoints[{0}].Y is a less than {1}. Limiting to {1} to avoid Direct2D crash", i, D2DMaxPointMatrixSize * -1);
                    graphPoints[i] = new PointF(graphPoints[i].X, D2DMaxPointMatrixSize * -1);
                }

                if (graphPoints[i].Y > D2DMaxPointMatrixSize)
                {
                    msg = string.Format("graphPoints[{0}].Y is a greater than {1}. Limiting to {1} to avoid Direct2D crash", i, D2DMaxPointMatrixSize);
                    graphPoints[i] = new PointF(graphPoints[i].X, D2DMaxPointMatrixSize);
                }

                if (graphPoints[i].X < D2DMaxPointMatrixSize * -1)
                {
                    msg = string.Format("graphPoints[{0}].X is a less than {1}. Limiting to {1} to avoid Direct2D crash", i, D2DMaxPointMatrixSize * -1);
                    graphPoints[i] = new PointF(D2DMaxPointMatrixSize * -1, graphPoints[i].Y);
                }

                if (graphPoints[i].X > D2DMaxPointMatrixSize)
                {
                    msg = string.Format("graphPoints[{0}].X is a greater than {1}. Limiting to {1} to avoid Direct2D crash", i, D2DMaxPointMatrixSize);
                    graphPoints[i] = new PointF(D2DMaxPointMatrixSize, graphPoints[i].Y);
                }

                screenPoints[i] = transformer.ToScreen(graphPoints[i]);
            }
            return screenPoints;
		}
	}
}
