/*
 * Keeps two maximum-level tables, one for mastoid and one for forehead placement, and reports
 * edits to either as a single BoneMaxLevelChanged notification. Both tables start from a template
 * of ten integer keys (250 to 8000), each mapped to 800. The property setters pass the value to
 * Initialize on the existing table and never replace the field, so the handlers wired in the
 * constructor stay on the tables in use. Initialize copies from another instance and uses the
 * template for any table that is empty there.
 */
using System;

using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class BoneOscillatorLevels
    {


        /// <summary>
        /// Template for seeding and for falling back when a source table is empty; it is only read
        /// after the constructor fills it.
        /// </summary>
        private MaxLevelTable defaultLevels = new MaxLevelTable();
        private MaxLevelTable mastoidMaxlevel = new MaxLevelTable();
        private MaxLevelTable foreheadMaxlevel = new MaxLevelTable();
        public BoneOscillatorLevels()
        {
            defaultLevels.Add(250, 800);
            defaultLevels.Add(500, 800);
            defaultLevels.Add(750, 800);
            defaultLevels.Add(1000, 800);
            defaultLevels.Add(1500, 800);
            defaultLevels.Add(2000, 800);
            defaultLevels.Add(3000, 800);
            defaultLevels.Add(4000, 800);
            defaultLevels.Add(6000, 800);
            defaultLevels.Add(8000, 800);

            // Seeding happens before the handlers are attached, so any OptionChanged the tables
            // raise while being seeded is not relayed.
            ForeheadMaxlevel.Initialize(defaultLevels);
            MastoidMaxlevel.Initialize(defaultLevels);
            MastoidMaxlevel.OptionChanged += OnOptionChanged;
            ForeheadMaxlevel.OptionChanged += OnOptionChanged;
        }

        public void Initialize(BoneOscillatorLevels initialObject)
        {
            // An empty source table counts as unset and is replaced by the template instead of
            // being copied as empty.
            if (initialObject.MastoidMaxlevel.Count == 0)
            {
                MastoidMaxlevel.Initialize(defaultLevels);
            }
            else
            {
                MastoidMaxlevel = initialObject.MastoidMaxlevel;
            }
            if (initialObject.ForeheadMaxlevel.Count == 0)
            {
                ForeheadMaxlevel.Initialize(defaultLevels);
            }
            else
            {
                ForeheadMaxlevel = initialObject.ForeheadMaxlevel;
            }

        }

        public MaxLevelTable MastoidMaxlevel
        {
            get { return mastoidMaxlevel; }
            set { mastoidMaxlevel.Initialize(value); }
        }


        public MaxLevelTable ForeheadMaxlevel
        {
            get { return foreheadMaxlevel; }
            set { foreheadMaxlevel.Initialize(value); }
        }


        public event EventHandler OptionChanged;
        void OnOptionChanged(object sender, EventArgs e)
        {
            // The original sender and args are dropped; listeners always see this object with the
            // BoneMaxLevelChanged id.
            if (OptionChanged != null)
                OptionChanged(this, new EventArgs<ConfigNotificationID>(ConfigNotificationID.BoneMaxLevelChanged));
        }
        public void CommitChanges()
        {
            // Lets callers raise the notification by hand; passing null is fine because
            // OnOptionChanged ignores both arguments.
            OnOptionChanged(this, null);
        }
    }
}
