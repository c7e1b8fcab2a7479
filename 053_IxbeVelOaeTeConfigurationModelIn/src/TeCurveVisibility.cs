/*
 * Maps each Te curve to whether it is shown, with an all-visible default and a copy method.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Oae.TeConfigurationModel.Interface {

    [DataContract]
    public class TeCurveVisibility : Dictionary<TeCurve, Boolean>, ICloneable {

        public TeCurveVisibility() {
        } // constructor


        /// <summary>
        /// Every curve starts visible; the C1 to C6 aliases equal these keys and need no entries.
        /// </summary>
        public static TeCurveVisibility Default() {
            return new TeCurveVisibility() {
                {TeCurve.Curve1, true},
                {TeCurve.Curve2, true},
                {TeCurve.Curve3, true},
                {TeCurve.Curve4, true},
                {TeCurve.Curve5, true},
                {TeCurve.Curve6, true}
            };
        } // Default


        /// <summary>
        /// Boolean values make this entry copy fully independent of the original.
        /// </summary>
        public object Clone() {
            var clone = new TeCurveVisibility();
            foreach (var kv in this) {
                clone.Add(kv.Key, kv.Value);
            } // for
            return clone;
        } // Clone


    } // TeCurveVisibility

} // namespace
