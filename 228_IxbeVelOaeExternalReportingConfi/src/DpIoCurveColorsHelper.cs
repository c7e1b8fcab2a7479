/*
 * Holds a color for each DpIoCurve as a plain dictionary that also satisfies IDpIoCurveColors.
 * Clone builds a separate dictionary with the same entries, so later changes to one don't show in
 * the other.
 */
namespace IxbeVel.Oae.ExternalReportingConfigurationProvider
{
    using System.Collections.Generic;

    using IxbeVel.Oae.DpIoConfigurationModel.Interface;

    using System.Windows.Media;

    internal class DpIoCurveColorsHelper :
        Dictionary<DpIoCurve, Color>,
        IDpIoCurveColors
    {
        internal DpIoCurveColorsHelper()
        {
        }

        private DpIoCurveColorsHelper(IDpIoCurveColors source) : base(source)
        {
        }

        public object Clone()
        {
            return new DpIoCurveColorsHelper(this);
        }
    }
}
