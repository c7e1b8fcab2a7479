using System.Collections.Generic;

using IxbeVel.Oae.DpGramConfigurationModel.Interface;


namespace IxbeVel.Oae.DpGramConfigurationModel
{
    /// <summary>
    /// The visibilty of the 4 block graphs and the 2 DP-Gram graph
    /// </summary>
    public class DpCurveVisibility : Dictionary<DpCurve, bool>, IDpCurveVisibility
    {
        /// <summary>
        /// Initializes the visibility
        /// </summary>
        /// <param name="initialize">Should the defaults be initialized or a empty list be created to be filled later on (e.g. as predecessor of a cloned list)</param>
        public DpCurveVisibility(bool initialize = true)
        {
            // Same rule as the colours: an empty dictionary lets a clone add each key without a
            // duplicate-key exception.
            if (initialize)
            {
                // Every curve starts visible, so a default set hides nothing until a visibility
                // command says otherwise.
                Add(DpCurve.Alpha, true);
                Add(DpCurve.Beta, true);
                Add(DpCurve.Gamma, true);
                Add(DpCurve.Delta, true);
                Add(DpCurve.DpLeft, true);
                Add(DpCurve.DpRight, true);
            }
        }

        /// <inheritdoc />
        public object Clone()
        {
            // Created empty so that copying the entries does not collide with the default keys.
            var clone = new DpCurveVisibility(false);
            foreach (var item in this)
            {
                clone.Add(item.Key, item.Value);
            }
            return clone;
        }
    }
}
