/*
 * Groups the inputs for a measurement into one mutable object: storage, tube calibration, separate
 * left and right room curves, a full-scale RMS level, runtime state and the applied OEG curve. The
 * constructor fills every field, and each property can later replace its value.
 */
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
  public class MeasurementParameters
  {
    private Storage storage;
    private TubeCalibration tubeCalibration;
    /// <summary>
    /// The left and right curves are held separately, so either can be replaced without touching
    /// the other.
    /// </summary>
    IntVector161 roomCurveLeft;
    IntVector161 roomCurveRight;
    /// <summary>
    /// Any int is accepted here, including zero or a negative value.
    /// </summary>
    int fullScaleLevelRMS;
    RuntimeState runtimeState;
    Curve appliedOEGCurve;

    /// <summary>
    /// Stores each argument unchanged, with no null or range checks.
    /// </summary>
    public MeasurementParameters(Storage storage, TubeCalibration tubeCalibration, IntVector161 roomCurveLeft, 
      IntVector161 roomCurveRight, int fullScaleLevelRMS, RuntimeState runtimeState, Curve appliedOEGCurve)
    {
      this.storage = storage;
      this.tubeCalibration = tubeCalibration;
      this.roomCurveLeft = roomCurveLeft;
      this.roomCurveRight = roomCurveRight;
      this.fullScaleLevelRMS = fullScaleLevelRMS;
      this.runtimeState = runtimeState;
      this.appliedOEGCurve = appliedOEGCurve;
    }

    /// <summary>
    /// Each property reads and writes its backing field directly, so the stored value can change
    /// after construction.
    /// </summary>
    public Storage Storage { get => storage; set => storage = value; }
    public TubeCalibration TubeCalibration { get => tubeCalibration; set => tubeCalibration = value; }
    public IntVector161 RoomCurveLeft { get => roomCurveLeft; set => roomCurveLeft = value; }
    public IntVector161 RoomCurveRight { get => roomCurveRight; set => roomCurveRight = value; }
    public int FullScaleLevelRMS { get => fullScaleLevelRMS; set => fullScaleLevelRMS = value; }
    public RuntimeState RuntimeState { get => runtimeState; set => runtimeState = value; }
    public Curve AppliedOEGCurve { get => appliedOEGCurve; set => appliedOEGCurve = value; }
  }
}
