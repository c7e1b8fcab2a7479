using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Lays out the view of an element or a container (its DataTemplate from the application's
    /// resources) off screen, at once, so that the flow area, cloneable content and multipage
    /// elements know its size before it is shown.
    /// </summary>
    [RegisterType(typeof(IRenderContainerElement))]
    public class RenderContainerElement : IRenderContainerElement
    {
        public Size RenderElement(IReportElement reportElement)
        {
            return RenderElement(reportElement, double.NaN, double.NaN);
        }

        /// <summary>
        /// A NaN width or height leaves that dimension to the element's content.
        /// </summary>
        public Size RenderElement(IReportElement reportElement, double width, double height)
        {
            var presenter = Render(reportElement, width, height);
            return new Size(presenter.ActualWidth, presenter.ActualHeight);
        }

        /// <summary>
        /// The container takes the size its view is laid out to.
        /// </summary>
        public void RenderElement(IContainerElementViewModel container)
        {
            var presenter = Render(container, double.NaN, double.NaN);
            var viewModel = (ContainerElementViewModel)container;
            viewModel.ActualWidth = presenter.ActualWidth;
            viewModel.ActualHeight = presenter.ActualHeight;
        }

        private static ContentPresenter Render(object content, double width, double height)
        {
            var presenter = new ContentPresenter { Content = content, Width = width, Height = height };
            presenter.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            presenter.Arrange(new Rect(presenter.DesiredSize));
            // Bindings the templates left to the dispatcher are applied, then laid out again.
            presenter.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
            presenter.UpdateLayout();
            return presenter;
        }
    }
}
