/*
 * Maps each Te curve to a display color, with a standard palette and a copy method.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Media;

namespace IxbeVel.Oae.TeConfigurationModel.Interface {

    [DataContract]
    public class TeCurveColors : Dictionary<TeCurve, Color>, ICloneable {

        public TeCurveColors() {
        } // constructor


        /// <summary>
        /// Aliases C1 to C6 equal these keys, so adding one as well would throw on the duplicate.
        /// </summary>
        public static TeCurveColors Default() {
            return new TeCurveColors() {
                {TeCurve.Curve1, Colors.DarkViolet},
                {TeCurve.Curve2, Colors.DarkOrange},
                {TeCurve.Curve3, Colors.LightSkyBlue},
                {TeCurve.Curve4, Colors.Green},
                {TeCurve.Curve5, Colors.HotPink},
                {TeCurve.Curve6, Colors.Yellow}
            };
        } // Default


        /// <summary>
        /// Color is a value type, so this entry-by-entry copy shares nothing with the original.
        /// </summary>
        public object Clone() {
            var clone = new TeCurveColors();
            foreach (var kv in this) {
                clone.Add(kv.Key, kv.Value);
            } // for
            return clone;
        } // Clone


    } // TeCurveColors

} // namespace
