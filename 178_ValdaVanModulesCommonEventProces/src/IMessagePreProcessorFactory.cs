/*
 * Declares a factory that builds message preprocessors of four kinds: GUI-thread dispatch,
 * throttling by a millisecond interval, a GUI-background throttle that takes no interval, and
 * predicate filtering. Each kind has two overloads, one ending in a plain callback and one taking
 * another preprocessor. Every method returns the same preprocessor type it accepts, so the result
 * of one call can be passed to another, nesting stages into a chain with a callback at the
 * innermost end.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;

#pragma warning disable S101 // allow mixed case

namespace ValdaVan.Modules.Common.EventProcessingPresentation.Interface
{
    public interface IMessagePreProcessorFactory : IGlobalSingletonDependency
    {
        #region Instance Methods

        /// <summary>
        /// This overload takes the final Action directly, so it is the form that closes a chain.
        /// </summary>
        IMessagePreProcessor<TMessageType> OnGUIThread<TMessageType>(
            Action<TMessageType> callback);

        /// <summary>
        /// This overload accepts the output of any other factory method as the next stage, which is
        /// what lets stages be combined.
        /// </summary>
        IMessagePreProcessor<TMessageType> OnGUIThread<TMessageType>(
            IMessagePreProcessor<TMessageType> nextPreprocessor);

        /// <summary>
        /// The interval is a plain int of milliseconds, and the signature sets no range on it, so
        /// how zero or negative values are handled is up to the implementing class.
        /// </summary>
        IMessagePreProcessor<TMessageType> Throttle<TMessageType>(
            int milliseconds,
            Action<TMessageType> callback);

        IMessagePreProcessor<TMessageType> Throttle<TMessageType>(
            int milliseconds,
            IMessagePreProcessor<TMessageType> nextPreprocessor);

        /// <summary>
        /// Unlike Throttle, this takes no interval argument, so the caller cannot choose the rate
        /// it uses.
        /// </summary>
        IMessagePreProcessor<TMessageType> ThrottleToGUIBackground<TMessageType>(
            Action<TMessageType> callback);

        IMessagePreProcessor<TMessageType> ThrottleToGUIBackground<TMessageType>(
            IMessagePreProcessor<TMessageType> nextPreprocessor);

        /// <summary>
        /// The Predicate is typed on the same message type as the callback, so it judges exactly
        /// the messages this stage is given.
        /// </summary>
        IMessagePreProcessor<TMessageType> FilterBy<TMessageType>(
            Predicate<TMessageType> filterPredicate,
            Action<TMessageType> callback);

        IMessagePreProcessor<TMessageType> FilterBy<TMessageType>(
            Predicate<TMessageType> filterPredicate,
            IMessagePreProcessor<TMessageType> nextPreprocessor);
        #endregion
    }

    /// <summary>
    /// Explicitly implements all eight factory methods with bodies that return null, so no call
    /// made through this class produces a preprocessor.
    /// </summary>
    internal abstract class IMessagePreProcessorFactoryContract : IMessagePreProcessorFactory
    {
        #region Instance Methods

        IMessagePreProcessor<TMessageType> IMessagePreProcessorFactory.OnGUIThread<TMessageType>(
            Action<TMessageType> callback)
        { return null; }

        IMessagePreProcessor<TMessageType> IMessagePreProcessorFactory.OnGUIThread<TMessageType>(
            IMessagePreProcessor<TMessageType> nextPreprocessor)
        { return null; }

        IMessagePreProcessor<TMessageType> IMessagePreProcessorFactory.Throttle<TMessageType>(
            int milliseconds,
            Action<TMessageType> callback)
        { return null; }

        IMessagePreProcessor<TMessageType> IMessagePreProcessorFactory.Throttle<TMessageType>(
            int milliseconds,
            IMessagePreProcessor<TMessageType> nextPreprocessor)
        { return null; }

        IMessagePreProcessor<TMessageType> IMessagePreProcessorFactory.FilterBy<TMessageType>(
            Predicate<TMessageType> filterPredicate,
            Action<TMessageType> callback)
        { return null; }

        IMessagePreProcessor<TMessageType> IMessagePreProcessorFactory.FilterBy<TMessageType>(
            Predicate<TMessageType> filterPredicate,
            IMessagePreProcessor<TMessageType> nextPreprocessor)
        { return null; }

        IMessagePreProcessor<TMessageType> IMessagePreProcessorFactory.ThrottleToGUIBackground<TMessageType>(
            Action<TMessageType> callback)
        { return null; }

        IMessagePreProcessor<TMessageType> IMessagePreProcessorFactory.ThrottleToGUIBackground<TMessageType>(
            IMessagePreProcessor<TMessageType> nextPreprocessor)
        {  return null; }
        #endregion
    }
}
