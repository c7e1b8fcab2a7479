/*
 * Holds the view settings for DP-OAE graphs: the output scale limits, the norm data name, the plot
 * position, per-ear curve visibility flags, the overlay selection, the available norm data and the
 * selected historical curves. Most properties read and write through the base GetPropertyValue and
 * SetPropertyValue. Each one is keyed by a ConfigurationId that PropertyHelper.GetId resolves from
 * the accessor currently running. Both constructors build the overlay selection and the norm data
 * collection and fill the two visibility arrays. Only the parameterized constructor wires the
 * children's notifications to this instance. Reads of the available norm data go to a remote
 * property when a configuration is present on a non-server client.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    [Serializable]
    [DataContract]
    [XmlRoot(Namespace = "BriteMex.Plugin.Oae.Common.OaeConfiguration")]
    public class DpOaeViewOptions : OaeBaseOptions<ConfigurationId>
    {
        #region Fields

        /// <summary>
        /// These constants feed both the field initializers and the DefaultValue attributes below,
        /// so one edit keeps both in step.
        /// </summary>
        private const int dpOutputScaleMaximumDefault = 45;
        private const int dpOutputScaleMinimumDefault = -25;
        private const string normDataDefault = "Gorga6555";
        private const DpPlotPosition dpPlotPositionDefault = DpPlotPosition.Left;

        private DpOaeOverlaySelection dpOaeOverlaySelection;
        private int dpOutputScaleMaximum = dpOutputScaleMaximumDefault;
        private int dpOutputScaleMinimum = dpOutputScaleMinimumDefault;
        private string normData = normDataDefault;
        private DpPlotPosition dpPlotPosition = dpPlotPositionDefault;
        /// <summary>
        /// Filled by CreateVisibility in both constructors.
        /// </summary>
        private bool[] curveVisibilityLeft;
        private bool[] curveVisibilityRight;
        private NormDataCollectionDpOae normdataCollection;
        /// <summary>
        /// Returned directly only when no configuration is set or the client type is Server;
        /// otherwise the getter fetches the list remotely.
        /// </summary>
        private List<Tuple<string, NormativeData>> availableNormaData = new List<Tuple<string, NormativeData>>();
        private List<HistoricalSelectionOneEar> selectedHistoricalCurves = new List<HistoricalSelectionOneEar>();

        #endregion

        /// <summary>
        /// With no configuration and no handler, both child objects are built with their
        /// parameterless constructors, so they are not linked to this object's notifications.
        /// </summary>
        public DpOaeViewOptions()
            : base(null, ClientType.Client, null, ConfigurationId.NoConfigurationId)
        {
            this.dpOaeOverlaySelection = new DpOaeOverlaySelection();
            this.normdataCollection = new NormDataCollectionDpOae();

            CreateVisibility(ref this.curveVisibilityLeft);
            CreateVisibility(ref this.curveVisibilityRight);
        }

        public DpOaeViewOptions(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> notificationHandler)
            : base(configuration, clientType, notificationHandler, ConfigurationId.NoConfigurationId)
        {
            // Both children get this instance's NotificationHandler as their callback, so their
            // changes surface through this options object.
            this.dpOaeOverlaySelection = new DpOaeOverlaySelection(configuration, clientType, new Action<List<ConfigPropertyInfo>>(NotificationHandler));
            this.normdataCollection = new NormDataCollectionDpOae(configuration, clientType, new Action<List<ConfigPropertyInfo>>(NotificationHandler));

            CreateVisibility(ref this.curveVisibilityLeft);
            CreateVisibility(ref this.curveVisibilityRight);
        }

        #region Properties

        /// <summary>
        /// The setter passes 20 and 80 to SetPropertyValue as limits, and the default of 45 lies
        /// between them. These limits and the minimum's limits of -30 and 10 do not overlap, so a
        /// maximum inside its limits always exceeds a minimum inside its own.
        /// </summary>
        [DefaultValue(dpOutputScaleMaximumDefault)]
        [GlobalizedProperty("DpOutputScaleMaximum", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "GraphSettings")]
        [PropertyId(ConfigurationId.DpOutputMax)]
        [TypeConverter(typeof(DecibelConverter))]
        [DataMember]
        public int DpOutputScaleMaximum
        {
            // The id comes from MethodBase.GetCurrentMethod, which is the accessor itself. This
            // call only works inside this property, whose PropertyId attribute supplies the
            // matching id.
            get { return this.GetPropertyValue(ref dpOutputScaleMaximum, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { SetPropertyValue(ref dpOutputScaleMaximum, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 20, 80); }
        }

        [DefaultValue(dpOutputScaleMinimumDefault)]
        [GlobalizedProperty("DpOutputScaleMinimum", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "GraphSettings")]
        [PropertyId(ConfigurationId.DpOutputMin)]
        [TypeConverter(typeof(DecibelConverter))]
        [DataMember]
        public int DpOutputScaleMinimum
        {
            get { return this.GetPropertyValue(ref dpOutputScaleMinimum, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            // The setter passes -30 and 10 as limits; the default of -25 lies inside them.
            set { SetPropertyValue(ref dpOutputScaleMinimum, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), -30, 10); }
        }

        [GlobalizedProperty("OverlaySelection", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        [DataMember]
        public DpOaeOverlaySelection DpOaeOverlaySelection
        {
            get { return dpOaeOverlaySelection; }
            set
            {
                // Goes through the Initialize helper, so the field keeps its existing instance and
                // copies state from the assigned value. A fresh DpOaeOverlaySelection is created
                // only if the field is null.
                Initialize(ref this.dpOaeOverlaySelection, value,
                            () =>
                            {
                                return new DpOaeOverlaySelection();
                            });
            }
        }

        /// <summary>
        /// Browsable(false) hides this from the property grid and XmlIgnore leaves it out of XML
        /// serialization. DataMember still includes it in data-contract serialization.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        [DataMember]
        [PropertyId(ConfigurationId.DpLeftCurveVisibility)]
        public bool[] CurveVisibilityLeft
        {
            get { return this.GetPropertyValue(ref this.curveVisibilityLeft, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref this.curveVisibilityLeft, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        [Browsable(false)]
        [XmlIgnore]
        [DataMember]
        [PropertyId(ConfigurationId.DpRightCurveVisibility)]
        public bool[] CurveVisibilityRight
        {
            get { return this.GetPropertyValue(ref this.curveVisibilityRight, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref this.curveVisibilityRight, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        /// <summary>
        /// Creates the target through the creator only when it is null, then calls Initialize on it
        /// with the source. The target object is reused and filled, never swapped for the source
        /// object.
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
        /// The value is a norm data name chosen through the DpOaeNormDataNameComboboxConverter
        /// list.
        /// </summary>
        [GlobalizedProperty("NormData", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        [DefaultValue(normDataDefault)]
        [PropertyId(ConfigurationId.DpNormData)]
        [TypeConverter(typeof(DpOaeNormDataNameComboboxConverter))]
        [DataMember]
        public string NormData
        {
            get { return this.GetPropertyValue(ref normData, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref normData, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        [DefaultValue(dpPlotPositionDefault)]
        [GlobalizedProperty("DpPlotPosition", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc")]
        [PropertyId(ConfigurationId.DpPlotPosition)]
        [DataMember]
        public DpPlotPosition DpPlotPosition
        {
            get { return this.GetPropertyValue(ref dpPlotPosition, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref dpPlotPosition, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

                [Browsable(false)]
                [PropertyId(ConfigurationId.DpAvailableNormData)]
                [XmlIgnore]
                [DataMember]
        public List<Tuple<string, NormativeData>> AvailableNormaData
        {
            get
            {
                // On a client with a configuration, the list is requested by
                // DpOaeNormData_NormDatas, together with a language index derived from the current
                // language folder name. The setter always writes the local field, so on such a
                // client a read after a write returns the remote list, not the assigned one.
                if (this.configuration != null && this.clientType != ClientType.Server)
                {
                    return GetRemoteProperty<List<Tuple<string, NormativeData>>>(ConfigurationId.DpOaeNormData_NormDatas, NormDataCollectionBase.GetLanguageIx(RuntimeInfo.CurrentLanguageFolderName));
                }
                else
                {
                    return availableNormaData;
                }
            }
            set { this.SetPropertyValue(ref availableNormaData, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }
        
        /// <summary>
        /// This is a plain field accessor with no GetPropertyValue or SetPropertyValue and no
        /// DataMember, so it is neither XML nor data-contract serialized.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public NormDataCollectionDpOae NormdataCollection
        {
            get { return this.normdataCollection; }
            set { this.normdataCollection = value; }
        }

                [PropertyId(ConfigurationId.DpSelectedHistoricalCurves)]
                [Browsable(false)]
                [XmlIgnore]
                [DataMember]
        public List<HistoricalSelectionOneEar> SelectedHistoricalCurves
        {
            get { return this.GetPropertyValue(ref selectedHistoricalCurves, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
            set { this.SetPropertyValue(ref selectedHistoricalCurves, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
        }

        #endregion

        /// <summary>
        /// Delegates to the base generic Clone with this concrete type.
        /// </summary>
        public override object Clone()
        {
            return Clone<DpOaeViewOptions>(this);
        }
    }
}
