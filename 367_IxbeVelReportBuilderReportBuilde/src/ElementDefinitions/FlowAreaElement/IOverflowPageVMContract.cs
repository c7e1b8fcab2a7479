/*
 * Abstract internal class that implements IOverflowPageVM and INumberedPage with placeholder
 * members. Every getter returns zero, a default Thickness or null, the methods do nothing, and the
 * PageNumber setter discards its value. Most interface members are implemented explicitly, while
 * Elements, FlowElements and GetAvailablePageHeight are public members of the class. The protected
 * constructor allows instances only through subclasses.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement
{
    // ReSharper disable once InconsistentNaming
    internal abstract class IOverflowPageVMContract : IOverflowPageVM
    {
        double IOverflowPageVM.PageHeight
        {
            get { return 0d; }
        }

        double IOverflowPageVM.PageWidth
        {
            get { return 0d; }
        }

        Thickness IOverflowPageVM.DefaultFlowElementMargin
        {
            get { return default(Thickness); }
        }

        double IOverflowPageVM.FlowAreaHeight
        {
            get { return 0d; }
        }

        double IOverflowPageVM.FlowAreaWidth
        {
            get { return 0d; }
        }

        public IEnumerable<ReportElementId> Elements
        {
            get { return null; }
        }

        public ReadOnlyObservableCollection<IContainerElementViewModel> FlowElements
        {
            get { return null; }
        }

        void IOverflowPageVM.SetElements(IEnumerable<IContainerElementViewModel> elements)
        {
        }

        public double GetAvailablePageHeight()
        {
            return 0d;
        }

        void IOverflowPageVM.SwitchToDesignMode()
        {
        }

        void IOverflowPageVM.SwitchToPrintMode()
        {
        }

        int INumberedPage.PageNumber
        {
            get { return 0; }
            // The value is discarded, so reading PageNumber after setting it still returns 0.
            set { }
        }

        protected IOverflowPageVMContract()
        {
        }
    }
}
