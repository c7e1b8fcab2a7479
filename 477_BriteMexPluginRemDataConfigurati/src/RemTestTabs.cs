/*
 * Stores tab visibility for each test modality in a lazily created dictionary keyed by
 * TestModality names, and exposes six boolean Show properties over it. Each setter compares the
 * new value with its getter, writes Shown or Hidden through SetVisibility, and then calls Notify
 * with its matching RemTestTabs_* identifier, so assigning an unchanged value stays silent.
 * GetVisibility answers NotDefined for names that were never set, and the getters treat that as
 * visible. TrackVisibleTMs counts the modalities that are not hidden and reports the count for
 * feature tracking.
 */
using System;
using System.Xml.Serialization;
using BriteMex.Plugin.Rem.DataTypes;
using System.ComponentModel;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Utility;
using NorsaVel.GenericXmlSerializer;
using System.Collections.Generic;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Get or set if a special test tab is visible or not
    /// </summary>
    /// <remarks>
    /// select/deselect identified by ConfigNotificationID.RemTestTabs_*,
    /// get/set indentified by 'Show*'
    /// </remarks>
    public class RemTestTabs : RemExpandableOption<ConfigNotificationID>, IRemTestTabs
    {
        #region Defaults

        /// <summary>
        /// These feed the DefaultValue attributes; true agrees with the getters, because an unset
        /// modality yields NotDefined rather than Hidden and so reads as shown.
        /// </summary>
        private const bool showReurDefault = true;
        private const bool showReorDefault = true;
        private const bool showRearDefault = true;
        private const bool showNoiseReductionDefault = true;
        private const bool showFreeStyleDefault = true;
        private const bool showRecdDefault = true;

        #endregion

        /// <summary>
        /// Standard constructor
        /// </summary>
        public RemTestTabs()
            : base(ConfigNotificationID.Unspecified)
        {
        }

        #region TMS

        /// <summary>
        /// Is REUR shown?
        /// </summary>
        [System.ComponentModel.DefaultValue(showReurDefault)]
        public bool ShowReur
        {
            // Compares against Hidden instead of testing for Shown, so a modality with no entry
            // reads as true.
            get { return GetVisibility(TestModality.Reur.ToString()) != BriteMex.Plugin.Visibility.Hidden; }
            set
            {
                // Equal values skip both the write and the notification; on a fresh object,
                // setting true does nothing and leaves the entry absent.
                if (value != ShowReur)
                {
                    SetVisibility(TestModality.Reur.ToString(), value);
                    // Notify runs after SetVisibility, so listeners reading ShowReur already see
                    // the new value.
                    Notify(ConfigNotificationID.RemTestTabs_ShowReur, value);
                }
            }
        }

        /// <summary>
        /// Is REOR shown?
        /// </summary>
        [System.ComponentModel.DefaultValue(showReorDefault)]
        public bool ShowReor
        {
            // Same pattern as ShowReur, using the Reor name and its own notification identifier.
            get { return GetVisibility(TestModality.Reor.ToString()) != BriteMex.Plugin.Visibility.Hidden; }
            set
            {
                if (value != ShowReor)
                {
                    SetVisibility(TestModality.Reor.ToString(), value);
                    Notify(ConfigNotificationID.RemTestTabs_ShowReor, value);
                }
            }
        }

        /// <summary>
        /// Is REAR shown?
        /// </summary>
        [System.ComponentModel.DefaultValue(showRearDefault)]
        public bool ShowRear
        {
            get { return GetVisibility(TestModality.Rear.ToString()) != BriteMex.Plugin.Visibility.Hidden; }
            set
            {
                if (value != ShowRear)
                {
                    SetVisibility(TestModality.Rear.ToString(), value);
                    Notify(ConfigNotificationID.RemTestTabs_ShowRear, value);
                }
            }
        }

        /// <summary>
        /// Is Noise Reduction shown?
        /// </summary>
        [System.ComponentModel.DefaultValue(showNoiseReductionDefault)]
        public bool ShowNoiseReduction
        {
            get { return GetVisibility(TestModality.NoiseReduction.ToString()) != BriteMex.Plugin.Visibility.Hidden; }
            set
            {
                if (value != ShowNoiseReduction)
                {
                    SetVisibility(TestModality.NoiseReduction.ToString(), value);
                    Notify(ConfigNotificationID.RemTestTabs_ShowNoiseReduction, value);
                }
            }
        }

        /// <summary>
        /// Is Free Style shown?
        /// </summary>
        [System.ComponentModel.DefaultValue(showFreeStyleDefault)]
        public bool ShowFreeStyle
        {
            get { return GetVisibility(TestModality.FreeStyle.ToString()) != BriteMex.Plugin.Visibility.Hidden; }
            set
            {
                if (value != ShowFreeStyle)
                {
                    SetVisibility(TestModality.FreeStyle.ToString(), value);
                    Notify(ConfigNotificationID.RemTestTabs_ShowFreeStyle, value);
                }
            }
        }

        /// <summary>
        /// Is Recd shown?
        /// </summary>
        [System.ComponentModel.DefaultValue(showRecdDefault)]
        public bool ShowRecd
        {
            get { return GetVisibility(TestModality.Recd.ToString()) != BriteMex.Plugin.Visibility.Hidden; }
            set
            {
                if (value != ShowRecd)
                {
                    SetVisibility(TestModality.Recd.ToString(), value);
                    Notify(ConfigNotificationID.RemTestTabs_ShowRecd, value);
                }
            }
        }

        #endregion TMS

        #region IVisibility Members

        /// <summary>
        /// Null until the first SetVisibility call, and GetVisibility tolerates that state.
        /// </summary>
        private Dictionary<string, BriteMex.Plugin.Visibility> visibility;

        /// <summary>
        /// Get visibility for the provided identifier
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public BriteMex.Plugin.Visibility GetVisibility(string identifier)
        {
            // A missing dictionary and an unknown identifier both yield NotDefined rather than an
            // exception.
            if ((visibility != null) && visibility.ContainsKey(identifier))
                return visibility[identifier];
            return BriteMex.Plugin.Visibility.NotDefined;
        }

        /// <summary>
        /// Track the number of visible test modalities
        /// </summary>
        /// <remarks>
        /// TM's are any known tests except the first expanding entry 'Unknown'
        /// </remarks>
        public void TrackVisibleTMs()
        {
            // Example: if only ShowRecd was set false, every name except Recd and NotRem counts,
            // so the count is the enum member count minus two.
            int count = 0;
            foreach (string tm in Enum.GetNames(typeof(TestModality)))
            {
                // NotRem is excluded by name; nothing here sets it, so its NotDefined state would
                // otherwise count as visible.
                if (GetVisibility(tm.ToString()) != BriteMex.Plugin.Visibility.Hidden && 
                    tm != Enum.GetName(typeof(TestModality), TestModality.NotRem))
                    count++;
            }
            TrackingAnalyst.Instance.TrackFeature(string.Format("PmmNumberOfVisibleTMs.{0} TM(s)", count));
        }


        private void SetVisibility(string identifier, bool visible)
        {
            // Only Shown or Hidden is ever stored; NotDefined comes only from a missing key.
            BriteMex.Plugin.Visibility val = visible ? BriteMex.Plugin.Visibility.Shown : BriteMex.Plugin.Visibility.Hidden;
            if (visibility == null)
            {
                visibility = new Dictionary<string, BriteMex.Plugin.Visibility>();
            }
            // Existing keys are overwritten in place, since Add would throw on a duplicate
            // identifier.
            if (visibility.ContainsKey(identifier))
            {
                visibility[identifier] = val;
                return;
            }
            visibility.Add(identifier, val);
        }

        #endregion IVisibility Members

        /// <summary>
        /// Create a copy of the test tab settings
        /// </summary>
        public override object Clone()
        {
            return base.Clone<RemTestTabs>(this);
        }

    }
}
