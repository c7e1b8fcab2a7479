/*
 * Holds exactly three noise-reduction buttons, each kept both in a named field and in a list. The
 * named fields serve the property grid and XML serialization. The list serves enumeration and the
 * AdaptationInterval setter, which pushes the interval to every button. The indexer maps 0–2 to
 * the named fields. SetButtonConfig copies settings into the existing button and restores its
 * index. The NoiseReductionButtonN setters instead replace the object and its list slot, then
 * reset its default title.
 */
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Rem.Data.Configuration
{

    [TypeConverter(typeof(BriteMex.Utility.ExpandableObjectConverter<NoiseReductionButtonCollection, MeasurementSettingsNotificationID>))]
    public class NoiseReductionButtonCollection: RemExpandableOption<MeasurementSettingsNotificationID>
    {
        /// <summary>
        /// Slot i of this list must hold the same object as the named field for button i+1. The
        /// constructor and the three property setters keep the two in step.
        /// </summary>
        private List<NoiseReductionButtonConfig> buttonCollection;
        /// <summary>
        /// Kept so the getter can return the last value. It reaches the buttons only when it is
        /// set, through the loop in the setter.
        /// </summary>
        private int adaptationInterval;
        NoiseReductionButtonConfig noiseReductionButton1;
        NoiseReductionButtonConfig noiseReductionButton2;
        NoiseReductionButtonConfig noiseReductionButton3;

        /// <summary>
        /// Each button starts with the NoiseReduction title and its slot number, and is added in
        /// order 0, 1, 2 so list order matches the indexer.
        /// </summary>
        public NoiseReductionButtonCollection() : base(MeasurementSettingsNotificationID.Unspecified)
        {
            buttonCollection = new List<NoiseReductionButtonConfig>();

            noiseReductionButton1 = new NoiseReductionButtonConfig(StringResource.NoiseReduction, 0);
            buttonCollection.Add(noiseReductionButton1);
            noiseReductionButton2 = new NoiseReductionButtonConfig(StringResource.NoiseReduction, 1);
            buttonCollection.Add(noiseReductionButton2);
            noiseReductionButton3 = new NoiseReductionButtonConfig(StringResource.NoiseReduction, 2);
            buttonCollection.Add(noiseReductionButton3);
        }

        [Browsable(false)]
        [XmlIgnore]
        public NoiseReductionButtonConfig this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return noiseReductionButton1;
                    case 1: return noiseReductionButton2;
                    case 2: return noiseReductionButton3;
                    // Any index outside 0–2, including a negative one, throws.
                    default: throw new IndexOutOfRangeException("index");
                }

            }

        }

        [XmlIgnore]
        [Browsable(false)]
        internal int AdaptationInterval
        {
            get { return adaptationInterval; }
            set
            {
                // The interval is stored here first and then copied to every button in the list,
                // so a button's interval matches at the moment this is set.
                adaptationInterval = value;
                // Iterate over NoiseReduction container setting interval on each button
                foreach (var button in buttonCollection)
                {
                    button.AdaptationInterval = value;
                }
            }
        }

        public void SetButtonConfig(NoiseReductionButtonConfig sourceButtonConfig, int Index)
        {
            switch (Index)
            {
                case 0:
                    // Settings are copied into the existing instance, so references to the button
                    // held elsewhere stay valid. ButtonIndex is set afterwards so the slot number
                    // overrides whatever the source carried.
                    noiseReductionButton1.Initialize((object)sourceButtonConfig, true);
                    noiseReductionButton1.ButtonIndex = 0;
                    break;
                case 1:
                    noiseReductionButton2.Initialize((object)sourceButtonConfig, true);
                    noiseReductionButton2.ButtonIndex = 1;
                    break;
                case 2:
                    noiseReductionButton3.Initialize((object)sourceButtonConfig, true);
                    noiseReductionButton3.ButtonIndex = 2;
                    break;
                // An index outside 0–2 is silently ignored and no button changes.
                default:
                    break;
            }
        }

        [GlobalizedProperty(@"NoiseReductionButton1", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public NoiseReductionButtonConfig NoiseReductionButton1
        {
            get
            {
                return noiseReductionButton1;
            }

            set
            {
                // Replacing a button here also updates buttonCollection, so the new object is
                // seen by enumeration and by AdaptationInterval.
                noiseReductionButton1 = value;
                buttonCollection[0] = value;
                // A null value would fail here, because the title is reset on the new object for
                // slot 0.
                noiseReductionButton1.SetDefaultTitle(StringResource.NoiseReduction, 0);
            }
        }

        [GlobalizedProperty(@"NoiseReductionButton2", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public NoiseReductionButtonConfig NoiseReductionButton2
        {
            get
            {
                return noiseReductionButton2;
            }

            set
            {
                // Same replacement as button 1: field and list slot 1 both take the new object,
                // and the title is reset for slot 1.
                noiseReductionButton2 = value;
                buttonCollection[1] = value;
                noiseReductionButton2.SetDefaultTitle(StringResource.NoiseReduction, 1);
            }
        }
        [GlobalizedProperty(@"NoiseReductionButton3", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public NoiseReductionButtonConfig NoiseReductionButton3
        {
            get
            {
                return noiseReductionButton3;
            }

            set
            {
                // Field and list slot 2 take the new object, and the title is reset for slot 2.
                noiseReductionButton3 = value;
                buttonCollection[2] = value;
                noiseReductionButton3.SetDefaultTitle(StringResource.NoiseReduction, 2);
            }
        }

        public override object Clone()
        {
            // Delegates to the base Clone helper.
            return Clone(this);
        }

        /// <summary>
        /// Enumerates the list, which holds the current named fields.
        /// </summary>
        public IEnumerator<NoiseReductionButtonConfig> GetEnumerator()
        {
            // Yields the list in slot order 0, 1, 2, so it reflects any buttons replaced through
            // the property setters.
            foreach (var config in this.buttonCollection)
            {
                yield return config;
            }
        }
    }
}
