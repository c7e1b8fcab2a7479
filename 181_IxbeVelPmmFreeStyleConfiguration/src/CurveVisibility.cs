/*
 * Maps each listed curve to a visibility flag, all shown by default, and Clone produces a separate
 * copy.
 */
using System.Collections.Generic;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;

namespace IxbeVel.Pmm.FreeStyleConfigurationModel
{
    internal class CurveVisibility : Dictionary<Curves, bool>, ICurveVisibility
    {
        public CurveVisibility(bool initialize = true)
            : base()
        {
            // False gives an empty map for Clone to fill, since Add throws on duplicate keys.
            if (initialize)
            {
                this.Add(Curves.IgA, true);
                this.Add(Curves.IgM, true);
                this.Add(Curves.IgG1, true);
                this.Add(Curves.IgG2, true);
                this.Add(Curves.IgG3, true);
                this.Add(Curves.IgG4, true);
                this.Add(Curves.Overlay, true);
                this.Add(Curves.Polyline, true);
                this.Add(Curves.AbstrCurve1, true);

            }
        }

        public object Clone()
        {
            // Copying entry by entry keeps the source's current flags rather than the defaults,
            // and later changes to either map stay separate.
            CurveVisibility newObj = new CurveVisibility(initialize: false);
            foreach (var entry in this)
            {
                newObj.Add(entry.Key, entry.Value);
            }
            return newObj;
        }
    }
}
