/*
 * Holds four integer feedback settings (peak level, peak width, lower and upper cut-off). Each
 * starts at its default, is range-checked through Configuration.CheckRange whenever it really
 * changes, and reports the change through its own event carrying the new value. Initialize copies
 * another instance through the public setters, so copied values pass through the same checks and
 * events. The DefaultValue attributes reuse the constants the fields start with, so settings left
 * at their defaults can be omitted from XML and still read back with the same values.
 */
namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Xml.Serialization;

    using static BriteMex.Plugin.Rem.Types;
    using BriteMex.Plugin.Rem.DataTypes;
    using NorsaVel.GenericXmlSerializer;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.Utility;
    using IxbeVel.MeasurementMetaData.Interface;
    using System.Windows.Forms.Design;
    using System.Windows.Forms;
    using BriteMex.Plugin;
    using BriteMex.LoudnessScaling.DataUtil;


    //#--------------------------- Data storage (FeedBack info)-------------------
    [XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    public class RemMeasurementFeedBack : GlobalizedObject
    {
        /// <summary>
        /// Each default lies inside the bounds its setter checks: 10 within 8–20, 10 within 5–20,
        /// 1000 within 1000–6000 and 8000 within 2000–8000.
        /// </summary>
        const int peakLevelDefault = 10;
        const int peakWidthDefault = 10;
        const int lowerCutOffDefault = 1000;
        const int upperCutOffDefault = 8000;

        int peakLevel = peakLevelDefault;
        int peakWidth = peakWidthDefault;
        int lowerCutOff = lowerCutOffDefault;
        int upperCutOff = upperCutOffDefault;

        /// <summary>
        /// Each event is raised only after its field has been updated, with the new value in the
        /// EventArgs, so a handler reading the property sees the new value.
        /// </summary>
        public event EventHandler<EventArgs<int>> PeakLevelChanged;
        public event EventHandler<EventArgs<int>> PeakWidthChanged;
        public event EventHandler<EventArgs<int>> LowerCutOffChanged;
        public event EventHandler<EventArgs<int>> UpperCutOffChanged;

        // c'tor
        public RemMeasurementFeedBack()
        {
        }

        /// <summary>
        /// Only properties whose value differs from this instance's value raise events; copying an
        /// identical object changes nothing and raises none. initialObject is dereferenced straight
        /// away, so null throws a NullReferenceException.
        /// </summary>
        public void Initialize(RemMeasurementFeedBack initialObject)
        {
            PeakLevel = initialObject.PeakLevel;
            PeakWidth = initialObject.PeakWidth;
            LowerCutOff = initialObject.LowerCutOff;
            UpperCutOff = initialObject.UpperCutOff;
        }

        [GlobalizedProperty("PeakLevel", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(peakLevelDefault), TypeConverter(typeof(DecibelConverter))]
        public int PeakLevel
        {
            get
            {
                return peakLevel;
            }
            set
            {
                // Assigning the current value returns early, with neither a range check nor an
                // event; for example, setting 10 on a fresh instance does nothing.
                if (peakLevel != value)
                {
                    // The check comes before the assignment, so the field is written only once
                    // CheckRange returns normally.
                    Configuration.CheckRange("BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", 
                        "PeakLevel", value, 8, 20);
                    peakLevel = value;
                    // The null test skips raising the event when nobody has subscribed.
                    if (PeakLevelChanged != null)
                        PeakLevelChanged(this, new EventArgs<int>(value));
                }
            }
        }


        [GlobalizedProperty("PeakWidth", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(peakWidthDefault), TypeConverter(typeof(int))]
        public int PeakWidth
        {
            get
            {
                return peakWidth;
            }
            set
            {
                if (peakWidth != value)
                {
                    Configuration.CheckRange("BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", 
                        "PeakWidth", value, 5, 20);
                    peakWidth = value;
                    if (PeakWidthChanged != null)
                        PeakWidthChanged(this, new EventArgs<int>(value));
                }
            }
        }


        [GlobalizedProperty("LowerCutOff", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(lowerCutOffDefault), TypeConverter(typeof(HertzConverter))]
        public int LowerCutOff
        {
            get
            {
                return lowerCutOff;
            }
            set
            {
                if (lowerCutOff != value)
                {
                    // The lower and upper cut-off bounds overlap (2000–6000), and each setter
                    // checks only its own range, not the other cut-off.
                    Configuration.CheckRange("BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", 
                        "LowerCutOff", value, 1000, 6000);
                    lowerCutOff = value;
                    if (LowerCutOffChanged != null)
                        LowerCutOffChanged(this, new EventArgs<int>(value));
                }
            }
        }


        [GlobalizedProperty("UpperCutOff", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(upperCutOffDefault), TypeConverter(typeof(HertzConverter))]
        public int UpperCutOff
        {
            get
            {
                return upperCutOff;
            }
            set
            {
                if (upperCutOff != value)
                {
                    Configuration.CheckRange("BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", 
                        "UpperCutOff", value, 2000, 8000);
                    upperCutOff = value;
                    if (UpperCutOffChanged != null)
                        UpperCutOffChanged(this, new EventArgs<int>(value));
                }
            }
        }


    }
}
