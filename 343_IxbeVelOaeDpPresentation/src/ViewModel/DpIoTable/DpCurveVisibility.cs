using System.Collections.Generic;
using IxbeVel.Oae.DpIoConfigurationModel.Interface;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpIoTable
{
/// <summary>
/// Whether to display DP information for each respective Curve Type.
/// </summary> 
internal class DpCurveVisibility : Dictionary<DpIoCurve, bool>, IDpIoCurveVisibility
{
    /// <summary>
    /// Clone the Curve visibility dictionary - used by the DP Table Settings view to preview changes.
    /// </summary>
    /// <returns>A copy of this dictionary.</returns>
    public object Clone()
    {
        // The copy is separate from the source, so preview edits to visibility can be thrown away
        // without changing the live settings.
        DpCurveVisibility clone = new DpCurveVisibility();
        foreach (KeyValuePair<DpIoCurve, bool> curveVisibility in this)
        {
            // Keys come from an existing dictionary and are therefore unique, so Add cannot throw
            // a duplicate-key error here.
            clone.Add(curveVisibility.Key, curveVisibility.Value);
        }
        return clone;
    }
}
}
