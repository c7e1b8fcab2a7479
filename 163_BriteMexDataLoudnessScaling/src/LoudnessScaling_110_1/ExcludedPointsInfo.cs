/*
 * Lists the points taken out of one frequency of one measurement. The two indexes address that
 * measurement and frequency, and the session converters match entries on both of them.
 */
using System;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1
{
    public class ExcludedPointsInfo:ICloneable
    {
        public int MeasurementRefIndex { get; set; }

        public int FrequencyRefIndex { get; set; }

        /// <summary>
        /// Starts as an empty list, so points can be added straight after construction.
        /// </summary>
        private VarList<LoudnessScaling_100.TLSPoint> excludedPoints = new VarList<LoudnessScaling_100.TLSPoint>();
        public VarList<LoudnessScaling_100.TLSPoint> ExcludedPoints
        {
            get { return excludedPoints; }
            set { excludedPoints = value; }
        }

        public object Clone()
        {
            // Copies both indexes and passes the point list through its own Clone before storing
            // it on the new instance.
            ExcludedPointsInfo point = new ExcludedPointsInfo();

            point.MeasurementRefIndex = MeasurementRefIndex;
            point.FrequencyRefIndex = FrequencyRefIndex;
            point.ExcludedPoints = (VarList<LoudnessScaling_100.TLSPoint>)ExcludedPoints.Clone();

            return point;

        }
    }
}
