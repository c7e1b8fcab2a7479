namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// Runs a view model's command with an argument that may arrive before the view model does
    /// (a graph's Loaded event before its DataContext): the argument is kept until a view model is
    /// there, then the command runs once with it.
    /// </summary>
    internal sealed class CommandRunner
    {
        private object _storedArgument;
        private bool _hasStoredArgument;

        public void ExecuteCommandOrStoreArgument(object argument, IHasCommand viewModel)
        {
            if (viewModel == null)
            {
                _storedArgument = argument;
                _hasStoredArgument = true;
                return;
            }

            Execute(viewModel, argument);
        }

        public void PossiblyExecuteCommand(IHasCommand viewModel)
        {
            if (!_hasStoredArgument || viewModel == null)
            {
                return;
            }

            var argument = _storedArgument;
            _storedArgument = null;
            _hasStoredArgument = false;
            Execute(viewModel, argument);
        }

        private static void Execute(IHasCommand viewModel, object argument)
        {
            var command = viewModel.Command;
            if (command != null && command.CanExecute(argument))
            {
                command.Execute(argument);
            }
        }
    }
}
