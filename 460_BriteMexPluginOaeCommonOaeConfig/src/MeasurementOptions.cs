/*
 * Defines three fixed groups of six button settings (DpIo, Te and Se), plus two type converters
 * for the property grid. Each group keeps its buttons in six fields, exposes them as six
 * attributed properties, and also reaches them by position through an indexer, a constant Count
 * and an enumerator that walks positions 0 to 5 through that indexer. Property setters and
 * SetButtonConfig both pass an incoming config through the inherited Initialize into the field,
 * then apply position-specific data: the setters set a default title, and SetButtonConfig sets the
 * Index. GetButtonConfig instead fetches a button through GetRemoteObject, using the
 * ConfigurationId that the matching property's PropertyId attribute carries. The two converters
 * show a fixed caption for frequency arrays and for Te acceptance criteria.
 */
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// The converter is parameterised with this collection type and with ConfigurationId, the same
    /// enum that keys each button property's PropertyId attribute below.
    /// </summary>
    [TypeConverter(typeof(OaeExpandableObjectConverter<DpIoButtonCollection, ConfigurationId>))]
    public class DpIoButtonCollection : OaeExpandableOption<ConfigurationId>
    {
        /// <summary>
        /// These six fields are the only storage for the buttons, and the properties, indexer,
        /// enumerator and SetButtonConfig all read or replace them. Initialize receives a field by
        /// ref, so it can assign the field itself and not just change the object the field points
        /// to.
        /// </summary>
        private DpIoButtonConfig dpIoButton1;
        private DpIoButtonConfig dpIoButton2;
        private DpIoButtonConfig dpIoButton3;
        private DpIoButtonConfig dpIoButton4;
        private DpIoButtonConfig dpIoButton5;
        private DpIoButtonConfig dpIoButton6;

        /// <summary>
        /// Fills every slot with a default DpIoButtonConfig and gives the base no configuration and
        /// no parent handler. XmlSerializer, which this class is set up for through XmlIgnore,
        /// needs a public parameterless constructor to create instances.
        /// </summary>
        public DpIoButtonCollection() : base(null, ClientType.Client, null, 0)
        {
            dpIoButton1 = new DpIoButtonConfig();
            dpIoButton2 = new DpIoButtonConfig();
            dpIoButton3 = new DpIoButtonConfig();
            dpIoButton4 = new DpIoButtonConfig();
            dpIoButton5 = new DpIoButtonConfig();
            dpIoButton6 = new DpIoButtonConfig();
        }

        /// <summary>
        /// Each button gets the DpIo title resource and its zero-based position, so the first slot
        /// gets 0 and the sixth gets 5. These are the same positions that the indexer and the
        /// SetDefaultTitle calls use. The buttons are given this collection's NotificationHandler,
        /// not parentNotificationHandler, which goes only to the base constructor.
        /// </summary>
        public DpIoButtonCollection(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : base(configuration, clientType, parentNotificationHandler, 0)
        {
            this.configuration = configuration;
            this.clientType = clientType;
            dpIoButton1 = new DpIoButtonConfig(StringResource.DpIo, 0, configuration, clientType, NotificationHandler);
            dpIoButton2 = new DpIoButtonConfig(StringResource.DpIo, 1, configuration, clientType, NotificationHandler);
            dpIoButton3 = new DpIoButtonConfig(StringResource.DpIo, 2, configuration, clientType, NotificationHandler);
            dpIoButton4 = new DpIoButtonConfig(StringResource.DpIo, 3, configuration, clientType, NotificationHandler);
            dpIoButton5 = new DpIoButtonConfig(StringResource.DpIo, 4, configuration, clientType, NotificationHandler);
            dpIoButton6 = new DpIoButtonConfig(StringResource.DpIo, 5, configuration, clientType, NotificationHandler);
        }

        // using an indexer here once and for all saves time, avoids code duplications, unexpected
        // errors because an individual code snipplet was missed to update, changes to many methods
        // when a button configuration gets added instead of having to change a single indexer method,
        // and hence dramatically reduces the chance for errors when code's maintained
        [Browsable(false)]
        [XmlIgnore]
        public DpIoButtonConfig this[int ix]
        {
            // Reads through the DpIoButton properties, which return the fields directly. For
            // example, ix 2 returns DpIoButton3, and ix 6 or -1 throws. For those same
            // out-of-range values, GetButtonConfig returns null and SetButtonConfig does nothing.
            get
            {
                switch (ix)
                {
                    case 0: return DpIoButton1;
                    case 1: return DpIoButton2;
                    case 2: return DpIoButton3;
                    case 3: return DpIoButton4;
                    case 4: return DpIoButton5;
                    case 5: return DpIoButton6;
                    default: throw new IndexOutOfRangeException("Only 0 .. 5 accepted");
                }
            }
        }

        /// <summary>
        /// A constant that must stay equal to the number of indexer cases and to the loop bound in
        /// GetEnumerator. Adding a seventh button means changing all three places.
        /// </summary>
        [Browsable(false)]
        public int Count { get { return 6; } }

        /// <summary>
        /// Unlike the indexer, this does not return the local field. It asks GetRemoteObject for
        /// the object under the button's ConfigurationId, which is the same id as on the matching
        /// property's PropertyId attribute. Because of the direct cast, a returned object of
        /// another type throws InvalidCastException, while a null result comes back as null.
        /// Indexes outside 0 to 5 return null instead of throwing.
        /// </summary>
        public DpIoButtonConfig GetButtonConfig(int index)
        {
            switch (index)
            {
                case 0:
                    return (DpIoButtonConfig)GetRemoteObject(ConfigurationId.DpDaqButton1, 0);
                case 1:
                    return (DpIoButtonConfig)GetRemoteObject(ConfigurationId.DpDaqButton2, 0);
                case 2:
                    return (DpIoButtonConfig)GetRemoteObject(ConfigurationId.DpDaqButton3, 0);
                case 3:
                    return (DpIoButtonConfig)GetRemoteObject(ConfigurationId.DpDaqButton4, 0);
                case 4:
                    return (DpIoButtonConfig)GetRemoteObject(ConfigurationId.DpDaqButton5, 0);
                case 5:
                    return (DpIoButtonConfig)GetRemoteObject(ConfigurationId.DpDaqButton6, 0);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Copies a source config into a slot by position. Index is set after Initialize, so the
        /// slot's position overrides any Index that Initialize brought in; a source passed for
        /// index 4 always ends with Index 4. Unlike the property setters, this applies no default
        /// title. An index outside 0 to 5 matches no case and changes nothing.
        /// </summary>
        public void SetButtonConfig(DpIoButtonConfig sourceButtonConfig, int Index)
        {
            switch (Index)
            {
                case 0:
                    Initialize(ref dpIoButton1, sourceButtonConfig);
                    dpIoButton1.Index = 0;
                    break;
                case 1:
                    Initialize(ref dpIoButton2, sourceButtonConfig);
                    dpIoButton2.Index = 1;
                    break;
                case 2:
                    Initialize(ref dpIoButton3, sourceButtonConfig);
                    dpIoButton3.Index = 2;
                    break;
                case 3:
                    Initialize(ref dpIoButton4, sourceButtonConfig);
                    dpIoButton4.Index = 3;
                    break;
                case 4:
                    Initialize(ref dpIoButton5, sourceButtonConfig);
                    dpIoButton5.Index = 4;
                    break;
                case 5:
                    Initialize(ref dpIoButton6, sourceButtonConfig);
                    dpIoButton6.Index = 5;
                    break;
            }
        }

        /// <summary>
        /// The PropertyId here is the same id that GetButtonConfig uses for index 0. The pairs stay
        /// aligned up to DpDaqButton6 for index 5.
        /// </summary>
        [GlobalizedProperty("DpIoButton1", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.DpDaqButton1)]
        public DpIoButtonConfig DpIoButton1
        {
            get { return dpIoButton1; }
            // Initialize runs first and SetDefaultTitle second, with position 0. The title step
            // therefore acts on whatever object Initialize left in the field, not necessarily on
            // value itself.
            set { Initialize(ref dpIoButton1, value); dpIoButton1.SetDefaultTitle(StringResource.DpIo, 0); }
        }

        [GlobalizedProperty("DpIoButton2", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.DpDaqButton2)]
        public DpIoButtonConfig DpIoButton2
        {
            get { return dpIoButton2; }
            // Same pattern as DpIoButton1, with position 1 for the default title.
            set { Initialize(ref dpIoButton2, value); dpIoButton2.SetDefaultTitle(StringResource.DpIo, 1); }
        }

        [GlobalizedProperty("DpIoButton3", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.DpDaqButton3)]
        public DpIoButtonConfig DpIoButton3
        {
            get { return dpIoButton3; }
            set { Initialize(ref dpIoButton3, value); dpIoButton3.SetDefaultTitle(StringResource.DpIo, 2); }
        }

        [GlobalizedProperty("DpIoButton4", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.DpDaqButton4)]
        public DpIoButtonConfig DpIoButton4
        {
            get { return dpIoButton4; }
            set { Initialize(ref dpIoButton4, value); dpIoButton4.SetDefaultTitle(StringResource.DpIo, 3); }
        }

        [GlobalizedProperty("DpIoButton5", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.DpDaqButton5)]
        public DpIoButtonConfig DpIoButton5
        {
            get { return dpIoButton5; }
            set { Initialize(ref dpIoButton5, value); dpIoButton5.SetDefaultTitle(StringResource.DpIo, 4); }
        }

        [GlobalizedProperty("DpIoButton6", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.DpDaqButton6)]
        public DpIoButtonConfig DpIoButton6
        {
            get { return dpIoButton6; }
            set { Initialize(ref dpIoButton6, value); dpIoButton6.SetDefaultTitle(StringResource.DpIo, 5); }
        }

        /// <summary>
        /// Passes this concrete type to the inherited generic Clone, so the copy is typed as a
        /// DpIoButtonCollection. How deep the copy goes is decided inside that generic method.
        /// </summary>
        public override object Clone()
        {
            return Clone<DpIoButtonCollection>(this);
        }

        /// <summary>
        /// A public GetEnumerator is enough for foreach to walk the collection. It yields the six
        /// buttons in position order through the indexer, so enumeration sees exactly what this[0]
        /// to this[5] return. Items come out typed as object because the non-generic IEnumerator is
        /// used.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (var i = 0; i < 6; i++)
                yield return this[i];
        }
    }
    /// <summary>
    /// Same six-slot layout as DpIoButtonCollection, but for TeButtonConfig, keyed by the
    /// TeClientButton ids and titled with the TeOae resource.
    /// </summary>
    [TypeConverter(typeof(OaeExpandableObjectConverter<TeButtonCollection, ConfigurationId>))]
    public class TeButtonCollection : OaeExpandableOption<ConfigurationId>
    {
        /// <summary>
        /// Six fields that Initialize may reassign by ref; every other member reads or replaces
        /// these.
        /// </summary>
        private TeButtonConfig teButton1;
        private TeButtonConfig teButton2;
        private TeButtonConfig teButton3;
        private TeButtonConfig teButton4;
        private TeButtonConfig teButton5;
        private TeButtonConfig teButton6;

        /// <summary>
        /// Parameterless path: six default TeButtonConfig objects, with no configuration, parent
        /// handler or value editor.
        /// </summary>
        public TeButtonCollection() : base(null, ClientType.Client, null, 0)
        {
            teButton1 = new TeButtonConfig();
            teButton2 = new TeButtonConfig();
            teButton3 = new TeButtonConfig();
            teButton4 = new TeButtonConfig();
            teButton5 = new TeButtonConfig();
            teButton6 = new TeButtonConfig();
        }

        /// <summary>
        /// Unlike the DpIo collection, this also takes a valueEditor, and every TeButtonConfig
        /// receives that same one. Positions 0 to 5 and this collection's NotificationHandler are
        /// passed as in the DpIo version.
        /// </summary>
        public TeButtonCollection(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler, IValueEditor valueEditor)
            : base(configuration, clientType, parentNotificationHandler, 0)
        {
            this.configuration = configuration;
            this.clientType = clientType;
            teButton1 = new TeButtonConfig(StringResource.TeOae, 0, configuration, clientType, NotificationHandler, valueEditor);
            teButton2 = new TeButtonConfig(StringResource.TeOae, 1, configuration, clientType, NotificationHandler, valueEditor);
            teButton3 = new TeButtonConfig(StringResource.TeOae, 2, configuration, clientType, NotificationHandler, valueEditor);
            teButton4 = new TeButtonConfig(StringResource.TeOae, 3, configuration, clientType, NotificationHandler, valueEditor);
            teButton5 = new TeButtonConfig(StringResource.TeOae, 4, configuration, clientType, NotificationHandler, valueEditor);
            teButton6 = new TeButtonConfig(StringResource.TeOae, 5, configuration, clientType, NotificationHandler, valueEditor);
        }

        // using an indexer here once and for all saves time, avoids code duplications, unexpected
        // errors because an individual code snipplet was missed to update, changes to many methods
        // when a button configuration gets added instead of having to change a single indexer method,
        // and hence dramatically reduces the chance for errors when code's maintained
        [Browsable(false)]
        [XmlIgnore]
        public TeButtonConfig this[int ix]
        {
            // Maps 0 to 5 onto TeButton1 to TeButton6, so ix 5 returns TeButton6. Any other value
            // throws, where GetButtonConfig would return null.
            get
            {
                switch (ix)
                {
                    case 0: return TeButton1;
                    case 1: return TeButton2;
                    case 2: return TeButton3;
                    case 3: return TeButton4;
                    case 4: return TeButton5;
                    case 5: return TeButton6;
                    default: throw new IndexOutOfRangeException("Only 0 .. 5 accepted");
                }
            }
        }

        /// <summary>
        /// Must match the indexer's six cases and the loop bound of 6 in GetEnumerator.
        /// </summary>
        [Browsable(false)]
        public int Count { get { return 6; } }

        /// <summary>
        /// Fetches through GetRemoteObject by TeClientButton id instead of returning the local
        /// field. For example, index 3 looks up TeClientButton4. Out-of-range indexes return null,
        /// and an object of the wrong type fails the cast.
        /// </summary>
        public TeButtonConfig GetButtonConfig(int index)
        {
            switch (index)
            {
                case 0:
                    return (TeButtonConfig)GetRemoteObject(ConfigurationId.TeClientButton1, 0);
                case 1:
                    return (TeButtonConfig)GetRemoteObject(ConfigurationId.TeClientButton2, 0);
                case 2:
                    return (TeButtonConfig)GetRemoteObject(ConfigurationId.TeClientButton3, 0);
                case 3:
                    return (TeButtonConfig)GetRemoteObject(ConfigurationId.TeClientButton4, 0);
                case 4:
                    return (TeButtonConfig)GetRemoteObject(ConfigurationId.TeClientButton5, 0);
                case 5:
                    return (TeButtonConfig)GetRemoteObject(ConfigurationId.TeClientButton6, 0);
                default:
                    return null;
            }
        }
        /// <summary>
        /// After Initialize and setting the Index, AcceptanceCriteria is copied from the source
        /// explicitly, a step the DpIo and Se versions do not have. The result therefore holds the
        /// source's criteria whatever Initialize did with them. For indexes 0 to 5 the source is
        /// dereferenced, so it must not be null.
        /// </summary>
        public void SetButtonConfig(TeButtonConfig sourceButtonConfig, int Index)
        {
            switch (Index)
            {
                case 0:
                    Initialize(ref teButton1, sourceButtonConfig);
                    teButton1.Index = 0;
                    teButton1.AcceptanceCriteria = sourceButtonConfig.AcceptanceCriteria;
                    break;
                case 1:
                    Initialize(ref teButton2, sourceButtonConfig);
                    teButton2.Index = 1;
                    teButton2.AcceptanceCriteria = sourceButtonConfig.AcceptanceCriteria;
                    break;
                case 2:
                    Initialize(ref teButton3, sourceButtonConfig);
                    teButton3.Index = 2;
                    teButton3.AcceptanceCriteria = sourceButtonConfig.AcceptanceCriteria;
                    break;
                case 3:
                    Initialize(ref teButton4, sourceButtonConfig);
                    teButton4.Index = 3;
                    teButton4.AcceptanceCriteria = sourceButtonConfig.AcceptanceCriteria;
                    break;
                case 4:
                    Initialize(ref teButton5, sourceButtonConfig);
                    teButton5.Index = 4;
                    teButton5.AcceptanceCriteria = sourceButtonConfig.AcceptanceCriteria;
                    break;
                case 5:
                    Initialize(ref teButton6, sourceButtonConfig);
                    teButton6.Index = 5;
                    teButton6.AcceptanceCriteria = sourceButtonConfig.AcceptanceCriteria;
                    break;
            }
        }


        /// <summary>
        /// The PropertyId ties this property to TeClientButton1, the same id GetButtonConfig uses
        /// for index 0.
        /// </summary>
        [GlobalizedProperty("TeButton1", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.TeClientButton1)]
        public TeButtonConfig TeButton1
        {
            get { return teButton1; }
            // Initialize then SetDefaultTitle with position 0. Unlike SetButtonConfig, this path
            // neither sets Index nor copies AcceptanceCriteria separately.
            set { Initialize(ref teButton1, value); teButton1.SetDefaultTitle(StringResource.TeOae, 0); }
        }

        [GlobalizedProperty("TeButton2", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.TeClientButton2)]
        public TeButtonConfig TeButton2
        {
            get { return teButton2; }
            // Same sequence with position 1; each later setter uses the next position, up to 5 for
            // TeButton6.
            set { Initialize(ref teButton2, value); teButton2.SetDefaultTitle(StringResource.TeOae, 1); }
        }

        [GlobalizedProperty("TeButton3", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.TeClientButton3)]
        public TeButtonConfig TeButton3
        {
            get { return teButton3; }
            set { Initialize(ref teButton3, value); teButton3.SetDefaultTitle(StringResource.TeOae, 2); }
        }
        [GlobalizedProperty("TeButton4", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.TeClientButton4)]
        public TeButtonConfig TeButton4
        {
            get { return teButton4; }
            set { Initialize(ref teButton4, value); teButton4.SetDefaultTitle(StringResource.TeOae, 3); }
        }

        [GlobalizedProperty("TeButton5", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.TeClientButton5)]
        public TeButtonConfig TeButton5
        {
            get { return teButton5; }
            set { Initialize(ref teButton5, value); teButton5.SetDefaultTitle(StringResource.TeOae, 4); }
        }

        [GlobalizedProperty("TeButton6", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.TeClientButton6)]
        public TeButtonConfig TeButton6
        {
            get { return teButton6; }
            set { Initialize(ref teButton6, value); teButton6.SetDefaultTitle(StringResource.TeOae, 5); }
        }

        /// <summary>
        /// Delegates to the inherited generic Clone, typed as TeButtonCollection.
        /// </summary>
        public override object Clone()
        {
            return Clone<TeButtonCollection>(this);
        }

        /// <summary>
        /// Yields TeButton1 to TeButton6 in order through the indexer; the loop bound must stay
        /// equal to Count.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (var i = 0; i < 6; i++)
                yield return this[i];
        }
    }

    /// <summary>
    /// Same six-slot layout again, for SeButtonConfig, keyed by the SeClientButton ids and titled
    /// with the SOae resource.
    /// </summary>
    [TypeConverter(typeof(OaeExpandableObjectConverter<SeButtonCollection, ConfigurationId>))]
    public class SeButtonCollection : OaeExpandableOption<ConfigurationId>
    {
        /// <summary>
        /// Six fields that Initialize may reassign by ref; the indexer, properties and
        /// SetButtonConfig all act on these.
        /// </summary>
        private SeButtonConfig seButton1;
        private SeButtonConfig seButton2;
        private SeButtonConfig seButton3;
        private SeButtonConfig seButton4;
        private SeButtonConfig seButton5;
        private SeButtonConfig seButton6;

        /// <summary>
        /// Creates six default SeButtonConfig objects without configuration, parent handler or
        /// value editor.
        /// </summary>
        public SeButtonCollection() : base(null, ClientType.Client, null, 0)
        {
            seButton1 = new SeButtonConfig();
            seButton2 = new SeButtonConfig();
            seButton3 = new SeButtonConfig();
            seButton4 = new SeButtonConfig();
            seButton5 = new SeButtonConfig();
            seButton6 = new SeButtonConfig();
        }

        /// <summary>
        /// Like the Te constructor, passes one shared valueEditor to all six buttons, together with
        /// the SOae resource and positions 0 to 5.
        /// </summary>
        public SeButtonCollection(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler, IValueEditor valueEditor)
            : base(configuration, clientType, parentNotificationHandler, 0)
        {
            this.configuration = configuration;
            this.clientType = clientType;
            seButton1 = new SeButtonConfig(StringResource.SOae, 0, configuration, clientType, NotificationHandler, valueEditor);
            seButton2 = new SeButtonConfig(StringResource.SOae, 1, configuration, clientType, NotificationHandler, valueEditor);
            seButton3 = new SeButtonConfig(StringResource.SOae, 2, configuration, clientType, NotificationHandler, valueEditor);
            seButton4 = new SeButtonConfig(StringResource.SOae, 3, configuration, clientType, NotificationHandler, valueEditor);
            seButton5 = new SeButtonConfig(StringResource.SOae, 4, configuration, clientType, NotificationHandler, valueEditor);
            seButton6 = new SeButtonConfig(StringResource.SOae, 5, configuration, clientType, NotificationHandler, valueEditor);
        }

        // using an indexer here once and for all saves time, avoids code duplications, unexpected
        // errors because an individual code snipplet was missed to update, changes to many methods
        // when a button configuration gets added instead of having to change a single indexer method,
        // and hence dramatically reduces the chance for errors when code's maintained
        [Browsable(false)]
        [XmlIgnore]
        public SeButtonConfig this[int ix]
        {
            // Maps 0 to 5 onto SeButton1 to SeButton6; for instance, ix 0 returns SeButton1. Any
            // other value throws IndexOutOfRangeException.
            get
            {
                switch (ix)
                {
                    case 0: return SeButton1;
                    case 1: return SeButton2;
                    case 2: return SeButton3;
                    case 3: return SeButton4;
                    case 4: return SeButton5;
                    case 5: return SeButton6;
                    default: throw new IndexOutOfRangeException("Only 0 .. 5 accepted");
                }
            }
        }

        /// <summary>
        /// Constant 6, matching the indexer cases and the enumerator loop.
        /// </summary>
        [Browsable(false)]
        public int Count { get { return 6; } }

        /// <summary>
        /// Looks the button up through GetRemoteObject by SeClientButton id, so index 1 asks for
        /// SeClientButton2. Out-of-range indexes give null, and a result of another type fails the
        /// cast.
        /// </summary>
        public SeButtonConfig GetButtonConfig(int index)
        {
            switch (index)
            {
                case 0:
                    return (SeButtonConfig)GetRemoteObject(ConfigurationId.SeClientButton1, 0);
                case 1:
                    return (SeButtonConfig)GetRemoteObject(ConfigurationId.SeClientButton2, 0);
                case 2:
                    return (SeButtonConfig)GetRemoteObject(ConfigurationId.SeClientButton3, 0);
                case 3:
                    return (SeButtonConfig)GetRemoteObject(ConfigurationId.SeClientButton4, 0);
                case 4:
                    return (SeButtonConfig)GetRemoteObject(ConfigurationId.SeClientButton5, 0);
                case 5:
                    return (SeButtonConfig)GetRemoteObject(ConfigurationId.SeClientButton6, 0);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Same as the DpIo version: Initialize into the slot, then set Index to the slot position
        /// so it overrides any value Initialize brought in. No title is applied, and indexes
        /// outside 0 to 5 are ignored.
        /// </summary>
        public void SetButtonConfig(SeButtonConfig sourceButtonConfig, int Index)
        {
            switch (Index)
            {
                case 0:
                    Initialize(ref seButton1, sourceButtonConfig);
                    seButton1.Index = 0;
                    break;
                case 1:
                    Initialize(ref seButton2, sourceButtonConfig);
                    seButton2.Index = 1;
                    break;
                case 2:
                    Initialize(ref seButton3, sourceButtonConfig);
                    seButton3.Index = 2;
                    break;
                case 3:
                    Initialize(ref seButton4, sourceButtonConfig);
                    seButton4.Index = 3;
                    break;
                case 4:
                    Initialize(ref seButton5, sourceButtonConfig);
                    seButton5.Index = 4;
                    break;
                case 5:
                    Initialize(ref seButton6, sourceButtonConfig);
                    seButton6.Index = 5;
                    break;
            }
        }


        /// <summary>
        /// Its PropertyId, SeClientButton1, must stay in step with index 0 in GetButtonConfig.
        /// </summary>
        [GlobalizedProperty("SeButton1", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.SeClientButton1)]
        public SeButtonConfig SeButton1
        {
            get { return seButton1; }
            // Initialize then SetDefaultTitle with the SOae resource and position 0; each
            // following setter uses the next position.
            set { Initialize(ref seButton1, value); seButton1.SetDefaultTitle(StringResource.SOae, 0); }
        }

        [GlobalizedProperty("SeButton2", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.SeClientButton2)]
        public SeButtonConfig SeButton2
        {
            get { return seButton2; }
            set { Initialize(ref seButton2, value); seButton2.SetDefaultTitle(StringResource.SOae, 1); }
        }

        [GlobalizedProperty("SeButton3", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.SeClientButton3)]
        public SeButtonConfig SeButton3
        {
            get { return seButton3; }
            set { Initialize(ref seButton3, value); seButton3.SetDefaultTitle(StringResource.SOae, 2); }
        }

        [GlobalizedProperty("SeButton4", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.SeClientButton4)]
        public SeButtonConfig SeButton4
        {
            get { return seButton4; }
            set { Initialize(ref seButton4, value); seButton4.SetDefaultTitle(StringResource.SOae, 3); }
        }

        [GlobalizedProperty("SeButton5", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.SeClientButton5)]
        public SeButtonConfig SeButton5
        {
            get { return seButton5; }
            set { Initialize(ref seButton5, value); seButton5.SetDefaultTitle(StringResource.SOae, 4); }
        }

        [GlobalizedProperty("SeButton6", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration")]
        [PropertyId(ConfigurationId.SeClientButton6)]
        public SeButtonConfig SeButton6
        {
            get { return seButton6; }
            set { Initialize(ref seButton6, value); seButton6.SetDefaultTitle(StringResource.SOae, 5); }
        }

        /// <summary>
        /// Delegates to the inherited generic Clone, typed as SeButtonCollection.
        /// </summary>
        public override object Clone()
        {
            return Clone<SeButtonCollection>(this);
        }

        /// <summary>
        /// Walks positions 0 to 5 through the indexer, so the order is SeButton1 first and
        /// SeButton6 last.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (var i = 0; i < 6; i++)
                yield return this[i];
        }
    }

    /// <summary>
    /// Shows a double array as one fixed caption instead of listing its elements. Returning true
    /// from GetStandardValuesExclusive restricts a property grid to the standard values list, but
    /// that matters only where standard values are supported, which the base TypeConverter reports
    /// as false.
    /// </summary>
    public class AdvancedFrequencySelectionTypeConverter : TypeConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value,
                                        Type destinationType)
        {
            // Both checks are needed. A double array of any length, even an empty one, becomes the
            // caption, while a null value fails the type test and goes to the base converter.
            if (destinationType == typeof(string) && value is double[])
            {
                return StringResource.strSetupPrecisePoints;
            }

            // Every other pair of value and target type gets the standard TypeConverter handling.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Same pattern as AdvancedFrequencySelectionTypeConverter, applied to TeAcceptanceCriteria
    /// values.
    /// </summary>
    public class TeAcceptanceCriteriaSelectionTypeConverter : TypeConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value,
                                        Type destinationType)
        {
            // Any TeAcceptanceCriteria converted to string gives the same caption, whatever its
            // contents. A null value or a non-string target falls through to the base converter.
            if (destinationType == typeof(string) && value is TeAcceptanceCriteria)
            {
                return StringResource.strSetupTeAcceptanceCriteria;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

}
