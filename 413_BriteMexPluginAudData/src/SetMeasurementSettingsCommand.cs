/*
 * Applies client changes to the measurement settings held in TheAlligatorSharedMembers, and
 * exposes transducer and pulse limits read from that same shared object. SetMeasurementSettings
 * first rejects changes to device-owned fields. It then runs the requested delta through a
 * MeasurementSettingsValidator and reports or throws any transducer errors. Finally it swaps in
 * the validated full settings and raises MeasurementSettingsChanged. SetChannelOn is a lighter
 * path that writes the channel flags directly and applies only the channel-on correction; both
 * writers run under thisLock and raise the event while still holding it.
 */
using System;
using System.Collections.Generic;
using BriteMex.Drivers.Silabs;
using System.Linq;
using System.Text;
using System.Threading;
using BriteMex.SoundCardIO;
using BriteMex.SoundUtility;
using ValueOutOfRangeException = BriteMex.SoundCardIO.ValueOutOfRangeException;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;
using Audiogram = BriteMex.Data.Audiogram;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Holds no measurement settings of its own: reads and writes go through
    /// TheAlligatorSharedMembers, so every caller sharing that object sees the same values.
    /// </summary>
    public class SetMeasurementSettingsCommand : AlligatorCommand, ISetMeasurementSettingsCommand, IHasDeviceInfo
    {
        public SetMeasurementSettingsCommand()
        {

        }

        /// <summary>
        /// Read by GetValidator each time it builds a validator, so a change takes effect on the
        /// next SetMeasurementSettings call.
        /// </summary>
        public bool AcceptNoTransducers { get; internal set; }
        /// <summary>
        /// Raised inside the lock by both setters with the new full settings, the applied delta and
        /// the delta as originally requested.
        /// </summary>
        internal event EventHandler<MeasurementSettingsEventArgs> MeasurementSettingsChanged;
        /// <summary>
        /// Receives non-serious transducer errors wrapped in an InformativeException; serious
        /// errors are thrown as DeviceException instead.
        /// </summary>
        internal event ThreadExceptionEventHandler ErrorReceived;

        /// <summary>
        /// Always returns null, so this command supplies no byte sequence.
        /// </summary>
        public override byte[] GetCommand()
        {
            return null;
        }

        /// <summary>
        ///     This returns the type of transducer (<see cref="Audiogram.AudCommon.TTransType"/>)
        ///     that is connected for the given transducer.
        /// </summary>
        public virtual Audiogram.AudCommon.TTransType GetTransducerType(Transducers transducer)
        {
            // Indexes the shared array by the enum's integer value, so every Transducers value
            // passed in must fall within that array's bounds.
            return TheAlligatorSharedMembers.transducerType[(int)transducer];
        }

        /// <summary>
        /// Gets the transducer info if HasTransducerInfo is true.
        /// </summary>
        /// <exception cref="KeyNotFoundException"> </exception>
        public TransducerInfo GetTransducerInfo(Transducers transducer)
        {
            // Checking first lets a missing key raise an exception whose message lists the keys
            // that are present, instead of the bare dictionary error.
            if (!HasTransducerInfo(transducer))
            {
                throw new KeyNotFoundException(GetLogString(TheAlligatorSharedMembers.transducerInfo, transducer, "transducerInfo"));
            }
            return TheAlligatorSharedMembers.transducerInfo[transducer];
        }

        /// <summary>
        /// Builds the message for GetTransducerInfo. With an empty dictionary it states that in two
        /// lines; otherwise it names the missing transducer and lists each key present, one per
        /// line.
        /// </summary>
        private static string GetLogString(Dictionary<Transducers, TransducerInfo> dict, Transducers transducer, string dictName)
        {
            var sb = new StringBuilder();
            if (dict.Count == 0)
            {
                sb.AppendLine($"The dictionary {dictName} is empty.");
                sb.Append($"Therefore, no information about {transducer} is available in {dictName}.");
                return sb.ToString();
            }

            sb.AppendLine($"No information about {transducer} is available in the dictionary {dictName}.");
            sb.AppendLine($"{dictName} holds information about the following transducers:");
            foreach (var key in dict.Keys)
            {
                sb.AppendLine(key.ToString());
            }
            return sb.ToString();
        }

        /// <summary>
        ///     Returns true if information about the transducer is available.
        /// </summary>
        public bool HasTransducerInfo(Transducers transducer)
        {
            return TheAlligatorSharedMembers.transducerInfo.ContainsKey(transducer);
        }


        public int GetMaxNumberOfUncorrelatedNoiseChannels()
        {
            return TheAlligatorSharedMembers.maxNumberOfUncorrelatedNoiseChannels;
        }
        public int GetMinPulseOnDuration()
        {
            return TheAlligatorSharedMembers.minPulseOnDuration;
        }
        public int GetMinPulseOffDuration()
        {
            return TheAlligatorSharedMembers.minPulseOffDuration;
        }

        /// <summary>
        /// Builds a fresh validator on every call from the current AcceptNoTransducers value; being
        /// virtual, a subclass can supply a different validator.
        /// </summary>
        protected virtual MeasurementSettingsValidator GetValidator()
        {
            return new MeasurementSettingsValidator(new CustomCorrector(this), AcceptNoTransducers);
        }

        /// <summary>
        /// A serious error throws out of the loop, so errors after it are not handled, while
        /// non-serious errors before it have already been raised as events.
        /// </summary>
        private void HandleErrorsIfPresent(List<TransducerError> errors, MeasurementSettings fullMs)
        {
            foreach (var error in errors)
            {
                HandleError(error, fullMs);
            }
        }

        private void HandleError(TransducerError error, MeasurementSettings ms)
        {
            // For the Otometer, a non-serious error whose status is Changed or NoErrors produces
            // neither an event nor an exception.
            if (ms.Audiometer == Audiometers.Otometer && !error.IsSerious)
            {
                if (error.Status == TransducerErrorStatus.Changed || error.Status == TransducerErrorStatus.NoErrors) { return; }
            }

            // With no ErrorReceived subscriber, errors that are not serious return here; serious
            // errors are still thrown.
            if (ErrorReceived == null && !error.IsSerious) { return; }
            string message = GetErrorMessage(error);
            if (error.IsSerious)
            {
                throw new DeviceException(message);
            }
            else
            {
                ErrorReceived.Invoke(this, new System.Threading.ThreadExceptionEventArgs(new InformativeException(message)));
            }
        }

        /// <summary>
        /// Picks one of four resource messages by IsMultiSpeaker and whether the status is
        /// Unavailable. Transducer names come from a resource lookup keyed by the enum name; a
        /// missing entry yields null, which string.Format renders as empty text.
        /// </summary>
        private string GetErrorMessage(TransducerError error)
        {
            if (error.IsMultiSpeaker)
            {
                if (error.Status == TransducerErrorStatus.Unavailable)
                {
                    return Data.Resources.NoSpeakersAreAvailableMultispeaker;
                }
                string t = Resources.ResourceManager.GetString(Enum.GetName(typeof(Transducers), error.UnavailableTransducer));
                return string.Format(Data.Resources.TransducerXisNotAvailableMultispeaker, t);
            }

            if (error.Status == TransducerErrorStatus.Unavailable)
            {
                return string.Format(Data.Resources.NoTransducersAvailable);
            }
            string x = Resources.ResourceManager.GetString(Enum.GetName(typeof(Transducers), error.UnavailableTransducer));
            string y = Resources.ResourceManager.GetString(Enum.GetName(typeof(Transducers), error.ReplacementTransducer));
            return string.Format(Data.Resources.TransducerXisNotAvailableChangedToY, x, y);
        }




        /// <summary>
        ///     Takes Boolean values channel1On and channel2On as input.
        ///     If one of these parameters is null, the current setting of that channel is left unchanged.
        /// </summary>
        /// <param name="channel1On"></param>
        /// <param name="channel2On"></param>
        public void SetChannelOn(bool? channel1On, bool? channel2On)
        {
            lock (thisLock)
            {
                // Receives only the channel flags the caller actually supplied.
                var deltaAutoAdjusted = new MeasurementSettings(false);

                if (channel1On != null)
                {
                    TheAlligatorSharedMembers.AlligatorMeasurementSettings.Channel1On = channel1On;
                    deltaAutoAdjusted.Channel1On = channel1On;
                }
                if (channel2On != null)
                {
                    TheAlligatorSharedMembers.AlligatorMeasurementSettings.Channel2On = channel2On;
                    deltaAutoAdjusted.Channel2On = channel2On;
                }

                // At Compare and Audio, only one channel may be On at a time
                // As a convenience for the client: The second channel is turned off.
                MeasurementSettingsCorrector.CorrectChannelOnAllowed(TheAlligatorSharedMembers.AlligatorMeasurementSettings);

                // The correction may switch off the other channel, but that change is not recorded
                // in deltaAutoAdjusted, which is passed as both the applied and the original
                // delta.
                if (MeasurementSettingsChanged != null)
                {
                    MeasurementSettingsChanged(this, new MeasurementSettingsEventArgs(
                        TheAlligatorSharedMembers.AlligatorMeasurementSettings, deltaAutoAdjusted, deltaAutoAdjusted));
                }

            }
        }


        public MeasurementSettings MeasurementSettings => TheAlligatorSharedMembers.AlligatorMeasurementSettings;

        public void SetMeasurementSettings(MeasurementSettings ms)
        {
            // Passes -1 as the call count, which is used only in the verbose log line.
            SetMeasurementSettings(ms, -1);
        }

        public void SetMeasurementSettings(MeasurementSettings ms, int numberOfPreviousCalls)
        {
            lock (thisLock)
            {
                // A null field means no change. A non-null Audiometer, MinFreq or MaxFreq is
                // accepted only when it equals the device's current value; otherwise the whole
                // request is rejected before validation.
                if ((ms.MinFreq.HasValue && ms.MinFreq != TheAlligatorSharedMembers.MinFreq)
                    || (ms.MaxFreq.HasValue && ms.MaxFreq != TheAlligatorSharedMembers.MaxFreq)
                    || (ms.Audiometer.HasValue && ms.Audiometer != TheAlligatorSharedMembers.Audiometer))
                    throw new DeviceException(string.Format("These parameters can only be set by the Device: Audiometer, MinFreq, MaxFreq"));

                // Merging ms with itself yields the request as sent, kept as the original delta
                // for the event before validation can adjust anything.
                var originalDelta = MeasurementSettingsMerger.CreateMergedMeasurementSettings(ms, ms);
                // Validates the request against the current full settings; the result carries
                // transducer errors, the resulting full settings and the delta actually applied.
                var validationResult = GetValidator().Validate(TheAlligatorSharedMembers.AlligatorMeasurementSettings, ms);
                // Runs before the shared settings are replaced, so a thrown serious error leaves
                // them untouched.
                HandleErrorsIfPresent(validationResult.TransducerErrors, validationResult.FullMs);

                // This return is reached only if a serious error was not thrown. The settings are
                // then left as they were.
                if (validationResult.TransducerErrors.Any(e => e.IsSerious))
                {
                    return;
                }

                var fullMs = validationResult.FullMs;
                var deltaMs = validationResult.DeltaMs;

                var sb = new StringBuilder();
                sb.Append("MS correction: New measurement settings. ");
                sb.Append($"Number of previous calls: {numberOfPreviousCalls}. Debug string: {fullMs.DebugString}");
                string originalMessageString = sb.ToString();
                OdsTrace.Instance.WriteVerbose(originalMessageString);

                // Replaces the whole shared settings object instead of copying fields into it.
                TheAlligatorSharedMembers.AlligatorMeasurementSettings = fullMs;

                if (MeasurementSettingsChanged != null)
                {
                    MeasurementSettingsChanged(this, new MeasurementSettingsEventArgs(fullMs, deltaMs, originalDelta));
                }
            }
        }
        /// <summary>
        /// Internal so other code in the assembly can lock on the same object; C# lock is
        /// re-entrant, so a MeasurementSettingsChanged handler on the same thread can call a setter
        /// again without blocking.
        /// </summary>
        internal object thisLock = new object();
    }
}
