/*
 * Maps each DpCurve to a display Color, and Clone copies the map for callers that hold it as
 * IDpCurveColors.
 */
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using System.Windows.Media;
using System.Collections.Generic;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph
{
    class CurveColors : Dictionary<DpCurve, Color>, IDpCurveColors
    {
        public object Clone()
        {
            // The copy has the same pairs in its own dictionary, so later adds or removes on
            // either one leave the other unchanged.
            var curveColors = new CurveColors();
            foreach (var curveColor in this)
            {
                curveColors.Add(curveColor.Key, curveColor.Value);
            }

            return curveColors;
        }
    }
}
