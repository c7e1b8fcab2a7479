using System;

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    /// <summary>
    /// The measurement settings of the five test modalities, held by the SettingsManager as ViewSettings
    /// holds the view settings.
    /// </summary>
    [CLSCompliant(false)]
    public class MeasurementSettings
    {
        private TMTympMeasurementSettings myTymp = new TMTympMeasurementSettings();
        private TMThresholdMeasurementSettings myThreshold = new TMThresholdMeasurementSettings();
        private TMDecayMeasurementSettings myDecay = new TMDecayMeasurementSettings();
        private TMETFPMeasurementSettings myEtfp = new TMETFPMeasurementSettings();
        private TMGeneralMeasurementSettings myGeneral = new TMGeneralMeasurementSettings();

        public TMTympMeasurementSettings Tymp
        {
            get { return myTymp; }
            set { myTymp = value; }
        }

        public TMThresholdMeasurementSettings Threshold
        {
            get { return myThreshold; }
            set { myThreshold = value; }
        }

        public TMDecayMeasurementSettings Decay
        {
            get { return myDecay; }
            set { myDecay = value; }
        }

        public TMETFPMeasurementSettings Etfp
        {
            get { return myEtfp; }
            set { myEtfp = value; }
        }

        public TMGeneralMeasurementSettings General
        {
            get { return myGeneral; }
            set { myGeneral = value; }
        }

        /// <summary>
        /// Puts every present settings object back to its defaults; one set to null stays null (as in ViewSettings.Reset).
        /// </summary>
        internal void Reset()
        {
            if (myTymp != null)
            {
                myTymp = new TMTympMeasurementSettings();
            }
            if (myThreshold != null)
            {
                myThreshold = new TMThresholdMeasurementSettings();
            }
            if (myDecay != null)
            {
                myDecay = new TMDecayMeasurementSettings();
            }
            if (myEtfp != null)
            {
                myEtfp = new TMETFPMeasurementSettings();
            }
            if (myGeneral != null)
            {
                myGeneral = new TMGeneralMeasurementSettings();
            }
        }
    }
}
