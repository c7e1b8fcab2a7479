using Jalvetro.Framework.DI.Interface;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Audiometry.ToneModel.Interface
{
    /// <summary>
    /// The read model represents a type implementing a card pattern, which is an object optimized for reading composed
    /// of public properties and functions.
    /// </summary>
    [Singleton]
    [InitOrder(InitOrder.DataStorageService)]
    public interface IToneReadModel : IReadModel<ToneId, DateTime, Tone>, IQueryModel<OpenForEditUpdatedEvent<ToneId>>, IQueryModel<DataModelUpdatedEvent<ToneId, DateTime, Tone>>
    {

        #region aggregate

        /// <summary>
        ///     Gets the SSA high res audiogram
        /// </summary>
        /// <value>The audiogram</value>
        Tone Audiogram { get; }

        #endregion

        /// <summary>
        /// Reports whether the audiogram holds a test for this exact combination of ear, transducer
        /// type, level type and aid setting. All four values must match, so a test stored under
        /// another aid setting does not count.
        /// </summary>
        bool ContainsTest(Ears ear, Transducer.TransducerType transducerType, LevelType levelType, Aid aid);
    }
}
