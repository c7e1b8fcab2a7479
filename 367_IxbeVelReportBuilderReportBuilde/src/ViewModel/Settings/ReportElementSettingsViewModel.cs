/*
 * Backs the properties panel for one report element. Initialize loads the element's stored
 * settings from the read model into a settings object. It then reads the element's current margin
 * and angle from the open document and builds the editor list from the editor repository,
 * recursing into nested setting sets. After that, any real change to a margin or the angle, and
 * any PropertyUpdated event from an editor, runs ApplyChangesToReportElementSettings. That method
 * pushes altered editors into the settings model, sends a margin message and a rotate command, and
 * closes one undo step for all of them. Initialize must run before any change is applied.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command;
using IxbeVel.ReportBuilder.ReportBuilder.View.Helpers;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using NorsaVel.WpfMvvm;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using AggregateId = ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.AggregateId;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings
{
    [GenerateLangText("Title", "Properties")]
    [GenerateLangText("ValidationError", "One or more values entered are invalid.")]
    [GenerateLangText("ValidationBoxCaption", "Validation failed")]
    [RegisterType(typeof(IReportElementSettingsViewModel))]
    [RegisterResource("ViewModel\\Settings\\Resources.xaml")]
    public class ReportElementSettingsViewModel : ViewModelBase, IReportElementSettingsViewModel, IDependency, IHandleMargins
    {
        /// <summary>
        /// This is the mutable backing list; Settings exposes it read-only to the view.
        /// </summary>
        private readonly ObservableCollection<IReportElementSettingsEditorViewModel> _settingsEditors;
        private readonly IReportElementSettingsEditorRepository _editorRepository;
        private readonly IObjectFactory<IReportElementSettingsInternal> _reportElementSettingsInternalFactory;
        private readonly IReportElementSettingsReadModel _reportElementSettingsReadModel;
        private readonly IReportElementSettingsModel _reportElementSettingsModel;
        private readonly ICurrentReportDocument _documentModel;

        private readonly IGUIMessenger _messenger;
        private readonly IUndoRedoMediator _undoRedoMediator;

        /// <summary>
        /// Null until Initialize runs; ApplyChangesToReportElementSettings throws while it is still
        /// null.
        /// </summary>
        private ReportElementId _elementId;

        /// <summary>
        /// Working copy of the element's settings. Editors are initialized with it, and
        /// GetSettingsVO snapshots it.
        /// </summary>
        private IReportElementSettingsInternal _settings;
        /// <summary>
        /// The last margin and angle known to be on the element. Apply compares the bound
        /// properties against these and updates them after sending a change.
        /// </summary>
        private Thickness _storedMargin;
        private double _storedAngle;

        /// <summary>
        /// Fixed minimum size that the view can bind to.
        /// </summary>
        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public double MinWidth { get { return 400; } }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public double MinHeight { get { return 500; } }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public double LeftMargin
        {
            get { return GetValue<double>("LeftMargin"); }
            set
            {
                // SetValue reports whether the value really changed, so assigning the same number
                // triggers no apply. The handler is called directly with null arguments because it
                // ignores both; the other margin setters work the same way.
                if (SetValue("LeftMargin", value))
                {
                    ReportElementSettingsViewModelPropertyUpdatedEventHandler(null, null);
                }
            }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public double TopMargin
        {
            get { return GetValue<double>("TopMargin"); }
            set
            {
                if (SetValue("TopMargin", value))
                {
                    ReportElementSettingsViewModelPropertyUpdatedEventHandler(null, null);
                }
            }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public double RightMargin
        {
            get { return GetValue<double>("RightMargin"); }
            set
            {
                if (SetValue("RightMargin", value))
                {
                    ReportElementSettingsViewModelPropertyUpdatedEventHandler(null, null);
                }
            }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public double BottomMargin
        {
            get { return GetValue<double>("BottomMargin"); }
            set
            {
                if (SetValue("BottomMargin", value))
                {
                    ReportElementSettingsViewModelPropertyUpdatedEventHandler(null, null);
                }
            }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public double Angle
        {
            get { return GetValue<double>("Angle"); }
            set
            {
                // The angle is applied the same way; the stored angle then decides whether a
                // rotation is sent.
                if (SetValue("Angle", value))
                {
                    ReportElementSettingsViewModelPropertyUpdatedEventHandler(null, null);
                }
            }
        }

        /// <summary>
        /// Unlike the margin and angle setters, this setter triggers no apply; MarginSettingsFacade
        /// reads it as its IsValid.
        /// </summary>
        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public bool IsMarginValid
        {
            get { return GetValue<bool>("IsMarginValid"); }
            set { SetValue("IsMarginValid", value); }
        }

        public ReadOnlyObservableCollection<IReportElementSettingsEditorViewModel> Settings { get; private set; }
        public bool IsLengthUnitMetric { get; private set; }

        public ReportElementSettingsViewModel(
            IReportElementSettingsEditorRepository editorRepository,
            IObjectFactory<IReportElementSettingsInternal> reportElementSettingsInternalFactory,
            IReportElementSettingsReadModel reportElementSettingsReadModel,
            IReportElementSettingsModel reportElementSettingsModel,
            ICurrentReportDocument documentModel,
            IUndoRedoMediator undoRedoMediator,
            IRegionalSettingsService regionalSettingsService,
            IGUIMessenger messenger)
        {
            _editorRepository = editorRepository;
            _reportElementSettingsInternalFactory = reportElementSettingsInternalFactory;
            _reportElementSettingsReadModel = reportElementSettingsReadModel;
            _reportElementSettingsModel = reportElementSettingsModel;
            _undoRedoMediator = undoRedoMediator;
            _messenger = messenger;
            _settingsEditors = new ObservableCollection<IReportElementSettingsEditorViewModel>();
            Settings = new ReadOnlyObservableCollection<IReportElementSettingsEditorViewModel>(_settingsEditors);

            _documentModel = documentModel;
            // Read once at construction; this instance does not pick up later changes to the
            // regional setting.
            IsLengthUnitMetric = regionalSettingsService.IsMetric;

            // Margins start out valid, so the margin facade reports valid before any input.
            IsMarginValid = true;
        }

        public bool SettingsApplied { get; private set; }

        public void Initialize(ReportElementId elementId)
        {
            _elementId = elementId;

            // The read model supplies the element's saved settings as a value object.
            var reportElementSettingsVo =
                _reportElementSettingsReadModel.GetReportElementSettings(elementId);

            // The settings object comes from the factory and is filled from that value object.
            _settings = _reportElementSettingsInternalFactory.CreateInstance();
            _settings.Initialize(reportElementSettingsVo);

            var element = _documentModel.ReportDocument.GetElementById(_elementId);

            // If the element is not found, _storedMargin and _storedAngle keep what they held
            // before, which is the defaults on a first call.
            if (element != null)
            {
                _storedMargin = element.Margin;
                _storedAngle = element.Angle;
            }

            // The angle is loaded first and without an apply, so the applies that the margins
            // trigger below find no angle change and send no rotation.
            SetValue("Angle", _storedAngle);

            // Each assignment that changes a value runs an apply, which is why _elementId is set
            // first. Editors are added only afterwards, so these applies find no editor to push.
            LeftMargin = _storedMargin.Left;
            TopMargin = _storedMargin.Top;
            RightMargin = _storedMargin.Right;
            BottomMargin = _storedMargin.Bottom;

            AddSettingsEditorsForElementSettingsType(_settings);
        }

        /// <summary>
        /// Compares each setting in the given value object with the working copy, key by key,
        /// across the six value types. Keys that exist only in the working copy are not examined.
        /// The loops do not stop at the first difference, so the result is whether any compared
        /// value differs. Example: a value object holding a key set to true, checked against a
        /// working copy where that key is false, yields true.
        /// </summary>
        public bool IsDirty(ReportElementSettingsVO settingsVo)
        {
            var returnValue = false;

            foreach (var setting in settingsVo.GetAllBooleanSettings())
            {
                var retrievedSetting = _settings.GetBooleanSetting(setting.Key);

                if (!retrievedSetting.Equals(setting.Value))
                {
                    returnValue = true;
                }
            }

            foreach (var setting in settingsVo.GetAllByteArraySettings())
            {
                var retrievedSetting = _settings.GetByteArraySetting(setting.Key);

                if (!retrievedSetting.Equals(setting.Value))
                {
                    returnValue = true;
                }
            }

            foreach (var setting in settingsVo.GetAllColorSettings())
            {
                var retrievedSetting = _settings.GetColorSetting(setting.Key);

                if (!retrievedSetting.Equals(setting.Value))
                {
                    returnValue = true;
                }
            }

            foreach (var setting in settingsVo.GetAllDoubleSettings())
            {
                var retrievedSetting = _settings.GetDoubleSetting(setting.Key);

                if (!retrievedSetting.Equals(setting.Value))
                {
                    returnValue = true;
                }
            }

            foreach (var setting in settingsVo.GetAllIntSettings())
            {
                var retrievedSetting = _settings.GetIntSetting(setting.Key);

                if (!retrievedSetting.Equals(setting.Value))
                {
                    returnValue = true;
                }
            }

            foreach (var setting in settingsVo.GetAllStringSettings())
            {
                var retrievedSetting = _settings.GetStringSetting(setting.Key);

                if (!retrievedSetting.Equals(setting.Value))
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }

        [SuppressMessage("Microsoft.Design", "CA1822:MarkMembersAsStatic", Justification = "Is not allowed to break interface contract.")]
        public void AddMarginSettings()
        {
            // Appended after the editors already in the list. No event subscription is made;
            // margin changes reach apply through the margin setters.
            _settingsEditors.Add(new MarginSettingsFacade(this));
        }

        private void AddSettingsEditorsForElementSettingsType(IReportElementSettingsInternal settings)
        {
            IReportElementSettingsEditorRegistrator registrator;

            // The repository returns the editor definitions registered for this settings object's
            // element type, together with their order numbers.
            var settingsEditorOrderDefinitions =
                _editorRepository.GetAllRegisteredSettingsEditorsWithOrderNumber(settings.ElementType, out registrator);

            if (settingsEditorOrderDefinitions.Any())
            {
                var helpers = new List<ReportElementSettingsEditorViewModelHelper>();

                foreach (var settingEditorDefinition in settingsEditorOrderDefinitions)
                {
                    var settingeditor = settingEditorDefinition.SettingEditor.GetSettingEditor();

                    // Each editor is initialized with the settings object for the current level
                    // and subscribed before it is listed.
                    settingeditor.Initialize(settings);
                    ManageEventListeners(settingeditor, true);

                    helpers.Add(new ReportElementSettingsEditorViewModelHelper(settingeditor, settingEditorDefinition.OrderNumber));
                }

                // Sorted by order number, with display name as the tiebreaker. Example: (2, Font),
                // (1, Color) and (1, Border) are added as Border, Color, Font.
                foreach (var settingEditorDefinitionHelper in helpers.OrderBy(x => x.OrderNumber).ThenBy(x => x.SettingDefinition.DisplayName))
                {
                    _settingsEditors.Add(settingEditorDefinitionHelper.SettingDefinition);
                }
            }

            // Nested setting sets are handled recursively. Their editors follow the parent level's
            // editors in the list, and each level is sorted on its own.
            foreach (var settingSet in settings.SettingSets)
            {
                AddSettingsEditorsForElementSettingsType(settingSet.Value);
            }
        }

        private void ManageEventListeners(IReportElementSettingsEditorViewModel vm, bool isRegister)
        {
            // Only editors that implement IHandleSettingUpdated raise updates; any other editor is
            // skipped silently, both when subscribing and when unsubscribing.
            var x = vm as IHandleSettingUpdated;

            if (x == null)
            {
                return;
            }

            if (isRegister)
            {
                x.PropertyUpdatedEventHandler += ReportElementSettingsViewModelPropertyUpdatedEventHandler;
            }
            else
            {
                x.PropertyUpdatedEventHandler -= ReportElementSettingsViewModelPropertyUpdatedEventHandler;
            }
        }

        /// <summary>
        /// Shared by the editor events and by the margin and angle setters, which pass null for
        /// both arguments.
        /// </summary>
        private void ReportElementSettingsViewModelPropertyUpdatedEventHandler(object sender, EventArgs e)
        {
            ApplyChangesToReportElementSettings();
        }

        [SuppressMessage("Microsoft.Design", "CA1822:MarkMembersAsStatic",
            Justification = "Is not allowed to break interface contract.")]
        private void ApplyChangesToReportElementSettings()
        {
            // The null check is typed as AggregateId; applying needs the element id set by
            // Initialize.
            if (_elementId == (AggregateId) null)
            {
                throw new InvalidOperationException("Initialize first");
            }

            // SettingsApplied is true only while this method runs and is reset at its end.
            SettingsApplied = true;
            // One transaction id covers the settings update, the margin message and the rotation.
            // This lets undo revert them as a single step.
            var transactionId = new TransactionId();
            var haveAppliedChanges = false;

            // Only editors that are both altered and valid are applied. An invalid editor's edits
            // stay unapplied while the valid ones go ahead.
            foreach (var settingsEditorViewModel in _settingsEditors.Where(x => x.IsAltered && x.IsValid))
            {
                haveAppliedChanges = true;
                settingsEditorViewModel.ApplyChanges();
            }
            
            if (haveAppliedChanges)
            {
                // The snapshot is taken after the editors' ApplyChanges calls. It covers the whole
                // settings object, not just the altered editors.
                _reportElementSettingsModel.Update(transactionId, _elementId, GetSettingsVO());
            }

            // The margin goes out as a MarginUpdatedEvent on the messenger, not through the
            // settings model. Storing the sent margin keeps the same values from being sent twice.
            if (HasChangesToMargin())
            {
                var margin = new Thickness(LeftMargin, TopMargin, RightMargin, BottomMargin);
                var marginUpdated = new MarginUpdatedEvent(transactionId, _documentModel.ReportDocument.Id, _elementId, margin);

                _messenger.Send(marginUpdated);

                haveAppliedChanges = true;
                _storedMargin = margin;
            }

            // Doubles are compared exactly, so any difference sends a RotateElementCommand through
            // the document, and the new angle then becomes the stored one.
            if (_storedAngle != Angle)
            {
                _documentModel.ReportDocument.Process(new RotateElementCommand(transactionId, _documentModel.ReportDocument.Id, _elementId, Angle));
                haveAppliedChanges = true;
                _storedAngle = Angle;
            }

            // Undo gets a step only when settings, the margin or the angle actually changed.
            if (haveAppliedChanges)
            {
                _undoRedoMediator.ActionComplete(transactionId);
            }
            SettingsApplied = false;
        }

        private ReportElementSettingsVO GetSettingsVO()
        {
            // The value object is built from the working copy held since Initialize.
            return _settings.ToValueObject();
        }

        /// <summary>
        /// Detaches every editor in the list; ManageEventListeners skips editors without
        /// IHandleSettingUpdated.
        /// </summary>
        public void UnregisterListeners()
        {
            foreach (var settingsEditorViewModel in _settingsEditors)
            {
                ManageEventListeners(settingsEditorViewModel, false);
            }
        }

        private bool HasChangesToMargin()
        {
            // True if any of the four sides differs exactly from the stored margin.
            return _storedMargin.Left != LeftMargin || _storedMargin.Right != RightMargin || _storedMargin.Top != TopMargin || _storedMargin.Bottom != BottomMargin;
        }

        /// <summary>
        /// Looks up the panel's texts; each accessor throws InvalidOperationException when its key
        /// is missing.
        /// </summary>
        [ExcludeFromCodeCoverage]
        static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings.ReportElementSettingsViewModel", typeof(ReportElementSettingsViewModel).Assembly);

            /// <summary>
            ///  Properties
            /// </summary>
            public static string Title()
            {
                var x = _rm.GetString("Title");
                if (x == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Title");
                }
                return x;
            }

            /// <summary>
            ///  One or more values entered are invalid.
            /// </summary>
            public static string ValidationError()
            {
                var x = _rm.GetString("ValidationError");
                if (x == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ValidationError");
                }
                return x;
            }

            /// <summary>
            ///  Validation failed
            /// </summary>
            public static string ValidationBoxCaption()
            {
                var x = _rm.GetString("ValidationBoxCaption");
                if (x == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ValidationBoxCaption");
                }
                return x;
            }
        }

        /// <summary>
        /// Pairs an editor with its repository order number so the editors can be sorted before
        /// they are added.
        /// </summary>
        private class ReportElementSettingsEditorViewModelHelper
        {
            public IReportElementSettingsEditorViewModel SettingDefinition { get; private set; }

            public int OrderNumber { get; private set; }

            [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "ViewModelBase does not allow sealed methods.")]
            public ReportElementSettingsEditorViewModelHelper(IReportElementSettingsEditorViewModel settingsEditorDefinition, int orderNumber)
            {
                SettingDefinition = settingsEditorDefinition;
                OrderNumber = orderNumber;
            }
        }
    }
}
