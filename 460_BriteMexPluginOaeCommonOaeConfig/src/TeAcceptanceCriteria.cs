namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml.Serialization;

    using BriteMex.Plugin.Oae.Common.Types;

    /// <summary>
    /// The acceptance criteria of one TE button, as the configuration keeps them: the five bands
    /// from 1 to 4 kHz and whether the measurement stops once they are met. StartTeMeasurementCommand
    /// copies them band by band into the TeSeAcceptanceCriteria of the measurement setup.
    /// </summary>
    [Serializable]
    public class TeAcceptanceCriteria : OaeExpandableOption<ConfigurationId>, IIndexable
    {
        /// <summary>
        /// Position of the owning button; set only by the second constructor and not serialized.
        /// </summary>
        private int index;

        private TeAcceptanceCriteriaPerBand band1000 = new TeAcceptanceCriteriaPerBand();
        private TeAcceptanceCriteriaPerBand band1500 = new TeAcceptanceCriteriaPerBand();
        private TeAcceptanceCriteriaPerBand band2000 = new TeAcceptanceCriteriaPerBand();
        private TeAcceptanceCriteriaPerBand band3000 = new TeAcceptanceCriteriaPerBand();
        private TeAcceptanceCriteriaPerBand band4000 = new TeAcceptanceCriteriaPerBand();
        private bool stopWhenAccepted;

        /// <summary>
        /// Initializes a new instance of the <see cref="TeAcceptanceCriteria"/> class.
        /// </summary>
        public TeAcceptanceCriteria()
            : base(null, ClientType.Client, null, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TeAcceptanceCriteria"/> class.
        /// </summary>
        /// <param name="index">The index of the owning button.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="clientType">Type of the client.</param>
        /// <param name="parentNotificationHandler">Parent invoker</param>
        public TeAcceptanceCriteria(int index, IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : base(configuration, clientType, parentNotificationHandler, 0)
        {
            this.index = index;
            this.configuration = configuration;
            this.clientType = clientType;
        }

        [Browsable(false)]
        [XmlIgnore]
        public int Index
        {
            get { return this.index; }
        }

        public TeAcceptanceCriteriaPerBand Band1000
        {
            get { return this.band1000; }
            set { this.band1000 = value; }
        }

        public TeAcceptanceCriteriaPerBand Band1500
        {
            get { return this.band1500; }
            set { this.band1500 = value; }
        }

        public TeAcceptanceCriteriaPerBand Band2000
        {
            get { return this.band2000; }
            set { this.band2000 = value; }
        }

        public TeAcceptanceCriteriaPerBand Band3000
        {
            get { return this.band3000; }
            set { this.band3000 = value; }
        }

        public TeAcceptanceCriteriaPerBand Band4000
        {
            get { return this.band4000; }
            set { this.band4000 = value; }
        }

        public bool StopWhenAccepted
        {
            get { return this.stopWhenAccepted; }
            set { this.stopWhenAccepted = value; }
        }

        /// <summary>
        /// Indices 0 to 4 map to Band1000 through Band4000.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public TeAcceptanceCriteriaPerBand this[int ix]
        {
            get
            {
                switch (ix)
                {
                    case 0: return this.Band1000;
                    case 1: return this.Band1500;
                    case 2: return this.Band2000;
                    case 3: return this.Band3000;
                    case 4: return this.Band4000;
                    default: throw new IndexOutOfRangeException("Only 0 .. 4 accepted");
                }
            }
        }

        [Browsable(false)]
        public int Count
        {
            get { return 5; }
        }

        /// <summary>
        /// Equal when every band and StopWhenAccepted hold the same values; TeButtonConfig uses it
        /// to tell whether the criteria differ from the defaults.
        /// </summary>
        public override bool Equals(object obj)
        {
            TeAcceptanceCriteria other = obj as TeAcceptanceCriteria;
            if (other == null || other.StopWhenAccepted != this.StopWhenAccepted)
            {
                return false;
            }

            for (int i = 0; i < this.Count; i++)
            {
                if (!Equals(this[i], other[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return this.StopWhenAccepted.GetHashCode() ^ this.Band1000.GetHashCode();
        }

        public override object Clone()
        {
            TeAcceptanceCriteria clone = new TeAcceptanceCriteria(this.index, this.configuration, this.clientType, null);
            for (int i = 0; i < this.Count; i++)
            {
                clone[i].Selected = this[i].Selected;
                clone[i].MinimumCrossCorrelation = this[i].MinimumCrossCorrelation;
                clone[i].SNRatio = this[i].SNRatio;
            }

            clone.StopWhenAccepted = this.StopWhenAccepted;
            return clone;
        }
    }

    /// <summary>
    /// The acceptance criteria of one TE band.
    /// </summary>
    [Serializable]
    public class TeAcceptanceCriteriaPerBand
    {
        public bool Selected { get; set; }

        public double MinimumCrossCorrelation { get; set; }

        public double SNRatio { get; set; }

        public override bool Equals(object obj)
        {
            TeAcceptanceCriteriaPerBand other = obj as TeAcceptanceCriteriaPerBand;
            return other != null
                && other.Selected == this.Selected
                && other.MinimumCrossCorrelation == this.MinimumCrossCorrelation
                && other.SNRatio == this.SNRatio;
        }

        public override int GetHashCode()
        {
            return this.Selected.GetHashCode() ^ this.MinimumCrossCorrelation.GetHashCode() ^ this.SNRatio.GetHashCode();
        }
    }
}
