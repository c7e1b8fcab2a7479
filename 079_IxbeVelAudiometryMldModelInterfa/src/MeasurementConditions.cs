/*
 * Bundles the transducer, aid and optional word list name under which a test was measured. All
 * three are set once in the constructor and cannot be changed afterwards.
 */
namespace IxbeVel.Audiometry.MldModel.Interface
{
    using System.Collections.Generic;

    using NorsaVel.Utilities;
    using IxbeVel.Audiometry.Interface;

    public class MeasurementConditions : EquatableObject<MeasurementConditions>
    {
        #region Constructors

        public MeasurementConditions(Transducer transducer, Aid aid, string wordListName = null)
        {
            this.Transducer = transducer;
            this.Aid = aid;
            this.WordListName = wordListName;
        }

        #endregion

        #region Properties

        public Aid Aid { get; private set; }

        public string WordListName { get; private set; }

        public Transducer Transducer { get; private set; }

        protected override bool Immutable => true;

        #endregion

        #region Methods

        /// <summary>
        /// Only Transducer and Aid are returned. WordListName is not among the reflected values.
        /// </summary>
        protected override IEnumerable<object> Reflect()
        {
            return new List<object> { this.Transducer, this.Aid };
        }

        #endregion
    }
}
