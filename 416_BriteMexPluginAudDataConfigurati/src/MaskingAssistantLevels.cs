/*
 * Holds the masking-assistant settings: a TransducerList of per-transducer MinIA tables and an
 * air-bone gap criterion, with built-in defaults for the sound-field, HF_Phone and bone-conductor
 * transducers. Changes in whichever list is current are relayed through OptionChanged as a
 * MaskingAssistantLevelChanged notification, with this object as sender. Assigning TransducerList
 * moves the subscription to the new list and raises the event once. Initialize either adopts
 * another instance's list by reference or refills the current one from the defaults.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [Serializable]
    public class MaskingAssistantLevels
    {
        /// <summary>
        /// Rebuilt by each SetToDefault call. When the TransducerList setter is given null or an
        /// empty list, it falls back to this same object, not a copy.
        /// </summary>
        private TransducerList defaultTransducers;

        private TransducerList transducerList = new TransducerList();

        /// <summary>
        /// The field initializer has already created transducerList, so SetToDefault can fill it
        /// before the handler is attached.
        /// </summary>
        public MaskingAssistantLevels()
        {
            SetToDefault();

            // The handler is attached here to the list created here; a list assigned later through
            // TransducerList is subscribed by its setter.
            transducerList.OptionChanged += OnOptionChanged;
        }

        /// <summary>
        /// Each default table has twelve entries whose first values run from 125 to 12500. The
        /// TransducerSelection keys are cast to TTransType, and that cast converts by underlying
        /// numeric value, so the two enums must agree on those numbers.
        /// </summary>
        public void SetToDefault()
        {
            defaultTransducers = new TransducerList();

            var trEarsPhone = new MaskingAssistantTransducer
            {
                MinIAs = new Collection<MinIA>()
            };
            trEarsPhone.MinIAs.Add(new MinIA(125, 600));
            trEarsPhone.MinIAs.Add(new MinIA(250, 700));
            trEarsPhone.MinIAs.Add(new MinIA(500, 600));
            trEarsPhone.MinIAs.Add(new MinIA(750, 600));
            trEarsPhone.MinIAs.Add(new MinIA(1000, 550));
            trEarsPhone.MinIAs.Add(new MinIA(1500, 600));
            trEarsPhone.MinIAs.Add(new MinIA(2000, 550));
            trEarsPhone.MinIAs.Add(new MinIA(3000, 550));
            trEarsPhone.MinIAs.Add(new MinIA(4000, 700));
            trEarsPhone.MinIAs.Add(new MinIA(6000, 500));
            trEarsPhone.MinIAs.Add(new MinIA(8000, 600));
            trEarsPhone.MinIAs.Add(new MinIA(12500, 600));
            defaultTransducers.Add((BriteMex.Data.Audiogram.AudCommon.TTransType)TransducerSelection.SoundField, trEarsPhone);

            var trEphone = new MaskingAssistantTransducer
            {
                MinIAs = new Collection<MinIA>()
            };
            trEphone.MinIAs.Add(new MinIA(125, 350));
            trEphone.MinIAs.Add(new MinIA(250, 450));
            trEphone.MinIAs.Add(new MinIA(500, 400));
            trEphone.MinIAs.Add(new MinIA(750, 400));
            trEphone.MinIAs.Add(new MinIA(1000, 450));
            trEphone.MinIAs.Add(new MinIA(1500, 400));
            trEphone.MinIAs.Add(new MinIA(2000, 400));
            trEphone.MinIAs.Add(new MinIA(3000, 550));
            trEphone.MinIAs.Add(new MinIA(4000, 500));
            trEphone.MinIAs.Add(new MinIA(6000, 400));
            trEphone.MinIAs.Add(new MinIA(8000, 400));
            trEphone.MinIAs.Add(new MinIA(12500, 400));
            defaultTransducers.Add((BriteMex.Data.Audiogram.AudCommon.TTransType)TransducerSelection.HF_Phone, trEphone);

            var trBc = new MaskingAssistantTransducer
            {
                MinIAs = new Collection<MinIA>()
            };
            trBc.MinIAs.Add(new MinIA(125, 400));
            trBc.MinIAs.Add(new MinIA(250, 400));
            trBc.MinIAs.Add(new MinIA(500, 400));
            trBc.MinIAs.Add(new MinIA(750, 400));
            trBc.MinIAs.Add(new MinIA(1000, 400));
            trBc.MinIAs.Add(new MinIA(1500, 400));
            trBc.MinIAs.Add(new MinIA(2000, 400));
            trBc.MinIAs.Add(new MinIA(3000, 400));
            trBc.MinIAs.Add(new MinIA(4000, 400));
            trBc.MinIAs.Add(new MinIA(6000, 400));
            trBc.MinIAs.Add(new MinIA(8000, 400));
            trBc.MinIAs.Add(new MinIA(12500, 400));
            defaultTransducers.Add((BriteMex.Data.Audiogram.AudCommon.TTransType)TransducerSelection.BoneConductor, trBc);

            transducerList.Initialize(defaultTransducers);

            // Resetting the criterion here means SetToDefault restores both the tables and the
            // criterion.
            AirBoneGabMaskingCriterion = 100;
        }

        // This will copy references since those are the objects
        // the external module has already been assigned to
        public void Initialize(MaskingAssistantLevels initialObject)
        {
            // A null argument, or a null list on it, throws here. The empty branch refills the
            // current list without raising OptionChanged, whereas the other branch goes through
            // the setter, which does raise it.
            if (initialObject.TransducerList.Count == 0)
            {
                this.TransducerList.Initialize(defaultTransducers);
            }
            else
            {
                this.TransducerList = initialObject.TransducerList;
            }

            // Copied in both branches; setting this auto-property raises no event.
            AirBoneGabMaskingCriterion = initialObject.AirBoneGabMaskingCriterion;
        }

        // Notifies when any of the transducers' minias have been changed.
        public event EventHandler OptionChanged;

        public TransducerList TransducerList
        {
            get
            {
                return transducerList;
            }
            set
            {
                // Unsubscribing first stops the replaced list from still reaching this object's
                // handler.
                transducerList.OptionChanged -= OnOptionChanged;

                if (value == null || value.Count == 0)
                    transducerList = defaultTransducers;
                else
                    transducerList = value;

                transducerList.OptionChanged += OnOptionChanged;

                // Raises OptionChanged once per assignment, even when the same list is assigned
                // again.
                CommitChanges();
            }
        }

        public int AirBoneGabMaskingCriterion { get; set; }

        #region INotifyDataChanged

        /// <summary>
        /// The sender and arguments coming from the list are discarded; listeners always receive
        /// this object and the MaskingAssistantLevelChanged ID.
        /// </summary>
        private void OnOptionChanged(object sender, System.EventArgs e)
        {
            if (OptionChanged != null)
            {
                OptionChanged(this, new EventArgs<ConfigNotificationID>(ConfigNotificationID.MaskingAssistantLevelChanged));
            }
        }

        #endregion

        #region Misc.
        public void CommitChanges()
        {
            OnOptionChanged(this, null);
        }
        #endregion
    }
}
