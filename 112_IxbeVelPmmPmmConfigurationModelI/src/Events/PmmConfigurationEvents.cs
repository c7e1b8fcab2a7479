/*
 * Defines events that report a changed setting of a configuration aggregate, one class per kind of
 * setting, each matching a command type in payload. RemBaseEvent<T> carries only the aggregate id
 * and is marked for data-contract serialization. Unlike the commands, the events hold no
 * transaction id. The enum-valued payloads (curve style, fitting mode, scale and compression-ratio
 * resolution) are nullable here, so an event can carry no value where the matching command must
 * carry one.
 */
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.PmmConfigurationModel.Interface.Events
{
    /// <summary>
    /// Implements IEvent&lt;T&gt;; the protected setter lets only this class and its subclasses
    /// assign the aggregate id.
    /// </summary>
    [DataContract]
    public abstract class RemBaseEvent<T> : IEvent<T> where T : AggregateId
    {
        #region Implementation of IEvent

        [DataMember]
        public T AggregateId { get; protected set; }

        protected RemBaseEvent(T aggregateId)
        {
            AggregateId = aggregateId;
        }

        #endregion
    }

    public class CurveColorChangedEvent<T> : RemBaseEvent<T> where T : AggregateId
    {
       public ICurveColors CurveColors { get; private set; }

        public CurveColorChangedEvent(T configurationId, ICurveColors colors) : base(configurationId)
        {
            CurveColors = colors;
        }
    }

    public class CurveVisibilityChangedEvent<T> : RemBaseEvent<T> where T : AggregateId
    {
        public ICurveVisibility CurveVisibilityLeft { get; private set; }
        public ICurveVisibility CurveVisibilityRight { get; private set; }

        /// <summary>
        /// Both sides are set from one constructor call, so every event of this type carries left
        /// and right visibility together.
        /// </summary>
        public CurveVisibilityChangedEvent(T configurationId, ICurveVisibility curveVisibilityLeft, ICurveVisibility curveVisibilityRight)
            : base(configurationId)
        {
            CurveVisibilityLeft = curveVisibilityLeft;
            CurveVisibilityRight = curveVisibilityRight;
        }
    }

    public class CurveStyleChangedEvent<T> : RemBaseEvent<T> where T : AggregateId
    {
        /// <summary>
        /// Nullable, while CurveStyleCommand takes a non-nullable CurveStyle; a null passed to the
        /// constructor is stored unchanged.
        /// </summary>
        public CurveStyle? CurveStyle { get; private set; }

        public CurveStyleChangedEvent(T configurationId, CurveStyle? curveStyle) : base(configurationId)
        {
            CurveStyle = curveStyle;
        }
    }

    public class FittingModeUpdatedEvent<T> : RemBaseEvent<T> where T : AggregateId
    {
        public FittingMode? FittingMode { get; private set; }

        public FittingModeUpdatedEvent(T configurationId, FittingMode? fittingMode) : base(configurationId)
        {
            FittingMode = fittingMode;
        }
    }

    public class OverlayConfigurationUpdatedEvent<T> : RemBaseEvent<T> where T : AggregateId
    {
        public OverlayDefinition OverlayConfiguration { get; private set; }

        public OverlayConfigurationUpdatedEvent(T configurationId, OverlayDefinition overlayConfiguration) : base(configurationId)
        {
            OverlayConfiguration = overlayConfiguration;
        }
    }

    public class ScaleConfigurationUpdatedEvent<T> : RemBaseEvent<T> where T : AggregateId
    {
        public ScaleConfigurationUpdatedEvent(T configurationId, Scale? scale) : base(configurationId)
        {
            Scale = scale;
        }

        /// <summary>
        /// Nullable, set only through the constructor, unlike ScaleConfigurationCommand.Scale,
        /// which has a public setter.
        /// </summary>
        public Scale? Scale { get;private set; }
    }

    public class CompressionRatioEvent<T> : RemBaseEvent<T> where T : AggregateId
    {
        public CompressionRatioResolution? CompressionRatio { get; private set; }

        /// <summary>
        /// Takes the aggregate id under the parameter name aggregateId where its siblings say
        /// configurationId; both are passed to the base unchanged.
        /// </summary>
        public CompressionRatioEvent(T aggregateId, CompressionRatioResolution? compressionRatio) : base(aggregateId)
        {
            CompressionRatio = compressionRatio;
        }
    }

    public class RangeConfigurationUpdatedEvent<T> : RemBaseEvent<T> where T : AggregateId
    {
        /// <summary>
        /// Holds the gain, HL and SPL ranges together in one RangeDefinition, like the matching
        /// command.
        /// </summary>
        public RangeDefinition RangeConfiguration { get; private set; }

        public RangeConfigurationUpdatedEvent(T configurationId, RangeDefinition range) : base(configurationId)
        {
            RangeConfiguration = range;
        }
    }
}
