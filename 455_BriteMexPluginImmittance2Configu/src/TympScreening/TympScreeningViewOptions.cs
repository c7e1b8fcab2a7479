using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration.TympScreening
{
    /// <summary>
    /// Represents the Tymp/Serial view options that are specific for a Tymp Ms
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Immittance2.Configuration.TympScreeningViewOptions")]
    public sealed class TympScreeningViewOptions : Imm2BaseOptions<TympScreeningViewOptionId>
    {
        /// <summary>
        /// The DefaultValue attributes below use these constants, so the property grid shows a
        /// value as changed when it differs from the constant.
        /// </summary>
        private const bool ShowNormAreaDefault = true;

        private const TympCurvePresentation TympCurvePresentationDefault = TympCurvePresentation.CurveWithErrors;

        /// <summary>
        /// This field starts at TympCurvePresentationDefault until the store supplies a value.
        /// </summary>
        private TympCurvePresentation _tympCurvePresentation = TympCurvePresentationDefault;

        private const VerticalTympScale VerticalTympScaleBaselinedDefault = VerticalTympScale.ClosedCavity;

        /// <summary>
        /// This field starts at VerticalTympScaleBaselinedDefault until the store supplies a value.
        /// </summary>
        private VerticalTympScale _verticalTympScaleBaselined = VerticalTympScaleBaselinedDefault;

        private const VerticalTympScale VerticalTympScaleNotBaselinedDefault =
            VerticalTympScale.NotBaselinedDeltaVolume;

        private const bool UseBinauralViewDefault = true;

        private const bool UseAutoScaleDefault = false;

        private bool _showNormArea = ShowNormAreaDefault;

        private VerticalTympScale _verticalTympScaleNotBaselined = VerticalTympScaleNotBaselinedDefault;

        private bool _useAutoScale = UseAutoScaleDefault;

        private bool _useBinauralView = UseBinauralViewDefault;

        private const bool UseDefaultPressureScaleDefault = true;

        private bool _useDefaultPressureScale = UseDefaultPressureScaleDefault;

        private const bool UseTympanicWidthGradientDefault = true;

        private bool _useTympanicWidthGradient = UseTympanicWidthGradientDefault;

        /// <summary>
        /// The constructors replace this instance, and after that the getter refreshes its contents
        /// from the store but keeps the same object.
        /// </summary>
        private ReflexScreeningAlwaysShowFrequencies _alwaysShowFrequencies;

        /// <summary>
        /// Initializes a new instance of the <see cref="TympScreeningViewOptions" /> class.
        /// </summary>
        public TympScreeningViewOptions() 
            : base(null, null, TympScreeningViewOptionId.None)
        {
            // The parameterless constructor passes a null configuration to the nested option
            // objects as well, so they start unbound to any store, the same as this object.
            NormAreas = new NormAreas(null);
            TympBaselineCompensation = new TympBaselineCompensation();
            _alwaysShowFrequencies = new ReflexScreeningAlwaysShowFrequencies(null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TympScreeningViewOptions" /> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public TympScreeningViewOptions(IConfigurationBase configuration)
            : base(configuration, null, TympScreeningViewOptionId.None)
        {
            // The nested option objects share this configuration, so their edits go to the same
            // store as the flat settings of this class.
            NormAreas = new NormAreas(configuration);
            TympBaselineCompensation = new TympBaselineCompensation(configuration);
            _alwaysShowFrequencies = new ReflexScreeningAlwaysShowFrequencies(configuration);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the Norm Area is plotted in the tymp graph.
        /// </summary>
        /// <value>
        ///   <c>true</c> if norm area is shown; otherwise, <c>false</c>.
        /// </value>
        [GlobalizedProperty("ShowNormArea", Table = ConfigurationResource.BaseName, Category = "TympVoCategory")]
        [TypeConverter(typeof (YesNoConverter))]
        [DefaultValue(ShowNormAreaDefault)]
        [TympScreeningVoPropertyId(TympScreeningViewOptionId.ShowNormArea)]
        [PropertyOrder(6)]
        [CategoryOrder(1, 2)]
        public bool ShowNormArea
        {
            // Each read goes through the shared configuration store, and the result is copied back
            // into the field, so the field holds the last value read and not only the last value
            // set.
            get
            {
                // The setting id comes from the TympScreeningVoPropertyId attribute on this
                // property, found by reflection on the running accessor, so that attribute must
                // stay on the property for the id to match.
                var id = PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod());

                // The current field value is passed in as the fallback that GetPropertyValue is
                // given when it has no stored value; before any read or write that is
                // ShowNormAreaDefault.
                _showNormArea = GetPropertyValue(_showNormArea, id);
                return _showNormArea;
            }
            set { SetPropertyValue(ref _showNormArea, value, PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod())); }
        }

        /// <summary>
        ///     Gets the  tymp baseline compensation options.
        /// </summary>
        /// <value>
        ///     The tymp baseline compensation.
        /// </value>
        [GlobalizedProperty("TympBaselineCompensation", Table = ConfigurationResource.BaseName, Category = "TympMsCategory")]
        [PropertyOrder(7)]
        [CategoryOrder(1, 2)]
        public TympBaselineCompensation TympBaselineCompensation { get; set; }

        /// <summary>
        ///     Gets or sets how the tymp curve is presented.
        /// </summary>
        /// <value>
        ///     The tymp curve presentation.
        /// </value>
        [GlobalizedProperty("TympCurvePresentation", Table = ConfigurationResource.BaseName, Category = "TympVoCategory")]
        [DefaultValue(TympCurvePresentationDefault)]
        [TympScreeningVoPropertyId(TympScreeningViewOptionId.TympCurvePresentation)]
        [PropertyOrder(8)]
        [CategoryOrder(1, 2)]
        public TympCurvePresentation TympCurvePresentation
        {
            // The getter returns the stored value, or the field as it stands, which at the start
            // is the declared default.
            get
            {
                var id = PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod());

                _tympCurvePresentation = GetPropertyValue(_tympCurvePresentation, id);
                return _tympCurvePresentation;
            }
            set { SetPropertyValue(ref _tympCurvePresentation, value, PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod())); }
        }

        /// <summary>
        ///     Gets the norm area view options (tymp, reflex).
        /// </summary>
        /// <value>
        ///     The norm area view options.
        /// </value>
        [GlobalizedProperty("NormAreas", Table = ConfigurationResource.BaseName, Category = "TympVoCategory")]
        [PropertyOrder(5)]
        [CategoryOrder(1, 2)]
        public NormAreas NormAreas { get; set; }

        /// <summary>
        ///     Gets or sets the vertical scale (in MilliliterCubic).
        /// </summary>
        /// <value>
        ///     The vertical scale.
        /// </value>
        [GlobalizedProperty("VerticalTympScaleBaselined", Table = ConfigurationResource.BaseName, Category = "TympVoCategory")]
        [TypeConverter(typeof(LocalEnumTypeConverter))]
        [DefaultValue(VerticalTympScaleBaselinedDefault)]
        [TympScreeningVoPropertyId(TympScreeningViewOptionId.VerticalTympScaleBaselined)]
        [PropertyOrder(3)]
        [CategoryOrder(1, 2)]
        public VerticalTympScale VerticalTympScaleBaselined
        { 
            // The getter also falls back to the field, and until the first write or stored value
            // that is the declared default.
            get
            {
                var id = PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod());

                _verticalTympScaleBaselined = GetPropertyValue(_verticalTympScaleBaselined, id);
                return _verticalTympScaleBaselined;
            }
            set { SetPropertyValue(ref _verticalTympScaleBaselined, value, PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod())); }
        }

        /// <summary>
        ///     Gets or sets the vertical scale (in MilliliterCubic).
        /// </summary>
        /// <value>
        ///     The vertical scale.
        /// </value>
        [GlobalizedProperty("VerticalTympScaleNotBaselined", Table = ConfigurationResource.BaseName, Category = "TympVoCategory")]
        [TypeConverter(typeof (LocalEnumTypeConverter))]
        [DefaultValue(VerticalTympScaleNotBaselinedDefault)]
        [TympScreeningVoPropertyId(TympScreeningViewOptionId.VerticalTympScaleNotBaselined)]
        [PropertyOrder(4)]
        [CategoryOrder(1, 2)]
        public VerticalTympScale VerticalTympScaleNotBaselined
        {
            get
            {
                var id = PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod());

                _verticalTympScaleNotBaselined = GetPropertyValue(_verticalTympScaleNotBaselined, id);
                return _verticalTympScaleNotBaselined;
            }
            set { SetPropertyValue(ref _verticalTympScaleNotBaselined, value, PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod())); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the tymp graph is displayed bilateral or monaural.
        /// </summary>
        /// <value>
        ///   <c>true</c> if bilateral view is used; otherwise, <c>false</c>.
        /// </value>
        [GlobalizedProperty("UseBinauralView", Table = ConfigurationResource.BaseName, Category = "TympVoCategory")]
        [TypeConverter(typeof (OnOffConverter))]
        [DefaultValue(UseBinauralViewDefault)]
        [TympScreeningVoPropertyId(TympScreeningViewOptionId.UseBinauralView)]
        [PropertyOrder(1)]
        [CategoryOrder(1, 2)]
        public bool UseBinauralView
        {
            get
            {
                var id = PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod());

                _useBinauralView = GetPropertyValue(_useBinauralView, id);
                return _useBinauralView;
            }
            set { SetPropertyValue(ref _useBinauralView, value, PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod())); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the X- and Y-scales are automatically adjusted, according to the measured data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if autoscale is used; otherwise, <c>false</c> if fixed scales are defined in the X- and Y-scale settings.
        /// </value>
        [GlobalizedProperty("UseAutoScale", Table = ConfigurationResource.BaseName, Category = "TympVoCategory")]
        [TypeConverter(typeof (OnOffConverter))]
        [DefaultValue(UseAutoScaleDefault)]
        [TympScreeningVoPropertyId(TympScreeningViewOptionId.UseAutoScale)]
        [PropertyOrder(2)]
        [CategoryOrder(1, 2)]
        public bool UseAutoScale
        {
            get
            {
                var id = PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod());

                _useAutoScale = GetPropertyValue(_useAutoScale, id);
                return _useAutoScale;
            }
            set { SetPropertyValue(ref _useAutoScale, value, PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod())); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether we use the default pressure scale -200 .. +200 daPa.
        /// </summary>
        /// <value>
        ///     <c>true</c> if we use the default pressure scale; otherwise, <c>false</c>.
        /// </value>
        [GlobalizedProperty("UseDefaultPressureScale", Table = ConfigurationResource.BaseName, Category = "TympVoCategory")]
        [TypeConverter(typeof (PressureScaleConverter))]
        [DefaultValue(UseDefaultPressureScaleDefault)]
        [TympScreeningVoPropertyId(TympScreeningViewOptionId.UseDefaultPressureScale)]
        [PropertyOrder(11)]
        [CategoryOrder(1, 2)]
        public bool UseDefaultPressureScale
        {
            get
            {
                var id = PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod());

                _useDefaultPressureScale = GetPropertyValue(_useDefaultPressureScale, id);
                return _useDefaultPressureScale;
            }
            set { SetPropertyValue(ref _useDefaultPressureScale, value, PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod())); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether we use the gradient in the width.
        /// </summary>
        /// <value>
        ///     <c>true</c> if we use the gradient in the width; otherwise, <c>false</c>.
        /// </value>
        [GlobalizedProperty("UseTympanicWidthGradient", Table = ConfigurationResource.BaseName, Category = "TympVoCategory")]
        [TypeConverter(typeof (GradientConverter))]
        [DefaultValue(UseTympanicWidthGradientDefault)]
        [TympScreeningVoPropertyId(TympScreeningViewOptionId.UseTympanicWidthGradient)]
        [PropertyOrder(9)]
        [CategoryOrder(1, 2)]
        public bool UseTympanicWidthGradient
        {
            get
            {
                var id = PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod());

                _useTympanicWidthGradient = GetPropertyValue(_useTympanicWidthGradient, id);
                return _useTympanicWidthGradient;
            }
            set { SetPropertyValue(ref _useTympanicWidthGradient, value, PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod())); }
        }

        /// <summary>
        /// Gets the always show frequencies.
        /// </summary>
        /// <value>
        /// The always show frequencies.
        /// </value>
        [GlobalizedProperty("AlwaysShowFrequencies", Table = ConfigurationResource.BaseName, Category = "ReflexScreeningViewOptionsCategory")]
        [TympScreeningVoPropertyId(TympScreeningViewOptionId.AlwaysShowFrequencies)]
        [PropertyOrder(20)]
        [CategoryOrder(2, 2)]
        public ReflexScreeningAlwaysShowFrequencies AlwaysShowFrequencies
        {
            // The frequency flags are kept in the store as a bool array and copied into the
            // existing object on every read, so callers that hold the returned object see later
            // reads too.
            get
            {
                var id = PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod());

                // A null fallback is passed, so a missing stored value reaches
                // SetAllAlwaysShowFrequencies as null.
                bool[] alwaysShowFreqs = null;
                var localAlwaysShowFreqs = GetPropertyValue(alwaysShowFreqs, id);

                // The second argument is passed as false on every read.
                _alwaysShowFrequencies.SetAllAlwaysShowFrequencies(localAlwaysShowFreqs, false);

                return _alwaysShowFrequencies;
            }
            // The setter stores the object that is passed in, while the getter reads a bool array
            // under the same id, so the two work with different shapes of the one stored value.
            set
            {
                SetPropertyValue(ref _alwaysShowFrequencies, value, PropertyHelper.GetId<TympScreeningViewOptionId>(MethodInfo.GetCurrentMethod()));
            }
        }

        /// <summary>
        ///     Clones this instance.
        /// </summary>
        /// <returns>A cloned <see cref="TympScreeningViewOptions" /> instance.</returns>
        public override object Clone()
        {
            // The shared base Clone helper does the copy, and this override only passes in the
            // concrete instance.
            return Clone(this);
        }
    }
}
