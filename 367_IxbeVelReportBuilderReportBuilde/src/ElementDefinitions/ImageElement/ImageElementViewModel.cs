/*
 * View model of a report image element. It takes the settings written by
 * ImageElementDefinitionProvider, turns them into a frozen bitmap and sizes itself from the
 * picture. The add-mode decides where the bytes come from: embedded only, the file on disk only,
 * or the file with the embedded copy as fallback. Relative file paths are resolved against the
 * folder of the current template file. That template name comes from the storage service at
 * construction and is updated through a messenger event, after which the image is reloaded. Width
 * and Height start as NaN and are set to the image's own size on the first successful load.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface.Event;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;


namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ImageElement
{
    [GenerateLangText("Name", "Image")]
    [RegisterResource("ElementDefinitions/ImageElement/Resources.xaml")]
    [RegisterType(typeof(IImageElementVMInternal))]
    public partial class ImageElementViewModel : ViewModelBase, IImageElementVMInternal
    {
        /// <summary>
        /// Settings keys shared with ImageElementDefinitionProvider; changing one breaks reading of
        /// templates stored with the old key.
        /// </summary>
        public const string IMAGE_SETTING_KEY = "IMAGEBYTES";
        public const string IMAGE_CONTENTTYPE_KEY = "ContentType";
        public const string IMAGE_PATH = "FilePath";

        private ILogger _logger;

        public string DisplayName => Lang.Name();

        public ImageSource ContentImage { get => GetValue<ImageSource>(); private set => SetValue(value); }

        public double Width { get => GetValue<double>(); private set => SetValue(value); }
        public double Height { get => GetValue<double>(); private set => SetValue(value); }
        public bool IsValidImage { get => GetValue<bool>(); private set => SetValue(value); }

        public double MinWidth => 4;
        public double MinHeight => 4;
        public double OriginalWidth { get; private set; }
        public double OriginalHeight { get; private set; }

        private readonly ObservableCollection<IContextMenuItem> _contextMenuItems = new ObservableCollection<IContextMenuItem>();
        /// <summary>
        /// Folder base for resolving relative image paths; null or empty leaves such paths
        /// unresolved.
        /// </summary>
        private string _templateFileName;
        private AddFileType _addFileType;
        private string _imageFilename;
        /// <summary>
        /// Bytes stored in the settings; used directly by EmbedWithoutSavedFileReference and as
        /// fallback by EmbedAndSaveFileReference.
        /// </summary>
        private byte[] _embeddedImageBlob;

        public ImageElementViewModel(IContextMenuItemFactory contextMenuItemFactory, ILogger logger, IGUIMessenger messenger, IStorageService storageService)
        {
            _logger = logger;
            InstanceId = Guid.NewGuid();
            // NaN marks "no size yet": UpdateImageElementContent only applies the image size while
            // both Width and Height are NaN.
            OriginalHeight = double.NaN;
            OriginalWidth = double.NaN;
            Width = double.NaN;
            Height = double.NaN;
            // A missing storage service leaves the template name null until a
            // TemplateFileNameChangedEvent arrives.
            if (storageService != null)
                _templateFileName = storageService.FileName;
            // Registered for this instance, so a template saved under a new name makes relative
            // image paths resolve against the new folder.
            messenger.Register<TemplateFileNameChangedEvent>(this, HandleReportFileName);
        }

        /// <summary>
        /// Reloads right away because a relative path can now point at a different file.
        /// </summary>
        private void HandleReportFileName(TemplateFileNameChangedEvent ev)
        {
            _templateFileName = ev.FileName;
            UpdateImageElementContent();
        }

        /// <summary>
        /// Before saving, a relative path in EmbedAndSaveFileReference mode is resolved and the
        /// current file contents are copied into the settings, so the stored copy follows the file
        /// on disk. If the file is missing, the settings keep their earlier bytes. Always returns
        /// true.
        /// </summary>
        public bool PrepareSave(ref ReportElementSettingsVO settings)
        {
            if (!Path.IsPathRooted(_imageFilename) && _addFileType == AddFileType.EmbedAndSaveFileReference)
            {
                string fullFilePathToImage = BuildAbsolutePathIfNot(_imageFilename);
                if (File.Exists(fullFilePathToImage))
                {
                    var imageData = File.ReadAllBytes(fullFilePathToImage);
                    settings = settings.SetByteArraySetting(IMAGE_SETTING_KEY, imageData);
                }
            }
            return true;
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            ParseSetting(settings);
            UpdateImageElementContent();
        }

        private void ParseSetting(ReportElementSettingsVO settings)
        {
            _imageFilename = settings.GetStringSetting(IMAGE_PATH);
            // A missing or unknown content type falls back to EmbedWithoutSavedFileReference, so
            // settings that hold only bytes still show their image.
            if (!Enum.TryParse(settings.GetStringSetting(IMAGE_CONTENTTYPE_KEY), out _addFileType))
                _addFileType = AddFileType.EmbedWithoutSavedFileReference;
            _embeddedImageBlob = settings.GetByteArraySetting(IMAGE_SETTING_KEY);
        }

        /// <summary>
        /// Chooses the byte source by add-mode, then tries to decode. A failed read or decode sets
        /// IsValidImage to false but keeps the last ContentImage and size.
        /// </summary>
        private void UpdateImageElementContent()
        {
            byte[] data = null;
            switch (_addFileType)
            {
                case AddFileType.EmbedWithoutSavedFileReference:
                    data = _embeddedImageBlob;
                    break;

                case AddFileType.EmbedAndSaveFileReference:
                    data = GetFileData(BuildAbsolutePathIfNot(_imageFilename));
                    // An unreadable or missing file falls back to the embedded copy, which is what
                    // keeps a template usable on another machine.
                    if (data == null)
                    {
                        data = _embeddedImageBlob;
                    }
                    break;

                case AddFileType.FileReference:
                    data = GetFileData(BuildAbsolutePathIfNot(_imageFilename));
                    break;

                default:
                    break;
            }
            if (data != null && TryGetBitmapImageFromBytes(data, out var bitmapImage))
            {
                IsValidImage = true;
                ContentImage = bitmapImage;
                OriginalWidth = ContentImage.Width;
                OriginalHeight = ContentImage.Height;
                // Applies the image size only on the first load. After Resize has set a size,
                // later reloads keep that size even when the new image is larger or smaller.
                if (double.IsNaN(Width) && double.IsNaN(Height))
                {
                    SetSizeToImageSize();
                }
            }
            else
            {
                IsValidImage = false;
            }
        }

        /// <summary>
        /// Joins a relative path to the template's folder; rooted paths, empty input or an unknown
        /// template are returned unchanged. Example: template C:\Reports\a.rep and image
        /// ..\logo.png give C:\Reports\..\logo.png, which Uri.LocalPath normalizes to C:\logo.png.
        /// </summary>
        private string BuildAbsolutePathIfNot(string imageFilePath)
        {
            if (!string.IsNullOrEmpty(_templateFileName) &&
                !string.IsNullOrEmpty(imageFilePath) && !Path.IsPathRooted(imageFilePath))
            {
                var templateDirectoryPath = Path.GetDirectoryName(_templateFileName);
                
                // A template name without a folder part, such as a bare file name, gives no base
                // to combine with.
                if (string.IsNullOrEmpty(templateDirectoryPath))
                {
                    return imageFilePath;
                }
                return new Uri(Path.Combine(templateDirectoryPath, imageFilePath)).LocalPath;
            }
            else
            {
                return imageFilePath;
            }
        }

        private byte[] GetFileData(string filePath)
        {
            // A missing file returns null, which the caller treats as "no data" rather than as an
            // error.
            if (!File.Exists(filePath))
                return null;
            // Errors after the existence check, such as a locked file or denied access, are logged
            // and turned into null.
            try
            {
                return File.ReadAllBytes(filePath);
            }
            catch (Exception exception)
            {
                _logger.TraceException(exception);
                return null;
            }
        }

        public Guid InstanceId { get; private set; }

        /// <summary>
        /// NaN in either dimension means "use the image's own size". If no image has been loaded,
        /// the original size is itself NaN, so that dimension stays NaN.
        /// </summary>
        public void Resize(double width, double height)
        {
            if (double.IsNaN(width))
            {
                width = OriginalWidth;
            }

            if (double.IsNaN(height))
            {
                height = OriginalHeight;
            }
            Width = width;
            Height = height;
        }

        private static bool TryGetBitmapImageFromBytes(byte[] imageData, out BitmapImage bitmap)
        {
            bitmap = null;
            try
            {
                bitmap = new BitmapImage();
                bitmap.BeginInit();
                var memoryStream = new MemoryStream(imageData);
                bitmap.StreamSource = memoryStream;
                // OnLoad decodes the whole stream during EndInit, so the bitmap no longer depends
                // on the MemoryStream afterwards.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.EndInit();

                // A frozen bitmap is read-only and can be used from threads other than the one
                // that created it.
                bitmap.Freeze();
            }
            catch (Exception)
            {
                bitmap = null;
            }

            return bitmap != null;
        }

        /// <summary>
        /// ContentImage is checked first because OriginalWidth and OriginalHeight are only
        /// meaningful after an image has loaded.
        /// </summary>
        private void SetSizeToImageSize()
        {
            if (ContentImage != null)
            {
                Width = OriginalWidth;
                Height = OriginalHeight;
            }
        }
    }
}
