/*
 * Implements IContainerElementViewModel, and the IContainerElement members that interface
 * inherits, without any fields or effects. Every method body is empty. Every getter returns a
 * default: false, null, zero or an empty Thickness. Most members are explicit interface
 * implementations and can be reached only through an interface reference. ReArrange and
 * DragCompleted are public instead. Because nothing is stored, calls in any order leave the object
 * as it was.
 */
using System.Windows;
using NorsaVel.WpfMvvm;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Controls.Resizing;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Ensures the contract between <see cref="IContainerElementViewModel"/> and <see cref="IContainerElement"/>.
    /// </summary>
    internal abstract class IContainerElementViewModelContract : IContainerElementViewModel
    {
        #region IContainerElementViewModel members

        /// <summary>
        /// Both the report element and its model are ignored, so nothing is built from them.
        /// </summary>
        void IContainerElementViewModel.Initialize(
            IReportElement reportElement,
            IReportElementModel elementModel)
        {
        }

        /// <summary>
        /// The transaction, the target rectangle and both resize directions are all ignored, so no
        /// size or position changes.
        /// </summary>
        void IContainerElementViewModel.Resize(
            TransactionId transactionId, 
            double x, 
            double y, 
            double width, 
            double height, 
            HorizontalResize hResize, 
            VerticalResize vResize)
        {
        }

        /// <summary>
        /// Declared public rather than explicit, so it can be called on the class itself and not
        /// only through the interface.
        /// </summary>
        public void ReArrange(double x, double y)
        {
        }

        void IContainerElementViewModel.MoveTo(TransactionId transactionId, double x, double y, Size size)
        {
        }

        void IContainerElementViewModel.BeginEdit()
        {
        }

        void IContainerElementViewModel.EndEdit()
        {
        }

        bool IContainerElementViewModel.IsDesignMode
        {
            // Design mode, editability and child status all report false, whatever calls came
            // before.
            get { return false; }
        }

        bool IContainerElementViewModel.IsEditable
        {
            get { return false; }
        }

        bool IContainerElementViewModel.IsChild
        {
            get { return false; }
        }

        IReportElement IContainerElementViewModel.Content
        {
            // There is no wrapped report element, so Content is null.
            get { return null; }
        }

        void IContainerElementViewModel.ActionCompleted(TransactionId transactionId)
        {
        }

        void IContainerElementViewModel.Teardown()
        {
        }

        /// <summary>
        /// Like ReArrange, this is a public member, and its transaction id is ignored.
        /// </summary>
        public void DragCompleted(TransactionId transactionId)
        {
        }

        void IContainerElementViewModel.SetMarginForElement(TransactionId transactionId, Thickness margin)
        {
        }

        void IContainerElementViewModel.SwitchToDesignMode()
        {
        }

        void IContainerElementViewModel.SwitchToPrintMode()
        {
        }

        void IContainerElementViewModel.SetCustomChild(bool value)
        {
        }

        void IContainerElementViewModel.SetPreliminaryMode(bool isPreliminary)
        {
        }

        void IContainerElementViewModel.PrintConditionChanged(IReportPrintCondition condition)
        {
        }

        bool IContainerElementViewModel.IsLayoutElement
        {
            get { return false; }
        }

        #endregion

        #region IContainerElement members

        /// <summary>
        /// The element id is null, and every position, edge and size in this region returns zero,
        /// so the element reads as a point at the origin.
        /// </summary>
        ReportElementId IContainerElement.ElementId
        {
            get { return null; }
        }

        double IContainerElement.X
        {
            get { return 0; }
        }

        double IContainerElement.Y
        {
            get { return 0; }
        }

        double IContainerElement.Top
        {
            get { return 0; }
        }

        double IContainerElement.Left
        {
            get { return 0; }
        }

        double IContainerElement.Right
        {
            get { return 0; }
        }

        double IContainerElement.Bottom
        {
            get { return 0; }
        }

        double IContainerElement.ActualWidth
        {
            get { return 0; }
        }

        double IContainerElement.ActualHeight
        {
            get { return 0; }
        }

        double IContainerElement.Width
        {
            get { return 0; }
        }

        double IContainerElement.Height
        {
            get { return 0; }
        }

        Thickness IContainerElement.Margin
        {
            // A new Thickness has zero on all four sides, which fits the zero sizes above.
            get { return new Thickness();}
        }

        double IContainerElement.Angle
        {
            get { return 0; }
        }

        #endregion

        /// <summary>
        /// Neither a snap service nor modifier-key state is supplied; both getters return null.
        /// </summary>
        ISnapService IContainerElementViewModel.SnapService
        {
            get { return null; }
        }

        IModifierKeys IContainerElementViewModel.ModifierKeys
        {
            get { return null; }
        }

        bool IContainerElementViewModel.TryGetElementPageCoordinates(out Point originalPagePosition)
        {
            // An out parameter must be assigned before returning, so it gets the point (0,0). The
            // false result tells the caller no page position was found.
            originalPagePosition = new Point();
            return false;
        }
    }
}
