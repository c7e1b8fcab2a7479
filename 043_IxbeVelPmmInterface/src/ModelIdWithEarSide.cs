namespace IxbeVel.Pmm.Interface
{
    using System;
    using System.Runtime.Serialization;

    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// Special InterAction ModelId including the ear side
    /// </summary>
    [DataContract]
    public class ModelIdWithEarSide : AggregateId
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModelIdWithEarSide"/> class.
        /// </summary>
        /// <param name="moduleId">The module id.</param>
        /// <param name="earSide">The ear side.</param>
        public ModelIdWithEarSide(Guid moduleId, Ear earSide)
            : base(moduleId)
        {
            // The ear side is part of the identity data next to the module id, so the left and
            // right ear of one module can be told apart.
            this.EarSide = earSide;
        }

        /// <summary>
        /// Gets the ear side.
        /// </summary>
        /// <value>
        /// The ear side.
        /// </value>
        [DataMember]
        public Ear EarSide { get; private set; }
    }
}
