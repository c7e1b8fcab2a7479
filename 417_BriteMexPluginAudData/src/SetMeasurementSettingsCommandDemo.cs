/*
 * Applies partial measurement settings to the current ones held in SharedMembersDemo. Each call
 * rejects changes to device-owned fields, then asks the validator from the virtual GetValidator to
 * merge the input with the current settings. It stores the merged result back in the shared
 * members and raises MeasurementSettingsChanged with the full, delta and input settings.
 * Subclasses replace only the validator, so the check, store and notify steps stay the same for
 * them.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class SetMeasurementSettingsCommandDemo : ISetMeasurementSettingsCommand
    {
        /// <summary>
        /// ManualDevice subscribes to this event when it creates its commands, and it fires only
        /// after the merged settings are stored.
        /// </summary>
        internal event EventHandler<MeasurementSettingsEventArgs> MeasurementSettingsChanged;
        private readonly SharedMembersDemo _sharedMembers;


        internal SetMeasurementSettingsCommandDemo(SharedMembersDemo sharedMembers)
        {
            _sharedMembers = sharedMembers;
        }

        protected virtual MeasurementSettingsValidator GetValidator()
        {
            return new MeasurementSettingsValidator(new DemoCustomCorrector(new DemoTransducerInfoProvider()), true);
        }

        public void SetChannelOn(bool? channel1On, bool? channel2On)
        {
            // Builds settings that carry only the two channel flags and sends them through the
            // same check, validation and event path.
            var ms = new MeasurementSettings(false)
            {
                Channel1On = channel1On,
                Channel2On = channel2On
            };
            SetMeasurementSettings(ms);
        }

        #region Properties

        public MeasurementSettings MeasurementSettings
        {
            get { return _sharedMembers.MeasurementSettings; }
        }

        #endregion

        #region Functions

        public void SetMeasurementSettings(MeasurementSettings ms)
        {
            SetMeasurementSettings(ms, -1);
        }

        public void SetMeasurementSettings(MeasurementSettings ms, int numberOfPreviousCalls)
        {
            OdsTrace.Instance.WriteVerbose("SetMeasurementSettingsCommand.MeasurementSettingsDemo setter says hello");


            // Check if the stray params specified exist and have changed, then throw
            if (((ms.MinFreq.HasValue) && ((int?) _sharedMembers.MeasurementSettings.MinFreq != (int?) ms.MinFreq)) ||
                ((ms.MaxFreq.HasValue) && ((int?) _sharedMembers.MeasurementSettings.MaxFreq != (int?) ms.MaxFreq)) ||
                ((ms.Audiometer.HasValue) && (_sharedMembers.MeasurementSettings.Audiometer != ms.Audiometer))
                )
                {
                    // Only fields the input actually carries are checked. With a current MinFreq
                    // of 125, an input MinFreq of 125 or null passes and 250 throws. The throw
                    // comes before validation, so the shared settings stay unchanged.
                    throw new DeviceException(
                        "These parameters can only be set by the Device: Audiometer, MinFreq, MaxFreq");
                }


            // A new validator is made on each call. It receives the current settings first and the
            // caller's input second.
            var validationResult = GetValidator().Validate(_sharedMembers.MeasurementSettings, ms);
            var mergedMeasurementSettings = validationResult.FullMs;
            var deltaMs = validationResult.DeltaMs;
            var upcomingChanges = validationResult.InputMs;

            OdsTrace.Instance.WriteVerbose(
                $"MS correction: New measurement settings (demo). Debug string: {mergedMeasurementSettings.DebugString}");

            // The settings are stored before the event is raised, so a handler that reads
            // MeasurementSettings already sees the merged values.
            _sharedMembers.MeasurementSettings = mergedMeasurementSettings;
            if (MeasurementSettingsChanged != null)
            {
                OdsTrace.Instance.WriteVerbose($"Sending MeasurementSettingsChanged event");

                MeasurementSettingsChanged(this,
                                           new MeasurementSettingsEventArgs(mergedMeasurementSettings, deltaMs,
                                                                            upcomingChanges));
            }

            OdsTrace.Instance.WriteVerbose("SetMeasurementSettingsCommand.MeasurementSettingsDemo setter says goodbye");
        }

        #endregion
    }
}
