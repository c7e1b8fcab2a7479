/*
 * Holds the measurement conditions of one test and its list of points. Callers grow the list with
 * AddPoint and empty it with Reset.
 */
namespace IxbeVel.Audiometry.MldModel.Interface
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class MldTest
    {
        #region Constructors

        /// <summary>
        /// This constructor leaves Points null, so AddPoint and Reset throw NullReferenceException
        /// until Points is assigned.
        /// </summary>
        public MldTest()
        {
        }

        public MldTest(MeasurementConditions conditions)
        {
            this.Conditions = conditions;
            this.Points = new List<MldPoint>();
        }

        public MldTest(MeasurementConditions condition, IEnumerable<MldPoint> points)
        {
            this.Conditions = condition;
            // Copies the points into a new list, so later changes to the passed sequence do not
            // reach this test.
            this.Points = new List<MldPoint>(points);
        }

        #endregion

        #region Properties

        [DataMember]
        public MeasurementConditions Conditions { get; protected set; }

        [DataMember]
        public List<MldPoint> Points { get; protected set; }

        #endregion

        #region Methods

        public void AddPoint(MldPoint point)
        {
            this.Points.Add(point);
        }

        public void Reset()
        {
            this.Points.Clear();
        }

        #endregion
    }
}
