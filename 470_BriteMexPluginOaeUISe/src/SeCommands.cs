/*
 * Maps SE command descriptors to command objects and implements the SE-specific ones: starting a
 * single measurement, starting a sequence, copying table data to the clipboard, and copying one
 * button's settings to others. SeCommands.ProvideCommand picks a command by CommandID, casts the
 * descriptor's arguments with SafeCast, and hands any unlisted id to the base TeSeCommands. The
 * start-measurement command opens the current ear for editing, builds a setup from the general
 * options and the selected button's config, and then calls the business logic. The sequence
 * command reuses that path by issuing a StartSeMeasurement descriptor through the commands object
 * it is given.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using System.Linq;
using CommandDescriptor = BriteMex.Plugin.Oae.UI.UiCommon.CommandDescriptor;

namespace BriteMex.Plugin.Oae.UI.Se
{
    public class SeCommands : TeSeCommands
    {
        /// <summary>
        /// Shared with the commands this class creates: the start, sequence and copy-settings
        /// commands all read or write button configs through it.
        /// </summary>
        private SeMeasurementOptions seMeasurementOptions;

        public SeCommands(IBusinessLogic logic, ITeSeProcessProperties processProperties,
                            SeMeasurementOptions seMeasurementOptions, OaeMeasurementOptions oaeMeasurementOptions)
            : base(logic, processProperties, oaeMeasurementOptions)
        {
            this.seMeasurementOptions = seMeasurementOptions;
        }

        /// <summary>
        /// Builds a new command object on every call, passing each one only the arguments it uses;
        /// ids not listed here fall through to the base implementation.
        /// </summary>
        protected override ICommand ProvideCommand(CommandDescriptor command)
        {
            switch (command.CommandID)
            {
                case CommandId.StartSeMeasurement:
                    // Argument carries the curve id, which GetMeasurementSetup also uses to look
                    // up the button config, and Argument2 carries the probe-fit flag.
                    return new StartSeMeasurementCommand(logic, (ITeSeProcessProperties)processProperties,
                                                        SafeCast<int>(command.Argument), seMeasurementOptions,
                                                        oaeMeasurementOptions, SafeCast<bool>(command.Argument2), this);
                case CommandId.StartSeSequenceMeasurement:
                    return new StartSeSequenceMeasurementCommand(logic, (ITeSeProcessProperties)processProperties, seMeasurementOptions, this);
                case CommandId.CopyLeftFetchFromTable:
                    // The two flags go to the base in its allCurves, bothEars order: the Right
                    // cases set the first flag and the All cases set the second, so
                    // CopyAllRightFetchFromTable passes true, true.
                    return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), false, false);
                case CommandId.CopyAllLeftFetchFromTable:
                    return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), false, true);
                case CommandId.CopyRightFetchFromTable:
                    return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), true, false);
                case CommandId.CopyAllRightFetchFromTable:
                    return new CopyToClipboardCommand(logic, processProperties, SafeCast<CurveId>(command.Argument), true, true);
                case CommandId.CopyOaeSettingsTo:
                    // Argument must be a tuple of the source button index and the target button
                    // indices.
                    return new CopySOAESettingsToCommand(seMeasurementOptions, SafeCast<Tuple<int, int[]>> (command.Argument));
            }
            return base.ProvideCommand(command);
        }
    }

    /// <summary>
    /// Starts one SE measurement for a given curve id; its arguments are fixed at construction, so
    /// each instance describes a single run.
    /// </summary>
    internal class StartSeMeasurementCommand : ICommand
    {
        private readonly IBusinessLogic logic;
        private readonly ITeSeProcessProperties processProperties;
        private readonly SeMeasurementOptions seMeasurementOptions;
        private readonly OaeMeasurementOptions oaeMeasurementOptions;
        private readonly int measureCurveId;

        private readonly bool doProbeFit;


        private SeCommands seCommands;

        internal StartSeMeasurementCommand(IBusinessLogic logic,
            ITeSeProcessProperties processProperties, int measureCurveId,
            SeMeasurementOptions seMeasurementOptions, OaeMeasurementOptions oaeMeasurementOptions, bool doProbeFit,
            SeCommands seCommands)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.measureCurveId = measureCurveId;
            this.seMeasurementOptions = seMeasurementOptions;
            this.oaeMeasurementOptions = oaeMeasurementOptions;
            this.doProbeFit = doProbeFit;
            this.seCommands = seCommands;
        }


        public CommandResponse Execute()
        {
            // Records the ear and curve in the ongoing-measurement fields, and every later step in
            // Execute reads the ear from there rather than from SelectedEar.
            processProperties.SelectedEarForOngoingMeasurement = processProperties.SelectedEar;
            processProperties.SelectedCurveIdForOngoingMeasurement = measureCurveId;

            // Don't use the EAR that was activated when measurement was started, use the current EAR selection instead
            SeMeasurementSetup setup;
            // open 
            if (!logic.OpenForEdit(
                    processProperties.DataType,
                    processProperties.SelectedEarForOngoingMeasurement, false))
            {
                // When the ear cannot be opened with the third argument false, the user is asked.
                // Only a confirmed dialog (true, not false or null) reopens it with that argument
                // true; otherwise Execute returns early and no measurement starts.
                bool? result = new NewActionDialog(processProperties.SelectedEarForOngoingMeasurement).JalvetroShowDialogNonTopMost(ExceptionHandler.Owner);
                if (result.HasValue && result.Value)
                {
                    logic.OpenForEdit(
                        processProperties.DataType,
                        processProperties.SelectedEarForOngoingMeasurement, true);
                }
                else
                {
                    return new CommandResponse(true);
                }
            }

            setup = GetMeasurementSetup(measureCurveId);

            // Selects the measured curve with point index -1 before PrepareForStartMeasurement
            // runs for the same ear and curve.
            processProperties.SetSelectedCurveAndPoint(
                new PointId(measureCurveId, -1,
                    processProperties.SelectedEarForOngoingMeasurement), true);

            processProperties.PrepareForStartMeasurement(
                processProperties.SelectedEarForOngoingMeasurement,
                measureCurveId, false);

            // The setup is built before the measurement starts. Feature tracking runs afterwards,
            // and any exception it throws is caught, so it cannot change the returned response.
            logic.StartSeMeasurement(setup, doProbeFit);
            try
            {
                TrackingAnalyst.Instance.TrackFeature(String.Format("OaeStartMeasurement.{0}",
                    OaeDataType.SOAE));
            }
            catch
            {

            }
            return new CommandResponse(true);
        }

        /// <summary>
        /// Builds the setup from two sources: the general options fetched through GetRemoteObject
        /// and the button config looked up by curve id. Either may be null, and then the fields it
        /// would fill keep the SeMeasurementSetup defaults.
        /// </summary>
        private SeMeasurementSetup GetMeasurementSetup(int measureCurveId)
        {
            SeMeasurementSetup sms = new SeMeasurementSetup();
            ISeButtonConfig button = seMeasurementOptions.SeButtonCollection.GetButtonConfig(measureCurveId);
            IOaeMeasurementOptions options =
                (IOaeMeasurementOptions)
                    oaeMeasurementOptions.GetRemoteObject(ConfigurationId.GeneralMeasuremenOptions, 0);
            if (options != null)
            {
                sms.ArtifactRejectLevel = options.ArtifactRejectLevel;
                sms.StimulusCorrection = options.TeSeStimulusCorrection;
                sms.MaxLevelCorrection = options.TeSeMaxLevelCorrection;
                sms.MeasurementRefreshRate = options.MeasurementRefreshRate;
            }

            //specific SE settings                    
            if (button != null)
            {
                // The click duration comes from options, so it keeps its default when options are missing.
                if (options != null)
                    sms.StimulusDuration = options.ClickDuration;
                sms.Timeout = button.Timeout;
                sms.TimeoutEnabled = button.TimeoutEnabled;
                sms.StimulusLevel = button.Level;
                sms.SweepRate = button.SampleRate;
                sms.Title = button.Title;
                sms.NoOfAcceptedSweeps = 8 * button.AcceptedSweeps / 8;
                sms.MeasurementMode = button.MeasurementMode;
            }

            return sms;
        }
    }

    /// <summary>
    /// Starts a sequence by launching the first active button's measurement. For example, if
    /// buttons 0 and 1 are inactive and button 2 is active, only a StartSeMeasurement for index 2
    /// is issued.
    /// </summary>
    internal class StartSeSequenceMeasurementCommand : ICommand
    {
        private readonly IBusinessLogic logic;
        private readonly ITeSeProcessProperties processProperties;
        private readonly SeMeasurementOptions seMeasurementOptions;
        private readonly Commands commands;

        internal StartSeSequenceMeasurementCommand(IBusinessLogic logic, ITeSeProcessProperties processProperties,
            SeMeasurementOptions seMeasurementOptions, Commands commands)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.seMeasurementOptions = seMeasurementOptions;
            this.commands = commands;
        }


        public CommandResponse Execute()
        {
            TrackingAnalyst.Instance.TrackFeature(String.Format("OaeStartMeasurementSequence.{0}",
                OaeDataType.SOAE));
            // Only indices 0 to 4 are scanned, and the loop stops at the first match. If none is
            // active, IsSequenceRunning is left unchanged and nothing starts.
            for (int i = 0; i < 5; i++)
            {
                if (seMeasurementOptions.SeButtonCollection[i].ActiveInSequence)
                {
                    processProperties.IsSequenceRunning = true;
                    // IsSequenceRunning is set before the measurement command runs. The descriptor
                    // carries the button index and true in its argument slots.
                    commands.Execute(new CommandDescriptor(CommandId.StartSeMeasurement, i, true));
                    break;
                }
            }
            return new CommandResponse(true);
        }
    }


    /// <summary>
    /// Reuses the shared TeSe clipboard command under this namespace, adding no behaviour of its
    /// own.
    /// </summary>
    internal class CopyToClipboardCommand : TeSeCommon.CopyToClipboardCommand
    {
        public CopyToClipboardCommand(IBusinessLogic logic,
          IProcessProperties processProperties, CurveId curveId, bool allCurves, bool bothEars)
            : base(logic, processProperties, curveId, allCurves, bothEars)
        {
        }
    }

    /// <summary>
    /// Copies the config of one source button onto a list of target buttons.
    /// </summary>
    class CopySOAESettingsToCommand : ICommand
    {
        private SeMeasurementOptions seMeasurementOptions;
        private Tuple<int, int[]> copySettings;

        internal CopySOAESettingsToCommand(SeMeasurementOptions seMeasurementOptions, Tuple<int, int[]> copySettings)
        {
            this.copySettings = copySettings;
            this.seMeasurementOptions = seMeasurementOptions;
        }


        public CommandResponse Execute()
        {
            // The source config is read once, and the same object is handed to SetButtonConfig for
            // each target index. An empty target array copies nothing but still tracks the
            // feature.
            SeButtonConfig orgButtonConfig = GetSeButtonConfig(copySettings.Item1);
            for (int i = 0; i < copySettings.Item2.Count(); i++)
            {
                seMeasurementOptions.SeButtonCollection.SetButtonConfig(orgButtonConfig, copySettings.Item2[i]);
            }
            TrackingAnalyst.Instance.TrackFeature(String.Format("OaeCopySettings.{0}",
                OaeDataType.SOAE));
            return new CommandResponse(true);
        }

        private SeButtonConfig GetSeButtonConfig(int buttonIdx)
        {
            //specific SE settings                    
            return seMeasurementOptions.SeButtonCollection.GetButtonConfig(buttonIdx);
        }
    }
}
