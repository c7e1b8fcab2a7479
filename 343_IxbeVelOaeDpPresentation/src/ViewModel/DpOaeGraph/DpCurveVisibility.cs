/*
 * Maps each DpCurve to a shown or hidden flag, and Clone copies the map for callers that hold it
 * as IDpCurveVisibility.
 */
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using System.Collections.Generic;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph
{
    class DpCurveVisibility : Dictionary<DpCurve, bool>, IDpCurveVisibility
    {
        public object Clone()
        {
            // Each flag is a bool and is copied by value, so changing a curve's visibility in the
            // copy leaves this instance unchanged.
            var dpCurvesVisibilty = new DpCurveVisibility();
            foreach (var curveVisibility in this)
            {
                dpCurvesVisibilty.Add(curveVisibility.Key, curveVisibility.Value);
            }

            return dpCurvesVisibilty;
        }
    }
}
