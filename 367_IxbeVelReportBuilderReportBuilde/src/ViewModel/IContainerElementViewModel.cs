/*
 * Declares the view model of one element placed on a page. Initialize gives it its report element
 * and domain model; after that it is moved, resized, re-margined and dragged, and each geometry
 * change takes a TransactionId. It switches between design, print and preliminary modes, and
 * Teardown ends its life.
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
    public interface IContainerElementViewModel : IDependency, IContainerElement
    {
        void Initialize(IReportElement reportElement, IReportElementModel elementModel);
        /// <summary>
        /// hResize and vResize say which way the resize acts; the new position and size arrive as
        /// x, y, width and height under the caller's transaction.
        /// </summary>
        void Resize(TransactionId transactionId, double x, double y, double width, double height, HorizontalResize hResize, VerticalResize vResize);
        void MoveTo(TransactionId transactionId, double x, double y, Size size);
        void BeginEdit();
        void EndEdit();
        bool IsDesignMode { get; }
        bool IsEditable { get; }
        bool IsChild { get; }
        IReportElement Content { get; }
        /// <summary>
        /// Takes a TransactionId, like the moves, resizes and margin changes above, so a completed
        /// action can be tied to the changes made under that id.
        /// </summary>
        void ActionCompleted(TransactionId transactionId);
        void Teardown();
        void SetMarginForElement(TransactionId transactionId, Thickness margin);
        void SwitchToDesignMode();
        void SwitchToPrintMode();
        void SetCustomChild(bool value);
        void SetPreliminaryMode(bool isPreliminary);
        void PrintConditionChanged(IReportPrintCondition condition);
        bool IsLayoutElement { get; }
        ISnapService SnapService { get; }
        IModifierKeys ModifierKeys { get; }
        /// <summary>
        /// Follows the Try pattern: the element's position on the page comes back through the out
        /// parameter.
        /// </summary>
        bool TryGetElementPageCoordinates(out Point originalPagePosition);
        void ReArrange(double x, double y);
        void DragCompleted(TransactionId transactionId);
    }
}
