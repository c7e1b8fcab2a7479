/*
 * View model for a report's comments element, showing the current session's comment as RTF text
 * filtered by plugin comment types. The public constructor loads the global configuration,
 * subscribes to changes of the selected SessionCommentId and triggers one update at once, so
 * SessionComment follows the current session from the start. Settings passed to Initialize or
 * SettingsUpdated are parsed into the header, box colours, per-plugin show flags, the CommentTypes
 * tag list and the tail flag. When the view reports overflow through VisibilityChangedCommand and
 * the tail is enabled, a continuation child is built with the private constructor and
 * ContentChanged tells the host. RenderSize measures the element in a temporary, offscreen
 * control.
 */
namespace IxbeVel.SessionComment.SessionCommentPresentation.ViewModel.CommentsElement
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Dynamic;
    using System.Resources;
    using System.Runtime.Remoting.Messaging;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Xml;
    using System.Xml.XPath;

    using Jalvetro.Framework.DI.Interface.Register;
    using Jalvetro.Framework.DI.LazyResolve.Interface;
    using NorsaVel.DataModel;
    using NorsaVel.WpfMvvm;
    using IxbeVel.Common.GlobalConfigurationModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.CloneableContent;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
    using IxbeVel.SessionComment.SessionCommentModel.Interface;
    using IxbeVel.SessionComment.SessionCommentPresentation.Interface;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
    using ValdaVan.Modules.Common.Logger.Interface;
    using Jalvetro.Tools.CustomTool.Interface;

    /// <summary>
    /// The "Name" key given to GenerateLangText is the key Lang.Name looks up for DisplayName.
    /// </summary>
    [RegisterResource("ViewModel\\CommentsElement\\Resources.xaml")]
    [RegisterType(typeof(ICommentsElementViewModel))]
    [GenerateLangText("Name", "Comments field")]
    public class CommentsElementVM : ViewModelBase, ICommentsElementViewModel
    {
        #region Private Members

        #region Dependencies

        private readonly IMessenger _messenger;
        /// <summary>
        /// Read in UpdateCommentValue each time the selected session comment changes.
        /// </summary>
        private readonly ICurrentSessionCommentController _currentSessionExhibit;
        private readonly ISessionCommentRepository _sessionRepository;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        /// <summary>
        /// The same instance is handed to every child, so a child's ParseSettings writes into the
        /// object the parent reads too.
        /// </summary>
        private readonly IBoxFormatSettings _boxFormatSettings;

        #endregion

        /// <summary>
        /// Null until Initialize runs, so ParseSettings and EndEdit need Initialize to have been
        /// called first.
        /// </summary>
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Holds either a placeholder child or the continuation built on overflow; children made by
        /// the private constructor have null here.
        /// </summary>
        private CommentsElementVM _child;
        /// <summary>
        /// Loaded once by LoadConfiguration; its HideAllComments flag blanks the comment text.
        /// </summary>
        private IGlobalConfiguration _globalConfig;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentsElementVM"/> class.
        /// </summary>
        /// <param name="lazyResolver">Lazy resolver.</param>
        /// <param name="currentSessionExhibit">Current session exhibit.</param>
        /// <param name="sessionRepository">Session repository.</param>
        /// <param name="messenger">Messenger for event subscription.</param>
        public CommentsElementVM(
            ILazyResolve lazyResolver,
            ICurrentSessionCommentController currentSessionExhibit,
            ISessionCommentRepository sessionRepository,
            IGUIMessenger messenger,
            IBoxFormatSettings boxFormatSettings,
            IConfigurationRepository<ViewSettingsCategory> configRepo)
        {
            // Identifies this element in the ContentChanged arguments it raises.
            this.InstanceId = Guid.NewGuid();
            this._currentSessionExhibit = currentSessionExhibit;
            this._sessionRepository = sessionRepository;
            this._configurationRepository = configRepo;
            this._messenger = messenger;
            this._boxFormatSettings = boxFormatSettings;

            // Must run before TriggerUpdate below, because the first UpdateCommentValue checks
            // HideAllComments on this configuration.
            this.LoadConfiguration();

            this.SessionComment = _emptyRTF;
            this.IsEditing = false;
            this.OriginalHeight = ORIGINAL_HEIGHT;
            this.VisibilityChangedCommand = new DelegateCommand<bool>(this, this.TextVisibilityChanged);

            // A placeholder child keeps Child non-null, which SettingsUpdated needs in order to do
            // any work on this instance.
            this._child = new CommentsElementVM(boxFormatSettings);

            this._viewModelUpdater = new ViewModelUpdater(lazyResolver, messenger);
            // CurrentSessionChanged runs whenever the selected SessionCommentId changes;
            // TriggerUpdate then fires it once, filling in the current comment straight away.
            this._viewModelUpdater.RegisterUpdatesOnSelectedDataModel<SessionCommentId>(this.CurrentSessionChanged, currentSessionExhibit);
            this._viewModelUpdater.TriggerUpdate<SessionCommentId>();
            
            this.SwitchToDesignMode();
        }

        private void CurrentSessionChanged(EventBase<SessionCommentId> obj)
        {
            this.UpdateCommentValue();
        }
        /// <summary>
        /// Builds a continuation child without subscriptions, configuration or a session source, so
        /// UpdateCommentValue never runs on it and it only gets text from its parent. It has no
        /// VisibilityChangedCommand, so it cannot report overflow or create a child of its own.
        /// ShowTailElement starts false, though Initialize may set it from the settings.
        /// </summary>
        private CommentsElementVM(IBoxFormatSettings boxFormatSettings)
        {
            this._child = null;
            this.OriginalHeight = double.NaN;
            this.ShowTailElement = false;
            this.IsEditing = false;
            this._boxFormatSettings = boxFormatSettings;
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Size last observed for the view; RenderSize uses ObservedWidth and ObservedHeight only
        /// when both are non-zero.
        /// </summary>
        public double ObservedWidth
        {
            get
            {
                return GetValue<double>("ObservedWidth");
            }
            set
            {
                SetValue("ObservedWidth", value);
            }
        }
        public double ObservedHeight
        {
            get
            {
                return GetValue<double>("ObservedHeight");
            }
            set
            {
                SetValue("ObservedHeight", value);
            }
        }

        /// <summary>
        /// Called through VisibilityChangedCommand. IsOverFlowed is always recorded, but with the
        /// tail disabled nothing else happens. With the tail enabled, true builds a fresh child and
        /// raises ContentChanged(id, true), while false keeps the existing child and raises
        /// ContentChanged(id, false).
        /// </summary>
        private void TextVisibilityChanged(bool isOverflowed)
        {
            this.IsOverFlowed = isOverflowed;
            if (!this.ShowTailElement)
            {
                return;
            }
            if (isOverflowed)
            {
                this._child = this.CreateChild();
            }

            this.OnContentChanged(new ContentChangedEventArgs(this.InstanceId, isOverflowed));
        }

        /// <summary>
        /// Initialize runs before the comment and tags are set, so the parent's CommentTypes
        /// replaces the list the child's own ParseSettings built from the same settings.
        /// </summary>
        private CommentsElementVM CreateChild()
        {
            CommentsElementVM child = new CommentsElementVM(this._boxFormatSettings);
            child.Initialize(this._settings);
            child.SessionComment = this.SessionComment;
            child.CommentTypes = CommentTypes;
            return child;
        }

        /// <summary>
        /// The `as` cast leaves _globalConfig null when the stored configuration is not an
        /// IGlobalConfiguration, and comments are then never hidden.
        /// </summary>
        private void LoadConfiguration()
        {
            if (this._globalConfig != null)
            {
                return;
            }

            this._globalConfig = this
                ._configurationRepository
                .GetConfiguration(IxbeVel.Common.GlobalConfigurationModel.Interface.GlobalConfigurationId.UniqueId) as IGlobalConfiguration;
        }
        #endregion

        #region Methods

        #region From IReportElement
        public string DisplayName
        {
            get { return Lang.Name(); }
        }

        public double MinHeight
        {
            get { return 25.0; }
        }

        public double MinWidth
        {
            get { return 50.0; }
        }

        /// <summary>
        /// ORIGINAL_HEIGHT (28) for the top-level element, NaN for children.
        /// </summary>
        public double OriginalHeight { get; private set; }

        public double OriginalWidth
        {
            get
            {
                return 625.0;
            }
        }

        /// <summary>
        /// Wraps this view model in a throwaway ContentPresenter inside a UserControl, applies the
        /// template, then measures and arranges to get a desired size. If ObservedWidth or
        /// ObservedHeight is 0 it measures with the saved size instead. For example, observed 0 by
        /// 40 with saved 625 by 28 measures at 625 by 28. Content is cleared at the end so the
        /// temporary control no longer holds this view model.
        /// </summary>
        public Size RenderSize(double savedWidth, double savedHeight)
        {
            Size desiredSize = new Size();
            ContentPresenter contentPresenter = new ContentPresenter { Content = this };
            UserControl containerControl = new UserControl { Content = contentPresenter };

            if (!contentPresenter.ApplyTemplate())
            {
                containerControl.ApplyTemplate();
            }
            if (this.ObservedWidth.Equals(0) || this.ObservedHeight.Equals(0))
            {
                containerControl.Measure(new Size(savedWidth, savedHeight));
            }
            else
            {
                containerControl.Measure(new Size(this.ObservedWidth, this.ObservedHeight));
            }
            containerControl.Arrange(new Rect(containerControl.DesiredSize));
            containerControl.UpdateLayout();
            desiredSize = containerControl.DesiredSize;
            containerControl.Content = null;
            return desiredSize;
        }
        #endregion

        #region From ICloneableContent
        /// <summary>
        /// The placeholder until an overflow with the tail enabled replaces it with a populated
        /// continuation.
        /// </summary>
        public ICloneableContent Child
        {
            get { return this._child; }
        }

        public bool IsOverFlowed { get; private set; }

        /// <summary>
        /// Bound by the view; its bool parameter is the overflow state passed to
        /// TextVisibilityChanged.
        /// </summary>
        public ICommand VisibilityChangedCommand { get; set; }

        public Guid InstanceId { get; private set; }

        public bool ShowAudComments
        {
            get
            {
                return GetValue<bool>("ShowAudComments");
            }
            set
            {
                SetValue("ShowAudComments", value);
            }
        }
        public bool ShowGenComments
        {
            get
            {
                return GetValue<bool>("ShowGenComments");
            }
            set
            {
                SetValue("ShowGenComments", value);
            }
        }
        public bool ShowPmmComments
        {
            get
            {
                return GetValue<bool>("ShowPmmComments");
            }
            set
            {
                SetValue("ShowPmmComments", value);
            }
        }
        public bool ShowHitComments
        {
            get
            {
                return GetValue<bool>("ShowHitComments");
            }
            set
            {
                SetValue("ShowHitComments", value);
            }
        }
        public bool ShowOaeComments
        {
            get
            {
                return GetValue<bool>("ShowOaeComments");
            }
            set
            {
                SetValue("ShowOaeComments", value);
            }
        }
        public bool ShowCamComments
        {
            get
            {
                return GetValue<bool>("ShowCamComments");
            }
            set
            {
                SetValue("ShowCamComments", value);
            }
        }
        public bool ShowCounselAndSimsComments
        {
            get
            {
                return GetValue<bool>("ShowCounselAndSimsComments");
            }
            set
            {
                SetValue("ShowCounselAndSimsComments", value);
            }
        }

        public bool ShowImmittanceComments
        {
            get
            {
                return GetValue<bool>("ShowImmittanceComments");
            }
            set
            {
                SetValue("ShowImmittanceComments", value);
            }
        }

        public string CommentHeader
        {
            get
            {
                return GetValue<string>("CommentHeader");
            }

            set
            {
                SetValue("CommentHeader", value);
            }
        }

        /// <summary>
        /// RTF text; set to _emptyRTF when there is no comment or all comments are hidden.
        /// </summary>
        public string SessionComment
        {
            get
            {
                return GetValue<string>("SessionComment");
            }

            set
            {
                SetValue("SessionComment", value);
            }
        }

        public string BackgroundColor
        {
            get
            {
                return GetValue<string>("BackgroundColor");
            }
            private set
            {
                SetValue("BackgroundColor", value);
            }
        }

        public string BorderColor
        {
            get
            {
                return GetValue<string>("BorderColor");
            }
            private set
            {
                SetValue("BorderColor", value);
            }
        }

        public Thickness BorderThickness
        {
            get
            {
                return GetValue<Thickness>("BorderThickness");
            }
            private set
            {
                SetValue("BorderThickness", value);
            }
        }

        /// <summary>
        /// Gates child creation in TextVisibilityChanged and decides whether SettingsUpdated
        /// reports the real overflow state.
        /// </summary>
        public bool ShowTailElement
        {
            get
            {
                return GetValue<bool>("ShowTailElement");
            }
            private set
            {
                SetValue("ShowTailElement", value);
            }
        }

        /// <summary>
        /// Plugin tags from PluginTagManager for the comment types switched on, in the order
        /// UpdateCommentTypes adds them.
        /// </summary>
        public List<string> CommentTypes
        {
            get
            {
                return GetValue<List<string>>("CommentTypes");
            }
            set
            {
                SetValue("CommentTypes", value);
            }
        }

        public bool IsEditing
        {
            get
            {
                return GetValue<bool>("IsEditing");
            }
            private set
            {
                SetValue("IsEditing", value);
            }
        }

        public void BeginEdit()
        {
            this.IsEditing = true;
        }

        /// <summary>
        /// SetStringSetting returns the settings object handed to SettingsEdited, and _settings
        /// itself is not reassigned here. Needs Initialize first, because _settings is null before
        /// it.
        /// </summary>
        public void EndEdit()
        {
            var clon = _settings.SetStringSetting("BOXFORMAT", "Comments Field");
            SettingsEdited?.Invoke(clon);

            this.IsEditing = false;
        }

        public event Action<ReportElementSettingsVO> SettingsEdited;

        /// <summary>
        /// Stores and parses the settings without raising ContentChanged, which SettingsUpdated
        /// does raise.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            this._settings = settings;

            this.ParseSettings();
        }

        /// <summary>
        /// Does nothing on a continuation child (null Child). Otherwise it reparses, passes the
        /// settings on to an overflowed child and raises ContentChanged. The event carries
        /// IsOverFlowed only when the tail is shown, and false otherwise.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            if (this.Child == null)
            {
                return;
            }

            this._settings = settings;
            this.ParseSettings();
            this.UpdateChild(settings);

            this.OnContentChanged(this.ShowTailElement
                                      ? new ContentChangedEventArgs(this.InstanceId, this.IsOverFlowed)
                                      : new ContentChangedEventArgs(this.InstanceId, false));
        }

        /// <summary>
        /// Writes the child's fields directly, and only when overflowed. A placeholder child gets
        /// no settings, and a later overflow builds a new child from the current _settings.
        /// </summary>
        private void UpdateChild(ReportElementSettingsVO settings)
        {
            if (this.IsOverFlowed)
            {
                this._child._settings = settings;
                this._child.ParseSettings();
            }
        }

        /// <summary>
        /// Order matters: UpdateCommentTypes reads the show flags set just before it.
        /// Convert.ToBoolean turns a missing (null) boolean setting into false, so an absent key
        /// hides that comment type. Box colours change only when a "BOXFORMAT" settings set exists
        /// and box settings were supplied; otherwise they keep their earlier values.
        /// </summary>
        private void ParseSettings()
        {
            this.CommentHeader = this._settings.GetTranslatableSetting(COMMENTS_HEADER_SETTING_KEY);

            var setting = this._settings.GetSettingsSet("BOXFORMAT");
            if(setting != null && this._boxFormatSettings != null)
            {
                this._boxFormatSettings.UpdateSettings(setting);
                this.BorderColor = this._boxFormatSettings.BorderColor;
                this.BackgroundColor = this._boxFormatSettings.BackgroundColor;
                this.BorderThickness = this._boxFormatSettings.BorderThickness;
            }

            this.ShowGenComments = Convert.ToBoolean(this._settings.GetBooleanSetting(ShowGeneralCommentsKey));
            this.ShowAudComments = Convert.ToBoolean(this._settings.GetBooleanSetting(ShowAudCommentsKey));
            this.ShowPmmComments = Convert.ToBoolean(this._settings.GetBooleanSetting(ShowPmmCommentsKey));
            this.ShowHitComments = Convert.ToBoolean(this._settings.GetBooleanSetting(ShowHitCommentsKey));
            this.ShowOaeComments = Convert.ToBoolean(this._settings.GetBooleanSetting(ShowOaeCommentsKey));
            this.ShowImmittanceComments = Convert.ToBoolean(this._settings.GetBooleanSetting(ShowImmittanceCommentsKey));
            this.ShowCamComments = Convert.ToBoolean(this._settings.GetBooleanSetting(ShowCamCommentsKey));
            this.ShowCounselAndSimsComments = Convert.ToBoolean(this._settings.GetBooleanSetting(ShowCounselAndSimsCommentsKey));
            this.UpdateCommentTypes();

            this.UpdateShowTailFlag();
        }

        /// <summary>
        /// A missing tail setting leaves ShowTailElement at its current value rather than resetting
        /// it.
        /// </summary>
        private void UpdateShowTailFlag()
        {
            var tailSetting = this._settings.GetBooleanSetting(ShowTailElementSettingKey);
            if (tailSetting != null)
            {
                ShowTailElement = tailSetting.Value;
            }
        }

        public void SwitchToDesignMode()
        {
        }

        public void SwitchToPrintMode()
        {
        }
        #endregion

        #region From IClonableContent

        public event ContentChangedEventHandler ContentChanged;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnContentChanged(ContentChangedEventArgs e)
        {
            ContentChangedEventHandler handler = this.ContentChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Updates the data. In this case it updates the comment value.
        /// </summary>
        private void UpdateData(AggregateId id)
        {
            this.UpdateCommentValue();
        }

        /// <summary>
        /// When HideAllComments is set the text becomes empty RTF and the method returns early.
        /// Otherwise the current comment, or empty RTF if there is none, is copied to this element
        /// and then to any child.
        /// </summary>
        private void UpdateCommentValue()
        {
            if (this._globalConfig != null && this._globalConfig.HideAllComments)
            {
                this.SessionComment = _emptyRTF;
                return;
            }

            this.SessionComment = this._currentSessionExhibit.SessionComment != null ?
                                      this._currentSessionExhibit.SessionComment.Comment :
                                      _emptyRTF;
            if (this._child != null)
            {
                this._child.SessionComment = this.SessionComment;
            }
        }
        /// <summary>
        /// Builds a new list each time in the fixed order Gen, Aud, Cam, Pmm, Hit, CnS, Oae, Imm.
        /// For example, with only the general and OAE flags on, the list is ["Gen", "Oae"].
        /// </summary>
        private void UpdateCommentTypes()
        {
            List<string> CommentTypes = new List<string>();
            if (ShowGenComments)
            {
                CommentTypes.Add(PluginTagManager.GenCommentTag);
            }
            if (ShowAudComments)
            {
                CommentTypes.Add(PluginTagManager.AudCommentTag);
            }
            if (ShowCamComments)
            {
                CommentTypes.Add(PluginTagManager.CamCommentTag);
            }
            if (ShowPmmComments)
            {
                CommentTypes.Add(PluginTagManager.PmmCommentTag);
            }
            if (ShowHitComments)
            {
                CommentTypes.Add(PluginTagManager.HitCommentTag);
            }
            if (ShowCounselAndSimsComments)
            {
                CommentTypes.Add(PluginTagManager.CounselAndSimsCommentTag);
            }
            if (ShowOaeComments)
            {
                CommentTypes.Add(PluginTagManager.OaeCommentTag);
            }
            if (ShowImmittanceComments)
            {
                CommentTypes.Add(PluginTagManager.ImmittanceCommentTag);
            }

            this.CommentTypes = CommentTypes;
        }
        #endregion

        #region Internal constants

        /// <summary>
        /// A minimal RTF document with one font table entry and no text.
        /// </summary>
        internal const string _emptyRTF = @"{\rtf {\fonttbl {\f0 Times New Roman;}} \f0}";

        #endregion

        #region Public constants

        public const int ORIGINAL_HEIGHT = 28;

        /// <summary>
        /// Setting names looked up in ReportElementSettingsVO; these string values must match the
        /// stored keys exactly, for example the counselling key is stored as
        /// "ShowCounselAndSimsKey".
        /// </summary>
        public const string ShowGeneralCommentsKey = "ShowGeneralCommentsKey";
        public const string ShowTailElementSettingKey = "ShowTailElementKey";
        public const string ShowAudCommentsKey = "ShowAudCommentsKey";
        public const string ShowPmmCommentsKey = "ShowPmmCommentsKey";
        public const string ShowHitCommentsKey = "ShowHitCommentsKey";
        public const string ShowOaeCommentsKey = "ShowOaeCommentsKey";
        public const string ShowCounselAndSimsCommentsKey = "ShowCounselAndSimsKey";
        public const string ShowCamCommentsKey = "ShowCamCommentsKey";
        public const string ShowImmittanceCommentsKey = "ShowImmittanceCommentsKey";
        public const string COMMENTS_HEADER_SETTING_KEY = "CommentsFieldHeaderKey";

        /// <summary>
        /// Kept as a field so the selection subscription stays held for the life of this view
        /// model.
        /// </summary>
        private readonly ViewModelUpdater _viewModelUpdater;

        #endregion

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Throws InvalidOperationException if the resource lookup returns null.
            /// </summary>
            public static string Name()
            {
                var result = _rm.GetString("Name");
                if (result == null) throw new System.InvalidOperationException("Could not find string resource with key: Name");
                return result;
            }

            /// <summary>
            /// Resources are looked up under the view model's full type name in its own assembly.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(typeof(CommentsElementVM).FullName, typeof(CommentsElementVM).Assembly);
        }
    }
}
