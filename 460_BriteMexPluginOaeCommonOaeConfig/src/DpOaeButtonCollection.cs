using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// The six DP-gram measurement buttons, laid out as the TE, SE and DP-I/O collections beside it.
    /// </summary>
    [TypeConverter(typeof(OaeExpandableObjectConverter<DpOaeButtonCollection, ConfigurationId>))]
    public class DpOaeButtonCollection : OaeExpandableOption<ConfigurationId>
    {
        private DpOaeButtonConfig dpOaeButton1;
        private DpOaeButtonConfig dpOaeButton2;
        private DpOaeButtonConfig dpOaeButton3;
        private DpOaeButtonConfig dpOaeButton4;
        private DpOaeButtonConfig dpOaeButton5;
        private DpOaeButtonConfig dpOaeButton6;

        public DpOaeButtonCollection() : base(null, ClientType.Client, null, 0)
        {
            dpOaeButton1 = new DpOaeButtonConfig();
            dpOaeButton2 = new DpOaeButtonConfig();
            dpOaeButton3 = new DpOaeButtonConfig();
            dpOaeButton4 = new DpOaeButtonConfig();
            dpOaeButton5 = new DpOaeButtonConfig();
            dpOaeButton6 = new DpOaeButtonConfig();
        }

        /// <summary>
        /// The six DP-gram buttons share one valueEditor instance together with this collection's
        /// NotificationHandler.
        /// </summary>
        public DpOaeButtonCollection(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler, IValueEditor valueEditor)
            : base(configuration, clientType, parentNotificationHandler, 0)
        {
            this.configuration = configuration;
            this.clientType = clientType;
            dpOaeButton1 = new DpOaeButtonConfig(StringResource.DpOae, 0, configuration, clientType, NotificationHandler, valueEditor);
            dpOaeButton2 = new DpOaeButtonConfig(StringResource.DpOae, 1, configuration, clientType, NotificationHandler, valueEditor);
            dpOaeButton3 = new DpOaeButtonConfig(StringResource.DpOae, 2, configuration, clientType, NotificationHandler, valueEditor);
            dpOaeButton4 = new DpOaeButtonConfig(StringResource.DpOae, 3, configuration, clientType, NotificationHandler, valueEditor);
            dpOaeButton5 = new DpOaeButtonConfig(StringResource.DpOae, 4, configuration, clientType, NotificationHandler, valueEditor);
            dpOaeButton6 = new DpOaeButtonConfig(StringResource.DpOae, 5, configuration, clientType, NotificationHandler, valueEditor);
        }

        // using an indexer here once and for all saves time, avoids code duplications, unexpected
        // errors because an individual code snipplet was missed to update, changes to many methods
        // when a button configuration gets added instead of having to change a single indexer method,
        // and hence dramatically reduces the chance for errors when code's maintained
        [Browsable(false)]
        [XmlIgnore]
        public DpOaeButtonConfig this[int ix]
        {
            get
            {
                switch (ix)
                {
                    case 0: return DpOaeButton1;
                    case 1: return DpOaeButton2;
                    case 2: return DpOaeButton3;
                    case 3: return DpOaeButton4;
                    case 4: return DpOaeButton5;
                    case 5: return DpOaeButton6;
                    default: throw new IndexOutOfRangeException("Only 0 .. 5 accepted");
                }
            }
        }

        [Browsable(false)]
        public int Count { get { return 6; } }

        public DpOaeButtonConfig GetButtonConfig(int index)
        {
            switch (index)
            {
                case 0:
                    // The ConfigurationId per slot must stay in step with the PropertyId attribute
                    // on DpOaeButtonN; a mismatch would read one button's settings into another slot.
                    return (DpOaeButtonConfig)GetRemoteObject(ConfigurationId.DpOae_MeasurementOptions_ButtonConfig1, 0);
                case 1:
                    return (DpOaeButtonConfig)GetRemoteObject(ConfigurationId.DpOae_MeasurementOptions_ButtonConfig2, 0);
                case 2:
                    return (DpOaeButtonConfig)GetRemoteObject(ConfigurationId.DpOae_MeasurementOptions_ButtonConfig3, 0);
                case 3:
                    return (DpOaeButtonConfig)GetRemoteObject(ConfigurationId.DpOae_MeasurementOptions_ButtonConfig4, 0);
                case 4:
                    return (DpOaeButtonConfig)GetRemoteObject(ConfigurationId.DpOae_MeasurementOptions_ButtonConfig5, 0);
                case 5:
                    return (DpOaeButtonConfig)GetRemoteObject(ConfigurationId.DpOae_MeasurementOptions_ButtonConfig6, 0);
                default:
                    return null;
            }
        }
        public void SetButtonConfig(DpOaeButtonConfig sourceButtonConfig, int Index)
        {
            // Any Index outside 0..5 falls through without a default branch, so the call does
            // nothing and raises no error.
            switch (Index)
            {
                case 0:
                    Initialize(ref dpOaeButton1, sourceButtonConfig);
                    // The slot position is stamped after the copy, so the stored button always
                    // reports the index it sits at, not the one of the source it was copied from.
                    dpOaeButton1.Index = 0;
                    break;
                case 1:
                    Initialize(ref dpOaeButton2, sourceButtonConfig);
                    dpOaeButton2.Index = 1;
                    break;
                case 2:
                    Initialize(ref dpOaeButton3, sourceButtonConfig);
                    dpOaeButton3.Index = 2;
                    break;
                case 3:
                    Initialize(ref dpOaeButton4, sourceButtonConfig);
                    dpOaeButton4.Index = 3;
                    break;
                case 4:
                    Initialize(ref dpOaeButton5, sourceButtonConfig);
                    dpOaeButton5.Index = 4;
                    break;
                case 5:
                    Initialize(ref dpOaeButton6, sourceButtonConfig);
                    dpOaeButton6.Index = 5;
                    break;
            }
        }

        [GlobalizedProperty("DpOaeButton1", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.DpOae_MeasurementOptions_ButtonConfig1)]
        public DpOaeButtonConfig DpOaeButton1
        {
            get { return dpOaeButton1; }
            // Assigning through this property reapplies the TE default title for slot 0 after
            // Initialize. SetButtonConfig skips this step, so the two ways of setting a slot
            // differ in the resulting default title.
            set { Initialize(ref dpOaeButton1, value); dpOaeButton1.SetDefaultTitle(StringResource.DpOae, 0); }
        }

        [GlobalizedProperty("DpOaeButton2", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.DpOae_MeasurementOptions_ButtonConfig2)]
        public DpOaeButtonConfig DpOaeButton2
        {
            get { return dpOaeButton2; }
            set { Initialize(ref dpOaeButton2, value); dpOaeButton2.SetDefaultTitle(StringResource.DpOae, 1); }
        }

        [GlobalizedProperty("DpOaeButton3", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.DpOae_MeasurementOptions_ButtonConfig3)]
        public DpOaeButtonConfig DpOaeButton3
        {
            get { return dpOaeButton3; }
            set { Initialize(ref dpOaeButton3, value); dpOaeButton3.SetDefaultTitle(StringResource.DpOae, 2); }
        }
        [GlobalizedProperty("DpOaeButton4", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.DpOae_MeasurementOptions_ButtonConfig4)]
        public DpOaeButtonConfig DpOaeButton4
        {
            get { return dpOaeButton4; }
            set { Initialize(ref dpOaeButton4, value); dpOaeButton4.SetDefaultTitle(StringResource.DpOae, 3); }
        }

        [GlobalizedProperty("DpOaeButton5", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.DpOae_MeasurementOptions_ButtonConfig5)]
        public DpOaeButtonConfig DpOaeButton5
        {
            get { return dpOaeButton5; }
            set { Initialize(ref dpOaeButton5, value); dpOaeButton5.SetDefaultTitle(StringResource.DpOae, 4); }
        }

        [GlobalizedProperty("DpOaeButton6", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.DpOae_MeasurementOptions_ButtonConfig6)]
        public DpOaeButtonConfig DpOaeButton6
        {
            get { return dpOaeButton6; }
            set { Initialize(ref dpOaeButton6, value); dpOaeButton6.SetDefaultTitle(StringResource.DpOae, 5); }
        }

        public override object Clone()
        {
            return Clone<DpOaeButtonCollection>(this);
        }

        public IEnumerator GetEnumerator()
        {
            // The loop goes up to 6 through the indexer and must stay equal to Count.
            for (var i = 0; i < 6; i++)
                yield return this[i];
        }
    }

}
