/*
 * Describes one free-style measurement: which test type runs, one parameter set for each of the
 * six test types, and how its curve is shown. Each nested parameter set is created once in the
 * constructor and never replaced. Setters copy values into the existing instance, so the change
 * subscription made in the constructor stays attached. Any nested change is re-raised as a
 * FreeStyleSetup change of this setup. Copying goes through MyInitialize, where flags decide
 * whether the unique id and the "individuality" (colour, style, comment, coupler, visibility,
 * sequence flag) come from the source. Equality compares only the active parameter set.
 */
using System;
using System.ComponentModel;
using BriteMex.Plugin.Hit.Common;
using System.Xml.Serialization;
using BriteMex.Utility;
using BriteMex.Utility.Properties;
using System.Windows.Media;
using System.Windows;
using System.Drawing.Design;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    [XmlRoot(Namespace = "BriteMex.Plugin.Hit.Logic.Configuration")]
    public class FreeStyleMeasSetup : HitExpandableOption<MeasurementSettingsId>, ICloneable
    {
        private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.FreeStyleStrings";

        private HiTestTypes hiTestType = HiTestTypes.StdSweep;
        private bool inSequence = true;
        private Coupler couplerType = Coupler.Closed;
        private string comment = "";
        private bool curveVisible = true;
        /// <summary>
        /// Colour used for every test type except FreeStyleInputOutput.
        /// </summary>
        private Color curveColor1 = Colors.Black;
        /// <summary>
        /// Colour used only while HiTestType is FreeStyleInputOutput.
        /// </summary>
        private Color curveColor2 = Colors.Black;
        /// <summary>
        /// -1 until a style is set or copied.
        /// </summary>
        private int curveStyle = -1;
        private FreeStyleSingleToneParameters singleTone;
        private FreeStyleTeleSweepParameters teleSweep;
        private FreeStyleStdSweepParameters stdSweep;
        private FreeStyleInputOutputParameters inputOutput;
        private FreeStyleFftAvgParameters fftAvg;
        private FreeStyleLiveParameters live;

        /// <summary>
        /// Shown as an on/off choice through OnOffConverter. It is copied in MyInitialize
        /// regardless of the preserve flags, but EqualsSetup does not compare it.
        /// </summary>
        private bool viewAsGain;
        /// <summary>
        /// Cached brush for the current CurveColor; nulled whenever the colour or test type
        /// changes.
        /// </summary>
        private Brush curveBrush;
        /// <summary>
        /// Shared across all instances and only ever incremented, by CreateNewUniqueId.
        /// </summary>
        private static int uniqueIdCount;
        /// <summary>
        /// Stays -1 when a setup is built with createNewId false and no id is copied in.
        /// </summary>
        private int uniqueId = -1;

        /// <summary>
        /// The flags are inverted twice. When copyId is false, the chained constructor makes a
        /// fresh id and MyInitialize is then told to preserve it. When copyId is true, no id is
        /// made and the source's id is copied. copyIndividuality works the same way for colours.
        /// </summary>
        public FreeStyleMeasSetup(FreeStyleMeasSetup src, bool copyId, bool copyIndividuality)
            : this(!copyId, !copyIndividuality)
        {
            MyInitialize(src, ! copyId, ! copyIndividuality);
        }

        public FreeStyleMeasSetup(bool createNewId, bool createNewColor)
            : base(MeasurementSettingsId.FreeStyleSetup)
        {
            this.stdSweep = new FreeStyleStdSweepParameters();
            // Each nested set forwards its change event to parameter_OptionsChangedId, so editing
            // a sub-setting also notifies listeners of this setup.
            this.stdSweep.OptionsChangedId += new EventHandler<EventArgsId<MeasurementSettingsId>>(parameter_OptionsChangedId);
            this.teleSweep = new FreeStyleTeleSweepParameters();
            this.teleSweep.OptionsChangedId += new EventHandler<EventArgsId<MeasurementSettingsId>>(parameter_OptionsChangedId);
            this.fftAvg = new FreeStyleFftAvgParameters();
            this.fftAvg.OptionsChangedId += new EventHandler<EventArgsId<MeasurementSettingsId>>(parameter_OptionsChangedId);
            this.singleTone = new FreeStyleSingleToneParameters();
            this.singleTone.OptionsChangedId += new EventHandler<EventArgsId<MeasurementSettingsId>>(parameter_OptionsChangedId);
            this.inputOutput = new FreeStyleInputOutputParameters();
            this.inputOutput.OptionsChangedId += new EventHandler<EventArgsId<MeasurementSettingsId>>(parameter_OptionsChangedId);
            this.live = new FreeStyleLiveParameters();
            this.live.OptionsChangedId += new EventHandler<EventArgsId<MeasurementSettingsId>>(parameter_OptionsChangedId);

            if (createNewId)
            {
                CreateNewUniqueId();
            }
            if (createNewColor)
            {
                CreateNewColor();
            }
        }
        /// <summary>
        /// Default construction always takes a new id and advances both curve colours.
        /// </summary>
        public FreeStyleMeasSetup() : this(true, true)
        {
        }

        /// <summary>
        /// Ignores which nested set raised the event and re-notifies with this whole setup.
        /// </summary>
        void parameter_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsId> e)
        {
            this.Notify(MeasurementSettingsId.FreeStyleSetup, this);
        }

        [TypeConverter(typeof(FreeStyleTestConverter))]
        [DefaultValue(HiTestTypes.StdSweep)]
        [GlobalizedProperty("HiTestType", Table = stringTable, Category = "General")]
        [PropertyOrder(1)]
        public HiTestTypes HiTestType
		{ 
			get { return this.hiTestType; } 
			set 
            {
                // Values that Converter.IsFreeStyle rejects are dropped silently, and the previous
                // type is kept.
                if (!Converter.IsFreeStyle(value))
                {
                    return;
                }
                if (this.hiTestType == value) 
                {
                    return;
                }
                this.hiTestType = value;
                // The brush is cleared because CurveColor reads a different colour field for
                // FreeStyleInputOutput.
                this.curveBrush = null;
                this.Notify(MeasurementSettingsId.FreeStyleSetup, this);
            } 
		}

        [PropertyVisible(typeof(VisibilityHideAllways))]
        [DefaultValue(true)]
        [GlobalizedProperty("InSequence", Table = stringTable, Category = "General")]
        [PropertyOrder(2)]
        public bool InSequence
		{ 
			get { return this.inSequence; }
			set { this.SetAndNotify(ref this.inSequence, value); } 
		}

        [GlobalizedProperty("FreeStyleSingleTone", Table = stringTable, Category = "Setup")]
        public FreeStyleSingleToneParameters SingleTone
        {
            get { return this.singleTone; }
            set
            {
                if (value == null)
                {
                    return;
                }

                // The incoming object is copied into the owned instance and not stored, which
                // keeps the event subscription and avoids sharing the source's object. A null
                // value is ignored.
                this.singleTone.Initialize(value);
                this.Notify(MeasurementSettingsId.FreeStyleSetup, this);
            }
        }
        [GlobalizedProperty("FreeStyleTeleSweep", Table = stringTable, Category = "Setup")]
        public FreeStyleTeleSweepParameters TeleSweep
        {
            get { return this.teleSweep; }
            set 
            {
                if (value == null)
                {
                    return;
                }

                this.teleSweep.Initialize(value);
                this.Notify(MeasurementSettingsId.FreeStyleSetup, this);
            }
        }
        [GlobalizedProperty("FreeStyleStdSweep", Table = stringTable, Category = "Setup")]
        public FreeStyleStdSweepParameters StdSweep
		{ 
			get { return this.stdSweep; } 
			set 
            {
                if (value == null)
                {
                    return;
                }

                this.stdSweep.Initialize(value);
                this.Notify(MeasurementSettingsId.FreeStyleSetup, this);
            }
		}
        [GlobalizedProperty("FreeStyleInputOutput", Table = stringTable, Category = "Setup")]
        public FreeStyleInputOutputParameters InputOutput
        {
            get { return this.inputOutput; }
            set 
            {
                if (value == null)
                {
                    return;
                }

                this.inputOutput.Initialize(value);
                this.Notify(MeasurementSettingsId.FreeStyleSetup, this);

            }
        }
        [GlobalizedProperty("FreeStyleFftAvg", Table = stringTable, Category = "Setup")]
        public FreeStyleFftAvgParameters FftAvg
        {
            get { return this.fftAvg; }
            set 
            {
                if (value == null)
                {
                    return;
                }

                this.fftAvg.Initialize(value);
                this.Notify(MeasurementSettingsId.FreeStyleSetup, this);
            }
        }
        [GlobalizedProperty("FreeStyleLive", Table = stringTable, Category = "Setup")]
        public FreeStyleLiveParameters Live
        {
            get { return this.live; }
            set 
            {
                if (value == null)
                {
                    return;
                }

                this.live.Initialize(value);
                this.Notify(MeasurementSettingsId.FreeStyleSetup, this);
            }
        }

        [Browsable(false)]
        [PropertyOrder(8)]
        public Coupler CouplerType
        {
            get { return this.couplerType; }
            set { this.SetAndNotify(ref this.couplerType, value); }
        }

        [GlobalizedProperty("Comment", Table = stringTable, Category = "General")]
        [DefaultValue("")]
        [PropertyOrder(3)]
        public string Comment
        {
            get { return this.comment; }
            set { this.SetAndNotify(ref this.comment, value); }
        }

        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("ViewAsGain", Table = stringTable, Category = "General")]
        [DefaultValue(false)]
        [PropertyOrder(5)]
        public bool ViewAsGain
        {
            get { return viewAsGain; }
            set { SetAndNotify(ref viewAsGain, value); }
        }

        [PropertyVisible(typeof(VisibilityHideAllways))]
        [GlobalizedProperty("CurveVisible", Table = stringTable, Category = "General")]
        [DefaultValue(true)]
        [PropertyOrder(4)]
        public bool CurveVisible
        {
            get { return this.curveVisible; }
            set { this.SetAndNotify(ref this.curveVisible, value); }
        }

        [Editor(typeof(WpfColorEditor), typeof(UITypeEditor))]
        [PropertyOrder(6)]
        [GlobalizedProperty("CurveColor", Table = stringTable, Category = "General")]
        public Color CurveColor
        {
            get 
            { 
                // Reads and writes follow the current HiTestType. Switching to or from
                // FreeStyleInputOutput therefore swaps which stored colour is visible without
                // changing either one.
                return HiTestType == HiTestTypes.FreeStyleInputOutput ? this.curveColor2 : this.curveColor1; 
            }
            set
            {
                if (HiTestType != HiTestTypes.FreeStyleInputOutput)
                {
                    this.SetAndNotify(ref this.curveColor1, value);
                }
                else
                {
                    this.SetAndNotify(ref this.curveColor2, value);
                }
                // The cached brush is cleared even when the value is unchanged, so the next
                // CurveBrush call builds a new one.
                this.curveBrush = null;
            }
        }

        /// <summary>
        /// Advances both colours from their current values through the shared colour style, without
        /// raising a change notification.
        /// </summary>
        public void CreateNewColor()
        {
            this.curveColor1 = FreeStyleColorStyle.Instance.GetNextFreqColor(this.curveColor1);
            this.curveColor2 = FreeStyleColorStyle.Instance.GetNextIoColor(this.curveColor2);
            this.curveBrush = null;
        }

        /// <summary>
        /// Built from CurveColor on first use after any colour or test-type change, then reused.
        /// </summary>
        public Brush CurveBrush()
		{ 
            if (this.curveBrush == null)
            {
                this.curveBrush = new SolidColorBrush(this.CurveColor);
            }
            return this.curveBrush;
        }

        [PropertyVisible(typeof(VisibilityHideAllways))]
        [DefaultValue(-1)]
        [PropertyOrder(7)]
        public int CurveStyle
        {
            get { return this.curveStyle; }
            set { this.SetAndNotify(ref this.curveStyle, value); }
        }

        /// <summary>
        /// Maps the active test type to its parameter set. A type outside the six handled cases
        /// gives null.
        /// </summary>
        public IFreeStyleParameters ParameterObject()
        {
            switch (HiTestType)
            {
                case HiTestTypes.StdSweep: return StdSweep;
                case HiTestTypes.TeleSweep: return TeleSweep;
                case HiTestTypes.FftAvg: return FftAvg;
                case HiTestTypes.SingleTone: return SingleTone;
                case HiTestTypes.FreeStyleInputOutput: return InputOutput;
                case HiTestTypes.Live: return Live;
            }
            return null;
        }

        public override string ToString()
        {
            return HiTestType.ToMyString();
        }

        #region ICloneable Members

        /// <summary>
        /// With both defaults true, the copy has the same id and colours, so it compares equal to
        /// this setup through Equals.
        /// </summary>
        public FreeStyleMeasSetup CloneTyped(bool copyId = true, bool copyIndividuality = true)
        {
            return new FreeStyleMeasSetup(this, copyId, copyIndividuality);
        }

        /// <summary>
        /// Copies everything from the source, including its unique id and individuality.
        /// </summary>
        public override void Initialize(object srcObject)
        {
            this.MyInitialize(srcObject,false, false);
        }

        /// <summary>
        /// A null source or one of another type leaves this object unchanged.
        /// </summary>
        public void MyInitialize(object srcObject, bool preserveId, bool preserveIndividuality)
        {
            if (srcObject == null || !(srcObject is FreeStyleMeasSetup))
            {
                return;
            }
            // suppressEvents wraps every assignment below and is cleared once they finish.
            this.suppressEvents = true;

            FreeStyleMeasSetup src = srcObject as FreeStyleMeasSetup;
            // HiTestType is assigned first so the later CurveColor assignment writes to the colour
            // field for the source's test type. Only that one colour is copied; the other field
            // keeps this object's value.
            this.HiTestType = src.HiTestType;
            this.Live = src.Live;
            this.FftAvg = src.FftAvg;
            this.StdSweep = src.StdSweep;
            this.TeleSweep = src.TeleSweep;
            this.InputOutput = src.InputOutput;
            this.SingleTone = src.SingleTone;
            this.ViewAsGain = src.ViewAsGain;

            if (! preserveId)
            {
                uniqueId = src.uniqueId; 
            }
            if (! preserveIndividuality)
            {
                this.CurveColor = src.CurveColor;
                // The style is read from the source's field, while the other values go through its
                // properties.
                this.CurveStyle = src.curveStyle;
                this.Comment = src.Comment;
                this.CouplerType = src.CouplerType;
                this.CurveVisible = src.CurveVisible;
                this.InSequence = src.InSequence;

            }
            this.suppressEvents = false;
        }

        public int GetUniqueId()
        {
            return uniqueId;
        }

        public void SetUniqueId(int newId)
        {
            uniqueId = newId;
        }
        /// <summary>
        /// Example: the first setup that creates an id gets 1 and the next gets 2. SetUniqueId and
        /// copied ids do not move the counter.
        /// </summary>
        private void CreateNewUniqueId()
        {
            // Creamos un Id único para cada set de medición
            uniqueId = ++uniqueIdCount;
        }

        public override object Clone()
        {
            return this.CloneTyped(true, true);
        }

        /// <summary>
        /// Checks run in order: null, test type, optionally the id, optionally style and colour,
        /// then only the parameter set for the active test type. Comment, coupler, visibility,
        /// sequence flag and ViewAsGain are never compared. Two StdSweep setups that differ only in
        /// their FftAvg settings are equal.
        /// </summary>
        public bool EqualsSetup(FreeStyleMeasSetup other, bool ignoreUniqueId, bool ignoreColorStyle)
        {
            if (other == null)
            {
                return false;
            }
            if (hiTestType != other.hiTestType)
            {
                return false;
            }
            if (!ignoreUniqueId && uniqueId != other.uniqueId)
            {
                return false;
            }
            if (!ignoreColorStyle)
            {
                if (CurveStyle != other.CurveStyle || !CurveColor.Equals(other.CurveColor))
                {
                    return false;
                }
            }
            switch (hiTestType)
            {
                case HiTestTypes.StdSweep: return StdSweep.Equals(other.StdSweep);
                case HiTestTypes.TeleSweep: return TeleSweep.Equals(other.TeleSweep);
                case HiTestTypes.FftAvg: return FftAvg.Equals(other.FftAvg);
                case HiTestTypes.SingleTone: return SingleTone.Equals(other.SingleTone);
                case HiTestTypes.FreeStyleInputOutput: return InputOutput.Equals(other.InputOutput);
                case HiTestTypes.Live: return Live.Equals(other.Live);
            }
            return false;
        }

        /// <summary>
        /// Strict comparison: the id, style and colour must also match. A null or an object of
        /// another type gives false through EqualsSetup.
        /// </summary>
        public override bool Equals(object obj)
        {
            FreeStyleMeasSetup other = obj as FreeStyleMeasSetup;
            return EqualsSetup(other, false, false);
        }

        #endregion
    }
}
