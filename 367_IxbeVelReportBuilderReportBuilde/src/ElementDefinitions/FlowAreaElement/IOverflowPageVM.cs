/*
 * Declares a numbered overflow page view model. It exposes page and flow-area sizes and a default
 * element margin. Its flow of container element view models is set as a whole and read back
 * read-only. It switches between design and print mode and reports the page height still
 * available.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement
{
    public interface IOverflowPageVM : IDependency, INumberedPage
    {
        double PageHeight { get; }
        double PageWidth { get; }
        Thickness DefaultFlowElementMargin { get; }
        double FlowAreaHeight { get; }
        double FlowAreaWidth { get; }
        void SetElements(IEnumerable<IContainerElementViewModel> elements);
        void SwitchToDesignMode();
        void SwitchToPrintMode();
        ReadOnlyObservableCollection<IContainerElementViewModel> FlowElements { get; }
        double GetAvailablePageHeight();
    }
}
