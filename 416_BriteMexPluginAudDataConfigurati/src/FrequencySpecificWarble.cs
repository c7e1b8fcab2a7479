/*
 * Holds an on/off switch and a warble table that gives a depth and rate pair for each frequency,
 * and returns null from every lookup while the switch is off. The switch setter, the table setter
 * and SetToDefault all end in CommitChanges, which raises OptionChanged with the
 * WarbleParamsChanged id. defaultValues is a separate table filled once, and its contents are
 * copied into warbleTable whenever defaults are needed.
 */
using System;

using BriteMex.Plugin;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public   class FrequencySpecificWarble
    {
        bool useFreqSpecificWarble;

        public bool UseFreqSpecificWarble
        {
            get { return useFreqSpecificWarble; }
            set
            {
                useFreqSpecificWarble = value;
                CommitChanges();
            }
        }

        readonly WarbleTable warbleTable = new WarbleTable();
        readonly WarbleTable defaultValues = new WarbleTable();

        //  Event is non-nullable because it is instantiated inline with a no-op lambda
        public event EventHandler OptionChanged = (a, e) => { };

        public FrequencySpecificWarble()
        {
            // The default table has to be filled before SetToDefault copies it into warbleTable.
            defaultValues.SetToDefault();
            SetToDefault();
        }

        public void Initialize(FrequencySpecificWarble otherWarble)
        {
            // Going through the property raises one event, and the WarbleTable assignment below
            // raises a second, so Initialize raises OptionChanged twice.
            UseFreqSpecificWarble = otherWarble.UseFreqSpecificWarble;

            // A missing or empty source table means defaults are used instead of an empty table.
            if (   (otherWarble.WarbleTable == null)
                || (otherWarble.WarbleTable.Count == 0) )
            {
                SetToDefault();
            }
            else
            {
                WarbleTable = otherWarble.WarbleTable;
            }
        }

        public void SetToDefault()
        {
            WarbleTable = defaultValues;
        }

        public WarbleTable WarbleTable
        {
            get { return warbleTable; }
            set 
            { 
                warbleTable.Initialize(value);
                CommitChanges();
            }
        }

        public TwoInts GetDepthAndRate(int frequency)
        {
            if (!UseFreqSpecificWarble)
            {
                // Null means frequency-specific warble does not apply, so callers must check for
                // it.
                return null;
            }

            return WarbleTable.GetDepthAndRate(frequency);
        }

        public TwoInts GetNewDepthAndRate(int oldFrequency, int newFrequency )
        {
            if(!UseFreqSpecificWarble)
            {
                return null;
            }

            TwoInts oldTwoInts = WarbleTable.GetDepthAndRate(oldFrequency);
            TwoInts newTwoInts = WarbleTable.GetDepthAndRate(newFrequency);

            int oldDepth = oldTwoInts.Int1;
            int oldRate = oldTwoInts.Int2;
            int newDepth = newTwoInts.Int1;
            int newRate = newTwoInts.Int2;

            // If both frequencies give the same depth and rate (for example, both map to the same
            // pair), null is returned to mean nothing needs to change; otherwise the new pair is
            // returned.
            if (oldDepth == newDepth && oldRate == newRate)
                return null;
            return newTwoInts;
        }

        public void CommitChanges()
        {
            OptionChanged(this, new EventArgs<ConfigNotificationID>(ConfigNotificationID.WarbleParamsChanged));
        }

    }
}
