/*
 * Shows an image taken from the current element's data as a report element. The constructor loads
 * an embedded sample picture for design mode, then subscribes through ViewModelUpdater to change
 * events on the data model selected in ICurrentElementDataController. Each such event, and each
 * switch to print mode, decodes ElementData.ImageContent into a frozen bitmap. The first
 * successful decode that finds Width and Height both still NaN sizes the element to the image.
 * Later images only update OriginalWidth and OriginalHeight. Missing or undecodable data clears
 * ImageContent but leaves the sizes as they were.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using IxbeVel.OTObaseElements.Model.Interface;
using IxbeVel.OTObaseElements.Presentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.OTObaseElements.Presentation.ViewModel.CustomUserImage
{
    [GenerateLangText("DisplayName", "Custom User Image")]
    [RegisterType(typeof(ICustomUserImageViewModel))]
    [RegisterResource("ViewModel\\CustomUserImage\\Resources.xaml")]
    public class CustomUserImageViewModel : ViewModelBase, ICustomUserImageViewModel
    {
        /// <summary>
        /// Source of ElementData; also the controller whose selected model the updater watches.
        /// </summary>
        private readonly ICurrentElementDataController _currentController;
        /// <summary>
        /// Holds the change subscription created in the constructor for the life of this view
        /// model.
        /// </summary>
        private ViewModelUpdater _viewModelUpdater;

        public Guid InstanceId { get; private set; }
        public double MinWidth { get; private set; }
        public double MinHeight { get; private set; }
        /// <summary>
        /// NaN until an image has been decoded; afterwards the size of the last decoded image.
        /// </summary>
        public double OriginalWidth { get; private set; }
        public double OriginalHeight { get; private set; }

        /// <summary>
        /// NaN means "not sized yet"; only while Width and Height are both NaN may
        /// SetSizeToImageSize run.
        /// </summary>
        public double Width
        {
            get { return GetValue<double>("Width"); }
            private set { SetValue("Width", value); }
        }

        public double Height
        {
            get { return GetValue<double>("Height"); }
            private set { SetValue("Height", value); }
        }

        public string DisplayName { get { return Lang.DisplayName(); } }

        public ImageSource ImageContent
        {
            get { return GetValue<ImageSource>("ImageContent"); }
            private set { SetValue("ImageContent", value); }
        }

        public CustomUserImageViewModel(ICurrentElementDataController controller, IGUIMessenger messenger)
        {
            // All sizes must be NaN before SwitchToDesignMode runs; with their default of 0 the
            // sample image could never set the element's size.
            InstanceId = Guid.NewGuid();
            OriginalHeight = Double.NaN;
            OriginalWidth = Double.NaN;
            Width = Double.NaN;
            Height = Double.NaN;

            _currentController = controller;
            SwitchToDesignMode();

            // No update is triggered here, so the sample image stays shown until a change event
            // arrives or SwitchToPrintMode is called.
            _viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ElementId>(HandleCurrentElementsDataChangedEvent, _currentController);
        }

        /// <summary>
        /// Ignores the event's content and rereads the data from the controller.
        /// </summary>
        private void HandleCurrentElementsDataChangedEvent(EventBase<ElementId> ev)
        {
            UpdateData();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Left empty: this element keeps nothing in its settings.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
        }

        private void UpdateData()
        {
            // Null when nothing is selected or the selected data has no image.
            var customUserImage = _currentController.ElementData?.ImageContent;
            if (customUserImage == null)
            {
                ImageContent = null;
                return;
            }

            var bitmap = CreateBitmap(customUserImage);
            if (bitmap == null)
            {
                ImageContent = null;
                return;
            }

            ImageContent = bitmap;
            // ImageSource.Width and Height are in device-independent units, so they depend on the
            // image's DPI; e.g. a 192-pixel-wide image stored at 192 DPI gives 96.
            OriginalWidth = ImageContent.Width;
            OriginalHeight = ImageContent.Height;
            
            // Both axes must be NaN; once the element has a size, new images keep it.
            if (ImageContent != null && double.IsNaN(Width) && double.IsNaN(Height))
            {
                this.SetSizeToImageSize();
            }
        }

        private void SetSizeToImageSize()
        {
            if (ImageContent == null)
            {
                return;
            }

            Width = OriginalWidth;
            Height = OriginalHeight;
        }

        /// <summary>
        /// OnLoad decodes all pixels during EndInit, so the bitmap no longer needs the stream, and
        /// Freeze makes it read-only and usable from other threads. Any exception, whether from a
        /// null array or unreadable bytes, yields null.
        /// </summary>
        private static BitmapImage CreateBitmap(byte[] imageData)
        {
            BitmapImage returnValue;
            try
            {
                returnValue = new BitmapImage();
                returnValue.BeginInit();
                var stream = new MemoryStream(imageData);
                returnValue.StreamSource = stream;
                returnValue.CacheOption = BitmapCacheOption.OnLoad;
                returnValue.EndInit();
                returnValue.Freeze();
            }
            catch (System.Exception)
            {
                returnValue = null;
            }
            return returnValue;
        }

        private void SetDefaultImageForDesignTimeOnly()
        {
            // Name of the embedded sample image; if it is absent, the method returns and leaves
            // ImageContent unset.
            const string resourcePath = "IxbeVel.OTObaseElements.Presentation.ViewModel.CustomUserImage.Test.PNG";
            
            var customUserImage = GetResourceAsByteArray(resourcePath);
            if (customUserImage == null)
            {
                return;
            }

            var bitmap = CreateBitmap(customUserImage);
            if (bitmap == null)
            {
                return;
            }

            ImageContent = bitmap;
            OriginalWidth = ImageContent.Width;
            OriginalHeight = ImageContent.Height;
            
            if (ImageContent != null && double.IsNaN(Width) && double.IsNaN(Height))
            {
                this.SetSizeToImageSize();
            }
        }

        /// <summary>
        /// Allocates a buffer of the stream's full Length and fills it with one Read call; returns
        /// null when no manifest resource has that name.
        /// </summary>
        public static byte[] GetResourceAsByteArray(string filename)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(filename))
            {
                if (stream == null)
                {
                    return null;
                }

                var rawData = new byte[stream.Length];
                stream.Read(rawData, 0, rawData.Length);

                return rawData;
            }
        }

        /// <summary>
        /// Reloads the sample image, replacing any real image. The size is kept unless it is still
        /// NaN.
        /// </summary>
        public void SwitchToDesignMode()
        {
            SetDefaultImageForDesignTimeOnly();
        }

        /// <summary>
        /// Rereads the current element data, so the printed image reflects the selection at this
        /// point.
        /// </summary>
        public void SwitchToPrintMode()
        {
            UpdateData();
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Base name must match the embedded resource set, or DisplayName cannot be resolved.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.OTObaseElements.Presentation.ViewModel.CustomUserImage.CustomUserImageViewModel", typeof(CustomUserImageViewModel).Assembly);

            public static string DisplayName()
            {
                return GetText("DisplayName");
            }

            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
