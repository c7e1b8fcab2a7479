/*
 * Declares a message preprocessor as an object that hands out one Action to be invoked with each
 * message.
 */
using System;

#pragma warning disable S101 // allow mixed case

namespace ValdaVan.Modules.Common.EventProcessingPresentation.Interface
{
    public interface IMessagePreProcessor<TMessageType>
    {
        #region Properties

        Action<TMessageType> Process { get; }

        #endregion
    }

    internal abstract class IMessagePreProcessorContract<TMessageType> : IMessagePreProcessor<TMessageType>
    {
        #region Properties

        /// <summary>
        /// The explicit implementation returns null, so anything reading Process through this class
        /// gets no delegate to invoke.
        /// </summary>
        Action<TMessageType> IMessagePreProcessor<TMessageType>.Process => null;

        #endregion
    }
}
