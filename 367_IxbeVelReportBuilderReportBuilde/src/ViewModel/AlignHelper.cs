using System;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Common.ApplicationConfiguration.Interface;


namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof(IAlignHelper))]
    public class AlignHelper : IAlignHelper, ISingletonInScopeDependency
    {
        private readonly IContainerElementSelectionHandler _selectionHandler;
        private readonly IFlowCoordinator _flowCoordinator;

        public AlignHelper(IContainerElementSelectionHandler selectionHandler, IFlowCoordinator flowCoordinator)
        {
            _selectionHandler = selectionHandler;
            _flowCoordinator = flowCoordinator;
        }

        /// <summary>
        /// Aligning needs a primary selected element outside the flow plus at least one more
        /// selected element outside the flow; elements in the flowing area are positioned by the
        /// flow.
        /// </summary>
        public bool CanAlignSelectedElements()
        {
            //If there is not any selected Element than align is not possible
            if (_selectionHandler.SelectedElement != null
                //If the selected Element is in the flow than align is not possible
                && !_flowCoordinator.IsElementInFlow(_selectionHandler.SelectedElement.ElementId)
                //If there are not any other selected Elements outside the flow than align is not possible
                && _selectionHandler.GetSelectedElements().Where(x => !_flowCoordinator.IsElementInFlow(x.ElementId)).Count() > 1)
            {
                // For example, primary plus one other free element gives a count of 2, which
                // passes; a lone free element gives 1, which fails.
                return true;
            }

            return false;
        }
    }
}
