/*
 * Holds a fixed RetSPL lookup keyed by standard and patient orientation and exposes it to
 * subclasses through GetRetSplValue.
 */
using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI
{
  internal class RetSpl
  {
    //lookup of retspl table
    static Dictionary<RetSplStandard, Dictionary<PatientOrientation, double>> _RetSplTable = new Dictionary<RetSplStandard, Dictionary<PatientOrientation, double>>()
        {
          {RetSplStandard.RetSplHeadSet, new Dictionary<PatientOrientation, double>() 
            {
              {PatientOrientation.Adult, 20.0},
              {PatientOrientation.Child, 20.0},
              {PatientOrientation.Infant, 20.0}
            }},
          {RetSplStandard.RetSplSpeakerStand, new Dictionary<PatientOrientation, double>() 
            {
              {PatientOrientation.Adult, 16.5},
              {PatientOrientation.Child, 12.5},
              {PatientOrientation.Infant, 11.0}
            }}
        };

    /// <summary>
    /// Any standard other than the two table keys falls back to the headset row. For example,
    /// speaker stand with Child returns 12.5, while NotSet with Infant returns 20.0. An orientation
    /// missing from the row makes the dictionary lookup throw KeyNotFoundException.
    /// </summary>
    protected static double GetRetSplValue(RetSplStandard standard, PatientOrientation patientOrientation)
    {
      //gui checks to see that the patient orientation has been set.
      if(standard != RetSplStandard.RetSplHeadSet && standard != RetSplStandard.RetSplSpeakerStand)
      {
        //never set, use the default headset
        standard = RetSplStandard.RetSplHeadSet;
      }
      return _RetSplTable[standard][patientOrientation];
    }
  }
}
