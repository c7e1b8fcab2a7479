/*
 * Maps each curve to a display color as a dictionary. Clone builds a new instance and copies every
 * key and color pair into it one by one.
 */
using IxbeVel.Oae.CommonOaePresentation.Interface;
using IxbeVel.Oae.Interface;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace IxbeVel.Oae.CommonOaePresentation.ViewModel.MeatalResponseGraph
{
    class CurveColors : Dictionary<MeatalCurve, Color>, ICurveColors
    {
        public Object Clone()
        {
            CurveColors cloned = new CurveColors();
            foreach (var color in this)
            {
                cloned.Add(color.Key, color.Value);
            }
            return cloned;
        }
    }
}
