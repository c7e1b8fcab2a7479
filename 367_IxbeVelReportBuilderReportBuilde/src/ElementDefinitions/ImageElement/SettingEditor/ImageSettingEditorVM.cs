/*
 * Editor view model for an image element's settings. Initialize loads the file path and content
 * type, the open command lets the user pick a file, and ApplyChanges writes the result back.
 * Depending on AddFileAs, the image is kept as a path only, as bytes plus path, or as bytes alone.
 * Relative paths are resolved against the current report template's directory, learned from
 * TemplateFileNameChangedEvent messages, or else against the executing assembly's directory.
 * Initialize must run before ApplyChanges, which writes into the settings object that Initialize
 * stored.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface.Event;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.GuiSyncContext.Interface;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Input;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ImageElement.SettingEditor
{
    [RegisterResource("ElementDefinitions/ImageElement/SettingEditor/Resources.xaml")]
    public class ImageSettingEditorVM : ViewModelBase, IReportElementSettingsEditorViewModel, IHandleSettingUpdated
    {
        private readonly string _displayName;
        private readonly string _description;
        private readonly IOpenFileDialogEx _openFileDialogEx;
        private IReportElementSettings _settings;
        private string _reportTemplateName;

        public event EventHandler PropertyUpdatedEventHandler;
        public ICommand OpenDialogCommand { get; private set; }

        public string Description
        {
            get
            {
                return _description;
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        public bool IsAltered { get; private set; }

        public bool IsValid
        {
            get
            {
                return true;
            }
        }

        public string FilePath
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                if (SetValue(value))
                {
                    IsAltered = true;
                    RaisePropertyUpdatedEvent();
                }
            }
        }

        public AddFileType AddFileAs
        {
            get
            {
                return GetValue<AddFileType>();
            }
            set
            {
                if (SetValue(value))
                {
                    IsAltered = true;
                    RaisePropertyUpdatedEvent();
                }
            }
        }


        public ImageSettingEditorVM(string displayName, 
                    string description, 
                     IOpenFileDialogEx openFileDialogEx,
                     IGUIMessenger messenger) 
        {
            _displayName = displayName;
            _description = description;
            _openFileDialogEx = openFileDialogEx;
            OpenDialogCommand = new DelegateCommand(ExecuteOpenDialog);
            // Keeps _reportTemplateName current so relative image paths resolve against the report
            // being edited.
            messenger.Register<TemplateFileNameChangedEvent>(this, HandleReportFileName);            
        }


        private void HandleReportFileName(TemplateFileNameChangedEvent ev)
        {
            _reportTemplateName = ev.FileName;
        }


        private void ExecuteOpenDialog()
        {
            bool? result = _openFileDialogEx.ShowDialog();
            // A cancelled or closed dialog gives false or null and leaves every property
            // untouched.
            if (result == null || !result.Value)
            {
                return;
            }

            FilePath = _openFileDialogEx.FileName;
            AddFileAs = _openFileDialogEx.AddFileType;
            // These lines mark the editor as altered and raise the event even when neither setter
            // did.
            IsAltered = true;
            RaisePropertyUpdatedEvent();
        }


        public void ApplyChanges()
        {
            // The content type is written first, in every mode.
            _settings.SetStringSetting("ContentType", AddFileAs.ToString());
            switch (AddFileAs)
            {
                // Reference mode clears any stored bytes and keeps only the path.
                case AddFileType.Reference:
                    {
                        _settings.SetByteArraySetting("IMAGEBYTES", null);
                        _settings.SetStringSetting("FilePath", FilePath);
                        break;
                    }
                case AddFileType.DynamicStore:
                    {
                        var byteData =  ReadByteData();
                        _settings.SetByteArraySetting("IMAGEBYTES", byteData);
                        _settings.SetStringSetting("FilePath", FilePath);
                        break;
                    }
                // Store mode keeps the bytes but clears the path.
                case AddFileType.Store:
                    {
                        var byteData = ReadByteData();
                        if (byteData == null)
                            break;
                        _settings.SetByteArraySetting("IMAGEBYTES", byteData);
                        _settings.SetStringSetting("FilePath", null);
                        break;
                    }
            }
        }

        /// <summary>
        /// Any read failure, such as a missing file, an empty path or no access, yields null. In
        /// DynamicStore null is then stored as the image bytes; Store keeps the existing bytes and path.
        /// </summary>
        private byte[] ReadByteData()
        {
            try
            {
                return File.ReadAllBytes(BuildAbsolutePathIfNot(FilePath));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Null, empty and rooted paths come back unchanged. A relative path is combined with the
        /// base directory and normalized through Uri.LocalPath, so template C:\Reports\a.rpt with
        /// img\..\logo.png gives C:\Reports\logo.png. With no base directory, the relative path is
        /// returned as is.
        /// </summary>
        private string BuildAbsolutePathIfNot(string imageFilePath)
        {
            if (!string.IsNullOrEmpty(imageFilePath) && !Path.IsPathRooted(imageFilePath))
            {
                var relativeDir = GetRelativeDirectory();

                if (string.IsNullOrEmpty(relativeDir))
                    return imageFilePath;

                return new Uri(Path.Combine(relativeDir, imageFilePath)).LocalPath;
            }
            return imageFilePath;
        }

        private string GetRelativeDirectory()
        {
            // The template's directory wins. Otherwise the assembly folder is taken from its
            // CodeBase URI, with escapes such as %20 undone.
            if (!string.IsNullOrEmpty(_reportTemplateName))
                return Path.GetDirectoryName(_reportTemplateName);
            
            var uriBuilder = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(uriBuilder.Path));
        }

        public void Initialize(IReportElementSettings settings)
        {
            _settings = settings;

            FilePath = settings.GetStringSetting("FilePath");

            var contentTypeSetting = settings.GetStringSetting("ContentType");
            AddFileType addFileType;
            // A missing or unparseable ContentType leaves AddFileAs at its current value.
            if (Enum.TryParse(contentTypeSetting, out addFileType))
            {
                AddFileAs = addFileType;
            }
        }

        private void RaisePropertyUpdatedEvent()
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot turn it null.
            var handler = PropertyUpdatedEventHandler;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
