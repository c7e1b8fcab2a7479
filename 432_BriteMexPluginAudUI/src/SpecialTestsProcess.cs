/*
 * Forms the base process for the special tests. On top of the base commands it registers creators
 * for six frequency resolution commands. It also turns arrow events from an audiometer panel into
 * measurement setting changes sent to the audiometer. Derived processes subscribe
 * ChangeMeasurementSettings to their panel's arrow event and may override how an arrow is
 * translated.
 */
using System;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Aud.UI
{
    [global::System.ComponentModel.TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<SpecialTestsProcess, System.ComponentModel.Component>))]
    public abstract class SpecialTestsProcess : ProcessBase
    {
        #region CreateCommands

        protected internal override void CreateCommands()
        {
            // The base commands are registered first and these resolution commands are added after
            // them.
            base.CreateCommands();

            Commands.Add(typeof(SetResolutionStandardFrequenciesCommand), new CommandCreatorCallback(delegate
            {
                // Each creator reads Configuration.GeneralMeasurementSettings when the command is
                // created, not when it is registered, so the settings current at that moment are
                // used.
                return new SetResolutionStandardFrequenciesCommand(Configuration.GeneralMeasurementSettings);
            }));

            Commands.Add(typeof(SetResolutionOctave6Command), new CommandCreatorCallback(delegate
            {
                return new SetResolutionOctave6Command(Configuration.GeneralMeasurementSettings);
            }));

            Commands.Add(typeof(SetResolutionOctave12Command), new CommandCreatorCallback(delegate
            {
                return new SetResolutionOctave12Command(Configuration.GeneralMeasurementSettings);
            }));

            Commands.Add(typeof(SetResolutionOctave24Command), new CommandCreatorCallback(delegate
            {
                return new SetResolutionOctave24Command(Configuration.GeneralMeasurementSettings);
            }));

            Commands.Add(typeof(SetResolutionOctave48Command), new CommandCreatorCallback(delegate
            {
                return new SetResolutionOctave48Command(Configuration.GeneralMeasurementSettings);
            }));

            Commands.Add(typeof(SetResolution1HzCommand), new CommandCreatorCallback(delegate
            {
                return new SetResolution1HzCommand(Configuration.GeneralMeasurementSettings);
            }));
        }

        #endregion

        protected void ChangeMeasurementSettings(object sender, EventArgs<RightLeftUpDown> e)
        {
            // The arrow key setting decides whether up raises or lowers the level; it is read on
            // every event, so a changed setting applies at once.
            var arrowupMeansIncrease = Service.Configuration.GeneralMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.increaseLevel;

            var change = GetChangeToBePerformed(e.Value, arrowupMeansIncrease);

            Service.Audiometer.ChangeMeasurementSetting(change);
        }

        protected virtual MeasurementSettingsChange GetChangeToBePerformed(RightLeftUpDown changeDescription, bool arrowupMeansIncrease)
        {
            // The translation also depends on whether the stimulus is placed on the left, so the
            // same arrow can produce a different change.
            return changeDescription.RightLeftUpDown2MeasurementSettingsChange(arrowupMeansIncrease, Configuration.PlaceStimulusToLeft);
        }
    }
}
