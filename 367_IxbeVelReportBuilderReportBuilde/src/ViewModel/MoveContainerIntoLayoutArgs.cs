/*
 * Carries two view models for a move into a layout: the element being moved and the container
 * given as its destination. Both are set once in the constructor and are read-only afterwards.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Encapsulates the parameters for a MoveContainerIntoCommand
    /// </summary>
    public class MoveContainerIntoLayoutArgs
    {
        public IContainerElementViewModel ContainerViewModel { get; private set; }
        public IContainerElementViewModel LayoutContainer { get; private set; }
        public MoveContainerIntoLayoutArgs(IContainerElementViewModel containerViewModel, IContainerElementViewModel containingContainerViewModel)
        {
            ContainerViewModel = containerViewModel;
            // The constructor's containingContainerViewModel argument is what LayoutContainer
            // later returns.
            LayoutContainer = containingContainerViewModel;
        }
    }
}
