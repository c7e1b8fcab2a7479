/*
 * Turns standard-test view options, received as external configuration, into frequency-response
 * and input/output graph range commands sent through the messenger. The constructor registers the
 * instance as a consumer, and Initialize raises RequestConfigurationUpdate for the single consumed
 * id. UpdateConfigurations then receives the options object, subscribes to its change event and
 * pushes every range. Later option changes arrive through the change handler, which resends only
 * the affected command. The last frequency range and gain offset are cached so that a change to
 * one can be resent together with the other.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface.Commands;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic.Configuration;
using Range = IxbeVel.Hit.StandardTestConfigurationModel.Interface.Range;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.Hit.ExternalReportingConfigurationProvider
{
    [RegisterType(typeof(IConfigurationProvider))]
    public class StandardTestConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider, ICompositionDependency
    {
        /// <summary>
        /// The only configuration key this class consumes; incoming keys are compared against it by
        /// string equality.
        /// </summary>
        private static readonly string _standardTestViewOptionsId = "BriteMex.Plugin.Hit.HitTm.HitStdTm";
        private readonly IMessenger _messenger;
        private readonly IDebug _debug;
        private StdTmViewOptions _standardTestViewOptions;
        private bool _initialized;
        /// <summary>
        /// Both cached values hold their enum defaults until the first UpdateAll, so a single-field
        /// change event can rebuild the full frequency command.
        /// </summary>
        private LevelRange90 _responseRange;
        private LeveldB _responseGainOffset;

        public StandardTestConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers, IDebug debug)
        {
            _messenger = messenger;
            _debug = debug;
            // Passes the instance to the consumer registry while the constructor is still running,
            // so the messenger and debug fields are assigned first.
            externalConfigurationConsumers.RegisterConsumer(this);
        }

        public IEnumerable<string> ConsumedConfigurationTypes
        {
            // A fresh one-element list is built on each read.
            get { return new List<string> { _standardTestViewOptionsId }; }
        }

        public event EventHandler<EventArgs<IEnumerable<string>>> RequestConfigurationUpdate;

        /// <summary>
        /// Updates that arrive before any initial update are dropped. Once an initial update is
        /// seen, _initialized stays true, so every later update is processed.
        /// InitializationCompletedCommand is sent even when no key matched.
        /// </summary>
        public void UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
        {
            if (initialUpdate)
            {
                _initialized = true;
            }
            if (_initialized == false)
            {
                return;
            }
            foreach (var kvp in configurations)
            {
                if (kvp.Key == _standardTestViewOptionsId)
                {
                    // Throws InvalidCastException if the value under this key is not a
                    // StdTmViewOptions.
                    var stdTmViewOptions = (StdTmViewOptions)kvp.Value;
                    // The subscription is moved to the new object before UpdateAll pushes its
                    // current state, so changes made from then on are caught.
                    EnsureUpdates(stdTmViewOptions);
                    UpdateAll(stdTmViewOptions);
                }
            }

            if (initialUpdate)
            {
                _messenger.Send(new InitializationCompletedCommand<StandardTestConfigurationId>(StandardTestConfigurationId.UniqueId, new TransactionId()));
            }
        }

        private void EnsureUpdates(StdTmViewOptions value)
        {
            // If the same instance is delivered again, it is not resubscribed; a second
            // subscription would make each change send its command twice. A null value would throw
            // at the subscription below.
            if (ReferenceEquals(_standardTestViewOptions, value) == false)
            {
                if (_standardTestViewOptions != null)
                {
                    // Detaching the old object stops its changes from driving commands.
                    _standardTestViewOptions.OptionsChangedId -= _standardTestViewOptions_OptionsChangedId;
                }
                _standardTestViewOptions = value;
                _standardTestViewOptions.OptionsChangedId += _standardTestViewOptions_OptionsChangedId;
            }
        }

        private void _standardTestViewOptions_OptionsChangedId(object sender, EventArgsId<ViewOptionsId> e)
        {
            // Ids other than these four are ignored.
            switch (e.Id)
            {
                case ViewOptionsId.AllOptions:
                    var targetOptions = (StdTmViewOptions)sender;
                    UpdateAll(targetOptions);
                    break;
                case ViewOptionsId.FreqRespSplRange:
                    // A range-only change is paired with the cached gain offset. Likewise, an
                    // offset-only change below reuses the cached range.
                    UpdateFrequencyGraphRange((LevelRange90)e.ValueObject, _responseGainOffset);
                    break;
                case ViewOptionsId.FreqRespGainOffset:
                    UpdateFrequencyGraphRange(_responseRange, (LeveldB)e.ValueObject);
                    break;
                case ViewOptionsId.IoOutSplRange:
                    UpdateIoGraphRange((LevelRange60)e.ValueObject);
                    break;
            }
        }

        /// <summary>
        /// Sends two commands, the frequency command first and then the input/output command.
        /// </summary>
        private void UpdateAll(StdTmViewOptions options)
        {
            UpdateFrequencyGraphRange(options.FreqRespSplRange, options.FreqRespGainOffset);
            UpdateIoGraphRange(options.IoOutSplRange);
        }

        private void UpdateIoGraphRange(LevelRange60 value)
        {
            var command = new InputOutputConfigurationCommand<StandardTestConfigurationId>(new TransactionId(), StandardTestConfigurationId.UniqueId, ParseIoGraphRange(value));
            _messenger.Send(command);
        }

        /// <summary>
        /// Each step maps to a 60-wide window starting at the named level; for example, Range70dB
        /// gives 70..130. An unexpected value reports a debug failure and falls back to the lowest
        /// window, 50..110.
        /// </summary>
        private Range ParseIoGraphRange(LevelRange60 value)
        {
            switch (value)
            {
                case LevelRange60.Range50dB:
                    return new Range(50, 110);
                case LevelRange60.Range60dB:
                    return new Range(60, 120);
                case LevelRange60.Range70dB:
                    return new Range(70, 130);
                case LevelRange60.Range80dB:
                    return new Range(80, 140);
                default:
                    _debug.Fail("Unexpected Value of value");
                    return new Range(50, 110);
            }
        }

        /// <summary>
        /// The arguments are cached before the command is built, so later single-field changes pair
        /// with these values.
        /// </summary>
        private void UpdateFrequencyGraphRange(LevelRange90 responseRange, LeveldB responseGainOffset)
        {
            _responseRange = responseRange;
            _responseGainOffset = responseGainOffset;
            var command = new FrequencyResponseConfigurationCommand<StandardTestConfigurationId>(
                new TransactionId(),
                StandardTestConfigurationId.UniqueId,
                ParseRangeSelection(_responseRange),
                ParseGainOffset(responseGainOffset)
                );
            _messenger.Send(command);
        }

        /// <summary>
        /// Maps each enum step to its numeric offset; for example, Thirty gives 30. An unexpected
        /// value reports a debug failure and returns 0.
        /// </summary>
        private double ParseGainOffset(LeveldB responseGainOffset)
        {
            switch (responseGainOffset)
            {
                case LeveldB.Zero:
                    return 0;
                case LeveldB.Ten:
                    return 10;
                case LeveldB.Twenty:
                    return 20;
                case LeveldB.Thirty:
                    return 30;
                case LeveldB.Forty:
                    return 40;
                case LeveldB.Fifty:
                    return 50;
                case LeveldB.Sixty:
                    return 60;
                case LeveldB.Seventy:
                    return 70;
                case LeveldB.Eighty:
                    return 80;
                case LeveldB.Ninety:
                    return 90;
                default:
                    _debug.Fail("Unexpected Value of responseGainOffset");
                    return 0;
            }
        }

        /// <summary>
        /// Each step maps to a 90-wide window; for example, Range50dB gives 50..140. An unexpected
        /// value reports a debug failure and falls back to 30..120.
        /// </summary>
        private Range ParseRangeSelection(LevelRange90 responseRange)
        {
            switch (responseRange)
            {
                case LevelRange90.Range30dB:
                    return new Range(30, 120);
                case LevelRange90.Range40dB:
                    return new Range(40, 130);
                case LevelRange90.Range50dB:
                    return new Range(50, 140);
                case LevelRange90.Range60dB:
                    return new Range(60, 150);
                default:
                    _debug.Fail("Unexpected Value of responseRange");
                    return new Range(30, 120);
            }
        }

        void IConfigurationProvider.Initialize()
        {
            // With no handler attached, nothing is requested, and Initialized stays false until an
            // initial update arrives by some other path.
            if (RequestConfigurationUpdate != null)
            {
                RequestConfigurationUpdate(this, new EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
            }
        }

        bool IConfigurationProvider.Initialized
        {
            // Becomes true only when UpdateConfigurations is called with initialUpdate set.
            get { return _initialized; }
        }

        ConfigurationModelId IConfigurationProvider.TargetConfiguration
        {
            // Every command this class sends carries this same id.
            get { return StandardTestConfigurationId.UniqueId; }
        }
    }
}
