using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    using System.Windows;
    using System.Windows.Input;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

    /// <summary>
    /// Each Execute method raises its routed command from the target element, so a handler bound on
    /// an ancestor receives it. If nothing handles it, nothing happens.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class ReportInteractionCommands
    {
        public static readonly RoutedCommand DragStartingCommand = new RoutedCommand();
        public static readonly RoutedCommand DragCompletedCommand = new RoutedCommand();
        public static readonly RoutedCommand DragDeltaCommand = new RoutedCommand();
        public static readonly RoutedCommand QuickAddCommand = new RoutedCommand();
        public static readonly RoutedCommand AddStartingCommand = new RoutedCommand();
        public static readonly RoutedCommand AddCompletedCommand = new RoutedCommand();
        public static readonly RoutedCommand AddDeltaCommand = new RoutedCommand();
        /// <summary>
        /// executes the propagation of a starting drag and drop operation to the report builder.
        /// </summary>
        /// <param name="target"></param>
        public static void ExecuteDragStartingCommand(UIElement target)
        {
            DragStartingCommand.Execute(null, target);
        }


        /// <summary>
        /// executes the propagation of a completed drag and drop operation to the report builder.
        /// </summary>
        /// <param name="success">
        /// indicates the success of the operation.
        /// </param>
        /// <param name="target"></param>
        public static void ExecuteDragCompletedCommand(bool success, UIElement target)
        {
            DragCompletedCommand.Execute(success, target);
        }

        /// <summary>
        /// executes the propagation of a drag and drop operation progress to the report builder.
        /// </summary>
        /// <param name="x">coordinate on x axis of maximised parent window.</param>
        /// <param name="y">coordinate on y axis of maximised parent window.</param>
        /// <param name="target"></param>
        public static void ExecuteDragDeltaCommand(double x, double y, UIElement target)
        {
            DragDeltaCommand.Execute(new DragDeltaParameter(x, y), target);
        }

        /// <summary>
        /// This overload shares its name with the drag variant but raises QuickAddCommand with the
        /// definition as parameter.
        /// </summary>
        public static void ExecuteDragStartingCommand(ReportElementDefinition definition, UIElement target)
        {
            QuickAddCommand.Execute(definition, target);
        }

        /// <summary>
        /// executes the propagation of a starting drag and drop operation to the report builder.
        /// </summary>
        /// <param name="previewVM"> The view model of the preview report container the task was initiatied from</param>
        /// <param name="target"></param>
        public static void ExecuteAddStartingCommand(object previewVM, UIElement target)
        {
            AddStartingCommand.Execute(previewVM, target);
        }


        /// <summary>
        /// executes the propagation of a completed drag and drop operation to the report builder.
        /// </summary>
        /// <param name="success">
        /// indicates the success of the operation.
        /// </param>
        /// <param name="target"></param>
        public static void ExecuteAddCompletedCommand(bool success, UIElement target)
        {
            AddCompletedCommand.Execute(success, target);
        }

        /// <summary>
        /// executes the propagation of a drag and drop operation progress to the report builder.
        /// </summary>
        /// <param name="x">coordinate on x axis of maximised parent window.</param>
        /// <param name="y">coordinate on y axis of maximised parent window.</param>
        /// <param name="target"></param>
        public static void ExecuteAddDeltaCommand(double x, double y, UIElement target)
        {
            AddDeltaCommand.Execute(new DragDeltaParameter(x, y), target);
        }
    }
}
