/*
 * Identifies and holds curves from earlier measurements. HistoricalCurveId adds a time stamp to
 * the curve id, and HistoricalPointId addresses one point on such a curve. HistoricalCurve pairs
 * an id with its curve data and a visibility flag, and all three classes are marked for
 * data-contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types {
  [DataContract]
  public class HistoricalCurve {
    public HistoricalCurve() {
    }

    public HistoricalCurve(HistoricalCurveId curveId, ICurve curve, bool curveVisible) {
      this.CurveId = curveId;
      this.Curve = curve;
      this.CurveVisible = curveVisible;
    }

    [DataMember]
    public HistoricalCurveId CurveId { get; set; }
    [DataMember]
    public ICurve Curve { get; set; }
    [DataMember]
    public bool CurveVisible { get; set; }
  }

  [DataContract]
  public class HistoricalPointId : PointId {
    public HistoricalPointId() {
    }

    /// <summary>
    /// The curve index is copied into the inherited CurveId, and the whole id is kept as well. A
    /// null curveId throws a NullReferenceException here.
    /// </summary>
    public HistoricalPointId(HistoricalCurveId curveId , int pointIndex, Ear? ear = null) {
      EarValue = ear;
      CurveId = curveId.CurveIx;
      PointIndex = pointIndex;
      HistoricalCurveId = curveId;
    }

    [DataMember]
    public HistoricalCurveId HistoricalCurveId { get; set; }

    public override string ToString() {
      return string.Format("[{0}, {1}, {2}, CurveIx: {3}, PointIx: {4}]",
                            HistoricalCurveId.DataType, Ear, HistoricalCurveId.TimeStamp, CurveId, PointIndex);
    }
  }

  [DataContract]
  public class HistoricalCurveId : CurveId {
    public HistoricalCurveId() {
    }

    public HistoricalCurveId(OaeDataType dataType, Ear ear, DateTime timeStamp, int curveIx) {
      DataType = dataType;
      Ear = ear;
      CurveIx = curveIx;
      TimeStamp = timeStamp;
    }

    [DataMember]
    public DateTime TimeStamp { get; set; }

    public override string ToString() {
      return $"[{DataType}, {Ear}, {TimeStamp}, Ix: {CurveIx}]";
    }
  }
}
