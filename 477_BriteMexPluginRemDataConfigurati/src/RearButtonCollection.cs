/*
 * Holds five rear buttons in named fields. All of them are built around one MpoConfig owned by the
 * collection, so the MPO reads of every button see the same MPO settings. The property setters
 * never swap button objects: they copy the incoming settings with Initialize and reset the slot's
 * title, so each button keeps the shared MpoConfig and outside references to it stay valid. The
 * indexer maps 0–4 to the fields. SetButtonConfig copies into a slot and restores its index. The
 * MpoConfig setter copies into the owned instance as well.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using BriteMex.Utility;

using BriteMex.Plugin.Rem.Data.StateStore;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    [TypeConverter(typeof(BriteMex.Utility.ExpandableObjectConverter<RearButtonCollection, MeasurementSettingsNotificationID>))]
    public class RearButtonCollection: RemExpandableOption<MeasurementSettingsNotificationID>
    {
        RearButtonConfig rearButton1;
        RearButtonConfig rearButton2;
        RearButtonConfig rearButton3;
        RearButtonConfig rearButton4;
        RearButtonConfig rearButton5;
        /// <summary>
        /// Created once and handed to every button. It is never replaced, only overwritten in place
        /// by the MpoConfig setter.
        /// </summary>
        private readonly MpoConfig mpoConfig;

        public RearButtonCollection() : base(MeasurementSettingsNotificationID.Unspecified)
        {
            // Must exist before the buttons are built, because each constructor receives this same
            // instance.
            mpoConfig = new MpoConfig();
            rearButton1 = new RearButtonConfig(StringResource.REAR, 0, mpoConfig);
            rearButton2 = new RearButtonConfig(StringResource.REAR, 1, mpoConfig);
            rearButton3 = new RearButtonConfig(StringResource.REAR, 2, mpoConfig);
            rearButton4 = new RearButtonConfig(StringResource.REAR, 3, mpoConfig);
            rearButton5 = new RearButtonConfig(StringResource.REAR, 4, mpoConfig);
        }

        [Browsable(false)]
        [XmlIgnore]
        public RearButtonConfig this[int index]
        {
            get
            {
                switch(index)
                {
                    case 0 : return rearButton1;
                    case 1 : return rearButton2;
                    case 2 : return rearButton3;
                    case 3 : return rearButton4;
                    case 4 : return rearButton5;
                 
                    // Any index outside 0–4 throws.
                    default: throw new IndexOutOfRangeException("index");
                }

            }
            
        }

        public void SetButtonConfig(RearButtonConfig sourceButtonConfig, int Index)
        {
            switch (Index)
            {
                case 0:
                    // The source is copied into the existing button, and ButtonIndex is then set
                    // so the slot number overrides the source's.
                    rearButton1.Initialize((object)sourceButtonConfig, true);
                    rearButton1.ButtonIndex = 0;
                    break;
                case 1:
                    rearButton2.Initialize((object)sourceButtonConfig, true);
                    rearButton2.ButtonIndex = 1;
                    break;
                case 2:
                    rearButton3.Initialize((object)sourceButtonConfig, true);
                    rearButton3.ButtonIndex = 2;
                    break;
                case 3:
                    rearButton4.Initialize((object)sourceButtonConfig, true);
                    rearButton4.ButtonIndex = 3;
                    break;
                case 4:
                    rearButton5.Initialize((object)sourceButtonConfig, true);
                    rearButton5.ButtonIndex = 4;
                    break;
                // An index outside 0–4 is silently ignored.
                default:
                    break;
            }
        }


        [GlobalizedProperty(@"RearButton1", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public RearButtonConfig RearButton1
        {
            get
            {
                return rearButton1; 
            }

            set
            {
                 // The value's stored settings are copied into the existing button, so it keeps
                 // the collection's shared mpoConfig and its index; the title is then reset to
                 // match this slot. XmlIgnore members are not copied: a loaded button has no
                 // mpoConfig to read them from.
                 rearButton1.Initialize(value);
                 rearButton1.SetDefaultTitle(StringResource.REAR, 0);
            }
        }

        [GlobalizedProperty(@"RearButton2", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public RearButtonConfig RearButton2
        {
            get
            {
                return rearButton2;
            }

            set
            {
                // Same copy-in as RearButton1: the button keeps its identity and the shared
                // mpoConfig, and its title is reset for slot 1.
                rearButton2.Initialize(value);
                rearButton2.SetDefaultTitle(StringResource.REAR, 1);
            }
        }
        [GlobalizedProperty(@"RearButton3", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public RearButtonConfig RearButton3
        {
            get
            {
                return rearButton3;
            }

            set
            {
                // Copies into the existing button and resets the title for slot 2.
                rearButton3.Initialize(value);
                rearButton3.SetDefaultTitle(StringResource.REAR, 2);
            }
        }
        [GlobalizedProperty(@"RearButton4", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public RearButtonConfig RearButton4
        {
            get
            {
                return rearButton4; 
            }

            set
            {
                // Copies into the existing button and resets the title for slot 3.
                rearButton4.Initialize(value);
                rearButton4.SetDefaultTitle(StringResource.REAR, 3);
            }
        }
        [GlobalizedProperty(@"RearButton5", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public RearButtonConfig RearButton5
        {
            get
            {
                return rearButton5; 
            }
            set
            {
                // Copies into the existing button and resets the title for slot 4.
                rearButton5.Initialize(value);
                rearButton5.SetDefaultTitle(StringResource.REAR, 4);
            }
        }

        /// <summary>
        /// Hidden from the property grid and left out of XML serialization with the collection.
        /// </summary>
        [GlobalizedProperty(@"MpoConfig", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        [Browsable(false)]
        [XmlIgnore]
        public MpoConfig MpoConfig { get { return mpoConfig; } set { mpoConfig.Initialize(value); } }

        public override object Clone()
        {
            // Delegates to the base Clone helper.
            return Clone(this);
        }
    }
}
