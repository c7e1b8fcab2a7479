using IxbeVel.Oae.DpIoConfigurationModel.Interface;
using System;
using System.Collections.Generic;

namespace IxbeVel.Oae.DpIoConfigurationModel
{
    /// <summary>
    /// Keeps track which curves are visible in the DP-I/O graph
    /// </summary>
    public class DpIoCurveVisibility : Dictionary<DpIoCurve, Boolean>, IDpIoCurveVisibility, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DpIoCurveVisibility"/> class.
        /// </summary>
        /// <param name="initialize">if set to <c>true</c> [initialize].</param>
        public DpIoCurveVisibility(Boolean initialize = true)
        {
            // With false the dictionary starts empty, so callers that fill it themselves (such as
            // Clone) avoid duplicate-key errors from Add.
            if (initialize)
            {
                // Every curve listed here starts visible; a curve left out has no key, so an
                // indexer lookup for it throws rather than returning false.
                Add(DpIoCurve.DpIo1, true);
                Add(DpIoCurve.DpIo2, true);
                Add(DpIoCurve.DpIoSubject, true);
                Add(DpIoCurve.IoRmsMeasured, true);
                Add(DpIoCurve.CompressionEstimation, true);
                Add(DpIoCurve.Threshold, true);
            }
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>Copy of this instance</returns>
        public object Clone()
        {
            // Passing false is required: the default constructor already adds these keys, and
            // adding them again would throw.
            DpIoCurveVisibility copy = new DpIoCurveVisibility(false);
            foreach (KeyValuePair<DpIoCurve, Boolean> item in this)
            {
                // Keys and Boolean values are copied one by one, so toggling visibility on the
                // copy leaves this instance unchanged.
                copy.Add(item.Key, item.Value);
            }
            return copy;
        }
    }
}
