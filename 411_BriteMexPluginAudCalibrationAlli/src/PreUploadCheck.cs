/*
 * Holds the outcome of a check made before a calibration upload: an old and a new transducer
 * category, an old and a new calibration coupler, and a Result code. The full constructor records
 * all four alongside the status. The status-only constructor is for outcomes that carry no pair to
 * report. Every property stays settable after construction.
 */
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;

namespace BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer {
  public class PreUploadCheck {
    public PreUploadCheck(TransducerCategory oldTransducer, TransducerCategory newTransducer, CalibrationCoupler oldCoupler, CalibrationCoupler newCoupler, Result status) {
      OldTransducer = oldTransducer;
      NewTransducer = newTransducer;
      OldCoupler = oldCoupler;
      NewCoupler = newCoupler;
      Status = status;
    }

    /// <summary>
    /// Fills the four fields with the enums' TC_Count and Cal_Count members rather than leaving
    /// them at zero, which is a real member of each enum.
    /// </summary>
    public PreUploadCheck(Result status) {
      OldTransducer = TransducerCategory.TC_Count;
      NewTransducer = TransducerCategory.TC_Count;
      OldCoupler = CalibrationCoupler.Cal_Count;
      NewCoupler = CalibrationCoupler.Cal_Count;
      Status = status;
    }

    public TransducerCategory OldTransducer {
      get;
      set;
    }

    public TransducerCategory NewTransducer {
      get;
      set;
    }

    public CalibrationCoupler OldCoupler {
      get;
      set;
    }

    public CalibrationCoupler NewCoupler {
      get;
      set;
    }

    public Result Status {
      get;
      set;
    }


    /// <summary>
    /// Each alias below takes the value of the code it is set to. Comparisons, switches and casts
    /// therefore treat both names as one value, but ToString may show either name.
    /// </summary>
    public enum Result {
      Ok,
      Error_OldNewTransducerMismatch,
      Error_OldNewCouplerMismatch,
      Error_SocketNotCalibrated,
      Error_LRCouplersAreDifferent,
      Error_LRTransducersAreDifferent,
      Error_CreatedWithEvalCalibSw,
      // names the service window (412) uses
      OK = Ok, TransducerMismatch = Error_OldNewTransducerMismatch, CouplerMismatch = Error_OldNewCouplerMismatch,
      SocketNotCalibrated = Error_SocketNotCalibrated, LRCouplerMismatch = Error_LRCouplersAreDifferent,
      LRTransducerMismatch = Error_LRTransducersAreDifferent, EvalCalibSW = Error_CreatedWithEvalCalibSw
    }
  }
}
