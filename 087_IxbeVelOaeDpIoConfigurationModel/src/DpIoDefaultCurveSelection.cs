/*
 * Shows every curve and highlights none, ignoring the ear, curve index and timestamp it is given.
 */
using System;
using IxbeVel.Oae.DpIoConfigurationModel.Interface;
using IxbeVel.Oae.Interface;

namespace IxbeVel.Oae.DpIoConfigurationModel
{
    public class DpIoDefaultCurveSelection : IDpIoCurveSelection
    {
        public bool ShowCurve(Ear ear, int curveIx, DateTime timeStamp)
        {
            return true;
        }

        public bool IsHighlightedCurve(Ear ear, int curveIx, DateTime timestamp)
        {
            return false;
        }
    }
}
