using System.Collections.Generic;
using System.Windows.Media;
using IxbeVel.Oae.DpIoConfigurationModel.Interface;


namespace IxbeVel.Oae.DpPresentation.ViewModel.DpIoTable
{
/// <summary>
/// Clonable dictionary of DpCurveType => Color.
/// </summary>
internal class CurveColors : Dictionary<DpIoCurve, Color>, IDpIoCurveColors
{
    /// <summary>
    /// Clone the curve colour dictionary.
    /// </summary>
    /// <returns>A copy of this dictionary.</returns>
    public object Clone()
    {
        // A new dictionary is built so that editing the clone, for a settings preview, leaves the
        // original colours unchanged.
        CurveColors clone = new CurveColors();
        foreach (KeyValuePair<DpIoCurve, Color> setting in this)
        {
            // Color is a struct, so each colour is copied by value and the clone shares no colour
            // state with the source.
            clone.Add(setting.Key, setting.Value);
        }
        return clone;
    }
}
}
