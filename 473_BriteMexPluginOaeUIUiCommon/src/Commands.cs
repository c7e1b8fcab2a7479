/*
 * Turns a CommandDescriptor from the UI into a concrete ICommand, runs it, and reports the outcome
 * both on the descriptor and in a CommandResponse. Commands.Execute asks the virtual
 * ProvideCommand factory for a sub command keyed by CommandId. The factory casts Argument, and
 * Argument2 for the settings dialog, to what that command needs, and subclasses can override it to
 * add or replace commands. After the run, the response's Status, ErrorMsg and Cancelled are copied
 * onto the descriptor, and failures that are not cancellations show a warning dialog. Each sub
 * command keeps the references and argument it was built with and acts on them once per Execute
 * call.
 */
namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System;
    using System.Windows;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.Logic.BusinessLogic;
    using BriteMex.Diagnostics;
    using BriteMex.LowLevelUtility;

    /// <summary>
    /// Carries a command id and up to two untyped arguments into Commands.Execute, which writes the
    /// outcome back into Succeeded, ErrorMsg and Cancelled. Succeeded starts false. ErrorMsg and
    /// Cancelled start at their defaults, null and false.
    /// </summary>
    public class CommandDescriptor
    {
        public CommandDescriptor(CommandId commandID)
        {
            this.CommandID = commandID;
            this.Argument = null;
            this.Succeeded = false;
        }

        public CommandDescriptor(CommandId commandID, object argument)
        {
            this.CommandID = commandID;
            this.Argument = argument;
            this.Succeeded = false;
        }

        /// <summary>
        /// Argument2 is read only for LaunchMeasurementSettingsDialog, where it must hold a boxed
        /// Point. The other constructors leave it null.
        /// </summary>
        public CommandDescriptor(CommandId commandID, object argument, object argument2)
        {
            this.CommandID = commandID;
            this.Argument = argument;
            this.Argument2 = argument2;
            this.Succeeded = false;
        }

        public CommandId CommandID { get; private set; }

        public object Argument { get; private set; }

        public object Argument2 { get; private set; }

        public bool Succeeded { get; set; }

        public bool Cancelled { get; set; }

        public string ErrorMsg { get; set; }
    }

    /// <summary>
    /// Status true means success. ReturnValue lets a command hand data back; for example,
    /// LaunchProbeFitDialogCommand stores the dialog's result there. Cancelled stays false unless a
    /// command sets it, and only a cancelled response suppresses the failure warning in Execute.
    /// </summary>
    public class CommandResponse
    {
        public CommandResponse(bool status)
        {
            this.Status = status;
        }

        public CommandResponse(bool status, string errorMsg)
        {
            this.Status = status;
            this.ErrorMsg = errorMsg;
        }

        public string ErrorMsg { get; set; }

        public bool Status { get; set; }
        
        public bool Cancelled { get; set; }

        public object ReturnValue { get; set; }
    }

    public abstract class Commands
    {
        protected IBusinessLogic logic;
        protected IProcessProperties processProperties;
        protected OaeMeasurementOptions oaeMeasurementOptions;

        protected Commands(IBusinessLogic logic, IProcessProperties processProperties, OaeMeasurementOptions oaeMeasurementOptions)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.oaeMeasurementOptions = oaeMeasurementOptions;
        }

        /// <summary>
        /// Returns null when ProvideCommand maps no command to the id, and then leaves the
        /// descriptor untouched with Succeeded still false. Otherwise it returns the sub command's
        /// response, or a failure response built from any exception thrown while running it.
        /// Callers must check for null.
        /// </summary>
        public CommandResponse Execute(CommandDescriptor oaeCommand)
        {
            // ProvideCommand runs outside the try block. An invalid cast of Argument or Argument2
            // therefore propagates to the caller instead of producing a failure response or an
            // exception dialog.
            ICommand subCommand = ProvideCommand(oaeCommand);

            if (subCommand == null)
            {
                return null;
            }

            try
            {
                // Execute the sub command.
                CommandResponse response = subCommand.Execute();

                // Exception handling, allow the caller to determine what to notify the user about using the contents of ErrorMsg.
                oaeCommand.Succeeded = response.Status;
                oaeCommand.ErrorMsg = response.ErrorMsg;
                oaeCommand.Cancelled = response.Cancelled;

                // For example, Status false with Cancelled true shows nothing. Status false with
                // ErrorMsg null shows only the generic line naming the command.
                if (!oaeCommand.Succeeded && !oaeCommand.Cancelled)
                {
                    // Display a message even if no error message is available (given by a message on a higher level).
                    string errorMsg = String.Format("Encountered an error while executing {0} command.\n", oaeCommand.CommandID.ToString());
                    // The generic line ends in a newline, so the command's own ErrorMsg appears on
                    // the next line of the same warning.
                    if (response.ErrorMsg != null)
                    {
                        ExceptionHandler.ShowWarningDialogWpf(errorMsg + response.ErrorMsg);
                    }
                    else
                    {
                        ExceptionHandler.ShowWarningDialogWpf(errorMsg);
                    }
                }

                return response;
            }
            catch (Exception ex)
            {
                // On this path Cancelled on the descriptor is not written and keeps its earlier
                // value. The user sees an exception dialog rather than the warning dialog.
                CommandResponse response = new CommandResponse(false);
                response.ErrorMsg = ex.Message;
                oaeCommand.Succeeded = false;
                oaeCommand.ErrorMsg = ex.Message;
                ExceptionHandler.ShowExceptionDialog(ex, true);
                return response;
            }
        }

        /// <summary> Casts an object.</summary>
        protected T SafeCast<T>(object value)
        {
            // The is-test accepts only the exact runtime type or a derived or implemented type,
            // with no numeric conversion. A boxed int passes SafeCast<int>, but a boxed long
            // fails. On a null value the test fails and value.GetType() throws
            // NullReferenceException rather than the InvalidCastException.
            if (value is T)
            {
                return (T)value;
            }

            throw new InvalidCastException("The supplied value is not of type: " + value.GetType().ToString());
        }

        /// <summary>
        /// Maps each id to a new sub command, casting the untyped arguments as each constructor
        /// needs. Some cases go through SafeCast and others use a direct cast, and both throw when
        /// the argument has the wrong type.
        /// </summary>
        protected virtual ICommand ProvideCommand(CommandDescriptor command)
        {
            switch (command.CommandID)
            {
                case CommandId.AbortOperation:
                    return new AbortOperationCommand(logic, processProperties);
                case CommandId.StopMeasurement:
                    return new StopMeasurementCommand(logic, processProperties);
                case CommandId.PauseMeasurement:
                    return new PauseMeasurementCommand(logic, processProperties);
                case CommandId.ResumeMeasurement:
                    return new ResumeMeasurementCommand(logic, processProperties, SafeCast<int>(command.Argument));
                case CommandId.SaveCurrentCurve:
                    return new SaveCurrentCurveCommand(logic, processProperties);
                case CommandId.LaunchProbeFitDialog:
                    return new LaunchProbeFitDialogCommand(logic, processProperties, SafeCast<ProbeFitLaunchContext>(command.Argument));
                case CommandId.LaunchAdvancedFrequencySelectionDialog:
                    return new LaunchAdvancedFrequencySelectionDialogCommand(logic, processProperties, SafeCast<int>(command.Argument));
                case CommandId.SetHistoricalDataDialogVisibility:
                    return new SetHistoricalDataDialogVisibilityCommand(logic, processProperties);
                case CommandId.LaunchMeasurementSettingsDialog:
                    // Argument is passed through uncast as the dialog's data context, while
                    // Argument2 is unboxed to a Point.
                    return new LaunchMeasurementSettingsDialogCommand(processProperties, command.Argument, (Point)command.Argument2);

                case CommandId.ViewLeftEar:
                    return new ViewEarCommand(processProperties, Ear.Left);
                case CommandId.ViewRightEar:
                    return new ViewEarCommand(processProperties, Ear.Right);
                case CommandId.ViewEarBinaural:
                    return new ViewBinauralCommand(processProperties);
              
                case CommandId.DeleteCurve:
                    return new DeleteCurveCommand(logic, (CurveId)command.Argument);
                case CommandId.DeleteAllCurves:
                    return new DeleteAllCurvesCommand(logic, (CurveId)command.Argument);
                // The argument must be a CurveId, but the chosen constructor keeps only its
                // DataType.
                case CommandId.SwapEarData:
                    return new SwapEarDataCommand(logic, (CurveId)command.Argument);

                case CommandId.OverlaySelectionCommand:
                    // Tuple casts need the exact generic type. A Tuple<string, bool?> is not a
                    // Tuple<object, bool?>, so that cast throws InvalidCastException.
                    return new OverlaySelectionCommand(logic, processProperties, (Tuple<object, bool?>)command.Argument);
                case CommandId.GetActionsCommand:
                    return new GetActionsCommand(logic, processProperties, SafeCast<DateTime>(command.Argument));
                case CommandId.SetHistoricalCurveVisibilityCommand:
                    return new SetHistoricalCurveVisibilityCommand(logic, processProperties, (Tuple<HistoricalCurveId, bool?>)command.Argument);
                case CommandId.SetActionSummaryExpandedCommand:
                    return new SetActionSummaryExpandedCommand(logic, processProperties, (Tuple<DateTime, bool?>)command.Argument);
                case CommandId.SelectHistoricalCurveCommand:
                    return new SelectHistoricalCurveCommand(logic, processProperties, (Tuple<HistoricalCurveId, bool?>)command.Argument);

                case CommandId.NewDataSetLeft:
                    return new NewDataSetCommand(logic, processProperties, Ear.Left);
                case CommandId.NewDataSetRight:
                    return new NewDataSetCommand(logic, processProperties, Ear.Right);

                case CommandId.HelpAboutDeviceCommand:
                    return new HelpAboutDeviceCommand(logic, processProperties);

                case CommandId.SetCurveCommentsCommand:
                    return new SetCurveCommentsCommand(logic, processProperties, (Tuple<Ear, int, string>)command.Argument);

                // An unmapped id yields null, which makes Execute return null.
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Ends any running sequence, asks the logic to abort the current operation, and always reports
    /// success.
    /// </summary>
    internal class AbortOperationCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;

        internal AbortOperationCommand(IBusinessLogic logic, IProcessProperties processProperties)
        {
            this.logic = logic;
            this.processProperties = processProperties;
        }

        public CommandResponse Execute()
        {
            // The sequence flag is cleared before the logic call, so it is already false even if
            // AbortOperation throws and Execute catches the exception.
            if (processProperties.IsSequenceRunning)
            {
                // Stop the sequence
                processProperties.IsSequenceRunning = false;
            }

            logic.AbortOperation();

            return new CommandResponse(true);
        }
    }

    /// <summary>
    /// Same pattern as the abort command, but calls StopMeasurement. The sequence flag is cleared
    /// first and success is always reported.
    /// </summary>
    internal class StopMeasurementCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;

        internal StopMeasurementCommand(IBusinessLogic logic, IProcessProperties processProperties)
        {
            this.logic = logic;
            this.processProperties = processProperties;
        }

        public CommandResponse Execute()
        {
            if (processProperties.IsSequenceRunning)
            {
                // Stop the sequence
                processProperties.IsSequenceRunning = false;
            }

            logic.StopMeasurement();

            return new CommandResponse(true);
        }
    }

    internal class PauseMeasurementCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;

        internal PauseMeasurementCommand(IBusinessLogic logic, IProcessProperties processProperties)
        {
            this.logic = logic;
            this.processProperties = processProperties;
        }

        /// <summary>
        /// Unlike stop and abort, pausing leaves IsSequenceRunning as it is. The tracked feature
        /// name appends the current data type.
        /// </summary>
        public CommandResponse Execute()
        {
            logic.PauseMeasurement();
            TrackingAnalyst.Instance.TrackFeature(String.Format("OaePauseMeasurement.{0}", processProperties.DataType));

            return new CommandResponse(true);
        }
    }

    /// <summary>
    /// Resumes at the index that ProvideCommand unboxed from Argument with SafeCast&lt;int&gt;. It
    /// always reports success.
    /// </summary>
    internal class ResumeMeasurementCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;
        int index;

        internal ResumeMeasurementCommand(IBusinessLogic logic, IProcessProperties processProperties, int index)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.index = index;
        }

        public CommandResponse Execute()
        {
            logic.ResumeMeasurement(index);

            return new CommandResponse(true);
        }
    }

    internal class SaveCurrentCurveCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;

        internal SaveCurrentCurveCommand(IBusinessLogic logic, IProcessProperties processProperties)
        {
            this.logic = logic;
            this.processProperties = processProperties;
        }

        /// <summary>
        /// A selected curve id of -1 means no curve is selected. The command then returns Status
        /// false with no ErrorMsg, so Execute shows only its generic warning for SaveCurrentCurve.
        /// Otherwise the saved curve is identified by the current data type, ear and selected curve
        /// id.
        /// </summary>
        public CommandResponse Execute()
        {
            if (processProperties.SelectedCurveIdForOngoingMeasurement != -1)
            {
                logic.SaveCurrentCurve(new CurveId(processProperties.DataType, processProperties.SelectedEarForOngoingMeasurement, processProperties.SelectedCurveIdForOngoingMeasurement));
                return new CommandResponse(true);
            }

            return new CommandResponse(false);
        }
    }

    internal class DeleteCurveCommand : ICommand
    {
        IBusinessLogic logic;
        CurveId curveId;

        internal DeleteCurveCommand(IBusinessLogic logic, CurveId curveId)
        {
            this.logic = logic;
            this.curveId = curveId;
        }

        /// <summary>
        /// The deletion runs before tracking, so the feature is recorded only when DeleteCurve
        /// returns without throwing.
        /// </summary>
        public CommandResponse Execute()
        {
            logic.DeleteCurve(curveId);
            TrackingAnalyst.Instance.TrackFeature(String.Format("OaeDeleteCurve.{0}", curveId.DataType));

            return new CommandResponse(true);
        }
    }

    internal class DeleteAllCurvesCommand : ICommand
    {
        IBusinessLogic logic;
        CurveId curveId;

        internal DeleteAllCurvesCommand(IBusinessLogic logic, CurveId curveId)
        {
            this.logic = logic;
            this.curveId = curveId;
        }

        /// <summary>
        /// Only the DataType and Ear of the CurveId are read. Every curve of that type on that ear
        /// is removed, whatever curve number the id holds.
        /// </summary>
        public CommandResponse Execute()
        {
            logic.DeleteAllCurves(curveId.DataType, curveId.Ear);
            TrackingAnalyst.Instance.TrackFeature(String.Format("OaeDeleteAllCurves.{0}", curveId.DataType));

            return new CommandResponse(true);
        }
    }

    internal class SwapEarDataCommand : ICommand
    {
        IBusinessLogic logic;
        OaeDataType dataType;

        internal SwapEarDataCommand(IBusinessLogic logic, OaeDataType dataType)
        {
            this.logic = logic;
            this.dataType = dataType;
        }

        internal SwapEarDataCommand(IBusinessLogic logic, CurveId curveId)
            : this(logic, curveId.DataType)
        {
        }

        /// <summary>
        /// The tracking call comes before the swap, so it is recorded even when the swap fails. The
        /// swap result alone decides which dialogs appear, and the response is always a success.
        /// </summary>
        public CommandResponse Execute()
        {
            TrackingAnalyst.Instance.TrackFeature(String.Format("OaeSwapEarData.{0}", dataType));

            EarSwapResult dataTypeEntryStatus = logic.SwapEarData(dataType);

            // Handle display of dialogs for the cases where there are issues with writing the new data to the right subject files.
            switch (dataTypeEntryStatus)
            {
                // A failure on exactly one ear offers a new data collection for that ear through
                // NewActionDialog. If the user accepts and the ear opens for editing, the swap is
                // retried once.
                case EarSwapResult.LeftFailed:
                case EarSwapResult.RightFailed:
                    Ear failedEar = (dataTypeEntryStatus == EarSwapResult.LeftFailed) ? Ear.Left : Ear.Right;

                    // Old 'oops' data need to be cleared by executing a new data collection.
                    bool? dialogResult = new NewActionDialog(failedEar).JalvetroShowDialogNonTopMost();
                    // The dialog result is nullable and only true proceeds. False or null skips
                    // the retry with no message. Because of the short-circuit, OpenForEdit is
                    // called only after the user confirms.
                    if (dialogResult == true && logic.OpenForEdit(dataType, failedEar, true))
                    {
                        dataTypeEntryStatus = logic.SwapEarData(dataType);
                        // If the retry also fails, the warning names the ear or ears still
                        // failing. Any result other than one single-ear failure is reported as
                        // both ears.
                        if (dataTypeEntryStatus != EarSwapResult.Success)
                        {
                            string leftEarsMsg = StringResources.strSwapOperationFailed;

                            string replacement;
                            switch (dataTypeEntryStatus)
                            {
                                case EarSwapResult.RightFailed:
                                    replacement = StringResources.strRight;
                                    break;
                                case EarSwapResult.LeftFailed:
                                    replacement = StringResources.strLeft;
                                    break;
                                default:
                                    replacement = StringResources.strLeftAndRight;
                                    break;
                            }

                            BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialogWpf(string.Format(leftEarsMsg, replacement));
                        }
                    }
                    break;

                // In C#, the position of a case label does not affect matching. Any result other
                // than Success, LeftFailed or RightFailed shows the write-protected message for
                // both ears.
                default:
                    BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialogWpf(StringResources.strDataBothEarsWriteProtected);
                    break;

                case EarSwapResult.Success:
                    break;
            }

            // Because this always reports success, Execute adds no generic warning for swap
            // problems. They are reported only through the dialogs above.
            return new CommandResponse(true);
        }
    }

    internal class LaunchAdvancedFrequencySelectionDialogCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;
        int idx;

        internal LaunchAdvancedFrequencySelectionDialogCommand(IBusinessLogic logic, IProcessProperties processProperties, int idx)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.idx = idx;
        }

        /// <summary>
        /// The index received from Argument is handed straight to the process properties, which
        /// open the dialog. Success is always reported.
        /// </summary>
        public CommandResponse Execute()
        {
            processProperties.LaunchAdvancedFrequencySelectionDialog(idx);

            return new CommandResponse(true);
        }
    }

    internal class LaunchMeasurementSettingsDialogCommand : ICommand
    {
        IProcessProperties processProperties;
        object dataContext;
        Point screenPosition;

        internal LaunchMeasurementSettingsDialogCommand(IProcessProperties processProperties, object dataContext, Point screenPosition)
        {
            this.processProperties = processProperties;
            this.dataContext = dataContext;
            this.screenPosition = screenPosition;
        }

        /// <summary>
        /// Forwards the untyped data context and the screen position to the process properties.
        /// This command is built without the business logic.
        /// </summary>
        public CommandResponse Execute()
        {
            processProperties.LaunchMeasurementSettingsDialog(dataContext, screenPosition);

            return new CommandResponse(true);
        }
    }

    internal class LaunchProbeFitDialogCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;
        ProbeFitLaunchContext launchContext;

        internal LaunchProbeFitDialogCommand(IBusinessLogic logic, IProcessProperties processProperties, ProbeFitLaunchContext launchContext)
        {
            this.logic = logic;
            this.processProperties = processProperties;
            this.launchContext = launchContext;
        }

        /// <summary>
        /// The response always has Status true. ReturnValue carries whatever LaunchProbeFitDialog
        /// returns, so the caller reads the dialog's outcome from the response rather than from
        /// Status.
        /// </summary>
        public CommandResponse Execute()
        {
            TrackingAnalyst.Instance.TrackFeature(String.Format("OaeLaunchProbeFitDialog.{0}", processProperties.DataType));

            CommandResponse ret = new CommandResponse(true);
            ret.ReturnValue = processProperties.LaunchProbeFitDialog(launchContext);

            return ret;
        }
    }

    internal class SetHistoricalDataDialogVisibilityCommand : ICommand
    {
        IBusinessLogic logic;
        IProcessProperties processProperties;

        internal SetHistoricalDataDialogVisibilityCommand(IBusinessLogic logic, IProcessProperties processProperties)
        {
            this.logic = logic;
            this.processProperties = processProperties;
        }

        /// <summary>
        /// Shows the historical data dialog, then tracks the feature with the current data type,
        /// and always reports success.
        /// </summary>
        public CommandResponse Execute()
        {
            processProperties.SetHistoricalDataDialogVisible();
            TrackingAnalyst.Instance.TrackFeature(String.Format("OaeHistoricalData.{0}", processProperties.DataType));

            return new CommandResponse(true);
        }
    }
}
