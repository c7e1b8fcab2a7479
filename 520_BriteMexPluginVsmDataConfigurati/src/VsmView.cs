using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Linq;
using NorsaVel.BinarySerializer;
using BriteMex.Utility;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Advanced measurement settings
    /// </summary>
    [Serializable()]
    public class VsmMeasurementAdvanced : GlobalizedObject
    {
        #region Events

        /// <summary>
        /// Raised when the simulation delay changes
        /// </summary>
        public event IntEventHandler SimulationDelayChanged;

        /// <summary>
        /// Raised when the live delay changes
        /// </summary>
        public event IntEventHandler LiveDelayChanged;

        /// <summary>
        /// Raised when the throughput delay changes
        /// </summary>
        public event IntEventHandler ThroughputDelayChanged;

        /// <summary>
        /// Raised when the FFT adjust setting changes
        /// </summary>
        public event IntEventHandler FftAdjustChanged;

        /// <summary>
        /// Raised when the VU adjust setting changes
        /// </summary>
        public event IntEventHandler VuAdjustChanged;

        /// <summary>
        /// Raised when the control unused mixer lines setting changes
        /// </summary>
        public event BoolEventHandler ControlUnusedMixerLinesChanged;

        #endregion Events

        #region initialize

         /// <summary>
        /// Initialize this, with current values from the specified object
        /// </summary>
        public void Initialize(VsmMeasurementAdvanced initialObject)
        {
            // The backing field is read here so the source value is copied without going through
            // its getter; the setter still validates and raises SimulationDelayChanged if the
            // value differs.
            SimulationDelay = initialObject.simulationDelay;
            LiveDelay = initialObject.LiveDelay;
            ThroughputDelay = initialObject.throughputDelay;
            FftAdjust = initialObject.FftAdjust;
            VuAdjust = initialObject.VuAdjust;
            ControlUnusedMixerLines = initialObject.ControlUnusedMixerLines;
        }

        #endregion initialize

        #region SimulationDelay

        private int simulationDelay = 50;

        /// <summary>
        /// Gets or sets the time in milliseconds that FFT data should cumulate before the FFT curve is updated, when
        /// a real-time measurement is simulated.
        /// </summary>
        [DefaultValue(50)]
        [TypeConverter(typeof(MilliSecondConverter))]
        [GlobalizedProperty("SimulationDelay", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
        public int SimulationDelay
        {
            get { return simulationDelay; }
            set
            {
                // Zero is accepted as a separate single value; any other value must lie in 5..200.
                // For example 0, 5 and 200 pass, while 3 or 250 throw.
                if (value < 0 || (value > 0 && (value < 5 || value > 200)))
                {
                    string errMess = string.Format(OdsResourceManager.Instance.GetString("strSingleValueAndMinMax"), 0, 5, 200);
                    throw new ArgumentOutOfRangeException(null, errMess);
                }

                // The event fires before the field is assigned, so a handler reading
                // SimulationDelay still sees the old value; the new one arrives only in the event
                // arguments.
                if (SimulationDelayChanged != null && simulationDelay != value)
                {
                    SimulationDelayChanged(this, new IntEventArgs(value));
                }

                simulationDelay = value;
            }
        }

        #endregion SimulationDelay

        #region LiveDelay

        private int liveDelay = 15; 

        /// <summary>
        /// Gets or sets the delay in milliseconds between realtime FFT updates
        /// </summary>
        [DefaultValue(15)]
        [TypeConverter(typeof(MilliSecondConverter))]
        [GlobalizedProperty("LiveDelay", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
        public int LiveDelay
        {
            get { return liveDelay; }
            set
            {
                // Unlike SimulationDelay and ThroughputDelay, zero is not allowed here; the value
                // must lie in 5..200.
                Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", "LiveDelay", value, 5, 200);

                // Subscribers are notified only on an actual change and before the field is
                // updated, so setting the same value twice raises nothing.
                if (LiveDelayChanged != null && liveDelay != value)
                {
                    LiveDelayChanged(this, new IntEventArgs(value));
                }

                liveDelay = value;
            }
        }

        #endregion LiveDelay

        #region ThroughputDelay

        private int throughputDelay = 18;

        /// <summary>
        /// Gets or sets the time in milliseconds that FFT data should cumulate before it is passed on to the VU meters for further 
        /// averaging in a 'Throughput Sound' mode measurement.
        /// </summary>
        [DefaultValue(18)]
        [TypeConverter(typeof(MilliSecondConverter))]
        [GlobalizedProperty("ThroughputDelay", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
        public int ThroughputDelay
        {
            get { return throughputDelay; }
            set
            {
                // Zero is allowed as a single value; otherwise the range is 3..200, a lower
                // minimum than SimulationDelay's 5.
                if (value < 0 || (value > 0 && (value < 3 || value > 200)))
                {
                    string errMess = string.Format(OdsResourceManager.Instance.GetString("strSingleValueAndMinMax"), 0, 3, 200);
                    throw new ArgumentOutOfRangeException(null, errMess);
                }

                // Raised before assignment, so handlers see the old ThroughputDelay through the
                // property.
                if (ThroughputDelayChanged != null && throughputDelay != value)
                {
                    ThroughputDelayChanged(this, new IntEventArgs(value));
                }

                throughputDelay = value;
            }
        }

        #endregion ThroughputDelay

        #region FftAdjust

        private int fftAdjust = 2;

        /// <summary>
        /// Gets or sets the FFT adjust setting when real-time FFTs are used.
        /// </summary>
        [DefaultValue(2)]
        [GlobalizedProperty("FftAdjust", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
        public int FftAdjust
        {
            get { return fftAdjust; }
            set
            {
                // Valid range is 1..20; zero is rejected.
                Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", "FftAdjust", value, 1, 20);

                if (FftAdjustChanged != null && fftAdjust != value)
                {
                    FftAdjustChanged(this, new IntEventArgs(value));
                }

                fftAdjust = value;
            }
        }

        #endregion FftAdjust

        #region VuAdjust

        private int vuAdjust = 2;

        /// <summary>
        /// Gets or sets the VU adjust setting when real-time VUs are used.
        /// </summary>
        [DefaultValue(2)]
        [GlobalizedProperty("VuAdjust", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
        public int VuAdjust
        {
            get { return vuAdjust; }
            set
            {
                // The key passed to the range check is spelled "VUAdjust", unlike the property
                // name, so it must match the entry in the MeasurementOptions table.
                Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", "VUAdjust", value, 1, 20);

                if (VuAdjustChanged != null && vuAdjust != value)
                {
                    VuAdjustChanged(this, new IntEventArgs(value));
                }

                vuAdjust = value;
            }
        }

        #endregion VuAdjust

        #region Control Unused Mixer Lines

        private bool controlUnusedMixerLines = false;

        /// <summary>
        /// Gets or sets whether unused PC mixer lines (Wave Out on sound card) should be controlled.
        /// </summary>
        [DefaultValue(false)]
        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("ControlUnusedMixerLines", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
        public bool ControlUnusedMixerLines
        {
            get { return controlUnusedMixerLines; }
            set
            {
                // A bool has no range to check; the event fires only when the value actually
                // flips.
                if (ControlUnusedMixerLinesChanged != null && controlUnusedMixerLines != value)
                {
                    ControlUnusedMixerLinesChanged(this, new BoolEventArgs(value));
                }

                controlUnusedMixerLines = value;
            }
        }

        #endregion Control Unused Mixer Lines
    }

    /// <summary>
    /// Type converter for measurement options advanced settings
    /// </summary>
    public class AdvancedSettingsConverter : System.ComponentModel.ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // This reports that conversion to the settings type itself is possible, on top of the
            // base converter's answers.
            if (destinationType == typeof(VsmMeasurementAdvanced))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Shows an empty summary string for the expandable node in the property grid instead
            // of the type name.
            if (destinationType == typeof(string) && value is VsmMeasurementAdvanced)
                return "";

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// VSM view settings
    /// </summary>
    [Serializable()]
    public class VsmView : GlobalizedObject, ICloneable, IVsmView
    {
        #region Events

        /// <summary>
        /// Event that informs subscribers that some properties have changed. 
        /// </summary>
        public event EventHandler Changed;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public VsmView()
        {
            // Goes through the serializable setter so the font is built by the Font type converter
            // from the invariant string.
            SerializableFontDescription = "Arial, 18pt";            // Optimal for 1024x768
        }

        #endregion Constructors

        #region initialize

        /// <summary>
        /// Initialize this, with current values from the specified object
        /// </summary>
        public void Initialize(VsmView initialObject) 
        {
            // Fields are assigned directly so Changed is raised once, at the end, rather than once
            // per property. VuMeterReferenceLevel is copied without a range check, and
            // TextPosition is not copied.
            fftResolutionCurves = initialObject.FftResolutionCurves;
            dualGraphView = initialObject.DualGraphView;
            curveType = initialObject.CurveType;
            broadbandCorrection = initialObject.BroadbandCorrection;
            vuMeterReferenceLevel = initialObject.VuMeterReferenceLevel;
            // The backing field is copied rather than DefaultTextFile, so an empty value stays
            // empty and is not replaced by the text found in the default folder.
            defaultTextFile = initialObject.defaultTextFile;
            // The Font reference is shared with the source object, not duplicated.
            defaultTextFont = initialObject.DefaultTextFont;
            OnChanged();
        }

        #endregion initialize

        #region Basic settings

        private BriteMex.Plugin.Shared.Vsm.Types.FftResolution fftResolutionCurves = BriteMex.Plugin.Shared.Vsm.Types.FftResolution._f16;
        private BriteMex.Plugin.Shared.Vsm.Types.BinauralMode dualGraphView = BinauralMode.LeftOnly;
        private BriteMex.Plugin.Shared.Vsm.Types.FftPresentationMode curveType = BriteMex.Plugin.Shared.Vsm.Types.FftPresentationMode.Bars;
        private int vuMeterReferenceLevel = 65;
        private bool broadbandCorrection = true;
        private string defaultTextFile;
        private static ReadOnlyConfiguration readOnlyConfiguration;
        private Font defaultTextFont;
        private Rectangle defaultTextPosition = new Rectangle(160, 30, 526, 642);

        /// <summary>
        /// Gets or sets the resolution of the classic Curve views.
        /// </summary>
        [TypeConverter(typeof(FftResolutionConverter))]
        [DefaultValue(BriteMex.Plugin.Shared.Vsm.Types.FftResolution._f16)]
        [GlobalizedProperty("FftResolutionCurves", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", Category = "CurveSettings")]
        public BriteMex.Plugin.Shared.Vsm.Types.FftResolution FftResolutionCurves
        {
            get { return fftResolutionCurves; }
            set
            {
                fftResolutionCurves = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets which sound channel are shown in second graph in dual graphs views.
        /// </summary>
        [TypeConverter(typeof(BinauralModeConverter))]
        [DefaultValue(BriteMex.Plugin.Shared.Vsm.Types.BinauralMode.LeftOnly)]
        [GlobalizedProperty("DualGraphView", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", Category = "GraphSettings")]
        public BriteMex.Plugin.Shared.Vsm.Types.BinauralMode DualGraphView
        {
            get { return dualGraphView; }
            set
            {
                dualGraphView = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets how the FFT curves are presented.
        /// </summary>
        [TypeConverter(typeof(FftPresentationModeConverter))]
        [DefaultValue(BriteMex.Plugin.Shared.Vsm.Types.FftPresentationMode.Bars)]
        [GlobalizedProperty("CurveType", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", Category = "CurveSettings")]
        public BriteMex.Plugin.Shared.Vsm.Types.FftPresentationMode CurveType
        {
            get { return curveType; }
            set
            {
                curveType = value; 
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the VU meter reference level in the interval 0-100, default is 65 dB
        /// </summary>
        [DefaultValue(65)]
        [TypeConverter(typeof(DecibelConverter))]
        [GlobalizedProperty("VuMeterReferenceLevel", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
        public int VuMeterReferenceLevel
        {
            get { return vuMeterReferenceLevel; }
            set
            {
                // Range 0..100 dB; an out-of-range value throws before the field changes or
                // Changed is raised.
                Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", "VuMeterReferenceLevel", value, 0, 100);

                vuMeterReferenceLevel = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets whether broadband correction should be used or not (RECD and DSL level measurements will give different result)
        /// </summary>
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(true)]
        [GlobalizedProperty("BroadbandCorrection", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", Category = "CurveSettings")]
        public bool BroadbandCorrection
        {
            get { return broadbandCorrection; }
            set
            {
                broadbandCorrection = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the file name where default text is held. <br/>
        /// If the file name is empty, a text file will be searched for in the default VSM text folder, and the first text file will be used.
        /// </summary>
        [Editor(typeof(TxtFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(NoEditTypeConverter))]
        [GlobalizedProperty("DefaultTextFile", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", Category = "Text")]
        [XmlIgnore()]
        public string DefaultTextFile
        {
            get 
            {
                // An empty or null setting is never stored as a found path; the lookup runs on
                // every read, so the result follows the current files.
                if (defaultTextFile == null || defaultTextFile == string.Empty)
                {
                    return FindDefaultText();
                }

                return defaultTextFile; 
            }
            set 
            {
                // A relative name is resolved against the folder of the executing assembly, not
                // the working directory. For example "texts\a.txt" becomes "<assembly
                // dir>\texts\a.txt" normalized by GetFullPath.
                if (value != null && value != string.Empty && !Path.IsPathRooted(value))
                {
                    value = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), value);
                    value = Path.GetFullPath(value);
                }

                defaultTextFile = value; 
                OnChanged();
            }
        }

        /// <summary>
        /// Used only for serialization
        /// </summary>
        [Browsable(false)]
        public string PersistedDefaultTextFile
        {
            // This exposes the raw stored value, without the default-file lookup and without the
            // path resolution the public setter applies.
            get
            {
                return defaultTextFile;
            }

            set
            {
                // Assigned without raising Changed, so loading persisted settings does not notify
                // subscribers.
                defaultTextFile = value;
            }
        }

        private string FindDefaultText()
        {
            // Until the static ReadOnlyConfiguration is assigned, no default text can be found and
            // the result is null.
            if (readOnlyConfiguration == null)
                return null;

            string configDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string path = null;
            path = readOnlyConfiguration.LanguageSpecific.DefaultTextToReadOutLoud;
            if (path != null)
            {
                // Make a relative path absolute
                if (!Path.IsPathRooted(path))
                {
                    path = Path.Combine(configDir, path);
                }

                // If the configured file is missing, the search falls through to its folder.
                if (File.Exists(path))
                {
                    return path;
                }
            }

            // Fallback: use the first *.txt in the configured file's folder. Directory.GetFiles
            // gives no guaranteed order, so "first" is whichever the file system returns.
            if (path != null)
            {
                string dirName = Path.GetDirectoryName(path);
                if (Directory.Exists(dirName))
                {
                    string[] txtFiles = Directory.GetFiles(dirName, "*.txt");
                    if (txtFiles.Length > 0)
                        return txtFiles[0];
                }
            }

            return null;
        }

        [XmlIgnore()]
        [Browsable(false)]
        internal static ReadOnlyConfiguration ReadOnlyConfiguration
        {
            // Static, so one value is shared by every VsmView instance.
            get { return readOnlyConfiguration; }
            set { readOnlyConfiguration = value; }
        }

        /// <summary>
        /// Gets or sets the font used to show the default text.
        /// </summary>
        [Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [GlobalizedProperty("DefaultTextFont", Table = "BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", Category = "Text")]
        [XmlIgnore()]
        public Font DefaultTextFont
        {
            get { return defaultTextFont; }
            set { defaultTextFont = value; }
        }

        [Browsable(false)]
        public string SerializableFontDescription
        {
            get
            {
                // Uses the invariant culture so the saved string reads the same on any regional
                // setting; a null font gives an empty string.
                return TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(defaultTextFont);
            }
            set
            {
                string val = value;
                TypeConverter fontConv = TypeDescriptor.GetConverter(typeof(Font));
                // An unparsable string makes the converter throw, and the current font stays
                // unchanged.
                defaultTextFont = (Font)fontConv.ConvertFromInvariantString(val);
            }
        }

        [Browsable(false)]
        public Rectangle TextPosition
        {
            get
            {
                return defaultTextPosition;
            }
            set
            {
                // Changes here do not raise Changed.
                defaultTextPosition = value;
            }
        }

        #endregion Basic settings

        #region Notifications

        private void OnChanged()
        {
            // Checks for subscribers so a change with no listeners does nothing.
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        #endregion Notifications

        #region ICloneable Members

        public object Clone()
        {
            // The new instance first gets the constructor's default font, then Initialize
            // overwrites it with the source's Font reference.
            VsmView res = new VsmView();
            res.Initialize(this);
            return res;
        }

        #endregion
    }

    public class TxtFileNameEditor : System.Windows.Forms.Design.FileNameEditor
    {
        protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
        {
            base.InitializeDialog(openFileDialog);
            // Only the filter is replaced; the other dialog settings from the base editor are
            // kept.
            openFileDialog.Filter = OdsResourceManager.Instance.GetString("strTxtFileFilter");
        }
    }

    public class NoEditTypeConverter : TypeConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive standard values stop the property grid from accepting typed text, so the
            // file can be chosen only through the editor.
            return true;
        }
    }
}
