/*
 * Maps each listed curve to a display color parsed from a hex string, and can produce a copy of
 * the current map through Clone.
 */
using System.Collections.Generic;
using System.Windows.Media;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;

namespace IxbeVel.Pmm.FreeStyleConfigurationModel
{
    internal class CurveColors : Dictionary<Curves, Color>, ICurveColors
    {
        public CurveColors(bool initialize = true)
            : base()
        {
            // Passing false leaves the dictionary empty; Clone relies on this, because Add throws
            // on a key that is already present.
            if (initialize)
            {
                this.Add(Curves.IgA, GetBrushFromHexValue("#734C9E"));
                this.Add(Curves.IgM, GetBrushFromHexValue("#D45A29"));
                this.Add(Curves.IgG1, GetBrushFromHexValue("#5DAAB8"));
                this.Add(Curves.IgG2, GetBrushFromHexValue("#338A3E"));
                this.Add(Curves.IgG3, GetBrushFromHexValue("#DE9DC0"));
                this.Add(Curves.IgG4, GetBrushFromHexValue("#E6D207"));
                this.Add(Curves.Overlay, GetBrushFromHexValue("#FF8000"));
                this.Add(Curves.Polyline, GetBrushFromHexValue("#D43A8E"));
                this.Add(Curves.AbstrCurve1, GetBrushFromHexValue("#000000"));
            }
        }

        public object Clone()
        {
            // Built without defaults so the copy holds exactly the source's current entries,
            // including changed or removed ones; Color is a value type, so no color is shared.
            CurveColors newObj = new CurveColors(initialize: false);
            foreach (var entry in this)
            {
                newObj.Add(entry.Key, entry.Value);
            }
            return newObj;
        }

        private Color GetBrushFromHexValue(string hexString)
        {
            return (Color)ColorConverter.ConvertFromString(hexString);
        }
    }
}
