namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Encapsulates the parameters for a MoveBothCommand.
    /// </summary>
    public class MoveContainerArgs
    {
        public IContainerElementViewModel ContainerViewModel { get; private set; }
        public IReportFixedPageViewModel ReportFixedPageViewModel { get; private set; }

        ///<summary>
        ///  Returns true if the element is going to be moved to a different page.
        ///</summary>
        public bool IsMoveToPage
        {
            // A null page means the element moves within its current page; a non-null page means
            // it moves to that page.
            get { return ReportFixedPageViewModel != null; }
        }

        /// <summary>
        /// The new position is held together with the target page and never changes after
        /// construction.
        /// </summary>
        public double NewX { get; private set; }
        public double NewY { get; private set; }
        
        /// <summary>
        /// Creates a new object of type <see cref="MoveContainerArgs"/>
        /// </summary>
        public MoveContainerArgs(
            IContainerElementViewModel containerViewModel,
            IReportFixedPageViewModel reportFixedPageViewModel, 
            double newX,
            double newY)
        {
            ContainerViewModel = containerViewModel;
            ReportFixedPageViewModel = reportFixedPageViewModel;
            NewX = newX;
            NewY = newY;
        }
    }
}
