/*
 * Defines command messages that ask for a change to a configuration aggregate. Each command pairs
 * the transaction it belongs to and the id of the aggregate it targets with one new setting: curve
 * colours, left and right curve visibility, curve style, fitting mode, selected overlays, scale,
 * compression-ratio resolution or value ranges. RemBaseCommand<T> holds the two shared ids and is
 * the only type here marked for data-contract serialization. Each subclass adds one payload that
 * its constructor sets. The type parameter T, constrained to AggregateId, lets the same command
 * shapes target any kind of aggregate.
 */
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.PmmConfigurationModel.Interface.Commands
{
    /// <summary>
    /// Abstract base for every command in this file; the DataMember attributes mark the two ids for
    /// a DataContractSerializer, and the protected setters leave them settable only from this class
    /// and its subclasses.
    /// </summary>
    [DataContract]
    public abstract class RemBaseCommand<T> : IDomainCommand<T> where T : AggregateId
    {
        [DataMember]
        public TransactionId TransactionId { get; protected set; }
        [DataMember]
        public T AggregateId { get; protected set; }

        /// <summary>
        /// Both ids are stored as given without null checks, so a command can be built with a null
        /// transaction or aggregate id.
        /// </summary>
        protected RemBaseCommand(TransactionId transactionId, T aggregateId)
        {
            TransactionId = transactionId;
            AggregateId = aggregateId;
        }
    }

    public class CurveColorCommand<T> : RemBaseCommand<T> where T : AggregateId
    {
        public ICurveColors CurveColors { get; private set; }

        public CurveColorCommand(TransactionId transactionId, T aggregateId, ICurveColors curveColors)
            : base(transactionId, aggregateId)
        {
            CurveColors = curveColors;
        }
    }

    public class CurveStyleCommand<T> : RemBaseCommand<T> where T : AggregateId
    {
        public CurveStyle CurveStyle { get; private set; }

        public CurveStyleCommand(TransactionId transactionId, T aggregateId, CurveStyle curveStyle)
            : base(transactionId, aggregateId)
        {
            CurveStyle = curveStyle;

        }
    }

    /// <summary>
    /// Carries two visibility maps, one per side, both set from a single constructor call.
    /// </summary>
    public class CurveVisibilityCommand<T> : RemBaseCommand<T> where T : AggregateId
    {
        public ICurveVisibility CuverVisibilityLeft { get; private set; }
        public ICurveVisibility CurveVisibilityRight { get; private set; }

        /// <summary>
        /// The configurationId argument is passed on to the base as the aggregate id; the two
        /// assignments set different properties, so their order has no effect.
        /// </summary>
        public CurveVisibilityCommand(TransactionId transactionId, T configurationId, ICurveVisibility curveVisibilityLeft, ICurveVisibility curveVisibilityRight)
            : base(transactionId, configurationId)
        { 
           CurveVisibilityRight = curveVisibilityRight;
           CuverVisibilityLeft = curveVisibilityLeft;
        }
    }

    public class FittingModeCommand<T> : RemBaseCommand<T> where T : AggregateId
    {
        public FittingMode FittingMode { get; private set; }

        public FittingModeCommand(TransactionId transactionId, T aggregateId, FittingMode fittingMode) : base(transactionId, aggregateId)
        {
            FittingMode = fittingMode;
        }
    }

    public class OverlaySelectionCommand<T> : RemBaseCommand<T> where T : AggregateId
    {
        /// <summary>
        /// Carries the whole overlay selection in one OverlayDefinition rather than a single
        /// overlay.
        /// </summary>
        public OverlayDefinition OverlayConfiguration { get; private set; }

        public OverlaySelectionCommand(TransactionId transactionId, T aggregateId, OverlayDefinition overlayConfiguration) : base(transactionId, aggregateId)
        {
            OverlayConfiguration = overlayConfiguration;
        }
    }

    public class ScaleConfigurationCommand<T> : RemBaseCommand<T> where T : AggregateId
    {
        public ScaleConfigurationCommand(TransactionId transactionId, T configurationId, Scale scale) : base(transactionId, configurationId)
        {
           Scale = scale;
        }

        /// <summary>
        /// Unlike the other payloads in this file, Scale has a public setter, so it can be changed
        /// after construction.
        /// </summary>
        public Scale Scale { get; set; }
    }

    public class CompressionRatioCommand<T> : RemBaseCommand<T> where T : AggregateId
    {
        public CompressionRatioCommand(TransactionId transactionId, T aggregateId, CompressionRatioResolution compressionRatio)
            : base(transactionId, aggregateId)
        {
            CompressionRatio = compressionRatio;
        }

        public CompressionRatioResolution CompressionRatio { get; private set; }
    }

    public class RangeConfigurationCommand<T> : RemBaseCommand<T> where T : AggregateId
    {
        public RangeConfigurationCommand(TransactionId transactionId, T aggregateId, RangeDefinition rangeConfiguration) : base(transactionId, aggregateId)
        {
            RangeConfiguration = rangeConfiguration;
        }

        /// <summary>
        /// Bundles the gain, HL and SPL ranges in one RangeDefinition, so one command carries all
        /// three.
        /// </summary>
        public RangeDefinition RangeConfiguration { get; private set; }
    }
}
