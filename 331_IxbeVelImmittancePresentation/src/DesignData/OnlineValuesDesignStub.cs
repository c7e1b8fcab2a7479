/*
 * Returns fixed online measurement values: zero pressure and Tpp, a zero baseline, admittance of 0
 * + 1i, CalibrateBase as the active measurement type and an empty time-point list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Presentation.Common;
using IxbeVel.Immittance.TestModel.Interface;

namespace IxbeVel.Immittance.Presentation.DesignData
{
  /// <summary>
  /// Design data for IOnlineValues.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class OnlineValuesDesignStub : IOnlineValues, IGlobalSingletonDependency
  {
    /// <summary>
    /// Reading ProbeStatus through the class gives Leak. Reading it through IOnlineValues uses the
    /// explicit implementation below, which throws.
    /// </summary>
    public ProbeStatus ProbeStatus
    {
      get
      {
        return ProbeStatus.Leak;
      }
    }

    public double CurrentTpp { get { return 0; } }
    public double CurrentPressure { get { return 0; } }

    public System.Numerics.Complex AdmittanceBaseLine { get { return new System.Numerics.Complex(0, 0); } }

    public MeasurementType ActiveMeasurementType { get { return MeasurementType.CalibrateBase; } }

    /// <summary>
    /// A new empty read-only collection is built each time this is read.
    /// </summary>
    public ReadOnlyCollection<AdmittanceTimePoint> AdmittanceTimePoints {get { return new ReadOnlyCollection<AdmittanceTimePoint>(new List<AdmittanceTimePoint>());} }
    ProbeStatus IOnlineValues.ProbeStatus {get { throw new NotImplementedException(); } }

    /// <summary>
    /// Stays null unless a caller assigns it.
    /// </summary>
    public Dictionary<DateTime, System.Numerics.Complex> AdmittanceTimePointsNew { get; set; }

    public System.Numerics.Complex CurrentAdmittance{get{return new System.Numerics.Complex(0, 1);}}
  }
}
