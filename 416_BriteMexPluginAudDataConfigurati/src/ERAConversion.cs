/*
 * Maps each pair of ERA conversion selection and ERA type to a table of integer pairs.
 * ERAConversion owns four tables (Custom and Default, each for ABR and ASSR) plus one empty table
 * that both None entries share, all stored in a two-key dictionary for the indexer. Each owned
 * table raises ERAChanged carrying its own selection and type when its contents are replaced
 * through Initialize, and ERAConversion forwards that event. Default tables get fixed values in
 * their constructor and are excluded from XML serialization, so only the Custom tables round-trip.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using BriteMex.Utility;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.Data.Configuration
{

    /// <summary>
    /// Payload naming which table changed; it does not derive from EventArgs and is carried inside
    /// EventArgs&lt;T&gt;.
    /// </summary>
    public class EraChangedEventArgs
    {
        ERAConversionSelection eraConversionSelection;
        ERAType eraType;
        public EraChangedEventArgs(ERAConversionSelection eraConversionSelection, ERAType eraType)
        {
            this.eraConversionSelection = eraConversionSelection;
            this.eraType = eraType;
        }
        public ERAConversionSelection EraConversionSelection
        {
            get { return eraConversionSelection; }
            set { eraConversionSelection = value; }
        }
        public ERAType EraType
        {
            get { return eraType; }
            set { eraType = value; }
        }
    }

    public class ERAConversion
    {
        public event EventHandler<EventArgs<EraChangedEventArgs>> ERAChanged;

        readonly DoubleDictionary<ERAConversionSelection, ERAType, ERAConversionTable> conversionTables =
            new DoubleDictionary<ERAConversionSelection, ERAType, ERAConversionTable>();

        ERAConversionTable customABR = new ERAConversionTable(ERAConversionSelection.Custom, ERAType.ABR);
        ERAConversionTable customASSR = new ERAConversionTable(ERAConversionSelection.Custom, ERAType.ASSR);
        ERAConversionTable defaultDSLABR = new ERAConversionTable(ERAConversionSelection.Default, ERAType.ABR);
        ERAConversionTable defaultDSLASSR = new ERAConversionTable(ERAConversionSelection.Default, ERAType.ASSR);

        public ERAConversion()
        {
            // Built with the parameterless constructor, so it starts empty and has no ERAChanged
            // subscriber; both None entries point to this one instance.
            ERAConversionTable zeroTable = new ERAConversionTable();
            conversionTables.Add(ERAConversionSelection.Custom, ERAType.ABR, customABR);
            conversionTables.Add(ERAConversionSelection.Custom, ERAType.ASSR, customASSR);
            conversionTables.Add(ERAConversionSelection.Default, ERAType.ABR, defaultDSLABR);
            conversionTables.Add(ERAConversionSelection.Default, ERAType.ASSR, defaultDSLASSR);
            conversionTables.Add(ERAConversionSelection.None, ERAType.ABR, zeroTable);
            conversionTables.Add(ERAConversionSelection.None, ERAType.ASSR, zeroTable);
            customABR.ERAChanged += ConversionTable_ERAChanged;
            customASSR.ERAChanged += ConversionTable_ERAChanged;
            defaultDSLABR.ERAChanged += ConversionTable_ERAChanged;
            defaultDSLASSR.ERAChanged += ConversionTable_ERAChanged;

        }

        public ERAConversionTable this[ERAConversionSelection eraConversionSelection, ERAType eraType]
        {
            get { return conversionTables[eraConversionSelection, eraType]; }
            set 
            {
                // Default and None tables are read-only through the indexer; the check runs before
                // the table is touched.
                if(eraConversionSelection != ERAConversionSelection.Custom)
                {
                    throw new Exception("Only Custom ERA conversion values can be changed");
                }
                // Contents are copied into the existing table instead of swapping the instance, so
                // the ERAChanged subscription stays in place and the event fires.
                conversionTables[eraConversionSelection, eraType].Initialize(value); 
            }
        }

        void ConversionTable_ERAChanged(object sender, EventArgs<EraChangedEventArgs> e)
        {
            // The table's event args are passed on unchanged, so listeners learn the selection and
            // type from the payload and not from the sender.
            if (ERAChanged != null)
                ERAChanged(this, e);
        }

        
        public ERAConversionTable CustomABR
        {
            get { return customABR; }
            set { customABR.Initialize(value); }
        }

        public ERAConversionTable CustomASSR
        {
            get { return customASSR; }
            set { customASSR.Initialize(value); }
        }

        /// <summary>
        /// The Default tables are not written to XML; after loading they keep the values set in
        /// their constructors.
        /// </summary>
        [XmlIgnoreAttribute]
        public ERAConversionTable DefaultDSLABR
        {
            get { return defaultDSLABR; }
            set { defaultDSLABR.Initialize(value); }
        }

        [XmlIgnoreAttribute]
        public ERAConversionTable DefaultDSLASSR
        {
            get { return defaultDSLASSR; }
            set { defaultDSLASSR.Initialize(value); }
        }

        /// <summary>
        /// Each assignment goes through a setter that calls Initialize on a subscribed table, so
        /// one call raises ERAChanged four times.
        /// </summary>
        public void Initialize(ERAConversion initialObject)
        {
            CustomABR = initialObject.CustomABR;
            CustomASSR = initialObject.CustomASSR;
            DefaultDSLABR = initialObject.DefaultDSLABR;
            DefaultDSLASSR = initialObject.DefaultDSLASSR;
        }
    }

    /// <summary>
    /// Dictionary of integer keys to integer values that can be serialized, with each pair written
    /// as an Entry element.
    /// </summary>
    public class ERAConversionTable : SerializableDictionary<int, int, ERAConversionEntryKVP>
    {
        ERAConversionSelection selection;
        ERAType type;

        public event EventHandler<EventArgs<EraChangedEventArgs>> ERAChanged;

        public ERAConversionTable()
        {
        }

        /// <summary>
        /// Filling uses Add and not Initialize, so no ERAChanged is raised while the defaults are
        /// loaded.
        /// </summary>
        public ERAConversionTable(ERAConversionSelection selection, ERAType type)
        {
            InitWithDefaultValues(selection, type);
            this.selection = selection;
            this.type = type;

        }

        public void InitWithDefaultValues(ERAConversionSelection selection, ERAType type) 
        {
            // Only Default tables get values: ABR gets nine entries, from 250→300 down to 6000→50,
            // and ASSR gets four entries. None and Custom start empty.
            switch (selection) 
            {
                case ERAConversionSelection.Default:
                    switch (type) 
                    {
                        case ERAType.ABR:
                            Add(250, 300);
                            Add(500, 200);
                            Add(750, 170);
                            Add(1000, 150);
                            Add(1500, 120);
                            Add(2000, 100);
                            Add(3000, 70);
                            Add(4000, 50);
                            Add(6000, 50);
                            break;
                        case ERAType.ASSR:
                            Add(500, 140);
                            Add(1000, 50);
                            Add(2000, 50);
                            Add(4000, 90);
                            break;
                    }
                    break;
                case ERAConversionSelection.None:
                    break;
                case ERAConversionSelection.Custom:
                    break;

            }
        }

        public void Initialize(ERAConversionTable eraConversionTable)
        {
            // Clears the table and then copies every pair, so the result holds only the source's
            // entries and keeps none of its own.
            this.Clear();
            foreach (KeyValuePair<int, int> item in eraConversionTable)
            {
                this.Add(item.Key, item.Value);
            }
            // The args carry the selection and type stored by the two-argument constructor.
            if (ERAChanged != null)
                ERAChanged(this, new EventArgs<EraChangedEventArgs>(new EraChangedEventArgs(selection, type)));
        }

        /// <summary>
        /// The copy is made with the parameterless constructor, so it carries the entries only,
        /// with no selection, no type and no subscribers.
        /// </summary>
        public ERAConversionTable Clone()
        {
            ERAConversionTable toReturn = new ERAConversionTable();
            foreach (KeyValuePair<int, int> item in this)
            {
                toReturn.Add(item.Key, item.Value);
            }
            return toReturn;
        }
    }

    [XmlRoot(ElementName = "Entry")]
    public class ERAConversionEntryKVP : SerializableKeyValuePair<int, int>
    {
    }
}
