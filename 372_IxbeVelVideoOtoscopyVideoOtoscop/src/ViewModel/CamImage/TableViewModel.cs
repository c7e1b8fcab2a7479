/*
 * Builds a report element that shows video-otoscopy camera images for the left ear, the right ear
 * or both, and spreads them across pages. Two updaters watch the current left and right tests.
 * Each data change, print-condition change or settings update runs UpdateData, which reads both
 * image lists from the controllers. It turns the first image pair into CurrentItem and each
 * further pair into a child TableViewModel. Children come from the private constructor, hold a
 * Parent and one item, and listen for new-page events to toggle their header. UpdateLayout
 * measures the element by rendering its template or comment text off-screen.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using IxbeVel.VideoOtoscopy.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage
{
    [RegisterType(typeof(ITableViewModel))]
    [RegisterResource("ViewModel\\CamImage\\Resources.xaml")]
    [GenerateLangText("DisplayName", "Cam Image Table")]
    public class TableViewModel : ViewModelBase, ITableViewModel
    {
        /// <summary>
        /// Marker size passed to every CamImageDataItem; it stays 0 until a marker size setting has
        /// been parsed.
        /// </summary>
        private double _markerSize;
        /// <summary>
        /// Cap on the number of items, read from settings; GetDataFromController applies it only
        /// when it is not NaN and is below the image count.
        /// </summary>
        private double _maxChildrenCount;
        /// <summary>
        /// Date formats handed to each new item; they survive settings updates that omit them.
        /// </summary>
        private string _leftDateFormatter;
        private string _rightDateFormatter;

        /// <summary>
        /// There is one updater per ear, so each data-changed registration is tied to its own
        /// controller.
        /// </summary>
        private readonly ViewModelUpdater _viewModelUpdaterVoL;
                
        private readonly ViewModelUpdater _viewModelUpdaterVoR;

        /// <summary>
        /// Placeholder item with no images and fixed formats, shown while there is no real data.
        /// </summary>
        private readonly CamImageDataItem _designTimeItem;

        /// <summary>
        /// Height floor that RenderControl uses to decide on a second layout pass.
        /// </summary>
        private const double MIN_HEIGHT = 134;

        private ReportElementSettingsVO _settings;

        private readonly IGUIMessenger _messenger;

        private readonly ICurrentVOController<VideoOtoscopyLId> _currentVOLeftController;
        private readonly ICurrentVOController<VideoOtoscopyRId> _currentVORightController;

        public Guid InstanceId { get; private set; }

        public double MinWidth { get { return GetValue<double>("MinWidth"); } private set { SetValue("MinWidth", value); } }

        public double MinHeight
        {
            get { return MIN_HEIGHT; }
        }

        public string DisplayName
        {
            get { return Lang.DisplayName(); }
        }

        public double OriginalWidth
        {
            get
            {
                // Twice the single-ear width, because both ears sit side by side.
                return (EarState == Ear.Both ? 740 : 370);
            }
        }

        public double OriginalHeight
        {
            get
            {
                // UpdateLayout returns this when there is neither a real item nor a design item.
                return double.NaN;
            }
        }

        public double ActualHeight
        {
            get
            {
                return GetValue<double>("ActualHeight");
            }
            set
            {
                // Zero writes are dropped, so the last non-zero size stays available to GetSize as
                // its final fallback.
                if (value.Equals(0d))
                    return;

                SetValue("ActualHeight", value);
            }
        }

        public double ActualWidth
        {
            get
            {
                return GetValue<double>("ActualWidth");
            }
            set
            {
                // Same zero guard as ActualHeight.
                if (value.Equals(0d))
                    return;

                SetValue("ActualWidth", value);
            }
        }

        public IMultipageReportElement Parent { get { return GetValue<IMultipageReportElement>("Parent"); } private set { SetValue("Parent", value); } }

        public ICollection<IMultipageReportElement> Children { get { return GetValue<ICollection<IMultipageReportElement>>("Children"); } private set { SetValue("Children", value); } }

        public CamImageDataItem CurrentItem { get { return GetValue<CamImageDataItem>("CurrentItem"); } private set { SetValue("CurrentItem", value); } }

        public CamImageDataItem DesignDataItem { get { return GetValue<CamImageDataItem>("DesignDataItem"); } private set { SetValue("DesignDataItem", value); } }

        public Ear EarState
        {
            get { return GetValue<Ear>("EarState"); }
            set
            {
                SetValue("EarState",value);
            }
        }

        public bool ShowIfContent
        {
            get { return GetValue<bool>("ShowIfContent"); }
            set { SetValue("ShowIfContent", value); }
        }

        public bool HideElement { get { return GetValue<bool>("HideElement"); } set { SetValue("HideElement", value); } }

        public bool IsPrintMode { get { return GetValue<bool>("IsPrintMode"); } private set { SetValue("IsPrintMode", value); } }

        [SuppressMessage("Cate", "CTCD001:UserConstructorSuppressor", Justification = "Dependency Injected Constructor.")]
        public TableViewModel(IGUIMessenger messneger,ICurrentVOController<VideoOtoscopyLId> currentVOLeftController,ICurrentVOController<VideoOtoscopyRId> currentVORightController,IMessagePreProcessorFactory preProcessorFactory)
        {
            // A fresh id per instance; it tags MultiPageDataUpdatedEvent and is matched against
            // NewPageInsertedEvent.
            InstanceId = Guid.NewGuid();
            _currentVOLeftController = currentVOLeftController;
            _currentVORightController = currentVORightController;
            _messenger = messneger;
            _viewModelUpdaterVoL = new ViewModelUpdater(messneger);
            _viewModelUpdaterVoR = new ViewModelUpdater(messneger);

            // Each registration calls back when that ear's selected data changes.
            _viewModelUpdaterVoL.RegisterUpdatesOnSelectedDataModel<VideoOtoscopyLId>(VideoOtoscopyLeftDataChanged, _currentVOLeftController);
            _viewModelUpdaterVoR.RegisterUpdatesOnSelectedDataModel<VideoOtoscopyRId>(VideoOtoscopyRightDataChanged, _currentVORightController);

            // This runs before Children is assigned, so the Children guard in UpdateData can stop
            // it; the first real load comes from settings or data events.
            UpdateData(true);
            Children = new System.Collections.ObjectModel.ObservableCollection<IMultipageReportElement>();

            MinWidth = 124;

            // Built after the first UpdateData, so it uses marker size 0, since no settings have
            // been parsed yet.
            _designTimeItem = new CamImageDataItem(null, null, _markerSize, "{0}", "{0:t}");
            _designTimeItem.SetParentFlag(true);
            _designTimeItem.UpdateShowHeader(true);

            InitializeDesignData();
        }

        /// <summary>
        /// Used only by CreateChild. A child gets no controllers, updaters or Children collection,
        /// only the page-insert listener that drives its header.
        /// </summary>
        private TableViewModel(IGUIMessenger messenger)
        {
            _messenger = messenger;
            InstanceId = Guid.NewGuid();

            _messenger.Register<NewPageInsertedEvent>(this, HandleElementAddedOnNewPage);
        }

        private void InitializeDesignData()
        {
            DesignDataItem = _designTimeItem;
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        private void HandleElementAddedOnNewPage(NewPageInsertedEvent ev)
        {
            // The id filter limits the header change to the element whose id the event carries.
            if (InstanceId == ev.ElementId)
            {
                CurrentItem?.UpdateShowHeader(ev.ShowHeader);
            }
        }

        private void VideoOtoscopyLeftDataChanged(EventBase<VideoOtoscopyLId> obj)
        {
            // A change on either ear reloads both, because items pair left and right images by
            // index.
            UpdateData(true);
        }

        private void VideoOtoscopyRightDataChanged(EventBase<VideoOtoscopyRId> obj)
        {
            UpdateData(true);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;

            // Settings are parsed first because UpdateData depends on EarState, the cap and the
            // formats.
            ParseSettings();
            UpdateData(false);
        }

        private void UpdateData(bool updateByEvent)
        {
            // Stops when there is no Children collection; the private constructor never assigns
            // one.
            if (Children == null)
                return;

            IEnumerable<VideoOtoscopyImage> leftImagesCollection;
            IEnumerable<VideoOtoscopyImage> rightImagesCollection;

            var numChildren = GetDataFromController(out leftImagesCollection, out rightImagesCollection);

            CamImageDataItem parentItem = null;

            // Index 0 of each list becomes the top-level item. It is built while the old
            // CurrentItem still exists, so GetSize gives it the old item's size.
            if (numChildren > 0)
                parentItem = CreateParentItem(leftImagesCollection.FirstOrDefault(), rightImagesCollection.FirstOrDefault());

            if (CurrentItem != null)
            {
                // Handlers set on the old item are removed before it is dropped.
                CurrentItem.RemoveEventHandlers();
                CurrentItem = null;
            }

            if (parentItem != null)
                CurrentItem = parentItem;

            // Runs after CurrentItem is replaced, so every child takes its size from the new
            // parent item.
            var children = UpdateMultipageChildren(leftImagesCollection, rightImagesCollection, numChildren);

            if (CurrentItem != null)
            {
                // The item gets a delegate that reads the current Children collection.
                CurrentItem.SetEventHandlers(GetChildren);
                Children.Clear();
                if (children != null)
                {
                    foreach (var child in children)
                    {
                        Children.Add(child);
                    }
                }
                // Clearing design data makes GetSize and UpdateLayout use the real item from now
                // on.
                DesignDataItem = null;
            }
            else if (DesignDataItem == null)
            {
                // With no data, the design item is restored only if it was cleared, and stale
                // children are removed.
                InitializeDesignData();
                Children.Clear();
            }


            EnsureElementConditionalVisibility();

            // Sent on every completed call, whether or not any images were found.
            _messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
        }

        private int GetDataFromController(out IEnumerable<VideoOtoscopyImage> leftImagesCollection, out IEnumerable<VideoOtoscopyImage> rightImagesCollection)
        {

            leftImagesCollection = GetImagesCollectionFromTest(_currentVOLeftController.CurrentVideoOtoscopyData);
            rightImagesCollection = GetImagesCollectionFromTest(_currentVORightController.CurrentVideoOtoscopyData);

            int maxChildrenCount;
            switch (EarState)
            {
                case Ear.Both:
                    // With both ears, the longer list sets the count: for example, 5 left images
                    // and 3 right give 5.
                    maxChildrenCount = Math.Max(leftImagesCollection.Count(),
                        rightImagesCollection.Count());
                    break;
                case Ear.Left:
                    maxChildrenCount = leftImagesCollection.Count();
                    break;
                case Ear.Right:
                    maxChildrenCount = rightImagesCollection.Count();
                    break;
                default:
                    throw new ArgumentException("Incorrect Ear");
            }

            // A lower cap wins and is truncated: for example, a cap of 2.5 with 5 images gives 2.
            if (!double.IsNaN(_maxChildrenCount) && _maxChildrenCount < maxChildrenCount)
                maxChildrenCount = (int)_maxChildrenCount;

            return maxChildrenCount;
        }

        private ICollection<IMultipageReportElement> UpdateMultipageChildren(IEnumerable<VideoOtoscopyImage> leftImagesCollection, IEnumerable<VideoOtoscopyImage> rightImagesCollection, int maxChildrenCount)
        {
            // A count of zero or less yields no children.
            if (maxChildrenCount <= 0)
            {
                return null;
            }
            
            return GetMultipageChildren(maxChildrenCount, leftImagesCollection.ToList(), rightImagesCollection.ToList());
        }

        private CamImageDataItem CreateParentItem(VideoOtoscopyImage leftImage, VideoOtoscopyImage rightImage)
        {
            var parentItem = CreateCurrentItem(leftImage, rightImage);
            parentItem.UpdateShowHeader(true);
            parentItem.SetParentFlag(true);

            return parentItem;
        }

        private ICollection<IMultipageReportElement> GetMultipageChildren(int maxChildrenCount, List<VideoOtoscopyImage> leftImagesCollection, List<VideoOtoscopyImage> rightImagesCollection)
        {
            List<IMultipageReportElement> children = new List<IMultipageReportElement>();

            // Starts at 1 because index 0 went to the parent item. For example, a count of 3 with
            // 3 left and 1 right image gives two children, both with a null right image.
            for (int i = 1; i < maxChildrenCount; i++)
            {
                var leftImage = GetSingleImageFromCollection(leftImagesCollection, i);
                var rightImage = GetSingleImageFromCollection(rightImagesCollection, i);

                var currentItem = CreateCurrentItem(leftImage, rightImage);

                children.Add(CreateChild(currentItem));
            }
            return children;
        }

        private VideoOtoscopyImage GetSingleImageFromCollection(List<VideoOtoscopyImage> imagesCollection, int index)
        {
            // An index past the end yields null, so the shorter ear leaves blank slots.
            if (index <= (imagesCollection.Count - 1))
                return imagesCollection[index];

            return null;
        }

        private IEnumerable<VideoOtoscopyImage> GetImagesCollectionFromTest(VideoOtoscopyTest OtoscopyTest)
        {
            // A missing test or image list becomes an empty list, so Count and ToList never see
            // null.
            if(OtoscopyTest?.Images == null)
            {
                return new List<VideoOtoscopyImage>();
            }
            return OtoscopyTest.Images;
        }

        private CamImageDataItem CreateCurrentItem(VideoOtoscopyImage leftOtoscopyImage, VideoOtoscopyImage rightOtoscopyImage)
        {
            CamImageDataItem item = new CamImageDataItem(leftOtoscopyImage, rightOtoscopyImage, _markerSize, _leftDateFormatter, _rightDateFormatter);
            var size = GetSize();
            // Every item is sized from GetSize, so new items match the current or design item.
            item.InitializeSize(size.Width, size.Height, EarState);

            return item;
        }
        
        private Size GetSize()
        {
            double? height = null, width = null;
            // The size comes from CurrentItem first, then from the design item, and last from the
            // stored actual size.
            if (CurrentItem != null)
            {
                height = CurrentItem.GetHeight();
                width = CurrentItem.GetWidth();
            }
            else if (DesignDataItem != null)
            {
                height = DesignDataItem.GetHeight();
                width = DesignDataItem.GetWidth();
            }
            else
            {
                height = ActualHeight;
                width = ActualWidth;
            }

            return new Size(width.Value, height.Value);
        }

        private TableViewModel CreateChild(CamImageDataItem item)
        {
            // Parent is set here, so Render treats the child as a page continuation and measures
            // only its comment.
            var newElement = new TableViewModel(_messenger)
            {
                Parent = this,
                CurrentItem = item
            };

            // The child parses the same settings object, so its ear, marker size and formats match
            // the parent's.
            newElement.IntializeChildSettings(_settings);

            return newElement;
        }

        private void IntializeChildSettings(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        private void ParseSettings()
        {
            // A missing or unparsable value gives the enum's default value.
            EarState = ParseEnumSettings<Ear>("EarState", _settings);
            // One ear needs 124 of width and both ears 248; any other value leaves MinWidth
            // unchanged.
            switch (EarState)
            {
                case Ear.Left:
                case Ear.Right:
                    MinWidth = 124;
                    break;
                case Ear.Both:
                    MinWidth = 248;
                    break;
            }

            // Each optional setting replaces the stored value only when present, so an update that
            // omits it keeps the earlier value.
            var markerSize = _settings.GetDoubleSetting("MakerSizeSettingKey");
            if (markerSize.HasValue)
            {
                _markerSize = markerSize.Value;
            }

            var maxChildrenCount = _settings.GetDoubleSetting("ChildrenCountSettingKey");
            if (maxChildrenCount.HasValue)
            {
                _maxChildrenCount = maxChildrenCount.Value;
            }

            var leftDateFormatter = _settings.GetTranslatableSetting("LeftDateTimeSettingKey");
            if (leftDateFormatter != null)
            {
                _leftDateFormatter = leftDateFormatter;
            }

            var rightDateFormatter = _settings.GetTranslatableSetting("RightDateTimeSettingKey");
            if (rightDateFormatter != null)
            {
                _rightDateFormatter = rightDateFormatter;
            }
        }

        private T ParseEnumSettings<T>(string settingKey, ReportElementSettingsVO settings) where T : struct
        {
            var str = settings.GetStringSetting(settingKey);
            if (!string.IsNullOrEmpty(str))
            {
                T result;
                // Enum.TryParse is case-sensitive here, and numeric strings parse as well.
                if (Enum.TryParse(str, out result))
                {
                    return result;
                }
            }

            return default(T);
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        private void EnsureElementConditionalVisibility()
        {
            // The element is hidden only in print mode when there is neither an item nor a child;
            // otherwise it is always shown.
            if (IsPrintMode)
            {
                if (CurrentItem == null)
                {
                    if (Children == null || Children.Count == 0)
                    {
                        HideElement = true;
                        return;
                    }
                }
            }
            HideElement = false;
        }

        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            // A direct print reloads data from the controllers; other conditions change nothing.
            if (condition.IsDirectPrint)
            {
                UpdateData(true);
            }
        }

        #region IPageCollection

        public double UpdateLayout(double savedWidth, double savedHeight)
        {
            // Real data comes before design data; with neither, the NaN OriginalHeight is
            // returned.
            if (CurrentItem != null)
            {
                return Render(CurrentItem, savedWidth, savedHeight);
            }

            //Use Design Data
            if (DesignDataItem != null)
            {
                return Render(DesignDataItem, savedWidth, savedHeight);
            }

            return OriginalHeight;
        }

        private double Render(CamImageDataItem container,double savedWidth, double savedHeight)
        {
            // This default is added whenever no comment is measured, including for top-level
            // elements.
            double commentHeight = 18;

            var height = container.GetHeight();

            if (Parent == null)
            {
                // The saved size is applied unless both values are NaN; a single NaN still passes
                // through.
                if (!(double.IsNaN(savedWidth) && double.IsNaN(savedHeight)))
                {
                    container.InitializeSize(savedWidth, savedHeight, EarState);
                }

                // Hosting this view model in a ContentPresenter applies its DataTemplate, so the
                // whole view can be measured; if no template is found, it throws.
                var viewModelHost = new ContentPresenter { Content = this };
                if (!viewModelHost.ApplyTemplate())
                {
                    throw new InvalidDataException("DataTemplate Not Found");
                }

                height = RenderControl(viewModelHost);
            }
            else
            {
                // A child keeps its item's height and measures only the wrapped comment text, at
                // the item's width.
                var comment = container.GetComments(EarState);
                if (!string.IsNullOrEmpty(comment))
                {
                    var commentLabel = new TextBlock
                    {
                        TextWrapping = TextWrapping.Wrap,
                        MaxWidth = container.GetWidth(),
                        Text = comment  
                    };

                    commentHeight = RenderControl(commentLabel);
                }
            }

            // For example, a child whose item height is 200 and has no comment returns 218.
            return height + commentHeight;
        }

        private double RenderControl(FrameworkElement element)
        {
            double actualHeight = 0;

            // A Viewbox given infinite space reports the content's natural size.
            var viewBox = new Viewbox()
            {
                Child = element
            };

            viewBox.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            viewBox.Arrange(new Rect(viewBox.DesiredSize));
            viewBox.UpdateLayout();
                        
            // The second layout pass runs only when the first result is below 134.
            if (viewBox.ActualHeight < MinHeight)
            {
                viewBox.UpdateLayout();
            }

            actualHeight = viewBox.ActualHeight;

            // Releases the element from the Viewbox, since a WPF element can have only one visual
            // parent.
            viewBox.Child = null;

            return actualHeight;
        }

        #endregion IPageCollection

        private ICollection<IMultipageReportElement> GetChildren()
        {
            // Items get this as a delegate, so each call returns whatever collection is current.
            return Children;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string DisplayName(){
                // A missing resource throws instead of returning null.
                var value = _rm.GetString("DisplayName");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: " + "DisplayName");
                return value;
            }
            private static System.Resources.ResourceManager _rm
                = new System.Resources.ResourceManager("IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage.TableViewModel", typeof(TableViewModel).Assembly);
        }
        
    }
}
