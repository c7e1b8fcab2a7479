/*
 * Holds the display options of a tympanogram view as change-notifying properties, and answers the
 * view's queries for its norm region. Every simple setter goes through Set, which stores a new
 * value and raises OnSettingsChanged only when the value differs. The frequency mask is a nested
 * settings object, and its own OptionsChanged events are passed on as settings changes of this
 * object. The norm region is built on each call from the tymp norm data in the measurement
 * settings, so this class stores none of it.
 */
namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using System;
    using System.ComponentModel;

    using BriteMex.Utility;

    using TMSettings;

    /// <summary>
    /// Settings class for the TM Tymp view: axes, curves, norm data and the reflex screening frequencies.
    /// </summary>
    [Serializable()]
    [CLSCompliant(false)]
    public class TMTympSettings : ViewSettingsBase
    {
        /// <summary>
        /// One table name for every GlobalizedProperty attribute in this class, so changing it here
        /// moves the lookup of all properties at once.
        /// </summary>
        private const string Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp";

        private TTympYUnit myTympYUnit;
        /// <summary>
        /// The two Y scales are separate fields with different defaults, so changing one never
        /// alters the other.
        /// </summary>
        private TTympYScale myTympYAxisScale_Normalized = TTympYScale.ETYS_1_5;
        private TTympYScale myTympYAxisScale_NotNormalized = TTympYScale.ETYS_3_0;
        private bool myTympYAutoScale;
        private bool myTympYAutoScaleBaselined;
        private bool myTympYAutoScaleNonBaselined;
        private TTympXScale myTMTympXAxisScale = TTympXScale.ETXS_M400_P200;
        private bool myMultipleCurves;
        /// <summary>
        /// These three display options start on, while the other booleans default to false.
        /// </summary>
        private bool myTympShowNormData = true;
        private bool myShowTympCurveNormalized = true;
        private bool myNumericBaselineComp = true;
        private bool myTympSmoothingEnable;
        private int mySelectedNormRegion;
        private int myTMScrXAxisScale_AutoSave;
        private TRxFrqMaskSelectionThreshold myErfmTMRxScrFrqMask;

        /// <summary>
        /// Ctor of <see cref="TMTympSettings"/>.
        /// </summary>
        public TMTympSettings()
        {
            // Assigned through the property rather than the field, so FrqMaskOptionsChanged is
            // attached to the new mask from the start; this also raises one OnSettingsChanged
            // during construction.
            ErfmTMRxScrFrqMask = new TRxFrqMaskSelectionThreshold();
        }

        [GlobalizedProperty("TympYUnit", Table = Table, Category = "AdmittanceAxis")]
        public TTympYUnit TympYUnit
        {
            get { return myTympYUnit; }
            set { Set(ref myTympYUnit, value); }
        }

        [GlobalizedProperty("TympYAxisScale_Normalized", Table = Table, Category = "AdmittanceAxis")]
        public TTympYScale TympYAxisScale_Normalized
        {
            get { return myTympYAxisScale_Normalized; }
            set { Set(ref myTympYAxisScale_Normalized, value); }
        }

        [GlobalizedProperty("TympYAxisScale_NotNormalized", Table = Table, Category = "AdmittanceAxis")]
        public TTympYScale TympYAxisScale_NotNormalized
        {
            get { return myTympYAxisScale_NotNormalized; }
            set { Set(ref myTympYAxisScale_NotNormalized, value); }
        }

        [GlobalizedProperty("TympYAutoScale", Table = Table, Category = "AdmittanceAxis")]
        [TypeConverter(typeof(OnOffConverter))]
        public bool TympYAutoScale
        {
            get { return myTympYAutoScale; }
            set { Set(ref myTympYAutoScale, value); }
        }

        [GlobalizedProperty("TympYAutoScaleBaselined", Table = Table, Category = "AdmittanceAxis")]
        [TypeConverter(typeof(OnOffConverter))]
        public bool TympYAutoScaleBaselined
        {
            get { return myTympYAutoScaleBaselined; }
            set { Set(ref myTympYAutoScaleBaselined, value); }
        }

        [GlobalizedProperty("TympYAutoScaleNonBaselined", Table = Table, Category = "AdmittanceAxis")]
        [TypeConverter(typeof(OnOffConverter))]
        public bool TympYAutoScaleNonBaselined
        {
            get { return myTympYAutoScaleNonBaselined; }
            set { Set(ref myTympYAutoScaleNonBaselined, value); }
        }

        [GlobalizedProperty("TMTympXAxisScale", Table = Table, Category = "PressureAxis")]
        public TTympXScale TMTympXAxisScale
        {
            get { return myTMTympXAxisScale; }
            set { Set(ref myTMTympXAxisScale, value); }
        }

        [GlobalizedProperty("MultipleCurves", Table = Table, Category = "Curves")]
        [TypeConverter(typeof(OnOffConverter))]
        public bool MultipleCurves
        {
            get { return myMultipleCurves; }
            set { Set(ref myMultipleCurves, value); }
        }

        [GlobalizedProperty("TympShowNormData", Table = Table, Category = "Curves")]
        [TypeConverter(typeof(OnOffConverter))]
        public bool TympShowNormData
        {
            get { return myTympShowNormData; }
            set { Set(ref myTympShowNormData, value); }
        }

        [GlobalizedProperty("ShowTympCurveNormalized", Table = Table, Category = "Curves")]
        [TypeConverter(typeof(OnOffConverter))]
        public bool ShowTympCurveNormalized
        {
            get { return myShowTympCurveNormalized; }
            set { Set(ref myShowTympCurveNormalized, value); }
        }

        [GlobalizedProperty("NumericBaselineComp", Table = Table, Category = "Curves")]
        [TypeConverter(typeof(OnOffConverter))]
        public bool NumericBaselineComp
        {
            get { return myNumericBaselineComp; }
            set { Set(ref myNumericBaselineComp, value); }
        }

        [GlobalizedProperty("TympSmoothingEnable", Table = Table, Category = "Curves")]
        [TypeConverter(typeof(OnOffConverter))]
        public bool TympSmoothingEnable
        {
            get { return myTympSmoothingEnable; }
            set { Set(ref myTympSmoothingEnable, value); }
        }

        /// <summary>Index of the norm region shown (see GetNormRegion).</summary>
        [GlobalizedProperty("SelectedNormRegion", Table = Table, Category = "Curves")]
        [Browsable(false)]
        public int SelectedNormRegion
        {
            get { return mySelectedNormRegion; }
            set { Set(ref mySelectedNormRegion, value); }
        }

        /// <summary>The x axis scale last chosen for the reflex screening, kept for the next time.</summary>
        [GlobalizedProperty("TMScrXAxisScale_AutoSave", Table = Table, Category = "AutoReflexScreening")]
        [Browsable(false)]
        public int TMScrXAxisScale_AutoSave
        {
            get { return myTMScrXAxisScale_AutoSave; }
            set { Set(ref myTMScrXAxisScale_AutoSave, value); }
        }

        /// <summary>Reflex screening frequencies.</summary>
        [GlobalizedProperty("ErfmTMRxScrFrqMask", Table = Table, Category = "AutoReflexScreening")]
        [TypeConverter(typeof(ExpandableConverter<TRxFrqMaskSelectionThreshold>))]
        public TRxFrqMaskSelectionThreshold ErfmTMRxScrFrqMask
        {
            get { return myErfmTMRxScrFrqMask; }
            set
            {
                // The handler is detached from the old mask first; without this, a replaced mask
                // would keep raising settings changes for this instance, and reassigning the same
                // instance would attach the handler twice.
                if (myErfmTMRxScrFrqMask != null)
                {
                    myErfmTMRxScrFrqMask.OptionsChanged -= FrqMaskOptionsChanged;
                }
                myErfmTMRxScrFrqMask = value;
                // The setter has no equality check, so assigning the same mask again still raises
                // a change; assigning null detaches the old mask and raises nothing.
                if (myErfmTMRxScrFrqMask != null)
                {
                    myErfmTMRxScrFrqMask.OptionsChanged += FrqMaskOptionsChanged;
                    OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }

        /// <summary>
        /// Number of norm regions: one, the normal range of the tymp measurement settings.
        /// </summary>
        public void GetNoOfNormRegions(ref int number)
        {
            // The count is fixed at one, and GetNormRegion does not read its number argument, so
            // any number gives that single region.
            number = 1;
        }

        /// <summary>
        /// The norm region as the view draws it: pressure (daPa) across, admittance in 1/100 ml up, from the
        /// normal range of the tymp measurement settings (volumes there are in 1/1000 ml).
        /// </summary>
        public void GetNormRegion(uint number, out TNormRegion normRegion)
        {
            // Read on every call, so edits to the measurement norm data show up on the next query.
            HHImpDef.t_TympNormData normData = SettingsManager.Measurement.Tymp.NormData;
            // Integer division truncates toward zero: a VolumeMin of 1234 (1.234 ml) becomes 123,
            // that is 1.23 ml.
            int yMin = normData.VolumeMin.ArgCompl1 / 10;
            int yMax = normData.VolumeMax.ArgCompl1 / 10;

            normRegion = new TNormRegion();
            normRegion.bstrTitel = normData.NormName;
            normRegion.bstrDescription = normData.NormName;
            normRegion.bstrAuxDescription = string.Empty;
            // Upper corners take yMax and lower ones yMin; left corners take PressureMin and right
            // ones PressureMax. For example, pressures -100 to 50 and volumes 300 to 1500 give UL
            // (-100,150) and LR (50,30).
            normRegion.PointUL = Point(normData.PressureMin, yMax);
            normRegion.PointUR = Point(normData.PressureMax, yMax);
            normRegion.PointLL = Point(normData.PressureMin, yMin);
            normRegion.PointLR = Point(normData.PressureMax, yMin);
        }

        private static tagPOINT Point(int x, int y)
        {
            tagPOINT point = new tagPOINT();
            point.x = x;
            point.y = y;
            return point;
        }

        /// <summary>
        /// Passes any change inside the nested mask on as a change of these settings, so listeners
        /// of this object need not subscribe to the mask.
        /// </summary>
        private void FrqMaskOptionsChanged(object sender, EventArgs e)
        {
            OnSettingsChanged(new ViewSettingsChangeEventArgs());
        }

        /// <summary>
        /// object.Equals compares the enums, bools and ints used here by value, so setting a
        /// property to its current value raises no event; the field is written before the event, so
        /// handlers read the new value.
        /// </summary>
        private void Set<T>(ref T field, T value)
        {
            if (!object.Equals(field, value))
            {
                field = value;
                OnSettingsChanged(new ViewSettingsChangeEventArgs());
            }
        }
    }
}
