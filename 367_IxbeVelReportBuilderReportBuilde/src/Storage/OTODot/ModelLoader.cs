/*
 * Rebuilds a report document model from a deserialized Document by sending commands and replaying
 * events into the model, all under one TransactionId made per Load call. Load applies report
 * metadata, page size and page margin first, then adds flow elements, then page template elements,
 * and finally each page with its elements. Every element's typed setting arrays are gathered into
 * dictionaries, version-checked and passed through the injected migration engine before the
 * element is added. After adding, UpdateElementInternals applies fixed size, margin and rotation
 * and then recurses into sub-elements, so nested elements of any depth get the same treatment.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot
{
    using System.Linq;
    using System.Windows;

    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
    using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command;
    using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// The attribute names IModelLoader as the type this class is registered under, so dependents
    /// receive it through that interface.
    /// </summary>
    [RegisterType(typeof(IModelLoader))]
    public class ModelLoader : IModelLoader
    {
        /// <summary>
        /// Each loaded element's parsed settings pass through this engine once, via
        /// MigrateSettings; nested sub-settings only reach it as part of their parent's value.
        /// </summary>
        private readonly ISettingsMigrationEngine _settingsMigrationEngine;

        public ModelLoader(ISettingsMigrationEngine settingsMigrationEngine)
        {
            _settingsMigrationEngine = settingsMigrationEngine;
        }

        #region IModelLoader Members

        public void Load(Document data, IReportDocumentModel model)
        {
            // Created once here and passed to every command and event issued below, including
            // those for nested sub-elements.
            var transactionId = new TransactionId();
            // Metadata is set when at least one of title or description exists; the other one is
            // passed along as null.
            if (data.ReportTitle != null || data.ReportDescription != null)
            {
                model.Process(new SetReportMetaDataCommand(transactionId, model.Id, data.ReportTitle, data.ReportDescription));
            }

            // Both Specified flags must be set; a width without a height, or the reverse, leaves
            // the model's page size untouched.
            if (data.PageWidthSpecified && data.PageHeightSpecified)
            {
                model.Process(new SetPageSizeCommand(transactionId, model.Id, data.PageWidth, data.PageHeight));
            }

            if (data.PageMargin != null)
            {
                // A stored string such as "10,20,10,20" parses to left 10, top 20, right 10,
                // bottom 20, which are sent as four separate values.
                var margin = MarginHelper.GetMarginFromString(data.PageMargin);
                model.Process(new SetPageMarginCommand(transactionId, model.Id, margin.Left, margin.Top, margin.Right, margin.Bottom));
            }

            if (data.Flow != null && data.Flow.Element != null)
            {
                foreach (var element in data.Flow.Element)
                {
                    // Elements with no Type are skipped. The rest go into the flow without X or Y,
                    // then get size, margin, rotation and sub-elements applied.
                    if (element != null && element.Type != null)
                    {
                        var settings = MigrateSettings(LoadSettings(element));
                        var elementId = ((IReportDocumentCommandModel)model).AddNewElementToFlow(transactionId, element.Type, settings);

                        UpdateElementInternals(model, transactionId, element, elementId);
                    }
                }
            }

            if (data.PageTemplate != null && data.PageTemplate.Element != null)
            {
                foreach (var element in data.PageTemplate.Element)
                {
                    if (element != null)
                    {
                        // Template elements are placed at their own X and Y on the page template;
                        // LoadElement itself drops entries with a null Type.
                        LoadElement(element, model, transactionId, model.PageTemplate.Id);
                    }
                }
            }

            // Pass page meta data BEFORE instantiating report elements
            // Also, do not assign numbered labels since they could clash with indices from the loaded document
            for (int i = 0; i < data.Pages.Length; i++)
            {
                // First throws InvalidOperationException if the model has no pages, so the model
                // passed in must already contain one page before Load runs.
                ReportPageId pageId;
                if (i == 0)
                {
                    // Use first page and leave it alone because it already exists
                    pageId = model.Pages.First().Id;
                }
                else
                {
                    // Create additional pages, Do NOT use methods that change page labels!
                    pageId = new ReportPageId();
                    ((IReportDocumentCommandModel)model).Load(transactionId, new PageAddedEvent(model.Id, pageId));
                }

                // The page template visibility flag is replayed as an event for every page, after
                // the page id is known and before its elements are added.
                var page = data.Pages[i];
                ((IReportDocumentCommandModel)model).Load(
                    transactionId,
                    new ShowPageTemplateOnPageChangedEvent(model.Id, pageId, page.ShowReportPageTemplate));

                if (page.Element != null)
                {
                    foreach (var element in page.Element)
                    {
                        // Elements here are placed at their X and Y on the current page; null
                        // entries are ignored by LoadElement.
                        LoadElement(element, model, transactionId, pageId);
                    }
                }
            }
        }

        /// <summary>
        /// Returns without effect for a null element or a null Type. With addToFlow true the
        /// element goes into the flow and pageId is ignored. Otherwise it is placed on pageId at X
        /// and Y, and a null pageId adds nothing.
        /// </summary>
        public void LoadElement(Element e, IReportDocumentModel model, TransactionId transactionId, ReportPageId pageId, bool addToFlow = false)
        {
            if (e == null || e.Type == null)
            {
                return;
            }

            // Settings are parsed before the branch, so a non-positive Version throws from
            // CheckVersion even when pageId is null and nothing would be added.
            var settings = MigrateSettings(LoadSettings(e));

            ReportElementId elementId;
            if (addToFlow)
            {
                elementId = ((IReportDocumentCommandModel)model).AddNewElementToFlow(transactionId, e.Type, settings);
                UpdateElementInternals(model, transactionId, e, elementId);
            }
            else if (pageId != null)
            {
                elementId = ((IReportDocumentCommandModel)model).AddNewElement(transactionId, pageId, e.Type, e.X, e.Y, settings);
                UpdateElementInternals(model, transactionId, e, elementId);
            }
        }

        /// <summary>
        /// The steps run in this order for every added element: fixed size, margin, rotation, then
        /// children. AddSubElements calls back here for each child.
        /// </summary>
        private void UpdateElementInternals(IReportDocumentModel model, TransactionId transactionId, Element element, ReportElementId elementId)
        {
            SetElementToFixedSize(model, transactionId, element, elementId);
            SetMargin(model, transactionId, element, elementId);
            RotateElement(model, transactionId, element, elementId);
            AddSubElements(transactionId, model, elementId, element);
        }

        private void AddSubElements(TransactionId transactionId, IReportDocumentModel model, ReportElementId parentElementId, Element parentElement)
        {
            if (parentElement.SubElement != null)
            {
                foreach (var element in parentElement.SubElement)
                {
                    if (element != null)
                    {
                        var settings = MigrateSettings(LoadSettings(element));
                        // Each child is added under its parent's id at its own X and Y with its
                        // own migrated settings. It is then handled by UpdateElementInternals,
                        // which recurses to its children in turn.
                        var elementId = ((IReportDocumentCommandModel)model).AddNewElementToElement(
                            transactionId,
                            parentElementId,
                            element.Type,
                            element.X,
                            element.Y,
                            settings);

                        UpdateElementInternals(model, transactionId, element, elementId);
                    }
                }
            }
        }

        private void SetElementToFixedSize(IReportDocumentModel model, TransactionId transactionId, Element e, ReportElementId elementId)
        {
            // A resize event is replayed only when at least one fixed dimension is flagged; it
            // carries the element's X and Y unchanged.
            if (e.FixedHeightSpecified || e.FixedWidthSpecified)
            {
                // For example, FixedWidth 120 flagged and FixedHeight unflagged give width 120 and
                // height null.
                var width = GetNullableSize(e.FixedWidth, e.FixedWidthSpecified);
                var height = GetNullableSize(e.FixedHeight, e.FixedHeightSpecified);

                ((IReportDocumentCommandModel)model).Load(transactionId, new ElementResizedEvent(model.Id, elementId, e.X, e.Y, width, height));
            }
        }

        /// <summary>
        /// A missing Margin string becomes a zero Thickness through MarginHelper, so each element
        /// ends with an explicit margin.
        /// </summary>
        private void SetMargin(IReportDocumentModel model, TransactionId transactionId, Element e, ReportElementId elementId)
        {
            ((IReportDocumentCommandModel)model).Load(transactionId, new ElementMarginsUpdatedEvent(model.Id, elementId, GetMargin(e)));
        }

        /// <summary>
        /// This runs on every element, so a missing Angle loads as zero rotation.
        /// </summary>
        private void RotateElement(IReportDocumentModel model, TransactionId transactionId, Element e, ReportElementId elementId)
        {
            var angle = e.AngleSpecified ? e.Angle : 0d;

            ((IReportDocumentCommandModel)model).Load(transactionId, new ElementRotatedEvent(model.Id, elementId, angle));
        }

        private static Thickness GetMargin(Element e)
        {
            return MarginHelper.GetMarginFromString(e.Margin);
        }

        /// <summary>
        /// Returns the engine's result as is. Load, LoadElement and AddSubElements call it on the
        /// output of LoadSettings for every element they add.
        /// </summary>
        public ReportElementSettingsVO MigrateSettings(ReportElementSettingsVO currentSettings)
        {
            return _settingsMigrationEngine.MigrateSettingsToLatest(currentSettings);
        }

        /// <summary>
        /// Versions must be positive. An XML document without a Version attribute leaves the int at
        /// 0, so it throws here; a Version of 3 is returned as 3.
        /// </summary>
        private static int CheckVersion(string elementType, int currentVersion)
        {
            if (currentVersion <= 0)
            {
                throw new System.InvalidOperationException("Incorrect version for element of type" + elementType);
            }
            return currentVersion;
        }

        /// <summary>
        /// Returns v only when it is flagged, present, greater than zero and not NaN, and null
        /// otherwise. For example, 80 gives 80, while 0, -5 or an unflagged 80 give null.
        /// </summary>
        private double? GetNullableSize(double? v, bool isSet)
        {
            double? width = null;
            if (isSet && v != null && v > 0 && !double.IsNaN((double)v))
            {
                width = v;
            }

            return width;
        }

        /// <summary>
        /// Copies the Element's setting arrays into a SettingsSet so top-level and nested settings
        /// share one parser. The Element's SettingsSet array becomes SubSettingsSet, and Property
        /// stays unset.
        /// </summary>
        private SettingsSet GetSettingsSetFromElement(
            Element e)
        {
            return new SettingsSet()
                       {
                           BinarySetting = e.BinarySetting,
                           BooleanSetting = e.BooleanSetting,
                           ColorSettings = e.ColorSettings,
                           DoubleSetting = e.DoubleSetting,
                           IntSetting = e.IntSetting,
                           TranslatableSetting = e.TranslatableSetting,
                           SubSettingsSet = e.SettingsSet,
                           StringSetting = e.StringSetting,
                           Type = e.Type,
                           Version = e.Version
                       };
        }

        public ReportElementSettingsVO LoadSettings(Element e)
        {
            var settings = GetSettingsSetFromElement(e);
            return LoadSettings(settings);
        }

        /// <summary>
        /// Each typed array is optional and null entries are skipped. Entries are keyed by
        /// Property, so a repeated Property keeps only its last value, and a null Property makes
        /// the dictionary indexer throw ArgumentNullException.
        /// </summary>
        private ReportElementSettingsVO LoadSettings(SettingsSet settings)
        {
            var stringDict = new System.Collections.Generic.Dictionary<string, string>();
            var translatableDict = new System.Collections.Generic.Dictionary<string, string>();
            var intDict = new System.Collections.Generic.Dictionary<string, int>();
            var doubleDict = new System.Collections.Generic.Dictionary<string, double>();
            var booleanDict = new System.Collections.Generic.Dictionary<string, bool>();
            var colorDict = new System.Collections.Generic.Dictionary<string, string>();
            var binaryDict = new System.Collections.Generic.Dictionary<string, byte[]>();
            var subSettingsDict = new System.Collections.Generic.Dictionary<string, ReportElementSettingsVO>();

            if (settings.StringSetting != null)
            {
                foreach (var ss in settings.StringSetting)
                {
                    if (ss != null)
                    {
                        stringDict[ss.Property] = ss.Value;
                    }
                }
            }

            if (settings.TranslatableSetting != null)
            {
                foreach (var tslatableSetting in settings.TranslatableSetting)
                {
                    if (tslatableSetting != null)
                    {
                        translatableDict[tslatableSetting.Property] = tslatableSetting.Value;
                    }
                }
            }

            if (settings.IntSetting != null)
            {
                foreach (var intSetting in settings.IntSetting)
                {
                    if (intSetting != null)
                    {
                        intDict[intSetting.Property] = intSetting.Value;
                    }
                }
            }

            if (settings.DoubleSetting != null)
            {
                foreach (var doubleSetting in settings.DoubleSetting)
                {
                    if (doubleSetting != null)
                    {
                        doubleDict[doubleSetting.Property] = doubleSetting.Value;
                    }
                }
            }

            if (settings.BooleanSetting != null)
            {
                foreach (var boolSetting in settings.BooleanSetting)
                {
                    if (boolSetting != null)
                    {
                        booleanDict[boolSetting.Property] = boolSetting.Value;
                    }
                }
            }

            if (settings.ColorSettings != null)
            {
                foreach (var colorSetting in settings.ColorSettings)
                {
                    if (colorSetting != null)
                    {
                        colorDict[colorSetting.Property] = colorSetting.Value;
                    }
                }
            }

            if (settings.BinarySetting != null)
            {
                foreach (var binarySetting in settings.BinarySetting)
                {
                    if (binarySetting != null)
                    {
                        binaryDict[binarySetting.Property] = binarySetting.Value;
                    }
                }
            }

            if (settings.SubSettingsSet != null)
            {
                foreach (var subSettings in settings.SubSettingsSet)
                {
                    if (subSettings != null)
                    {
                        // Nested sets are converted by this same method, so each one needs its own
                        // positive Version.
                        subSettingsDict[subSettings.Property] = LoadSettings(subSettings);
                    }
                }
            }

            // The version check runs only after all dictionaries are filled. The constructor takes
            // binary values before double, boolean and color, unlike the order they are read
            // above.
            return new ReportElementSettingsVO(settings.Type, 
                CheckVersion(settings.Type, settings.Version),
                stringDict, 
                translatableDict, 
                intDict, 
                binaryDict, 
                doubleDict, 
                booleanDict, 
                colorDict, 
                subSettingsDict);
        }

        #endregion
    }
}
