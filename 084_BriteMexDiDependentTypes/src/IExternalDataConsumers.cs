using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Plugin;

namespace BriteMex.DiDependentTypes
{
    /// <summary>
    /// Class holds all data consumers and supplies them with the data they need
    /// </summary>
    public interface IExternalDataConsumers : IGlobalSingletonDependency
    {
        event EventHandler<EventArgs<IEnumerable<DataType>>> RequestDataUpdate;
        /// <summary>
        /// Takes published actions, while a single consumer's UpdateData takes IAction.
        /// </summary>
        void UpdateData(IEnumerable<IPublishedAction> data);
        void ResetAll();
        void RegisterConsumer (IExternalDataConsumer dataConsumer);
        /// <summary>
        /// The data types that the registered consumers need.
        /// </summary>
        IEnumerable<DataType> ConsumedDataTypes { get; }
    }


}
