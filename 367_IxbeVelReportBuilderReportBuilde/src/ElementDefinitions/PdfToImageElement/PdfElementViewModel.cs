/*
 * Shows a PDF file as a multipage report element by turning each page into a 260 by 260 bitmap.
 * When the settings name a file, UpdateData clears the old pages and converts the file through the
 * PDF processor. Page one becomes this element's CurrentItem, and every further page is wrapped in
 * a child view model whose Parent points back here. After each load attempt, successful or not, a
 * MultiPageDataUpdatedEvent carrying InstanceId is sent through the messenger. Dispose clears the
 * page images of this element and its children, unregisters from the messenger and forces a
 * garbage collection.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Controls;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using IxbeVel.Common.SpirePdfWrapper.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PdfToImageElement
{
    [GenerateLangText("Name", "PDF Element")]
    [RegisterType(typeof(IPdfElementViewModel))]
    [RegisterResource("ElementDefinitions/PdfToImageElement/Resources.xaml")]
    public class PdfElementViewModel : ViewModelBase, IPdfElementViewModel
    {
        public const string PDF_SETTING_KEY = "IMAGEBYTES";
        /// <summary>
        /// Setting key for the PDF path; the definition provider writes and edits the same literal
        /// "FilePath".
        /// </summary>
        public const string PDF_PATH = "FilePath";

        #region [Declarations]

        private readonly ILogger                _logger;
        private readonly IGUIMessenger          _messenger;
        private readonly IPdfProcessor          _pdfProcessor;

        [ExcludeFromCodeCoverage]
        private
        static class Lang {
            public static string Name                    () { return _rm.GetString("Name")                   ?? throw new System.InvalidOperationException("Could not find string resource with key: Name"); }
            private
            static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PdfToImageElement.PdfElementViewModel", typeof(PdfElementViewModel).Assembly);
        }

        #endregion [Declarations]

        public ImageElement CurrentItem 
        {
            get => GetValue<ImageElement>();
            private set => SetValue(value);
        }

        public PdfElementViewModel(ILogger logger, IPdfProcessor pdfProcessor, IGUIMessenger messenger)
        {
            _logger = logger;
            _pdfProcessor = pdfProcessor;
            _messenger = messenger;
            InstanceId = Guid.NewGuid();
            Children = new ObservableCollection<IMultipageReportElement>();
        }

        // This constructor must exist so CreateChildElement compiles.
        private PdfElementViewModel() { }

        #region [ReportElement Members]

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// An empty or missing path leaves the current pages as they are. Otherwise the conversion
        /// runs inside a WaitCursor scope until it returns.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            var pdfPath = settings.GetStringSetting(PDF_PATH);
            if (!string.IsNullOrEmpty(pdfPath))
            {
                using (new WaitCursor())
                {
                    UpdateData(pdfPath);
                }
            }
        }

        [ExcludeFromCodeCoverage]
        private void UpdateData(string pdfFullName)
        {
            var width = 260;
            var height = 260;

            // Old pages are dropped before converting, so a failed conversion leaves the element
            // with no pages rather than stale ones.
            CurrentItem = null;
            Children.Clear();

            var pdfPages = _pdfProcessor.ConvertToImages(pdfFullName, width, height);

            if (pdfPages != null)
            {
                // For a three-page file, index 0 becomes CurrentItem and indexes 1 and 2 become
                // two children, in page order.
                for (var i = 0; i < pdfPages.Count; i++)
                {
                    var currImage = new ImageElement(pdfPages[i]);
                    if (i == 0)
                    {
                        CurrentItem = currImage;
                        // The element holding page one is the top of the hierarchy, so it has no
                        // parent.
                        Parent = null;
                    }
                    else
                    {
                        var currChild = CreateChildElement(currImage);
                        Children.Add(currChild);
                    }
                }
            }
            else
            {
                _logger.WriteError("Pdf Could not be converted to Image element");
            }

            _messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
        }

        /// <summary>
        /// Children are built through the private constructor, so they get no logger, processor,
        /// messenger, Children collection or new InstanceId. Only Parent and CurrentItem are set.
        /// </summary>
        private PdfElementViewModel CreateChildElement(ImageElement imageElement)
        {
            return new PdfElementViewModel
            {
                Parent = this,
                CurrentItem = imageElement
            };
        }

        public void Resize(double width, double height)
        {
        }

        #endregion [ReportElement Members]

        #region [IMultipageReportElement Members]

        public Guid InstanceId { get; private set; }

        /// <summary>
        /// The size properties all return NaN, so this element reports no minimum or original size.
        /// </summary>
        public double MinWidth
        {
            get { return Double.NaN; }
        }

        public double MinHeight
        {
            get { return Double.NaN; }
        }

        public double OriginalWidth
        {
            get { return Double.NaN; }
        }

        public double OriginalHeight
        {
            get { return Double.NaN; }
        }

        public string DisplayName
        {
            get { return Lang.Name(); }
        }

        public double ActualHeight
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public IMultipageReportElement Parent { get; private set; }
        public ICollection<IMultipageReportElement> Children { get; private set; }

        #endregion [IMultipageReportElement Members]

        /// <summary>
        /// Children are cleared only when this element has a page of its own. Each child is cast to
        /// PdfElementViewModel, which holds because UpdateData adds only that type.
        /// </summary>
        public void Dispose()
        {
            if (this.CurrentItem != null)
            {
                if (this.Children != null && this.Children.Count > 0)
                {
                    foreach (var child in this.Children.Cast<PdfElementViewModel>())
                    {
                        child.CurrentItem.Clear();
                    }
                    this.Children.Clear();
                }
                this.CurrentItem.Clear();
            }
            //Unregister from messenger
            _messenger.Unregister(this);
            //Clear memory
            GC.Collect();
            // Collecting, waiting for finalizers and then collecting again lets objects released
            // by finalizers in the first pass be reclaimed in the second.
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}
