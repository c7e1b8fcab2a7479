/*
 * Defines the settings objects for a measurement button. The abstract base keeps the button's
 * 0-based index and its title, and builds a default title of the form "main n". The DP OAE
 * subclass reads and writes each setting through the inherited GetPropertyValue/SetPropertyValue
 * pair. It passes along an id taken from the running accessor and, for numeric settings, the
 * allowed bounds. The ShouldSerialize methods let the serializer leave out values that still equal
 * their defaults. The two acceptance-criteria objects are created once in the constructors and
 * then updated in place. Value editing is handed on to an IValueEditor that is injected at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Out-of-range exception that also carries the allowed bounds; the rejected value goes to the
    /// base ActualValue, while parameter name and message are passed as null.
    /// </summary>
    public class ArgumentOutOfRangeExceptionEx : ArgumentOutOfRangeException
    {
        public object MinValue { get; private set; }
        public object MaxValue { get; private set; }

        /// <summary>
        /// The third parameter shares its name with the MaxValue property, so the assignment below
        /// needs the this. qualifier.
        /// </summary>
        public ArgumentOutOfRangeExceptionEx(object actualValue, object minValue, object MaxValue)
            : base(null, actualValue, null)
        {
            this.MinValue = minValue;
            // Without this. the assignment would write the parameter back to itself and MaxValue
            // would stay null.
            this.MaxValue = MaxValue;
        }
    }

    /// <summary>
    /// Base for button configurations: holds index and title state shared by concrete buttons,
    /// while subclasses supply the Title and ActiveInSequence storage.
    /// </summary>
    [TypeConverter(typeof(OaeExpandableObjectConverter<ButtonConfig, ConfigurationId>))]
    public abstract class ButtonConfig : OaeExpandableOption<ConfigurationId>, IIndexable, IInitializable
    {
        /// <summary>
        /// Displayed default titles use index + 1, so index 0 appears as "... 1".
        /// </summary>
        private int index;                // 0-based index of this configuration
        /// <summary>
        /// Backing field for Title; subclasses pass it by ref to the property store, and
        /// SetDefaultTitle fills it only when it is null or empty.
        /// </summary>
        protected string localtitle;
        /// <summary>
        /// Compared against Title in ShouldSerializeTitle; a title equal to this value is not
        /// written out.
        /// </summary>
        private string defaultTitle;      // Supposed to default to 'Title n'
        /// <summary>
        /// FormatDefaultTitle cuts the main title to 18 characters, so with a one-digit number the
        /// result is 18 + 1 space + 1 digit = 20 characters, exactly this limit.
        /// </summary>
        private const int maxTitle = 20;  // Maximum allowed length of Title

        /// <summary>Gets or sets the Title of this button</summary>
        public abstract string Title { get; set; }

        /// <summary>Gets or sets whether this button is currently active in the sequence</summary>
        [XmlIgnore]
        public abstract bool ActiveInSequence { get; set; }


        /// <summary>
        /// Parameterless path: configuration and notification handler are null, index is 0, and
        /// both title fields stay null until SetDefaultTitle or the Title setter runs.
        /// </summary>
        public ButtonConfig() : base(null, ClientType.Client, null, ConfigurationId.OAE_FIRST)
        {
        }

        /// <summary>
        /// Title and default start equal, so ShouldSerializeTitle returns false until the title is
        /// changed.
        /// </summary>
        public ButtonConfig(string title, IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : base(configuration, clientType, parentNotificationHandler, ConfigurationId.OAE_FIRST)
        {
            this.localtitle = title;
            this.defaultTitle = title;
        }
        /// <summary>
        /// The default title is built before chaining, from mainTitle and index; index itself is
        /// stored only after the chained constructor has run.
        /// </summary>
        public ButtonConfig(string mainTitle, int index, IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : this(FormatDefaultTitle(mainTitle, index), configuration, clientType, parentNotificationHandler)
        {
            this.index = index;
        }
        #region Properties
        /// <summary>Gets or sets the 0-based index of this button in the equipment</summary>
        [Browsable(false)]
        [XmlIgnore]
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>Gets or sets the maximum supported length of a buttons Title</summary>
        [Browsable(false)]
        [XmlIgnore]
        public virtual int MaxTitleLength
        {
            get { return ButtonConfig.maxTitle; }
        }
        #endregion

        /// <summary>
        /// Reads Title through the subclass getter (the property store) and compares by string
        /// value; a null default with a null title also yields false.
        /// </summary>
        public bool ShouldSerializeTitle()
        {
            return this.Title != this.defaultTitle;
        }

        /// <summary>
        /// Always replaces the default, but keeps an existing non-empty title, so a title set by
        /// the user survives while its serialization decision now uses the new default.
        /// </summary>
        public void SetDefaultTitle(string defaultTitle)
        {
            this.defaultTitle = defaultTitle;
            if (String.IsNullOrEmpty(localtitle))
            {
                localtitle = this.defaultTitle;
            }
        }

        /// <summary>
        /// Convenience overload: e.g. ("DPOAE", 2) sets the default to "DPOAE 3".
        /// </summary>
        public void SetDefaultTitle(string mainTitle, int index)
        {
            SetDefaultTitle(FormatDefaultTitle(mainTitle, index));
        }

        /// <summary>
        /// Example: mainTitle "DistortionProductOAE" (20 chars) with index 0 gives
        /// "DistortionProductO 1". A null mainTitle throws on the Length access.
        /// </summary>
        private static string FormatDefaultTitle(string mainTitle, int index)
        {
            return String.Format("{0} {1}", mainTitle.Length > 18 ? mainTitle.Substring(0, 18) 
                                                                  : mainTitle, index + 1);
        }
    }
    /// <summary>
    /// DP OAE button: each setting has a const default, a backing field and a property routed
    /// through the inherited property store with its own PropertyId and display order.
    /// </summary>
    [TypeConverter(typeof(OaeExpandableObjectConverter<DpOaeButtonConfig, ConfigurationId>))]
    public class DpOaeButtonConfig : ButtonConfig, IDpOaeButtonConfig, IValueEditor
    {
        /// <summary>
        /// Null when built by the parameterless constructor, in which case IValueEditor.EditValue
        /// returns null.
        /// </summary>
        private IValueEditor valueEditor;

        #region ActiveInSequence Property (ID=49)

        private const bool activeInSequenceDefault = false;
        private bool activeInSequence = DpOaeButtonConfig.activeInSequenceDefault;

        #endregion

        #region L1 Property (ID=50)

        private const int l1Default = 65;
        private int l1 = DpOaeButtonConfig.l1Default;

        #endregion

        #region L2 Property (ID=51)

        private const int l2Default = 55;
        private int l2 = DpOaeButtonConfig.l2Default;

        #endregion

        #region PointsPerOctave Property (ID=54)

        private const PointsPerOctave pointsPerOctaveDefault = PointsPerOctave.Oct24;
        private PointsPerOctave pointsPerOctave = pointsPerOctaveDefault;

        #endregion


        #region UseAdvandedFrequencySelection Property (ID=55)

        /// <summary>
        /// Starts false; the property's DefaultValue attribute reuses activeInSequenceDefault,
        /// which is also false.
        /// </summary>
        private bool useAdvandedFrequencySelection;

        #endregion

        #region AdvancedFrequencySelection Property (ID=56)

        /// <summary>
        /// Fixed slot count for the custom frequency list; every new array has exactly this many
        /// entries.
        /// </summary>
        public const int NoOfAdvFrequencies = 48;

        /// <summary>
        /// Each instance gets its own array filled with NaN, so instances never share one
        /// selection.
        /// </summary>
        private double[] advancedFrequencySelection = CreateAdvancedFrequencySelection();

        /// <summary>
        /// NaN marks an unused slot; ShouldSerializeAdvancedFrequencySelection relies on this to
        /// skip an untouched array.
        /// </summary>
        private static double[] CreateAdvancedFrequencySelection()
        {
            double[] selection = new double[NoOfAdvFrequencies];

            for (int i = 0; i < selection.Length; ++i)
            {
                selection[i] = double.NaN;
            }

            return selection;
        }


        #endregion

        #region MinimumFrequency Property (ID=52)

        /// <summary>
        /// Serves both as the default and as the lower bound handed to the MinimumFrequency setter.
        /// </summary>
        private const double minimumFrequencyDefault = 500.0;
        private double minimumFrequency = minimumFrequencyDefault;

        #endregion

        #region MaximumFrequency Property (ID=53)

        private const double maximumFrequencyDefault = 8000.0;
        private double maximumFrequency = maximumFrequencyDefault;

        #endregion

        #region SweepDirection Property (ID=57)

        private const SweepDirection sweepDirectionDefault = SweepDirection.Ascending;
        private SweepDirection sweepDirection = sweepDirectionDefault;

        #endregion

        #region AcceptanceCriteriaPoint Property - Dp OAE specific

        /// <summary>
        /// Created in both constructors and never reassigned; the public setter hands new values to
        /// Initialize on this instance.
        /// </summary>
        DpOaeAcceptanceCriteriaPoint acceptanceCriteriaPoint;

        #endregion

        #region AcceptanceCriteriaOverall Property - Dp OAE specific

        DpOaeAcceptanceCriteriaOverall acceptanceCriteriaOverall;

        #endregion


        /// <summary>
        /// Used for deserialization-style construction: criteria objects get no index or
        /// configuration, and no value editor is set.
        /// </summary>
        public DpOaeButtonConfig()
        {
            this.acceptanceCriteriaPoint = new DpOaeAcceptanceCriteriaPoint();
            this.acceptanceCriteriaOverall = new DpOaeAcceptanceCriteriaOverall();
        }

        /// <summary>
        /// The criteria objects receive the same index, configuration, client type and handler as
        /// the button, so they report changes through the same path.
        /// </summary>
        public DpOaeButtonConfig(string mainTitle, int index, IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler, IValueEditor valueEditor)
            : base(mainTitle, index, configuration, clientType, parentNotificationHandler)
        {
            this.valueEditor              = valueEditor;
            this.acceptanceCriteriaPoint        = new DpOaeAcceptanceCriteriaPoint(index, configuration, clientType, parentNotificationHandler);
            this.acceptanceCriteriaOverall      = new DpOaeAcceptanceCriteriaOverall(index, configuration, clientType, parentNotificationHandler);
        }

        #region Properties

        #region Title
        /// <summary>Gets or sets the Title of this button</summary>
        [GlobalizedProperty("Title", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.ME_BUTTON_TITLE)]
        [PropertyOrder(1)]
        override public string Title
        {
            // PropertyHelper.GetId is given the running accessor's MethodBase, so the id follows
            // whichever property the accessor belongs to; copying an accessor body into another
            // property carries no hard-coded id with it.
            get { return this.GetPropertyValue(ref localtitle, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            // Unlike the other settings, the title passes a single extra argument, MaxTitleLength,
            // which subclasses may change because it is virtual.
            set { this.SetPropertyValue(ref localtitle, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), MaxTitleLength); }
        }
        #endregion
        #region ActiveInSequence
        /// <summary>Gets or sets whether this button is currently active in the sequence</summary>
        [DefaultValue(DpOaeButtonConfig.activeInSequenceDefault)]
        [GlobalizedProperty("ActiveInSequence", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.ME_ACTIVE_IN_SEQUENCE)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(0)]
        override public bool ActiveInSequence
        {
            get { return this.GetPropertyValue(ref activeInSequence, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref activeInSequence, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }
        #endregion
        #region L1
        /// <summary>Gets or sets the stimulus level L1</summary>
        [DefaultValue(DpOaeButtonConfig.l1Default)]
        [GlobalizedProperty("L1", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.ME_L1)]
        [PropertyOrder(2)]
        [TypeConverter(typeof(DecibelConverter))]
        public int L1
        {
            get { return  this.GetPropertyValue(ref l1, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            // Bounds 0 and 75 are handed to the store together with the value; L2 below uses the
            // same range.
            set { this.SetPropertyValue(ref l1, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 0, 75); }
        }
        #endregion
        #region L2
        /// <summary>Gets or sets the stimulus level L2</summary>
        [DefaultValue(DpOaeButtonConfig.l2Default)]
        [GlobalizedProperty("L2", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.ME_L2)]
        [PropertyOrder(3)]
        [TypeConverter(typeof(DecibelConverter))]
        public int L2
        {
            get { return this.GetPropertyValue(ref l2, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref l2, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 0, 75); }
        }
        #endregion

        #region PointsPerOctave Roving
        /// <summary>Gets or sets the Points per Octave to use for roving stimuli</summary>
        [DefaultValue(DpOaeButtonConfig.pointsPerOctaveDefault)]
        [GlobalizedProperty("PointsPerOctave", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.ME_POINTS_PER_OCTAVE)]
        [PropertyOrder(7)]
        public PointsPerOctave PointsPerOctave
        {
            // Enum-valued setting; no bounds are passed, unlike the numeric levels and
            // frequencies.
            get { return this.GetPropertyValue(ref pointsPerOctave, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref pointsPerOctave, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }
        #endregion

        #region UseAdvandedFrequencySelection
        /// <summary>
        /// Gets or sets the option to use a concrete set of frequencies in exclusion of roving
        /// </summary>
        [DefaultValue(DpOaeButtonConfig.activeInSequenceDefault)]
        [GlobalizedProperty("UseAdvandedFrequencySelection", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.ME_USE_ADVANCED_FREQUENCY_SELECTION)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(9)]
        public bool UseAdvandedFrequencySelection
        {
            // When true, the concrete list in AdvancedFrequencySelection is meant to be used
            // instead of the roving points-per-octave sweep.
            get { return this.GetPropertyValue(ref useAdvandedFrequencySelection, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref useAdvandedFrequencySelection, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }
        #endregion
        #region AdvancedFrequencySelection
        /// <summary>Custom select set of frequencies</summary>
        [GlobalizedProperty("AdvancedFrequencySelection", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.ME_ADVANCED_FREQUENCY_SELECTION)]
        [Editor(typeof(PropertyValueEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(AdvancedFrequencySelectionTypeConverter))]
        [PropertyOrder(8)]
        public double[] AdvancedFrequencySelection
        {
            // Array values go through the store by reference to the field; a caller that edits the
            // returned array's elements changes it without calling the setter.
            get { return this.GetPropertyValue(ref advancedFrequencySelection, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref advancedFrequencySelection, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Leaves the list out of serialized output when it is null, empty or still all NaN, so
        /// only a user-entered selection is written.
        /// </summary>
        public bool ShouldSerializeAdvancedFrequencySelection()
        {
            double[] selection = this.AdvancedFrequencySelection;

            if (selection == null)
                return false;

            if (selection.Length == 0)
                return false;

            // One real frequency among 47 NaN slots is enough to make the list serialize.
            if (selection.All(x => double.IsNaN(x)))
                return false;
            
            return true;
        }

        #endregion

        #region MinimumFrequency
        /// <summary>Gets or sets the minimum stimulus frequency in a sweep series</summary>
        [DefaultValue(DpOaeButtonConfig.minimumFrequencyDefault)]
        [GlobalizedProperty("MinimumFrequency", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.ME_MIN_FREQUENCY)]
        [PropertyOrder(5)]
        [TypeConverter(typeof(HertzConverter))]
        public double MinimumFrequency
        {
            get { return this.GetPropertyValue(ref minimumFrequency, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            // Bounds are 500 and the current MaximumFrequency, and MaximumFrequency's lower bound
            // is the current minimum. Moving the band from 500–8000 to 9000–10000 therefore needs
            // MaximumFrequency set first, or 9000 lies above the 8000 upper bound.
            set { this.SetPropertyValue(ref minimumFrequency, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), DpOaeButtonConfig.minimumFrequencyDefault, MaximumFrequency); }
        }
        #endregion
        #region MaximumFrequency
        /// <summary>Gets or sets the maximum stimulus frequency in a sweep series</summary>
        [DefaultValue(DpOaeButtonConfig.maximumFrequencyDefault)]
        [GlobalizedProperty("MaximumFrequency", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.ME_MAX_FREQUENCY)]
        [PropertyOrder(6)]
        [TypeConverter(typeof(HertzConverter))]
        public double MaximumFrequency
        {
            get { return this.GetPropertyValue(ref maximumFrequency, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            // The upper limit is fixed at 10000 Hz; the lower limit follows MinimumFrequency at
            // the moment of the call.
            set { this.SetPropertyValue(ref maximumFrequency, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), MinimumFrequency, 10000d); }
        }
        #endregion

        #region SweepDirection
        /// <summary>Gets or sets the sweep direction: from high to low frequency or vice versa</summary>
        [DefaultValue(DpOaeButtonConfig.sweepDirectionDefault)]
        [GlobalizedProperty("SweepDirection", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.ME_SWEEP_DIRECTION)]
        [PropertyOrder(4)]
        public SweepDirection SweepDirection
        {
            get { return this.GetPropertyValue(ref sweepDirection, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref sweepDirection, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }
        #endregion

        #region AcceptanceCriteriaPoint Object - Dp OAE specific
        /// <summary>Gets or sets the set of point oriented acceptance criteria for a sweep</summary>
        [GlobalizedProperty("AcceptanceCriteriaPoint", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyOrder(10)]
        public DpOaeAcceptanceCriteriaPoint AcceptanceCriteriaPoint
        {
            get { return this.acceptanceCriteriaPoint; }
            // The value is passed to Initialize on the existing object rather than stored, so the
            // instance wired up in the constructor stays in place.
            set { this.acceptanceCriteriaPoint.Initialize(value); }
        }
        /// <summary>
        /// Explicit interface implementation: through IDpOaeButtonConfig the criteria are read-only
        /// and typed as the interface.
        /// </summary>
        IAcceptanceCriteriaPoint IDpOaeButtonConfig.AcceptanceCriteriaPoint
        {
            get { return this.acceptanceCriteriaPoint; }
        }
        #endregion
        #region AcceptanceCriteriaOverall Object - Dp OAE specific
        /// <summary>Gets or sets the set of acceptance criteria applied to the overall result for a sweep</summary>
        [GlobalizedProperty("AcceptanceCriteriaOverall", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyOrder(11)]
        public DpOaeAcceptanceCriteriaOverall AcceptanceCriteriaOverall
        {
            // Same in-place pattern as AcceptanceCriteriaPoint: the getter returns the
            // constructor-created object, and the setter only feeds Initialize.
            get { return this.acceptanceCriteriaOverall; }
            set { this.acceptanceCriteriaOverall.Initialize(value); }
        }
        #endregion
        #endregion

        #region methods
        /// <summary>
        /// Delegates to the base generic Clone with this instance cast to the concrete type, so the
        /// copy comes back as a DpOaeButtonConfig.
        /// </summary>
        public override object Clone()
        {
            return this.Clone<DpOaeButtonConfig>((DpOaeButtonConfig)this);
        }

        /// <summary>
        /// Forwards id, value and optional index unchanged; without an injected editor the
        /// null-conditional call returns null instead of throwing.
        /// </summary>
        object IValueEditor.EditValue(ConfigurationId id, object value, int? index)
        {
            return this.valueEditor?.EditValue(id, value, index);
        }
        #endregion
    }
}
