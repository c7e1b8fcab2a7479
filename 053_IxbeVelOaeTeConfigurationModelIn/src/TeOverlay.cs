/*
 * Holds the single overlay switch for shaded spectral response curves, set only in the constructor
 * and copied through Clone.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Oae.TeConfigurationModel.Interface {

    [DataContract]
    public class TeOverlay : ICloneable {

        [DataMember]
        public Boolean ShadedSpectralResponseCurves { get; private set; }


        public TeOverlay(Boolean isEnabled) {
            ShadedSpectralResponseCurves = isEnabled;
        } // constructor


        /// <summary>
        /// A new object with the same flag; nothing else needs copying.
        /// </summary>
        public object Clone() {
            return new TeOverlay(ShadedSpectralResponseCurves);
        } // Clone


    } // TeOverlay

} // namespace
