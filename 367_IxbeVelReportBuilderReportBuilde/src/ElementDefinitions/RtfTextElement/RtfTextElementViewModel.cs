/*
 * Shows RTF text loaded from a file whose path is kept in the element's settings, framed by border
 * and background values from the BOXFORMAT settings set. SettingsUpdated stores the settings and
 * re-reads both the box format and the file. It must run before BeginEdit, because BeginEdit reads
 * the path from those stored settings. BeginEdit opens an editor dialog, and each text update from
 * that dialog is written back to the file and shown at once. RenderSize lays the element out in a
 * throwaway control to learn how large it wants to be, and the bound VisibilityChangedCommand
 * reports whether the text overflows.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement
{
    [RegisterResource("ElementDefinitions/RtfTextElement/Resources.xaml")]
    [RegisterType(typeof(IRtfTextElementViewModel))]
    [GenerateLangText("Name",                    "Writable Text Element")]
    [GenerateLangText("InvalidFilePathTitle",    "Invalid filepath.")]
    [GenerateLangText("InvalidFilePathMessage",  "Specify correct filepath to text file before editing text.")]
    [GenerateLangText("NoAccessToRtfFile",       "Cannot open rtf file")]

    public class RtfTextElementViewModel : ViewModelBase, IRtfTextElementViewModel
    {
        #region [Declarations]

        /// <summary>
        /// Original width stays NaN; original height is set to ORIGINAL_HEIGHT in the constructor.
        /// </summary>
        private double _origHeight = double.NaN;
        private double _origWidth = double.NaN;

        /// <summary>
        /// A minimal RTF document with one font table entry and no text.
        /// </summary>
        internal const string _emptyRTF = "{\\rtf {\\fonttbl {\\f0 Times New Roman;}} \\f0}";

        /// <summary>
        /// Settings key for the RTF file path, shared with RtfSettingEditorVM.
        /// </summary>
        public const string RtfTextFilePathSettingKey = "RtfTextFilepathKey";
        public const int ORIGINAL_HEIGHT = 22;

        [ExcludeFromCodeCoverage]
        private
        static class Lang {
            public static string Name                    () { return _rm.GetString("Name")                   ?? throw new InvalidOperationException("Could not find string resource with key: Name"); }
            public static string InvalidFilePathTitle    () { return _rm.GetString("InvalidFilePathTitle")   ?? throw new InvalidOperationException("Could not find string resource with key: InvalidFilePathTitle"); }
            public static string InvalidFilePathMessage  () { return _rm.GetString("InvalidFilePathMessage") ?? throw new InvalidOperationException("Could not find string resource with key: InvalidFilePathMessage"); }
            public static string NoAccessToRtfFile       () { return _rm.GetString("NoAccessToRtfFile")      ?? throw new InvalidOperationException("Could not find string resource with key: NoAccessToRtfFile"); }
            private
            static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement.RtfTextElementViewModel", typeof(RtfTextElementViewModel).Assembly);
        }

        #endregion [Declarations]

        #region [ReportElement Members]
        public Guid InstanceId { get; private set; }
        public double MinWidth {get { return 4;}}
        public double MinHeight {get { return 4;}}
        public double OriginalWidth { get { return _origWidth;} }
        public double OriginalHeight { get { return _origHeight; } private set { _origHeight = value; } }

        /// <summary>
        /// Size observed from the view. A zero in either dimension makes RenderSize fall back to
        /// the saved size it is given.
        /// </summary>
        public double ObservedWidth
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }
        public double ObservedHeight
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }
        public string DisplayName
        {
            get { return Lang.Name();}
        }

        public bool IsOverFlowed
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public string BackgroundColor
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public string BorderColor
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public Thickness BorderThickness
        {
            get { return GetValue<Thickness>(); }
            private set { SetValue(value); }
        }

        public bool IsEditing
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public ICommand VisibilityChangedCommand { get; set; }

        private readonly IDialogService                                         _dialogService;
        /// <summary>
        /// Latest settings passed to SettingsUpdated. It is null until that call, and BeginEdit and
        /// the dialog's text handler both read it again.
        /// </summary>
        private          ReportElementSettingsVO                                _settings;
        /// <summary>
        /// Checked for null in ParseSettings; when it is null, the box colors and thickness are
        /// never set.
        /// </summary>
        private readonly IBoxFormatSettings                                     _boxFormatSettings;
        private readonly Jalvetro.Framework.DI.Interface.IObjectFactory<IRtfEditorDialogViewModel> _rtfEditorDialogObjectFactory;

        #endregion [ReportElement Members]

        #region [IRtfTextElementViewModel Members]

        public string RtfText
        {
            get {return GetValue<string>();}
            set {SetValue(value);}
        }

        public bool IsDesignMode
        {
            get {return GetValue<bool>();}
            set {SetValue(value);}
        }

        #endregion [IRtfTextElementViewModel Members]

        public RtfTextElementViewModel(IDialogService dialogService, IBoxFormatSettings boxFormatSettings, Jalvetro.Framework.DI.Interface.IObjectFactory<IRtfEditorDialogViewModel> rtfEditorDialogObjectFactory)
        {
            InstanceId = Guid.NewGuid();
            _boxFormatSettings = boxFormatSettings;
            _dialogService = dialogService;
            _rtfEditorDialogObjectFactory = rtfEditorDialogObjectFactory;
            IsEditing = false;
            OriginalHeight = ORIGINAL_HEIGHT;

            VisibilityChangedCommand = new DelegateCommand<bool>(this, TextVisibilityChanged);

            // Elements start in design mode until SwitchToPrintMode is called.
            SwitchToDesignMode();
        }

        #region [ReportElement Methods]

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
        }

        /// <summary>
        /// Lays the element out off screen by wrapping it in a ContentPresenter inside a
        /// UserControl so the data template from the registered resources is applied; the returned
        /// Size is the control's desired size after layout.
        /// </summary>
        public Size RenderSize(double savedWidth, double savedHeight)
        {
            var cp = new System.Windows.Controls.ContentPresenter() {Content = this};
            var result = new Size();
            var uc = new System.Windows.Controls.UserControl() {Content = cp};

            // When the presenter's ApplyTemplate reports no change, the UserControl's template is
            // applied instead.
            if(!cp.ApplyTemplate())
            {
                uc.ApplyTemplate();
            }

            //Use saved Width and Height only for a newly created element.
            if (this.ObservedWidth.Equals(0d) || this.ObservedHeight.Equals(0d))
            {
                // Example: ObservedWidth 0 and ObservedHeight 40 measures with savedWidth by
                // savedHeight, because a zero in either dimension counts as a new element.
                uc.Measure(new Size(savedWidth, savedHeight));
            }
            else
            {
                uc.Measure(new Size(this.ObservedWidth, this.ObservedHeight));
            }

            // Arranging at the desired size and then updating the layout lets DesiredSize reflect
            // the applied template before it is read.
            uc.Arrange(new Rect(uc.DesiredSize)) ;
            uc.UpdateLayout();
            result = uc.DesiredSize;
            // Detaching the presenter releases the control's hold on it and, through it, on this
            // view model.
            uc.Content = null;

            return result;
        }
        #endregion [ReportElement Methods]

        #region [IHandleDesignModeReportElement Methods]
        public void SwitchToDesignMode()
        {
            IsDesignMode = true;
        }
        #endregion [IHandleDesignModeReportElement Methods]

        #region [IReportElement Methods]
        public void SwitchToPrintMode()
        {
            IsDesignMode = false;
        }
        #endregion [IReportElement Methods]

        #region [IHandleInlineEditingReportElement Members]

        /// <summary>
        /// IsEditing stays true while the dialog is open and is reset by EndEdit, both on the
        /// warning path and after the dialog. A blank path shows a warning and opens no dialog.
        /// </summary>
        public void BeginEdit()
        {
            IsEditing = true;

            var filepath = _settings.GetStringSetting(RtfTextFilePathSettingKey);
            if(string.IsNullOrWhiteSpace(filepath))
            {
                _dialogService.ShowWarningMessageBox(Lang.InvalidFilePathTitle(), Lang.InvalidFilePathMessage());
                EndEdit();
                return;
            }

            var dialogModel = _rtfEditorDialogObjectFactory.CreateInstance();
            dialogModel.SetFilePath(filepath);
            dialogModel.SetRtfText(RtfText);
            // The handler is attached only around the ShowDialog call, so this dialog model cannot
            // update the element once the handler is removed.
            dialogModel.TextUpdated += RtfEditorDialogViewModel_TextUpdated;
            _dialogService.ShowDialog(dialogModel);
            dialogModel.TextUpdated -= RtfEditorDialogViewModel_TextUpdated;
            
            EndEdit();
        }

        /// <summary>
        /// Reads the path again at the moment of the update. The file is overwritten with the new
        /// text before RtfText changes, and a blank path drops the update entirely.
        /// </summary>
        private void RtfEditorDialogViewModel_TextUpdated(object sender, string rtfText)
        {
            var filepath = _settings.GetStringSetting(RtfTextFilePathSettingKey);
            if(!string.IsNullOrWhiteSpace(filepath))
            {
                File.WriteAllText(filepath, rtfText);
                UpdateRtfTextValue(rtfText);
            }
        }

        public void EndEdit()
        {
            IsEditing = false;
        }

        #endregion [IHandleInlineEditingReportElement Members]

        #region [Private Methods]

        private void ParseSettings()
        {
            // A missing BOXFORMAT set leaves the previous border and background values in place.
            var settings = _settings.GetSettingsSet("BOXFORMAT");
            if (settings != null && _boxFormatSettings != null)
            {
                _boxFormatSettings.UpdateSettings(settings);
                BorderColor = _boxFormatSettings.BorderColor;
                BackgroundColor = _boxFormatSettings.BackgroundColor;
                BorderThickness = _boxFormatSettings.BorderThickness;
            }

            // A null result, from a blank path, a missing file or a failed read, keeps the current
            // RtfText instead of clearing it.
            var rtfText = GetRtfTextFromFile();
            if(rtfText != null)
            {
                UpdateRtfTextValue(rtfText);    
            }
        }


        private string GetRtfTextFromFile()
        {
            string rtfFileContent = null;

            var filepath = _settings.GetStringSetting(RtfTextFilePathSettingKey);
            if(!string.IsNullOrWhiteSpace(filepath) && File.Exists(filepath))
            {
                try
                {

                    // FileShare.ReadWrite lets the file be opened even while another process has
                    // it open for writing.
                    using (FileStream fs = File.Open(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        rtfFileContent = new StreamReader(fs).ReadToEnd();
                    }
                }
                catch(Exception e)
                {
                    // Any read failure is shown as a warning with the exception message, and null
                    // is returned.
                    _dialogService.ShowWarningMessageBox(Lang.NoAccessToRtfFile(), e.Message);
                }
            }

            return rtfFileContent;
        }

        private void UpdateRtfTextValue(string rtfText)
        {
            this.RtfText = rtfText;
        }


        public event Action<ReportElementSettingsVO> SettingsEdited;


        /// <summary>
        /// Called by VisibilityChangedCommand with the overflow flag from the view.
        /// </summary>
        private void TextVisibilityChanged(bool isOverflowed)
        {
            this.IsOverFlowed = isOverflowed;
        }

        #endregion [Private Methods]
    }
}
