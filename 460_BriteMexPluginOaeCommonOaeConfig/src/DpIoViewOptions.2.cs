/*
 * Holds the display settings for DP/IO graphs: four decibel scale limits, which overlays and
 * per-ear legend curves are shown, the chosen normative data name, and the open historical curves.
 * Most scalar and list properties read and write through the base GetPropertyValue and
 * SetPropertyValue, keyed by an id that PropertyHelper.GetId derives from the current accessor
 * method. The nested overlay selection and norm data collection are built in the constructors with
 * the same configuration and client type and with this object's NotificationHandler.
 * AvailableNormaData is the one property that can read from a remote property instead of its
 * field.
 */
namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using BriteMex.LowLevelUtility;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Utility;

    /// <summary>
    /// View options for DP/IO plugin
    /// </summary>
    [Serializable]
    [DataContract]
    [XmlRoot(Namespace = "BriteMex.Plugin.Oae.Common.OaeConfiguration")]
    public class DpIoViewOptions : OaeBaseOptions<ConfigurationId>
    {
        // Default values
        private const int dpOutputScaleMaximumDefault = 30;
        /// <summary>
        /// Together with the maximum above, these give a DP output range of -30 to 30 and an input
        /// range of 35 to 75; the DefaultValue attributes below reuse them.
        /// </summary>
        private const int dpOutputScaleMinimumDefault = -30;
        private const int inputScaleMaximumDefault = 75;
        private const int inputScaleMinimumDefault = 35;

        // Private variables
        private int dpOutputScaleMaximum = dpOutputScaleMaximumDefault;
        /// <summary>
        /// Backing fields start at the defaults, so neither constructor has to assign them.
        /// </summary>
        private int dpOutputScaleMinimum = dpOutputScaleMinimumDefault;
        private int inputScaleMaximum = inputScaleMaximumDefault;
        private int inputScaleMinimum = inputScaleMinimumDefault;

        // private variables for overlay selection (use seperate type)
        private DpIoOverlaySelection dpIoOverlaySelection;

        // Private for graph legend mappings
        private bool[] curveVisibilityLeft;
        /// <summary>
        /// One visibility array per ear; the properties below hide both from the property grid and
        /// XML but keep them in the data contract.
        /// </summary>
        private bool[] curveVisibilityRight;

        // Private variables for fitting routine
        private const string normDataDefault = "UCopenhagenadult";
        /// <summary>
        /// Created in each constructor; unlike the overlay selection, its property setter replaces
        /// this reference outright.
        /// </summary>
        private NormDataCollectionDpIo normdataCollection;
        private string normData = normDataDefault;
        /// <summary>
        /// Local list; the AvailableNormaData getter returns it only on the server or when no
        /// configuration is attached.
        /// </summary>
        private List<Tuple<string, NormativeData>> availableNormaData = new List<Tuple<string, NormativeData>>();

        // List to remember which Historical get open
        private List<HistoricalSelectionOneEar> selectedHistoricalCurves = new List<HistoricalSelectionOneEar>();

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DpIoViewOptions"/> class. 
        /// This constructor is needed for messaging.
        /// When this constructor is called all properties are 
        /// initialized to their named default values.
        /// </summary>
        public DpIoViewOptions()
            : base(null, ClientType.Client, null)
        {
            // Children are built with their own parameterless constructors, so no configuration or
            // notification handler reaches them on this path.
            this.dpIoOverlaySelection = new DpIoOverlaySelection();
            this.normdataCollection = new NormDataCollectionDpIo();
            CreateVisibility(ref this.curveVisibilityLeft);
            CreateVisibility(ref this.curveVisibilityRight);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DpIoViewOptions"/> class.
        /// Constructor used on client side and local server side.
        /// </summary>
        /// <param name="configuration">
        /// the configuration
        /// </param>
        /// <param name="clientType">
        /// the client type
        /// </param>
        /// <param name="notificationHandler">
        /// the notification handler
        /// </param>
        public DpIoViewOptions(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> notificationHandler)
            : base(configuration, clientType, notificationHandler)
        {
            // Passing this.NotificationHandler rather than the raw parameter routes the child's
            // change lists through the handler held by this object; it is already set because the
            // base constructor runs before this body.
            this.dpIoOverlaySelection = new DpIoOverlaySelection(configuration, clientType, this.NotificationHandler);
            this.normdataCollection = new NormDataCollectionDpIo(configuration, clientType, this.NotificationHandler);
            // Both ears get their arrays from the same CreateVisibility call in either
            // constructor, so left and right start alike.
            CreateVisibility(ref this.curveVisibilityLeft);
            CreateVisibility(ref this.curveVisibilityRight);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets DP legend maximum
        /// </summary>
        [DefaultValue(dpOutputScaleMaximumDefault)]
        [GlobalizedProperty("DpOutputScaleMaximum", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "GraphSettings")]
        [PropertyId(ConfigurationId.DpOutputScaleMaximum)]
        [TypeConverter(typeof(DecibelConverter))]
        [DataMember]
        public int DpOutputScaleMaximum
        {
            get
            {
                return this.GetPropertyValue(ref this.dpOutputScaleMaximum, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                // Unlike the plain setters, this passes two extra integers, 20 and 60, to
                // SetPropertyValue; the default of 30 lies between them.
                this.SetPropertyValue(ref this.dpOutputScaleMaximum, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()), 20, 60);
            }
        }

        /// <summary>
        /// Gets or sets DP legend minimum
        /// </summary>
        [DefaultValue(dpOutputScaleMinimumDefault)]
        [GlobalizedProperty("DpOutputScaleMinimum", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "GraphSettings")]
        [PropertyId(ConfigurationId.DpOutputScaleMinimum)]
        [TypeConverter(typeof(DecibelConverter))]
        [DataMember]
        public int DpOutputScaleMinimum
        {
            get
            {
                return this.GetPropertyValue(ref this.dpOutputScaleMinimum, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                // Here the pair is the -30 default itself and 10, so the default sits at the lower
                // of the two values.
                this.SetPropertyValue(ref this.dpOutputScaleMinimum, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()), dpOutputScaleMinimumDefault, 10);
            }
        }

        /// <summary>
        /// Gets or sets Input legend maximum
        /// </summary>
        [DefaultValue(inputScaleMaximumDefault)]
        [GlobalizedProperty("InputScaleMaximum", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "GraphSettings")]
        [PropertyId(ConfigurationId.InputScaleMaximum)]
        [TypeConverter(typeof(DecibelConverter))]
        [DataMember]
        public int InputScaleMaximum
        {
            get
            {
                return this.GetPropertyValue(ref this.inputScaleMaximum, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                // The pair 40 and 80 brackets the default of 75.
                this.SetPropertyValue(ref this.inputScaleMaximum, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()), 40, 80);
            }
        }

        /// <summary>
        /// Gets or sets InputScaleMinimum
        /// </summary>
        [DefaultValue(inputScaleMinimumDefault)]
        [GlobalizedProperty("InputScaleMinimum", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "GraphSettings")]
        [PropertyId(ConfigurationId.InputScaleMinimum)]
        [TypeConverter(typeof(DecibelConverter))]
        [DataMember]
        public int InputScaleMinimum
        {
            get
            {
                return this.GetPropertyValue(ref this.inputScaleMinimum, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                // The pair 0 and 40 brackets the default of 35; 40 is also the lower value in
                // InputScaleMaximum's pair.
                this.SetPropertyValue(ref this.inputScaleMinimum, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()), 0, 40);
            }
        }

        /// <summary>
        /// Gets or sets Property to adjust overlay selection
        /// </summary>
        [GlobalizedProperty("OverlaySelection", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        [DataMember]
        public DpIoOverlaySelection DpIoOverlaySelection
        {
            get
            {
                return this.dpIoOverlaySelection;
            }

            set
            {
                // The setter never stores value itself; it hands it to Initialize so the child
                // built in the constructor, with its configuration and handler, stays the same
                // instance.
                this.Initialize<DpIoOverlaySelection>(ref this.dpIoOverlaySelection, value, () => new DpIoOverlaySelection()); 
            }
        }

        /// <summary>
        /// Creates target with creator only when it is null, then calls target.Initialize(source).
        /// After either constructor target already exists, so creator is skipped; a target created
        /// here comes from the parameterless constructor and so has no configuration.
        /// </summary>
        private void Initialize<T>(ref T target, T source, Func<T> creator) where T : IBaseOptions
        {
            if (target == null)
            {
                target = creator();
            }

            target.Initialize(source);
        }


        /// <summary>
        /// Gets or sets CurveVisibilityLeft
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        [DataMember]
        [PropertyId(ConfigurationId.CurveVisibilityLeft)]
        public bool[] CurveVisibilityLeft
        {
            get
            {
                return this.GetPropertyValue(ref this.curveVisibilityLeft, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                // Stored under ConfigurationId.CurveVisibilityLeft; the right ear uses
                // CurveVisibilityRight, so the two arrays never share an id.
                this.SetPropertyValue(ref this.curveVisibilityLeft, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Gets or sets CurveVisibilityRight
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        [DataMember]
        [PropertyId(ConfigurationId.CurveVisibilityRight)]
        public bool[] CurveVisibilityRight
        {
            get
            {
                return this.GetPropertyValue(ref this.curveVisibilityRight, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.curveVisibilityRight, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Property for fitting, store the name of the selected Normative data.
        /// </summary>
        [GlobalizedProperty("NormData", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        [DefaultValue(normDataDefault)]
        [PropertyId(ConfigurationId.NormData)]
        [TypeConverter(typeof(DpOaeNormDataNameComboboxConverter))]
        [DataMember]
        public string NormData
        {
            get
            {
                return this.GetPropertyValue(ref this.normData, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                // Only the name string is kept here; the default name applies until a value is
                // set.
                this.SetPropertyValue(ref this.normData, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Property for fitting, to contain all available Normative data after the last measurement.
        /// </summary>
        [Browsable(false)]
        [PropertyId(ConfigurationId.AvailableNormaData)]
        [XmlIgnore]
        [DataMember]
        public List<Tuple<string, NormativeData>> AvailableNormaData
        {
            get
            {
                // The remote path is taken only when a configuration exists and this instance is
                // not the server; the server, or any instance without a configuration, falls
                // through to the local field.
                if (this.configuration != null && clientType != ClientType.Server)
                {
                    // Asks for NormDatasDpIo, the id NormDataOneLanguageDpIo puts on its
                    // NormDatas, with the index GetLanguageIx gives for the current language
                    // folder, the same method CreateLanguage uses to set each language entry's
                    // Index.
                    return this.GetRemoteProperty<List<Tuple<string, NormativeData>>>(
                        ConfigurationId.NormDatasDpIo,
                        NormDataCollectionDpIo.GetLanguageIx(RuntimeInfo.CurrentLanguageFolderName));
                }

                return this.availableNormaData;
            }
            
            set
            {
                // The setter always writes the local field, so on the remote path a value set here
                // is not what the getter returns.
                this.SetPropertyValue(ref this.availableNormaData, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }
        }

        /// <summary>
        /// Collection of normative data
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public NormDataCollectionDpIo NormdataCollection
        {
            get
            {
                return this.normdataCollection;
            }

            set
            {
                // Plain field assignment with no property id and no notification; lacking
                // DataMember, this collection is not part of the data contract.
                this.normdataCollection = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected historical curves
        /// </summary>
        [PropertyId(ConfigurationId.SelectedHistoricalCurves)]
        [Browsable(false)]
        [XmlIgnore]
        [DataMember]
        public List<HistoricalSelectionOneEar> SelectedHistoricalCurves
        {
            get
            {
                // Starts as an empty list from its field initializer rather than null.
                return this.GetPropertyValue(ref this.selectedHistoricalCurves, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }

            set
            {
                this.SetPropertyValue(ref this.selectedHistoricalCurves, value, PropertyHelper.GetId(MethodBase.GetCurrentMethod()));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a copy of the current instance.
        /// </summary>
        /// <returns>
        /// Copy of the current instance.
        /// </returns>
        public override object Clone()
        {
            // Delegates to the base generic Clone with this type so the copy is a DpIoViewOptions.
            return this.Clone<DpIoViewOptions>(this);
        }

        #endregion
    }
}
