/*
 * Groups button configurations into four option classes that a property grid can expand: a
 * free-style set with a play button and six numbered buttons, and three single-button sets for
 * REUR, RECD and REOR. Each class has a hidden integer indexer that maps a slot number to its
 * field, and named properties that the grid and XML serialization use. The free-style buttons all
 * share one MpoConfig created by the collection, and their setters copy incoming settings into the
 * existing instances. The single-button setters replace the stored instance instead. Clone in
 * every class hands itself to the base class's Clone helper.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// The generic ExpandableObjectConverter lets the grid expand the collection. The base is built
    /// with the Unspecified notification id, like the other three collections.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter<FreeStyleButtonCollection, MeasurementSettingsNotificationID>))]
    public class FreeStyleButtonCollection : RemExpandableOption<MeasurementSettingsNotificationID>
    {
        /// <summary>
        /// Created once per collection and passed to all seven buttons, so every free-style button
        /// refers to this same object.
        /// </summary>
        MpoConfig mpoConfig;

        /// <summary>
        /// The play button takes slot -1, which keeps it apart from the numbered slots 0 to 5 in
        /// both the indexer and the constructor.
        /// </summary>
        FreeStylePlayButtonConfig freeStylePlayButton;
        FreeStyleButtonConfig freeStyleButton1;
        FreeStyleButtonConfig freeStyleButton2;
        FreeStyleButtonConfig freeStyleButton3;
        FreeStyleButtonConfig freeStyleButton4;
        FreeStyleButtonConfig freeStyleButton5;
        FreeStyleButtonConfig freeStyleButton6;


        /// <summary>
        /// mpoConfig must be created before any button, because each button constructor receives
        /// it. The play button gets both its default title and its current title from the
        /// play-button name. The numbered buttons get the FreeStyle text and their slot index.
        /// </summary>
        public FreeStyleButtonCollection() : base(MeasurementSettingsNotificationID.Unspecified)
        {
            mpoConfig = new MpoConfig();

            freeStylePlayButton = new FreeStylePlayButtonConfig(StringResource.FreeStyle, -1, mpoConfig);
            freeStylePlayButton.SetDefaultTitle(StringResource.FreeStylePlayButtonName);
            freeStylePlayButton.Title = StringResource.FreeStylePlayButtonName;

            // Slots are zero-based: the FreeStyleButton1 property holds slot 0, and
            // FreeStyleButton6 holds slot 5.
            freeStyleButton1 = new FreeStyleButtonConfig(StringResource.FreeStyle, 0, mpoConfig);
            freeStyleButton2 = new FreeStyleButtonConfig(StringResource.FreeStyle, 1, mpoConfig);
            freeStyleButton3 = new FreeStyleButtonConfig(StringResource.FreeStyle, 2, mpoConfig);
            freeStyleButton4 = new FreeStyleButtonConfig(StringResource.FreeStyle, 3, mpoConfig);
            freeStyleButton5 = new FreeStyleButtonConfig(StringResource.FreeStyle, 4, mpoConfig);
            freeStyleButton6 = new FreeStyleButtonConfig(StringResource.FreeStyle, 5, mpoConfig);
        }

        /// <summary>
        /// Hidden from the grid and skipped by XmlSerializer. The named properties carry the data,
        /// and this indexer gives code access by slot number.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public FreeStyleButtonConfig this[int index]
        {
            get
            {
                // Example: this[2] returns freeStyleButton3, and this[-1] returns the play button.
                // this[6] or this[-2] throws IndexOutOfRangeException with the message "index".
                switch (index)
                {
                    case 0:
                        return freeStyleButton1;
                    case 1:
                        return freeStyleButton2;
                    case 2:
                        return freeStyleButton3;
                    case 3:
                        return freeStyleButton4;
                    case 4:
                        return freeStyleButton5;
                    case 5:
                        return freeStyleButton6;
                    case -1:
                        return freeStylePlayButton;
                    default:
                        throw new IndexOutOfRangeException("index");
                }
            }
        }

        /// <summary>
        /// Copies sourceButtonConfig into the button at slot Index through Initialize(source,
        /// true), then sets ButtonIndex back to the slot number. This keeps the button's index
        /// equal to its slot, whatever Initialize copied. Unlike the property setters, it does not
        /// reapply a default title.
        /// </summary>
        public void SetButtonConfig(FreeStyleButtonConfig sourceButtonConfig, int Index)
        {
            switch (Index)
            {
                // The default case comes first, but C# matches cases by value, not by order. Any
                // Index other than 0 to 5, including the play button's -1, leaves the collection
                // unchanged without an error.
                default:

                    // Do nothing
                    break;

                case 0:
                    freeStyleButton1.Initialize(sourceButtonConfig, true);
                    freeStyleButton1.ButtonIndex = 0;
                    break;

                case 1:
                    freeStyleButton2.Initialize(sourceButtonConfig, true);
                    freeStyleButton2.ButtonIndex = 1;
                    break;

                case 2:
                    freeStyleButton3.Initialize(sourceButtonConfig, true);
                    freeStyleButton3.ButtonIndex = 2;
                    break;

                case 3:
                    freeStyleButton4.Initialize(sourceButtonConfig, true);
                    freeStyleButton4.ButtonIndex = 3;
                    break;

                case 4:
                    freeStyleButton5.Initialize(sourceButtonConfig, true);
                    freeStyleButton5.ButtonIndex = 4;
                    break;

                case 5:
                    freeStyleButton6.Initialize(sourceButtonConfig, true);
                    freeStyleButton6.ButtonIndex = 5;
                    break;
            }
        }


        /// <summary>
        /// PropertyOrder(0) lists the play button first in the grid. The numbered buttons carry no
        /// order attribute.
        /// </summary>
        [PropertyOrder(0)]
        [GlobalizedPropertyAttribute("FreeStylePlayButton", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public FreeStylePlayButtonConfig FreeStylePlayButton
        {
            get { return freeStylePlayButton; }
            // A setter can receive a deserialized or cloned object. Its stored settings are
            // copied into the existing button, which keeps the collection's shared mpoConfig, and
            // the default title is applied again on every assignment.
            set
            {
                freeStylePlayButton.Initialize(value);
                freeStylePlayButton.SetDefaultTitle(StringResource.FreeStylePlayButtonName);
            }
        }

        [GlobalizedPropertyAttribute("FreeStyleButton1", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public FreeStyleButtonConfig FreeStyleButton1
        {
            get { return freeStyleButton1; }
            // Every numbered setter copies the value's stored settings into its button, like the
            // play button's, and reapplies the default title with its slot index, 0 to 5. The
            // value must not be null, or the copy throws.
            set
            {
                freeStyleButton1.Initialize(value);
                freeStyleButton1.SetDefaultTitle(StringResource.FreeStyle, 0);
            }
        }

        [GlobalizedPropertyAttribute("FreeStyleButton2", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public FreeStyleButtonConfig FreeStyleButton2
        {
            get { return freeStyleButton2; }
            set
            {
                freeStyleButton2.Initialize(value);
                freeStyleButton2.SetDefaultTitle(StringResource.FreeStyle, 1);
            }
        }

        [GlobalizedPropertyAttribute("FreeStyleButton3", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public FreeStyleButtonConfig FreeStyleButton3
        {
            get { return freeStyleButton3; }
            set
            {
                freeStyleButton3.Initialize(value);
                freeStyleButton3.SetDefaultTitle(StringResource.FreeStyle, 2);
            }
        }

        [GlobalizedPropertyAttribute("FreeStyleButton4", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public FreeStyleButtonConfig FreeStyleButton4
        {
            get { return freeStyleButton4; }
            set
            {
                freeStyleButton4.Initialize(value);
                freeStyleButton4.SetDefaultTitle(StringResource.FreeStyle, 3);
            }
        }

        [GlobalizedPropertyAttribute("FreeStyleButton5", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public FreeStyleButtonConfig FreeStyleButton5
        {
            get { return freeStyleButton5; }
            set
            {
                freeStyleButton5.Initialize(value);
                freeStyleButton5.SetDefaultTitle(StringResource.FreeStyle, 4);
            }
        }

        [GlobalizedPropertyAttribute("FreeStyleButton6", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public FreeStyleButtonConfig FreeStyleButton6
        {
            get { return freeStyleButton6; }
            set
            {
                freeStyleButton6.Initialize(value);
                freeStyleButton6.SetDefaultTitle(StringResource.FreeStyle, 5);
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Delegates to the base class's Clone helper, which decides how deep the copy goes.
        /// </summary>
        public override object Clone()
        {
            return Clone(this);
        }

        #endregion
    }

    /// <summary>
    /// Holds a single REUR button, reachable through slot 0 or the ReurButton1 property.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter<ReurButtonCollection, MeasurementSettingsNotificationID>))]
    public class ReurButtonCollection : RemExpandableOption<MeasurementSettingsNotificationID>
    {
        /// <summary>
        /// Built with the REUR resource text, which is the same text the setter reapplies as the
        /// default title.
        /// </summary>
        private ReurButtonConfig reurButton1 = new ReurButtonConfig(StringResource.REUR);

        public ReurButtonCollection()
            : base(MeasurementSettingsNotificationID.Unspecified)
        {
        }

        /// <summary>
        /// Only index 0 is valid. Any other index throws IndexOutOfRangeException.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public ReurButtonConfig this[int index]
        {
            get
            {
                if (index == 0)
                {
                    return reurButton1;
                }

                throw new IndexOutOfRangeException("index");
            }
        }

        [GlobalizedPropertyAttribute("ReurButton1", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public ReurButtonConfig ReurButton1
        {
            get { return reurButton1; }
            // Stores the assigned instance itself instead of copying it, then sets its default
            // title to REUR. After assignment, the caller and the collection hold the same object.
            set
            {
                reurButton1 = value;
                reurButton1.SetDefaultTitle(StringResource.REUR);
            }
        }

        #region ICloneable Members

        public override object Clone()
        {
            return Clone(this);
        }

        #endregion
    }

    /// <summary>
    /// Holds a single RECD button in slot 0. Unlike the REUR and REOR sets, its button takes no
    /// title text.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter<RecdButtonCollection, MeasurementSettingsNotificationID>))]
    public class RecdButtonCollection : RemExpandableOption<MeasurementSettingsNotificationID>
    {
        private RecdButtonConfig recdButton1 = new RecdButtonConfig();

        public RecdButtonCollection()
            : base(MeasurementSettingsNotificationID.Unspecified)
        {
        }

        [Browsable(false)]
        [XmlIgnore]
        public RecdButtonConfig this[int index]
        {
            get
            {
                if (index == 0)
                {
                    return recdButton1;
                }

                throw new IndexOutOfRangeException("index");
            }
        }

        [GlobalizedPropertyAttribute("RecdButton1", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public RecdButtonConfig RecdButton1
        {
            get { return recdButton1; }
            // Only swaps the reference. No default title is applied here.
            set
            {
                recdButton1 = value;
            }
        }

        #region ICloneable Members

        public override object Clone()
        {
            return Clone(this);
        }

        #endregion
    }

    /// <summary>
    /// Holds a single REOR button in slot 0. It works the same way as the REUR set, but with the
    /// REOR text.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter<ReorButtonCollection, MeasurementSettingsNotificationID>))]
    public class ReorButtonCollection : RemExpandableOption<MeasurementSettingsNotificationID>
    {
        private ReorButtonConfig reorButton1 = new ReorButtonConfig(StringResource.REOR);

        public ReorButtonCollection()
            : base(MeasurementSettingsNotificationID.Unspecified)
        {
        }

        [Browsable(false)]
        [XmlIgnore]
        public ReorButtonConfig this[int index]
        {
            get
            {
                if (index == 0)
                {
                    return reorButton1;
                }

                throw new IndexOutOfRangeException("index");
            }
        }

        [GlobalizedPropertyAttribute("ReorButton1", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        public ReorButtonConfig ReorButton1
        {
            get { return reorButton1; }
            // Keeps the assigned object, not a copy, and gives it the REOR default title.
            set
            {
                reorButton1 = value;
                reorButton1.SetDefaultTitle(StringResource.REOR);
            }
        }

        #region ICloneable Members

        public override object Clone()
        {
            return Clone(this);
        }

        #endregion
    }
}
