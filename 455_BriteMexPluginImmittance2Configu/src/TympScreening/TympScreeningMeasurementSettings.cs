/*
 * Groups the tymp screening configuration: diagnostic and screener probe settings, the
 * tymp/screening selection, reflex screening signal types and start levels, and a maximum number
 * of presentations. The constructor builds each child with the same configuration. The child
 * setters never replace those instances; they copy the incoming object into the existing child
 * through Initialize. The attributes place the properties in three categories (selection first,
 * probe settings second, reflex screening third) and tie the diagnostic and screener probe groups
 * to different connection visibility types.
 */
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using BriteMex.Utility;
using System.ComponentModel;
using System.Xml.Serialization;
using SystemBaseMethod = System.Reflection.MethodBase;

namespace BriteMex.Plugin.Immittance2.Configuration.TympScreening
{
    /// <summary>
    /// The XmlRoot namespace appears in XML serialized with this type, and XmlSerializer matches on
    /// it, so changing it stops older serialized files from deserializing into this root.
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Immittance2.Configuration.TympScreeningMeasurementSettings")]
    [ClassVisible(typeof(VisibleWithAnyConnection))]
    public sealed class TympScreeningMeasurementSettings : Imm2BaseOptions<object>
    {
        #region Default values
        /// <summary>
        /// Also initializes _maxNumberOfPresentations, declared further down, and serves as that
        /// property's DefaultValue argument.
        /// </summary>
        private const int MaxNumberOfPresentationsDefault = 3;
        private TympDiagnosticProbeMeasurementSettings _tympDiagnosticProbeMeasurementSettings;
        private TympScreenerProbeMeasurementSettings _tympScreenerProbeMeasurementSettings;

        private TympScreeningSelection _measurementSelection;

        private ReflexScreeningStartLevels _reflexScreeningStartLevels;
        private ReflexScreeningSignalTypes _reflexScreeningSignalTypes;
        #endregion

        /// <summary>
        /// Chains with a null configuration, so every child object is built with null as well.
        /// </summary>
        public TympScreeningMeasurementSettings() : this(null) { }

        public TympScreeningMeasurementSettings(IConfigurationBase configuration)
            : base(configuration, null, 0)
        {
            // Each child is created once here; since the setters only call Initialize on these
            // instances, references handed out by the getters stay the live objects after a set.
            _tympDiagnosticProbeMeasurementSettings = new TympDiagnosticProbeMeasurementSettings(configuration);
            _tympScreenerProbeMeasurementSettings = new TympScreenerProbeMeasurementSettings(configuration);
            _reflexScreeningStartLevels = new ReflexScreeningStartLevels(configuration);
            _reflexScreeningSignalTypes = new ReflexScreeningSignalTypes(configuration);
            _measurementSelection = new TympScreeningSelection(configuration);
        }

        [GlobalizedProperty("TympDiagnosticProbeMeasurementSettings", Table = TableName.ConfigurationResource, Category = "TympMsCategory")]
        [PropertyOrder(4)]
        [CategoryOrder(2, 3)]
        [PropertyVisible(typeof(VisibleWithDiagnosticConnection))]
        public TympDiagnosticProbeMeasurementSettings TympDiagnosticProbeMeasurementSettings
        {
            get
            {
                return _tympDiagnosticProbeMeasurementSettings;
            }
            set
            {
                // Copies value into the existing child instead of storing value, so this property
                // keeps returning the instance built in the constructor.
                _tympDiagnosticProbeMeasurementSettings.Initialize(value);
            }
        }

        [GlobalizedProperty("TympScreenerProbeMeasurementSettings", Table = TableName.ConfigurationResource, Category = "TympMsCategory")]
        [PropertyOrder(3)]
        [CategoryOrder(2, 3)]
        [PropertyVisible(typeof(VisibleWithScreeningConnection))]
        public TympScreenerProbeMeasurementSettings TympScreenerProbeMeasurementSettings
        {
            get
            {
                return _tympScreenerProbeMeasurementSettings;
            }
            set
            {
                _tympScreenerProbeMeasurementSettings.Initialize(value);
            }
        }

        /// <summary>
        /// Unlike the probe groups, this property has no PropertyVisible attribute, so no
        /// connection type hides it here.
        /// </summary>
        [GlobalizedProperty("MeasurementSelection", Table = TableName.ConfigurationResource, Category = "MiscCategory")]
        [PropertyOrder(1)]
        [CategoryOrder(1, 3)]

        public TympScreeningSelection MeasurementSelection
        {
            get
            {
                return _measurementSelection;

            }
            set
            {
                _measurementSelection.Initialize(value);
            }
        }

        /// <summary>
        /// Signal types, start levels and MaxNumberOfPresentations take PropertyOrder 11, 12 and
        /// 13, all in category 3 of 3.
        /// </summary>
        [GlobalizedProperty("ReflexScreeningSignalTypes", Table = TableName.ConfigurationResource, Category = "ReflexScreeningMeasurementSettingsCategory")]
        [PropertyOrder(11)]
        [CategoryOrder(3, 3)]
        public ReflexScreeningSignalTypes ReflexScreeningSignalTypes
        {
            get
            {
                return _reflexScreeningSignalTypes;
            }
            set
            {
                _reflexScreeningSignalTypes.Initialize(value);
            }
        }

        [GlobalizedProperty("ReflexScreeningStartLevels", Table = TableName.ConfigurationResource, Category = "ReflexScreeningMeasurementSettingsCategory")]
        [PropertyOrder(12)]
        [CategoryOrder(3, 3)]
        public ReflexScreeningStartLevels ReflexScreeningStartLevels
        {
            get
            {
                return _reflexScreeningStartLevels;
            }
            set
            {
                _reflexScreeningStartLevels.Initialize(value);
            }
        }

        [DefaultValue(MaxNumberOfPresentationsDefault)]
        [GlobalizedProperty("MaxNumberOfPresentations", Table = TableName.ConfigurationResource, Category = "ReflexScreeningMeasurementSettingsCategory")]
        [ReflexScreeningMsPropertyId(ReflexScreeningMeasurementSettingId.MaxNumberOfPresentations)]
        [PropertyOrder(13)]
        [CategoryOrder(3, 3)]
        public int MaxNumberOfPresentations
        {
            get
            {
                // The id type here is ReflexScreeningMeasurementSettingId, matching the
                // ReflexScreeningMsPropertyId attribute, while Initialize uses
                // TympMeasurementSettingId; this class's base is generic over object.
                ReflexScreeningMeasurementSettingId id = PropertyHelper.GetId<ReflexScreeningMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod());
                _maxNumberOfPresentations = GetPropertyValue(_maxNumberOfPresentations, id);
                return _maxNumberOfPresentations;
            }
            set
            {
                ReflexScreeningMeasurementSettingId id = PropertyHelper.GetId<ReflexScreeningMeasurementSettingId>(SystemBaseMethod.GetCurrentMethod());
                SetPropertyValue(ref _maxNumberOfPresentations, value, id);
            }
        }

        /// <summary>
        /// Although declared after the property, this field initializer runs before any constructor
        /// body, so the default of 3 is in place from construction.
        /// </summary>
        private int _maxNumberOfPresentations = MaxNumberOfPresentationsDefault;

        public override void Initialize(object initialObject)
        {
            // The one-argument overload forwards with ignoreXmlIgnore set to false.
            Initialize(initialObject, false);
        }

        public override void Initialize(object initialObject, bool ignoreXmlIgnore)
        {
            // connected is a throwaway local passed by ref only so SetPropertyValue receives true
            // under the Connected id; it is never read afterwards.
            bool connected = false;
            // The base copy runs first and the Connected call comes last, so whatever the copy
            // sets, Connected ends up true.
            base.Initialize(initialObject, ignoreXmlIgnore);

            //workaround for connected, not in settings but kind of status anyway
            SetPropertyValue(ref connected, true, TympMeasurementSettingId.Connected);
        }

        public override object Clone()
        {
            return base.Clone<TympScreeningMeasurementSettings>(this);
        }
    }
}
