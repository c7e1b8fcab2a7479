/*
 * Holds one color per DpCurve in a dictionary exposed through IDpCurveColors, and its Clone builds
 * a separate map with the same pairs.
 */
using System.Collections.Generic;
using System.Windows.Media;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;


namespace IxbeVel.Oae.ExternalReportingConfigurationProvider
{
    public class DpCurveColorsHelper : Dictionary<DpCurve, Color>, IDpCurveColors
    {
        public object Clone()
        {
            DpCurveColorsHelper lNew = new DpCurveColorsHelper();
            foreach (KeyValuePair<DpCurve, Color> lItem in this)
            {
                // Add cannot hit a duplicate key here, because the keys come from an existing
                // dictionary.
                lNew.Add(lItem.Key, lItem.Value);
            }
            return lNew;
        }
    }
}
