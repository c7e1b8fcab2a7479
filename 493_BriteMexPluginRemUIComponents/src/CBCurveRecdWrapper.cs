/*
 * Wraps one optional CBCurve so it can be read through the curve-store interface for RECD tests
 * only, exposing one converted curve or none.
 */
using System;
using BriteMex.Modules.FftCurve.Interface;
using SST = BriteMex.Plugin.Rem.Data.StateStore;

namespace BriteMex.Plugin.Rem.UI.Components
{
    internal sealed class CBCurveRecdWrapper
        : SST.IHasCurves
    {
        private readonly Curve _curve;

        /// <summary>
        /// A null input leaves the wrapper empty, so GetCurveCount reports 0 and GetCurve returns
        /// null.
        /// </summary>
        internal CBCurveRecdWrapper(CBCurve cbCurve)
        {
            if (null == cbCurve)
            {
                _curve = null;
            }
            else
            {
                _curve = new Curve(cbCurve);
            }
        }

        /// <summary>
        /// The index and curveType arguments are ignored, so each RECD call returns the same curve.
        /// </summary>
        public Curve GetCurve(SST.TestType testType, int index, SST.StorageCurveType curveType)
        {
            if (SST.TestType.RECD != testType)
            {
                throw new ArgumentOutOfRangeException("This class only supports RECD.");
            }
            return _curve;
        }

        public int GetCurveCount(SST.TestType testType)
        {
            if (SST.TestType.RECD != testType)
            {
                throw new ArgumentOutOfRangeException("This class only supports RECD.");
            }
            if (null != _curve)
            {
                return 1;
            }
            return 0;
        }
    }
}
