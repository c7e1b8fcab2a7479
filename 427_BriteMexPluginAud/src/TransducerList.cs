using System;
using System.Collections.ObjectModel;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud
{
    public class TransducerList : SerializableDictionary<TTransType, MaskingAssistantTransducer, TransducerKVP>
    {
        public event EventHandler OptionChanged;

        /// <summary>
        /// Initializes new instance with the same values as the argument.
        /// </summary>
        /// <param name="transducerList">Argument with correct data.</param>
        public void Initialize(TransducerList transducerList)
        {
            this.Clear();

            foreach (var transducer in transducerList)
            {
                this.Add(transducer.Key, transducer.Value);
            }

            if (OptionChanged != null)
            {
                OptionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets MinIA list from transducer type.
        /// </summary>
        /// <param name="type">Transducer type.</param>
        /// <returns>MinIA list for corresponding transducer type specified.</returns>
        public ITransducer GetTransducer(TTransType type)
        {
            // Ear calibrated phones share the MinIA table of the matching phone type.
            switch (type)
            {
                case TTransType.EarCalibratedPhone:
                     type = TTransType.Phone;
                     break;
                case TTransType.DefaultEarCalibratedPhone:
                     type = TTransType.DefaultPhone;
                     break;
            }
            
            // Returns null when no entry matches the type.
            return this.FirstOrDefault(t => t.Key == type).Value;
        }
    }

    public class MaskingAssistantTransducer : ITransducer
    {
        private Collection<MinIA> minIAs = new Collection<MinIA>();

        /// <summary>
        /// The minIAs for this transducer type.
        /// </summary>
        public Collection<MinIA> MinIAs
        {
            get { return minIAs; }
            set { minIAs = value; }
        }

        /// <summary>
        /// The actual count of MinIAs.
        /// </summary>
        public int Count
        {
            get { return minIAs.Count; }
        }

        /// <summary>
        /// Returns a MinIA with the specified index.
        /// </summary>
        /// <param name="index">The value of the index.</param>
        /// <returns></returns>
        public IMinIA this[int index]
        {
            get { return minIAs[index]; }
        }

        /// <summary>
        /// Gets the MinIA from a specific frequency.
        /// </summary>
        /// <param name="frequency">The wanted frequency.</param>
        /// <returns></returns>
        public IMinIA GetMinIA(int frequency)
        {
            if (minIAs.Count > 1 && frequency > minIAs[minIAs.Count - 2].Frequency) // the check on count is to cover the restore of a default where only one data is saved.
                return new MinIA(frequency, minIAs[minIAs.Count - 1].Level);

            else
            {
                foreach (MinIA minIA in minIAs)
                {
                    if (minIA.Frequency == frequency)
                        return minIA;
                }
            }

            return null; // Return null if frequency is not found.
        }
    }
}
