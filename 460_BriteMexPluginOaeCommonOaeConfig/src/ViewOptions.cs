using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using DpType = BriteMex.Plugin.Oae.Common.Types.DpType;
using DualGraphView = BriteMex.Plugin.Oae.Common.Types.DualGraphView;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Property options for OAE View Configuration.
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Oae.Common.OaeConfiguration")]
    public class OaeViewOptions : OaeBaseOptions<ConfigurationId>
    {
        private ColorCollection curveColors;
        private const DualGraphView dualGraphViewDefault = DualGraphView.None;
        private DualGraphView dualGraphView;
        private const ViewMode viewModeDefault = ViewMode.Base;
        private ViewMode viewMode;
        private const DpType presentedDPsDefault = DpType.DP1_F1;
        private DpType presentedDPs;
        private const DpSymbolPresentation dpSymbolPresentationDefault = DpSymbolPresentation.GraphSymbol;
        private DpSymbolPresentation dpSymbolPresentation;
        private const bool historicalDataVisibilityDefault = false;
        private bool historicalDataVisibility;
        /// <summary>
        /// The field starts at 10, which matches the DefaultValue(10) on LeftPosition.
        /// </summary>
        private double? leftPosition = 10;
        private const double widthDefault = 250;
        /// <summary>
        /// The initial value is kept equal to widthDefault so that DefaultValue and the actual
        /// start value agree.
        /// </summary>
        private double width = 250;
        /// <summary>
        /// The field starts at 10, which matches the DefaultValue(10) on TopPosition.
        /// </summary>
        private double? topPosition = 10;
        private const double heightDefault = 150;
        /// <summary>
        /// The initial value is kept equal to heightDefault so that DefaultValue and the actual
        /// start value agree.
        /// </summary>
        private double height = 150;
        /// <summary>
        /// This field is left at the enum's zero value, while the DefaultValue attribute on
        /// SelectedEar names Ear.Right.
        /// </summary>
        private Ear ear;

        /// <summary>
        /// Initializes a new instance of the OaeViewOptions.
        /// </summary>
        public OaeViewOptions()
            : base(null, ClientType.Client, null, ConfigurationId.ConfigurationVersion)
        {
            // The parameterless constructor builds an unconnected collection, with no
            // configuration and a Client type, for use in serialization.
            curveColors = new ColorCollection();
        }

        /// <summary>
        ///  Initializes a new instance of the OaeViewOptions.
        /// </summary>
        /// <param name="configuration">Message processor for getting and setting configurations.</param>        
        /// <param name="clientType">Defines the type of client that are using this configuration.</param>
        public OaeViewOptions(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : base(configuration, clientType, parentNotificationHandler, ConfigurationId.ConfigurationVersion)
        {
            // The child collection reports through this object's NotificationHandler, so curve
            // colour changes reach the parent's handler.
            curveColors = new ColorCollection(configuration, clientType, NotificationHandler);
        }
      
        /// <summary>
        /// Gets or sets the curve colors.
        /// </summary>
        [GlobalizedProperty("CurveColors", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "ColorSetup")]
        public ColorCollection CurveColors
        {
            get { return curveColors; }
            // The setter copies the incoming values into the existing instance rather than
            // replacing the field. This keeps the configuration and notification wiring set up by
            // the constructor.
            set { curveColors.Initialize(value); } 
        }

        /// <summary>
        /// Gets or sets a DualGraphView.
        /// </summary>
        [PropertyId(ConfigurationId.DualGraphView)]
        [DefaultValue(dualGraphViewDefault)]
        [GlobalizedProperty("DualGraphView", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "GraphSettings")]
        public DualGraphView DualGraphView
        {
            // The id is found by reflection on the running accessor, so this property's name must
            // match the name after the get_ or set_ prefix, and the property must keep its
            // PropertyId attribute.
            get { return GetPropertyValue(ref dualGraphView, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref dualGraphView, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Gets or sets a ViewMode.
        /// </summary>
        [PropertyId(ConfigurationId.ViewMode)]
        [DefaultValue(viewModeDefault)]
        [GlobalizedProperty("ViewMode", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "GraphSettings")]
        public ViewMode ViewMode
        {
            get { return GetPropertyValue(ref viewMode, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref viewMode, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Gets or sets a PresentedDPs.
        /// </summary>
        [PropertyId(ConfigurationId.PresentedDPs)]
        [DataMember]
        [DefaultValue(presentedDPsDefault)]
        [GlobalizedProperty("PresentedDPs", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        public DpType PresentedDPs
        {
            get { return GetPropertyValue(ref presentedDPs, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref presentedDPs, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Gets or sets a DpSymbolPresentation.
        /// </summary>

        [PropertyId(ConfigurationId.DpSymbolPresentation)]
        [DataMember]
        [DefaultValue(dpSymbolPresentationDefault)]
        [GlobalizedProperty("DpSymbolPresentation", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        public DpSymbolPresentation DpSymbolPresentation
        {
            get { return GetPropertyValue(ref dpSymbolPresentation, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref dpSymbolPresentation, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Gets or sets enables/disables historical data visibility status of Historical data window.
        /// </summary>
        [PropertyId(ConfigurationId.HistoricalDataVisibility)]
        [DefaultValue(historicalDataVisibilityDefault)]
        [DataMember]
        [Browsable(false)]
        [GlobalizedProperty("HistoricalDataVisibility", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "HistoricalData")]
        public bool HistoricalDataVisibility
        {
            get { return GetPropertyValue(ref historicalDataVisibility, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref historicalDataVisibility, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Gets or sets the position in x-axis for Historical Data window on Fitting screen.
        /// </summary>
        [PropertyId(ConfigurationId.LeftPosition)]
        [DefaultValue(10)]
        [DataMember]
        [Browsable(false)]
        [GlobalizedProperty("LeftPosition", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "HistoricalData")]
        public double? LeftPosition
        {
            get { return GetPropertyValue(ref leftPosition, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref leftPosition, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Gets or sets the position in y-axis for Historical Data window on Fitting screen.
        /// </summary>
        [PropertyId(ConfigurationId.TopPosition)]
        [DefaultValue(10)]
        [DataMember]
        [Browsable(false)]
        [GlobalizedProperty("TopPosition", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "HistoricalData")]
        public double? TopPosition
        {
            get { return GetPropertyValue(ref topPosition, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref topPosition, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Gets or sets the width of Historical Data window on Fitting screen.
        /// </summary>
        [PropertyId(ConfigurationId.Width)]
        [DefaultValue(widthDefault)]
        [DataMember]
        [Browsable(false)]
        [GlobalizedProperty("Width", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "HistoricalData")]
        public double Width
        {
            get { return GetPropertyValue(ref width, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref width, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Gets or sets the height of Historical Data window on Fitting screen.
        /// </summary>
        [PropertyId(ConfigurationId.Height)]
        [DefaultValue(heightDefault)]
        [DataMember]
        [Browsable(false)]
        [GlobalizedProperty("Height", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "HistoricalData")]
        public double Height
        {
            get { return GetPropertyValue(ref height, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref height, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Gets or sets the SelectedEar
        /// </summary>
        [PropertyId(ConfigurationId.EarViewMode)]
        [DefaultValue(Ear.Right)]
        [DataMember]
        [Browsable(false)]
        [GlobalizedProperty("SelectedEar", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        public Ear SelectedEar
        {
            get { return GetPropertyValue(ref ear, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref ear, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Returns a copy of this OaeViewOptions.
        /// </summary>
        /// <returns>Copy of OaeViewOptions.</returns>
        public override object Clone()
        {
            // Cloning goes through the base Clone overload, passing this instance as the source.
            return this.Clone(this);
        }
    }

    /// <summary>
    /// Property options for the curve colors.
    /// </summary>
    [TypeConverter(typeof(OaeExpandableObjectConverter<ColorCollection, ConfigurationId>))]
    public class ColorCollection : OaeExpandableOption<ConfigurationId>
    {
        /// <summary>
        /// Each curve keeps a current value and a separate default with the same RGB. The
        /// ShouldSerialize methods compare the two, so only colours changed from their defaults are
        /// written.
        /// </summary>
        private SerializableColor curve1 = new SerializableColor(System.Drawing.Color.FromArgb(115, 76, 158));
        private SerializableColor curve1Default = new SerializableColor(System.Drawing.Color.FromArgb(115, 76, 158));
        private SerializableColor curve2 = new SerializableColor(System.Drawing.Color.FromArgb(212, 90, 41));
        private SerializableColor curve2Default = new SerializableColor(System.Drawing.Color.FromArgb(212, 90, 41));
        private SerializableColor curve3 = new SerializableColor(System.Drawing.Color.FromArgb(93, 170, 184));
        private SerializableColor curve3Default = new SerializableColor(System.Drawing.Color.FromArgb(93, 170, 184));
        private SerializableColor curve4 = new SerializableColor(System.Drawing.Color.FromArgb(51, 138, 62));
        private SerializableColor curve4Default = new SerializableColor(System.Drawing.Color.FromArgb(51, 138, 62));
        private SerializableColor curve5 = new SerializableColor(System.Drawing.Color.FromArgb(222, 157, 192));
        private SerializableColor curve5Default = new SerializableColor(System.Drawing.Color.FromArgb(222, 157, 192));
        private SerializableColor curve6 = new SerializableColor(System.Drawing.Color.FromArgb(230, 210, 7));
        private SerializableColor curve6Default = new SerializableColor(System.Drawing.Color.FromArgb(230, 210, 7));

        /// <summary>
        /// Default constructor for use in XML serialization.
        /// </summary>
        public ColorCollection()
            : base(null, ClientType.Client, null, ConfigurationId.ConfigurationVersion)
        {
        }


        /// <summary>
        /// Initializes a new instance of the ColorCollection.
        /// </summary>
        public ColorCollection(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : base(configuration, clientType, parentNotificationHandler, ConfigurationId.ConfigurationVersion)
        {
            // The configuration and client type are stored on the base fields after the base
            // constructor has run.
            this.configuration = configuration;
            this.clientType = clientType;
        }

        /// <summary>
        /// Gets or sets the color for curve 1.
        /// </summary>
        [Editor(typeof(SerializableColorEditor),typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyId(ConfigurationId.Curve1Color)]
        [GlobalizedProperty("Curve1", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor Curve1Color    
        {
            get { return GetPropertyValue(ref curve1, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref curve1, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Indicates whether the Curve1Color property should be persisted.
        /// </summary>
        public bool ShouldSerializeCurve1Color()
        {
            // This returns false while the colour still equals its default, so an unchanged Curve1
            // is left out of the serialized output.
            return !(curve1.Equals(curve1Default));
        }

        /// <summary>
        /// Gets or sets the color for curve 2.
        /// </summary>
        [Editor(typeof(SerializableColorEditor),typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyId(ConfigurationId.Curve2Color)]
        [GlobalizedProperty("Curve2", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor Curve2Color
        {
            get { return GetPropertyValue(ref curve2, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref curve2, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Indicates whether the Curve2Color property should be persisted.
        /// </summary>
        public bool ShouldSerializeCurve2Color()
        {
            // This returns false while Curve2 equals its default, so the value is persisted only
            // after a change.
            return !(curve2.Equals(curve2Default));
        }

        /// <summary>
        /// Gets or sets the color for curve 3.
        /// </summary>
        [Editor(typeof(SerializableColorEditor),typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyId(ConfigurationId.Curve3Color)]
        [GlobalizedProperty("Curve3", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor Curve3Color
        {
            get { return GetPropertyValue(ref curve3, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref curve3, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Indicates whether the Curve3Color property should be persisted.
        /// </summary>
        public bool ShouldSerializeCurve3Color()
        {
            // This returns false while Curve3 equals its default, so the value is persisted only
            // after a change.
            return !(curve3.Equals(curve3Default));
        }

        /// <summary>
        /// Gets or sets the color for curve 4.
        /// </summary>
        [Editor(typeof(SerializableColorEditor),typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyId(ConfigurationId.Curve4Color)]
        [GlobalizedProperty("Curve4", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor Curve4Color
        {
            get { return GetPropertyValue(ref curve4, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref curve4, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Indicates whether the Curve4Color property should be persisted.
        /// </summary>
        public bool ShouldSerializeCurve4Color()
        {
            // This returns false while Curve4 equals its default, so the value is persisted only
            // after a change.
            return !(curve4.Equals(curve4Default));
        }

        /// <summary>
        /// Gets or sets the color for curve 5.
        /// </summary>
        [Editor(typeof(SerializableColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyId(ConfigurationId.Curve5Color)]
        [GlobalizedProperty("Curve5", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor Curve5Color
        {
            get { return GetPropertyValue(ref curve5, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref curve5, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Indicates whether the Curve5Color property should be persisted.
        /// </summary>
        public bool ShouldSerializeCurve5Color()
        {
            // This returns false while Curve5 equals its default, so the value is persisted only
            // after a change.
            return !(curve5.Equals(curve5Default));
        }

        /// <summary>
        /// Gets or sets the color for curve 6.
        /// </summary>
        [Editor(typeof(SerializableColorEditor),typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyId(ConfigurationId.Curve6Color)]
        [GlobalizedProperty("Curve6", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "ColorSetup")]
        public SerializableColor Curve6Color
        {
            get { return GetPropertyValue(ref curve6, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref curve6, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }    
        }

        /// <summary>
        /// Indicates whether the Curve6Color property should be persisted.
        /// </summary>
        public bool ShouldSerializeCurve6Color()
        {
            // This returns false while Curve6 equals its default, so the value is persisted only
            // after a change.
            return !(this.curve6.Equals(this.curve6Default));
        }

        /// <summary>
        /// Gets curve colors indexed by an integer.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public SerializableColor this[int Ix]
        {
            get
            {
                // Indices 0 to 5 map to Curve1 to Curve6, for example [2] gives Curve3Color. Each
                // read goes through the property getter rather than the raw field.
                switch (Ix)
                {
                    case 0:
                        return Curve1Color;
                    case 1:
                        return Curve2Color;
                    case 2:
                        return Curve3Color;
                    case 3:
                        return Curve4Color;
                    case 4:
                        return Curve5Color;
                    case 5:
                        return Curve6Color;
                    default:
                        // Any index outside 0 to 5 throws. Count is fixed at 6, so enumeration
                        // never reaches this branch.
                        throw new ArgumentOutOfRangeException("testType of CurveIndex out of range");
                }   
            }
        }

        /// <summary>
        ///  Gets a value indicating the number of colors in the collection.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public int Count {  get { return 6; } }
        

        /// <summary>
        /// Returns a copy of this ColorCollectionOptions.
        /// </summary>
        /// <returns>Copy of ColorCollectionOptions.</returns>
        public override object Clone()
        {
            return this.Clone(this);
        }

        /// <summary>
        /// Returns an enumerator enabling colors to be listed using a for each loop.
        /// </summary>
        /// <returns>Enumerator.</returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // The loop is bounded by Count, so Count must change together with the indexer cases
            // if curves are added.
            for (int i = 0; i < this.Count; i++)
            {
                yield return this[i];
            }
        }
    }
}
