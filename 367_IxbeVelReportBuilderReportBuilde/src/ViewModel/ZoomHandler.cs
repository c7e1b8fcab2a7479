/*
 * Holds the zoom state of the report view. ZoomScaleX and ZoomScaleY are the applied scale
 * factors; ZoomSpecific sets both to one factor, and the reset sets them from the display's DIP
 * scales. ContentScale tracks a slider position from 0 to 10, which the commands keep in step with
 * _oldValue. The fit commands compute a factor from the observed viewport and the current
 * document's page size plus padding. Slider moves become scale deltas, and Ctrl with the mouse
 * wheel moves ContentScale in whole steps. Every command reports a Zoom feature use to the
 * tracker.
 */
using System.Windows;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using Microsoft.Expression.Interactivity.Core;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof (IZoomHandler))]
    public class ZoomHandler : ViewModelBase, IZoomHandler
    {
        private readonly IMouseWheelEventArgsParser _mouseWheelEventArgParser;
        private readonly IDIPScaleService _dipScaleService;
        private readonly ICurrentReportDocument _currentDocumentExhibit;
        private readonly ITracking _tracker;

        /// <summary>
        /// Padding added to the page size so that a fitted page leaves room around it.
        /// </summary>
        private const double HORIZONTAL_PADDING_DIP = 80;

        private const double VERTICAL_PADDING_DIP = 50;

        public double ContentScale
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double ZoomScaleX
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        public double ZoomScaleY
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Set from outside to the viewport size. The fit commands read these values, so they must
        /// be current before a fit runs.
        /// </summary>
        public double ObservedViewportWidth
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double ObservedViewportHeight
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public ICommand ZoomResetCommand { get; private set; }
        public ICommand ZoomFitWidthCommand { get; private set; }
        public ICommand ZoomFitPageCommand { get; private set; }
        public ICommand ZoomWithExpanderCommand { get; private set; }
        public ICommand ScrollZoom { get; private set; }
        public ICommand ZoomSliderCommand { get; private set; }

        //could not be stored at current Zoom since that is scaled
        private double _oldValue = 5;


        public ZoomHandler(IMouseWheelEventArgsParser mouseWheelEventArgsParser, IDIPScaleService dipScaleService, ICurrentReportDocument currentReportDocument, ITracking tracker)
        {
            _currentDocumentExhibit = currentReportDocument;
            _mouseWheelEventArgParser = mouseWheelEventArgsParser;
            _dipScaleService = dipScaleService;
            _tracker = tracker;

            ZoomResetCommand = new DelegateCommand(ExecuteZoomResetCommand);
            ZoomFitPageCommand = new DelegateCommand(ExecuteZoomFitPageCommand);
            ZoomFitWidthCommand = new DelegateCommand(ExecuteZoomFitWidthCommand);
            ScrollZoom = new DelegateCommand<MouseWheelEventArgs>(ExecuteMouseWheel);
            ZoomSliderCommand = new ActionCommand(ExecuteZoomSliderCommand);
            ZoomWithExpanderCommand = new DelegateCommand<double>(ExecuteZoomWithExpander);
     
            // Zoom starts at the DIP scale with the slider at 5; the reset also records one Zoom
            // feature use during construction.
            ExecuteZoomResetCommand();
            ContentScale = 5;
        }

        //The width expander will open on top of the report fixed if one
        //is present. Therefore we need to know the size of the expander
        //in order to calculate the correct zoom level.
        private void ExecuteZoomWithExpander(double expanderWidth)
        {
            // Example: a viewport 1200 wide, an expander of 300 and a page width of 794 give (1200
            // - 300) / 874, about 1.03.
            var result = (ObservedViewportWidth - expanderWidth) / (_currentDocumentExhibit.ReportDocument.PageWidth + HORIZONTAL_PADDING_DIP) ;
            ZoomSpecific(result);
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.ReportBasics, Features.Zoom));
        }

        private void ExecuteZoomFitWidthCommand()
        {
            // Example: a viewport of 1200 and a page of 794 give 1200 / 874, about 1.37; the
            // slider position is then set to 7.
            var result = ObservedViewportWidth / (_currentDocumentExhibit.ReportDocument.PageWidth + HORIZONTAL_PADDING_DIP);
            ZoomSpecific(result);
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.ReportBasics, Features.Zoom));
            _oldValue = 7;
            ContentScale = 7;            
        }

        private void ExecuteZoomFitPageCommand()
        {
            var intermediateResult = ObservedViewportHeight / (_currentDocumentExhibit.ReportDocument.PageHeight + VERTICAL_PADDING_DIP);
            var otherResult = ObservedViewportWidth / (_currentDocumentExhibit.ReportDocument.PageWidth + HORIZONTAL_PADDING_DIP);
            // The smaller of the height fit and the width fit is used so the whole page is
            // visible. Example: a 1200 by 900 viewport with a 794 by 1124 page gives 900 / 1174,
            // about 0.77, against 1.37, so 0.77 is used.
            ZoomSpecific(intermediateResult > otherResult ? otherResult : intermediateResult);
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.ReportBasics, Features.Zoom));
            _oldValue = 1;
            ContentScale = 1;
        }

        private void ExecuteZoomResetCommand()
        {                                    
            // Reset takes the DIP scale service values, so X and Y can differ here, unlike after
            // the fit commands.
            ZoomScaleX = _dipScaleService.ScaleX;
            ZoomScaleY = _dipScaleService.ScaleY;
            _oldValue = 5;
            ContentScale = 5;
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.ReportBasics, Features.Zoom));
        }

        private void ExecuteZoomSliderCommand(object obj)
        {
            // Arguments of any other type change nothing but are still tracked.
            var slider = obj as RoutedPropertyChangedEventArgs<double>;
            if (slider != null)
            {
                // Example: moving the slider from 5 to 7 adds (7 - 5) / 6, about 0.33, to
                // ZoomScaleX.
                ZoomAlpha((slider.NewValue - _oldValue)/6d) ; //Slider max and min are 3, and each step is worth one so 6/6 = 1
                _oldValue = slider.NewValue;
            }
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.ReportBasics, Features.Zoom));            
        }

        private void ZoomAlpha(double data)
        {
            // The new factor is based on ZoomScaleX alone and then applied to both axes.
            ZoomSpecific(ZoomScaleX + data);
        }

        //Just two lines, but this way one avoids duplication on every occasion where "zooming" is needed
        private void ZoomSpecific(double factor)
        {
            ZoomScaleX = factor;
            ZoomScaleY = factor;
        }

        private void ExecuteMouseWheel(MouseWheelEventArgs eventArgs)
        {
            var mouseWheelEventResult = _mouseWheelEventArgParser.ParseWheelEvent(eventArgs);

            // Zooms only while Ctrl is held. One full wheel notch (Delta 120) moves ContentScale
            // by 1, and the guard refuses a step that would leave the range 0 to 10. ZoomScaleX
            // and ZoomScaleY are not changed here.
            if (mouseWheelEventResult.IsControlPressed && ContentScale + (mouseWheelEventResult.Delta/120) >= 0 && ContentScale + (mouseWheelEventResult.Delta / 120) <= 10 )
            {
               var deltaValue =  ((double)mouseWheelEventResult.Delta) / 120;

               //This is all that is needed since the values of the slider are not equidistant
               //and thus hard to calculate. However a bit counter intuitive 
               ContentScale = ContentScale + deltaValue;
             }
            // The feature is tracked on every wheel event, whether or not it zoomed.
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.ReportBasics, Features.Zoom));            
        }
    }
}
