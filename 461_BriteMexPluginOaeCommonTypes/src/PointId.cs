/*
 * Identifies a point by curve index, point index and an optional ear; PointActionId copies those
 * values from an existing PointId and adds a PointAction.
 */
namespace BriteMex.Plugin.Oae.Common.Types
{
    public class PointActionId : PointId
    {
        public PointActionId(PointId pointId, PointAction pointAction) : base (pointId)
        {
            PointAction = pointAction;
        }

        public PointAction PointAction { get; private set; }
    }

    public class PointId
    {
        protected Ear? EarValue { get; set; }
        private bool EarHasValue { get { return EarValue.HasValue; } }

        public PointId()
        {
        }

        public PointId(int curveId, int pointIndex, Ear? ear = null)
        {
            EarValue = ear;
            CurveId = curveId;
            PointIndex = pointIndex;
        }

        /// <summary>
        /// This reads the private fields, not the virtual CurveId getter, so a subclass override of
        /// that getter is not consulted when copying.
        /// </summary>
        public PointId(PointId pointId)
            : this(pointId.curveId, pointId.pointIndex, pointId.EarValue)
        {
        }

        /// <summary>
        /// Reading Ear when no ear was given throws InvalidOperationException from
        /// Nullable&lt;T&gt;.Value.
        /// </summary>
        public Ear Ear
        {
            get { return EarValue.Value; }
            set { EarValue = value; }
        }

        private int curveId = -1;
        public virtual int CurveId
        {
            get { return curveId; }
            set { curveId = value; }
        }

        private int pointIndex = -1;
        public int PointIndex
        {
            get { return pointIndex; }
            set { pointIndex = value; }
        }

        #region overrides of object

        public override string ToString()
        {
            // An unset ear prints as empty text, e.g. ": CurveIx: 2, PointIx: 5".
            return string.Format("{0}: CurveIx: {1}, PointIx: {2}", EarValue, curveId, pointIndex);
        }

        #endregion
    }
}
